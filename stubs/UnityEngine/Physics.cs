// Stand-in of UnityEngine's physics (engine stand-in, see README): no forces; colliders are tested as
// axis-aligned bounds for rays, sphere casts and overlaps, a CharacterController's Move stops on them,
// and once per fixed step overlapping triggers send OnTriggerEnter/OnTriggerExit (and solid bodies with a
// Rigidbody OnCollisionEnter/OnCollisionStay/OnCollisionExit).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, CollidedSides = 1, Above = 2, CollidedAbove = 2, Below = 4, CollidedBelow = 4 }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Unlike Unity, which returns -1 for a layer name not set up in the project, this stub
        /// gives each new name its own layer from 8 upward, in the order the names are first asked
        /// for. For example, the first unknown name gets 8 and the second gets 9.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(builtIn, layerName);
            if (i >= 0) return i;
            i = Physics.namedLayers.IndexOf(layerName);
            if (i < 0) { Physics.namedLayers.Add(layerName); i = Physics.namedLayers.Count - 1; }
            return 8 + i;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public class Collision
    {
        public Collider collider;
        /// <summary>
        /// This stays empty in this stub because Step never fills it, while Unity's Collision lists
        /// the contact points.
        /// </summary>
        public ContactPoint[] contacts = new ContactPoint[0];
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
    }

    public class ControllerColliderHit
    {
        public CharacterController controller;
        public Collider collider;
        public Vector3 point, normal, moveDirection;
        public float moveLength;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        internal static readonly List<string> namedLayers = new List<string>();
        static readonly HashSet<long> ignoredLayers = new HashSet<long>();
        static readonly HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
        public const int DefaultRaycastLayers = ~4;
        public const int IgnoreRaycastLayer = 4;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        internal static void Reset() { touching.Clear(); ignoredLayers.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        static long LayerPair(int a, int b) { return Math.Min(a, b) * 64L + Math.Max(a, b); }

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) ignoredLayers.Add(LayerPair(layer1, layer2)); else ignoredLayers.Remove(LayerPair(layer1, layer2));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(LayerPair(layer1, layer2)); }

        internal static List<Collider> Colliders(int layerMask)
        {
            return PlayerLoop.SceneObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
        }

        /// <summary>Where a ray meets a box from outside, from the slab test; false when it misses or starts inside.</summary>
        internal static bool RayBox(Vector3 origin, Vector3 dir, Bounds b, out float distance, out Vector3 normal)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            normal = Vector3.zero;
            distance = 0;
            var n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                float d = i == 0 ? dir.x : i == 1 ? dir.y : dir.z;
                float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                var axis = i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;
                var near = d > 0 ? -axis : axis;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; n = near; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            // As in the engine, a ray that starts inside a collider doesn't hit it.
            if (tmin < 0) return false;
            distance = tmin;
            normal = n;
            return true;
        }

        /// <summary>
        /// Unlike Unity, which tests each collider's real shape, this stub tests only the
        /// collider's axis-aligned bounds. A sphere cast grows each box by the radius on every
        /// side, so the sphere behaves like a cube at the box's edges and corners.
        /// </summary>
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            var dir = direction.normalized;
            // As in the engine's default physics settings, rays and sphere casts hit triggers too.
            foreach (var c in Colliders(layerMask))
            {
                var b = c.bounds;
                if (radius > 0) b.Expand(radius * 2);
                float d; Vector3 n;
                if (RayBox(origin, dir, b, out d, out n) && d <= maxDistance)
                    hits.Add(new RaycastHit { point = origin + dir * d - n * radius, normal = n, distance = d, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, Mathf.Infinity); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask = DefaultRaycastLayers) { RaycastHit h; return Raycast(origin, direction, out h, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, direction, 0, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray) { return Raycast(ray.origin, ray.direction); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Cast(origin, direction, 0, maxDistance, layerMask).ToArray(); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(origin, direction, radius, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask); }
        public static bool SphereCast(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { RaycastHit h; return SphereCast(ray.origin, radius, ray.direction, out h, maxDistance, layerMask); }

        static bool Overlaps(Bounds b, Vector3 position, float radius)
        {
            var closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
            return (closest - position).sqrMagnitude <= radius * radius;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0)
        {
            return Colliders(layerMask).Where(c => Overlaps(c.bounds, position, radius)).ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Any(c => !c.isTrigger && Overlaps(c.bounds, position, radius));
        }

        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask = DefaultRaycastLayers)
        {
            // Unlike Unity, which tests the whole capsule, this stub checks only five spheres
            // spaced evenly from start to end. A thin collider that lies between two of these
            // spheres is missed.
            for (int i = 0; i <= 4; i++) if (CheckSphere(Vector3.Lerp(start, end, i / 4f), radius, layerMask)) return true;
            return false;
        }

        static bool Touch(Collider a, Collider b)
        {
            if (a.gameObject == b.gameObject || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) return false;
            var ba = a.bounds; var bb = b.bounds;
            return ba.min.x <= bb.max.x && ba.max.x >= bb.min.x && ba.min.y <= bb.max.y && ba.max.y >= bb.min.y && ba.min.z <= bb.max.z && ba.max.z >= bb.min.z;
        }

        static bool Moves(Collider c) { return c.attachedRigidbody != null || c is CharacterController; }

        /// <summary>The fixed step: enter and exit messages for triggers and bodies whose bounds began or ceased to overlap, stay for bodies still touching.</summary>
        internal static void Step()
        {
            // Unity pushes overlapping solid bodies apart, but this stub never does, so such
            // bodies stay overlapped and get OnCollisionStay on every step. This stub also sends
            // no OnTriggerStay, which Unity sends on each step while a trigger overlaps.
            var all = Colliders(~0);
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (!(a.isTrigger || b.isTrigger) && !(a.attachedRigidbody != null || b.attachedRigidbody != null)) continue;
                    if (!Moves(a) && !Moves(b)) continue;
                    if (Touch(a, b)) now.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Contact(p.Key, p.Value, true);
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList()) Contact(p.Key, p.Value, false);
            foreach (var p in now.Where(p => touching.Contains(p) && !p.Key.isTrigger && !p.Value.isTrigger).ToList())
            {
                if (!p.Key.destroyed && !p.Value.destroyed) Messages.Send(p.Key.gameObject, "OnCollisionStay", new Collision { collider = p.Value });
                if (!p.Key.destroyed && !p.Value.destroyed) Messages.Send(p.Value.gameObject, "OnCollisionStay", new Collision { collider = p.Key });
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Contact(Collider a, Collider b, bool enter)
        {
            if (a.isTrigger || b.isTrigger)
            {
                string m = enter ? "OnTriggerEnter" : "OnTriggerExit";
                if (!a.destroyed) Messages.Send(a.gameObject, m, b);
                if (!b.destroyed) Messages.Send(b.gameObject, m, a);
            }
            else
            {
                string m = enter ? "OnCollisionEnter" : "OnCollisionExit";
                if (!a.destroyed) Messages.Send(a.gameObject, m, new Collision { collider = b });
                if (!b.destroyed) Messages.Send(b.gameObject, m, new Collision { collider = a });
            }
        }
    }
}
