// Replacement of PNetU's NetworkView: the component of an object the server instantiated for the client.
// It knows its view id and owner, sends and receives view RPCs and the view's stream, and is removed by
// the server.
using System;
using System.Collections.Generic;
using System.Reflection;
using Lidgren.Network;
using PNet;
using UnityEngine;

namespace PNetU
{
    public class NetworkView : MonoBehaviour
    {
        /// <summary>Seconds between two stream messages of an owned, synchronized view.</summary>
        const float StreamInterval = 0.1f;

        readonly Dictionary<byte, Action<NetIncomingMessage>> subscribed = new Dictionary<byte, Action<NetIncomingMessage>>();
        Action<NetOutgoingMessage> serializeStream;
        int streamSize = 16;
        float nextStream;

        public NetworkView()
        {
            viewID = new NetworkViewId();
            DestroyGameObjectOnNetworkDestroy = true;
            StateSynchronization = NetworkStateSynchronization.Unreliable;
        }

        public NetworkViewId viewID { get; internal set; }

        /// <summary>Player id of the view's owner.</summary>
        public ushort OwnerId { get; internal set; }

        /// <summary>Whether the local player owns the view (set when the server instantiates it).</summary>
        public bool IsMine { get; internal set; }

        /// <summary>Whether removal by the server destroys the game object (else OnRemove's handlers do).</summary>
        public bool DestroyGameObjectOnNetworkDestroy { get; set; }

        public NetworkStateSynchronization StateSynchronization { get; set; }

        /// <summary>
        /// The data that came with the instantiation (read from its start), or null when there was none.
        /// </summary>
        public NetIncomingMessage InstantiateData { get; internal set; }

        /// <summary>Raised once the server's instantiation set the view id and owner.</summary>
        public event Action OnFinishedCreation;

        /// <summary>Raised when the server removes the view, with the server's reason code.</summary>
        public event Action<byte> OnRemove;

        /// <summary>Raised with each stream message another client sent for this view.</summary>
        public event Action<NetIncomingMessage> OnDeserializeStream;

        /// <summary>Sets the method that writes this view's stream, and the stream message's starting size in bytes.</summary>
        public void SetSerializationMethod(Action<NetOutgoingMessage> method, int defaultStreamSize)
        {
            serializeStream = method;
            streamSize = defaultStreamSize;
        }

        public void SetSerializationMethod(Action<NetOutgoingMessage> method)
        {
            serializeStream = method;
        }

        // ---------------- RPCs ----------------

        /// <summary>Sends RPC rpcId of this view to the server.</summary>
        public void RPC(byte rpcId, params INetSerializable[] args)
        {
            RPC(rpcId, UnityEngine.RPCMode.Server, args);
        }

        /// <summary>
        /// Sends RPC rpcId of this view: to the server, or through it to the other clients; with All
        /// (and AllBuffered) this client also runs it at once.
        /// </summary>
        public void RPC(byte rpcId, UnityEngine.RPCMode mode, params INetSerializable[] args)
        {
            Protocol.Mode wireMode = ToWire(mode);
            NetOutgoingMessage message = Protocol.ViewRpc(viewID.guid, rpcId, wireMode, args);
            if (Net.Connected)
                Net.Send(message);
            if (wireMode == Protocol.Mode.All || wireMode == Protocol.Mode.AllBuffered)
            {
                NetIncomingMessage local = new NetIncomingMessage(message);
                ushort v; byte r; Protocol.Mode m;
                Protocol.ReadViewRpc(local, out v, out r, out m);
                ReceiveRpc(rpcId, local);
            }
        }

        static Protocol.Mode ToWire(UnityEngine.RPCMode mode)
        {
            switch (mode)
            {
                case UnityEngine.RPCMode.Others: return Protocol.Mode.Others;
                case UnityEngine.RPCMode.OthersBuffered: return Protocol.Mode.OthersBuffered;
                case UnityEngine.RPCMode.All: return Protocol.Mode.All;
                case UnityEngine.RPCMode.AllBuffered: return Protocol.Mode.AllBuffered;
                default: return Protocol.Mode.Server;
            }
        }

        /// <summary>Makes handler the receiver of RPC rpcId; an existing one is replaced only when overwriteExisting.</summary>
        public void SubscribeToRPC(byte rpcId, Action<NetIncomingMessage> handler, bool overwriteExisting = false)
        {
            if (subscribed.ContainsKey(rpcId) && !overwriteExisting)
            {
                Debug.LogWarning("RPC " + rpcId + " of view " + viewID + " already has a handler");
                return;
            }
            subscribed[rpcId] = handler;
        }

