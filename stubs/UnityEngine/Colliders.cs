// Stand-in of UnityEngine's colliders, Rigidbody and CharacterController (engine stand-in, see README):
// each collider is its world-space bounds; CharacterController.Move moves and stops on what is below.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>Size of the shape in local space, around its centre.</summary>
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }

        public Bounds bounds
        {
            get
            {
                var local = LocalBounds;
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                var e = local.extents;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }

        /// <summary>
        /// Hits the axis-aligned bounds box, not the shape, so a sphere or capsule is hit at its
        /// box's faces, where Unity tests the actual shape.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float d; Vector3 n;
            hitInfo = new RaycastHit();
            if (!enabled || !Physics.RayBox(ray.origin, ray.direction, bounds, out d, out n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, normal = n, distance = d, collider = this };
            return true;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            var b = bounds;
            return new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
        }
    }

    public class PhysicMaterial : Object { }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override Bounds LocalBounds
        {
            get
            {
                var size = Vector3.one * radius * 2;
                float h = Mathf.Max(height, radius * 2);
                if (direction == 0) size.x = h; else if (direction == 1) size.y = h; else size.z = h;
                return new Bounds(center, size);
            }
        }
    }

    /// <summary>A body with no forces: it keeps the values set on it and moves only when told to.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode.VelocityChange) velocity += force;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else if (mode == ForceMode.Acceleration) velocity += force * Time.fixedDeltaTime;
            else velocity += force / mass * Time.fixedDeltaTime;
        }

        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        /// <summary>
        /// The position is ignored, so no torque is added, unlike Unity, where an off-centre force
        /// also spins the body.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }
        public void Sleep() { velocity = Vector3.zero; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float stepOffset { get; set; } = 0.3f;
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }
        public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }

        internal override Bounds LocalBounds { get { return new Bounds(center, new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2)); } }

        /// <summary>Moves by the motion; a downward move stops on the top of a solid collider below, which sends OnControllerColliderHit.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var start = transform.position;
            var flags = CollisionFlags.None;
            Collider ground = null;
            var b = bounds;
            float bottom = b.min.y;
            // Only downward moves meet anything here; sideways and upward motion passes through
            // colliders that Unity's Move would stop against.
            if (motion.y <= 0)
            {
                float best = float.NegativeInfinity;
                foreach (var c in Physics.Colliders(~0))
                {
                    if (c == this || c.isTrigger || c.gameObject == gameObject) continue;
                    var cb = c.bounds;
                    bool under = b.max.x + motion.x > cb.min.x && b.min.x + motion.x < cb.max.x && b.max.z + motion.z > cb.min.z && b.min.z + motion.z < cb.max.z;
                    if (!under || cb.max.y > bottom + stepOffset || cb.max.y < bottom + motion.y - 0.01f) continue;
                    if (cb.max.y > best) { best = cb.max.y; ground = c; }
                }
                if (ground != null)
                {
                    motion.y = Mathf.Max(motion.y, ground.bounds.max.y - bottom);
                    flags |= CollisionFlags.Below;
                }
            }
            transform.position = start + motion;
            velocity = motion / Time.deltaTime;
            collisionFlags = flags;
            if (ground != null)
                Messages.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit
                {
                    controller = this, collider = ground, point = new Vector3(transform.position.x, ground.bounds.max.y, transform.position.z),
                    normal = Vector3.up, moveDirection = motion.normalized, moveLength = motion.magnitude
                });
            return flags;
        }

        public bool SimpleMove(Vector3 speed)
        {
            // Unlike Unity, which ignores the y of speed, the y here moves the controller along
            // with gravity.
            Move((speed + Physics.gravity) * Time.deltaTime);
            return isGrounded;
        }
    }
}
