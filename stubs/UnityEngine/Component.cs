// Stand-in of UnityEngine.Component, Behaviour and MonoBehaviour (engine stand-in, see README).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public Component GetComponentInParent(Type type) { return gameObject.GetComponentInParent(type); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObject.SendMessageUpwards(methodName, value, options); }

        // the engine's old shortcut properties
        public Renderer renderer { get { return gameObject.renderer; } }
        public Collider collider { get { return gameObject.collider; } }
        public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
        public Camera camera { get { return gameObject.camera; } }
        public Light light { get { return gameObject.light; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Animation animation { get { return gameObject.animation; } }
        public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
        public ParticleEmitter particleEmitter { get { return gameObject.particleEmitter; } }
        public GUITexture guiTexture { get { return gameObject.guiTexture; } }
        public GUIText guiText { get { return gameObject.guiText; } }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObject != null && gameObject.Live && awoken) PlayerLoop.SetEnabled(this, value);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = Messages.Invoke(this, methodName, value) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var c = StartCoroutine(routine);
            c.methodName = methodName;
            return c;
        }


        public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, c => c.Root == routine); }
        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutines(this, c => c == routine); }
        public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { PlayerLoop.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }
        public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
    }
}