        /// <summary>Subscribes every method of the component marked [Rpc(id)].</summary>
        public void SubscribeMarkedRPCsOnComponent(MonoBehaviour component)
        {
            foreach (KeyValuePair<byte, MethodInfo> marked in MarkedMethods(component.GetType()))
            {
                MethodInfo method = marked.Value;
                MonoBehaviour target = component;
                SubscribeToRPC(marked.Key, msg => method.Invoke(target, new object[] { msg }), true);
            }
        }

        static readonly Dictionary<Type, List<KeyValuePair<byte, MethodInfo>>> markedCache = new Dictionary<Type, List<KeyValuePair<byte, MethodInfo>>>();

        static List<KeyValuePair<byte, MethodInfo>> MarkedMethods(Type type)
        {
            List<KeyValuePair<byte, MethodInfo>> list;
            if (markedCache.TryGetValue(type, out list)) return list;
            list = new List<KeyValuePair<byte, MethodInfo>>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = method.GetParameters();
                    if (ps.Length != 1 || ps[0].ParameterType != typeof(NetIncomingMessage)) continue;
                    foreach (RpcAttribute attribute in method.GetCustomAttributes(typeof(RpcAttribute), false))
                        list.Add(new KeyValuePair<byte, MethodInfo>(attribute.RpcId, method));
                }
            }
            markedCache[type] = list;
            return list;
        }

        /// <summary>
        /// Runs RPC rpcId with the message at its args: the subscribed handler, or else every method
        /// marked [Rpc(rpcId)] on the components of this game object.
        /// </summary>
        internal void ReceiveRpc(byte rpcId, NetIncomingMessage message)
        {
            Action<NetIncomingMessage> handler;
            if (subscribed.TryGetValue(rpcId, out handler))
            {
                handler(message);
                return;
            }
            int start = message.Position;
            bool handled = false;
            foreach (MonoBehaviour component in GetComponents<MonoBehaviour>())
            {
                foreach (KeyValuePair<byte, MethodInfo> marked in MarkedMethods(component.GetType()))
                {
                    if (marked.Key != rpcId) continue;
                    message.Position = start;
                    try
                    {
                        marked.Value.Invoke(component, new object[] { message });
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError("RPC " + rpcId + " on " + name + " failed: " + e.InnerException);
                    }
                    handled = true;
                }
            }
            if (!handled)
                Debug.LogWarning("No handler for RPC " + rpcId + " on view " + viewID + " (" + name + ")");
        }

        // ---------------- finding views ----------------

        /// <summary>Reads a view id (UInt16) from the message and finds that view.</summary>
        public static bool Find(ref NetIncomingMessage message, out NetworkView view)
        {
            ushort id = message.ReadUInt16();
            view = Net.FindView(id);
            return view != null;
        }

        /// <summary>
        /// The same, for callers that pass the view by ref. (C# does not allow overloads that differ
        /// only by ref and out, so this one is generic.)
        /// </summary>
        public static bool Find<TView>(ref NetIncomingMessage message, ref TView view) where TView : NetworkView
        {
            NetworkView found;
            bool ok = Find(ref message, out found);
            view = found as TView;
            return ok && view != null;
        }

        // ---------------- creation, stream, removal ----------------

        internal void FinishCreation()
        {
            if (OnFinishedCreation != null) OnFinishedCreation();
            foreach (NetBehaviour behaviour in GetComponents<NetBehaviour>())
                behaviour.FinishedCreating();
        }

        internal void ReceiveStream(NetIncomingMessage message)
        {
            if (OnDeserializeStream != null) OnDeserializeStream(message);
        }

        internal void NetworkRemove(byte reason)
        {
            Net.ForgetView(this);
            if (OnRemove != null) OnRemove(reason);
            if (DestroyGameObjectOnNetworkDestroy && gameObject)
                Destroy(gameObject);
        }

        void Update()
        {
            if (!IsMine || serializeStream == null || StateSynchronization == NetworkStateSynchronization.Off || !Net.Connected)
                return;
            if (Time.time < nextStream) return;
            nextStream = Time.time + StreamInterval;
            NetOutgoingMessage stream = new NetOutgoingMessage(streamSize);
            serializeStream(stream);
            Net.Send(Protocol.Stream(viewID.guid, stream));
        }

        void OnDestroy()
        {
            Net.ForgetView(this);
        }
    }
}
