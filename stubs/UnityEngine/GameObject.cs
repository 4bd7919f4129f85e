// Stand-in of UnityEngine.GameObject (engine stand-in, see README).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = PlayerLoop.BuildingAsset;
            transform = new Transform();
            AttachComponent(transform);
            PlayerLoop.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfValue) return false;
                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>Live in the scene: active, not a prefab asset, not destroyed.</summary>
        internal bool Live { get { return !destroyed && !isAsset && activeInHierarchy; } }


        internal void SetActiveQuiet(bool value) { activeSelfValue = value; }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool wasLive = Live;
            activeSelfValue = value;
            if (!wasLive && Live) PlayerLoop.Activate(this);
            else if (wasLive && !Live) PlayerLoop.Deactivate(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        internal void AttachComponent(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            if (Live) PlayerLoop.Awaken(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            var type = PlayerLoop.FindType(className);
            return type == null ? null : AddComponent(type);
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(string type)
        {
            var t = PlayerLoop.FindType(type);
            return t == null ? null : GetComponent(t);
        }

        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
            found.AddRange(go.GetComponents(type));
            foreach (Transform child in go.transform) Collect(child.gameObject, type, includeInactive, found);
        }

        public Component GetComponentInParent(Type type)
        {
            // Ancestors are searched whether they are active or not, whereas Unity by default
            // looks only at active ones.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        /// <summary>
        /// includeInactive is ignored and inactive ancestors are always included, whereas Unity
        /// skips them unless the flag is true.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (var t = transform; t != null; t = t.parent) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(this, methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            if (!go.activeInHierarchy) return false;
            bool any = Messages.Send(go, methodName, parameter);
            foreach (Transform child in go.transform.Children()) any |= Broadcast(child.gameObject, methodName, parameter);
            return any;
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = transform; t != null; t = t.parent) any |= Messages.Send(t.gameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in PlayerLoop.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0]))
                {
                    var t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return PlayerLoop.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }


        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from
        /// FindGameObjectWithTag, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Cylinder, Plane and Quad get a BoxCollider in this stub, whereas Unity gives the
            // cylinder a CapsuleCollider and the plane and quad a MeshCollider.
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule) go.AddComponent<CapsuleCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }

        // the engine's old shortcut properties
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
