// Replacement of PNetU's static Net: the client's connection to the game server. The socket is read on a
// background thread and the frames are handled on the engine's main thread, from the Update of a hidden
// persistent component (see NetPump).
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;
using Lidgren.Network;
using PNet;
using PNetC;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PNetU
{
    public static class Net
    {
        static FrameConnection connection;
        static TcpClient connectingClient;
        static Task connecting;
        static NetOutgoingMessage hail;
        static NetPump pump;
        static bool waitingForRoomChange;
        static string currentRoom = string.Empty;
        static readonly Dictionary<ushort, NetworkView> views = new Dictionary<ushort, NetworkView>();
        static readonly Queue<Action> pendingEvents = new Queue<Action>();

        static Net()
        {
            Status = NetConnectionStatus.Disconnected;
            StatusReason = string.Empty;
        }

        /// <summary>Writes the client's hail data (login) into the first message sent on connecting.</summary>
        public static Action<NetOutgoingMessage> WriteHailMessage;

        /// <summary>The server moved this client to another room (scene); call FinishedRoomChange when it is loaded.</summary>
        public static event Action<string> OnRoomChange;

        /// <summary>A static RPC from the server, with its id and the message at its args.</summary>
        public static event Action<byte, NetIncomingMessage> ProcessRPC;

        public static event Action OnConnectedToServer;

        /// <summary>The server closed the connection or it was lost; the reason is in StatusReason.</summary>
        public static event Action OnDisconnectedFromServer;

        /// <summary>Connecting failed (refused, unreachable, or cancelled by Disconnect: "disconnecting").</summary>
        public static event Action<string> OnFailedToConnect;

        public static NetConnectionStatus Status { get; private set; }

        public static string StatusReason { get; private set; }

        /// <summary>This client's player id, given by the server.</summary>
        public static ushort PlayerId { get; private set; }

        /// <summary>Local network time in seconds (NetTime.Now).</summary>
        public static double Time { get { return NetTime.Now; } }

        internal static bool Connected { get { return Status == NetConnectionStatus.Connected && connection != null && !connection.IsClosed; } }

        /// <summary>Connects to the server at the configured host and port, and sends the hail.</summary>
        public static void Connect(ClientConfiguration configuration)
        {
            CloseConnection();
            EnsurePump();
            pendingEvents.Clear();
            views.Clear();
            waitingForRoomChange = false;
            PlayerId = 0;
            Status = NetConnectionStatus.InitiatedConnect;
            StatusReason = string.Empty;
            hail = Protocol.Hail(WriteHailMessage);
            connectingClient = new TcpClient();
            // Connecting opens a plain TCP socket to the configured host and port in this stub,
            // unlike PNetU, which connects through a Lidgren NetClient over UDP.
            connecting = connectingClient.ConnectAsync(configuration.Host, configuration.Port);
        }

        /// <summary>Closes the connection. While still connecting this reports OnFailedToConnect("disconnecting").</summary>
        public static void Disconnect()
        {
            if (Status == NetConnectionStatus.Disconnected)
                return;
            bool wasConnecting = Status != NetConnectionStatus.Connected;
            if (connection != null)
                connection.Send(Protocol.Disconnect("disconnecting"));
            CloseConnection();
            Status = NetConnectionStatus.Disconnected;
            StatusReason = "disconnecting";
            if (wasConnecting)
                pendingEvents.Enqueue(() => { if (OnFailedToConnect != null) OnFailedToConnect("disconnecting"); });
        }

        /// <summary>Sends static RPC rpcId to the server (nothing is sent while not connected).</summary>
        public static void RPC(byte rpcId, params INetSerializable[] args)
        {
            if (Connected)
                connection.Send(Protocol.StaticRpc(rpcId, args));
        }

        /// <summary>Tells the server that the room given by OnRoomChange is loaded, and resumes handling messages.</summary>
        public static void FinishedRoomChange()
        {
            waitingForRoomChange = false;
            if (Connected)
                connection.Send(Protocol.FinishedRoomChange(currentRoom));
        }

        // ---------------- used by the other PNet types ----------------

        internal static void Send(NetOutgoingMessage message)
        {
            if (Connected) connection.Send(message);
        }

        /// <summary>The live view with this id, or null.</summary>
        internal static NetworkView FindView(ushort id)
        {
            NetworkView view;
            if (views.TryGetValue(id, out view) && view) return view;
            return null;
        }

        internal static void ForgetView(NetworkView view)
        {
            NetworkView known;
            if (views.TryGetValue(view.viewID.guid, out known) && ReferenceEquals(known, view))
                views.Remove(view.viewID.guid);
        }

        static void EnsurePump()
        {
            if (pump) return;
            GameObject holder = new GameObject("PNetU Net");
            Object.DontDestroyOnLoad(holder);
            pump = holder.AddComponent<NetPump>();
        }

        static void CloseConnection()
        {
            if (connection != null) connection.Close("disconnecting");
            connection = null;
            if (connectingClient != null && connection == null && connecting != null && !connecting.IsCompleted)
            {
                try { connectingClient.Close(); } catch (Exception) { }
            }
            connectingClient = null;
            connecting = null;
        }

        // ---------------- the pump ----------------

        /// <summary>Runs once a frame: finishes connecting, handles received frames, notices a lost connection.</summary>
        internal static void Pump()
        {
            while (pendingEvents.Count > 0)
                pendingEvents.Dequeue()();

            if (connecting != null && connecting.IsCompleted)
            {
                Task done = connecting;
                TcpClient client = connectingClient;
                connecting = null;
                connectingClient = null;
                if (done.IsFaulted || done.IsCanceled || !client.Connected)
                {
                    Exception e = done.Exception != null ? done.Exception.GetBaseException() : null;
                    try { client.Close(); } catch (Exception) { }
                    Fail(e != null ? e.Message : "could not connect");
                    return;
                }
                connection = new FrameConnection(client);
                connection.Start();
                connection.Send(hail);
            }

            if (connection == null) return;

            NetIncomingMessage message;
            while (!waitingForRoomChange && connection != null && connection.TryReceive(out message))
            {
                try
                {
                    Handle(message);
                }
                catch (Exception e)
                {
                    Debug.LogError("PNetU: handling a " + SafeKind(message) + " message failed: " + e);
                }
            }

            if (connection != null && connection.IsFinished)
                Lost(connection.CloseReason ?? "connection closed");
        }

        static string SafeKind(NetIncomingMessage message)
        {
            try { return Protocol.ReadKind(message).ToString(); }
            catch (Exception) { return "bad"; }
        }

        static void Fail(string reason)
        {
            CloseConnection();
            Status = NetConnectionStatus.Disconnected;
            StatusReason = reason;
            if (OnFailedToConnect != null) OnFailedToConnect(reason);
        }

        static void Lost(string reason)
        {
            bool wasConnected = Status == NetConnectionStatus.Connected;
            CloseConnection();
            Status = NetConnectionStatus.Disconnected;
            StatusReason = reason;
            if (wasConnected)
            {
                if (OnDisconnectedFromServer != null) OnDisconnectedFromServer();
            }
            else if (OnFailedToConnect != null)
                OnFailedToConnect(reason);
        }

        static void Handle(NetIncomingMessage message)
        {
            Protocol.Kind kind = Protocol.ReadKind(message);
            switch (kind)
            {
                case Protocol.Kind.Welcome:
                {
                    ushort playerId;
                    double serverTime;
                    Protocol.ReadWelcome(message, out playerId, out serverTime);
                    PlayerId = playerId;
                    NetTime.ClockOffset = serverTime - NetTime.Now;
                    Status = NetConnectionStatus.Connected;
                    StatusReason = string.Empty;
                    if (OnConnectedToServer != null) OnConnectedToServer();
                    break;
                }
                case Protocol.Kind.Disconnect:
                    Lost(Protocol.ReadDisconnect(message));
                    break;
                case Protocol.Kind.StaticRpc:
                {
                    byte rpcId = Protocol.ReadStaticRpc(message);
                    if (ProcessRPC != null)
                        ProcessRPC(rpcId, message);
                    else
                        Debug.LogWarning("PNetU: no handler for static RPC " + rpcId);
                    break;
                }
                case Protocol.Kind.RoomChange:
                    currentRoom = Protocol.ReadRoom(message);
                    if (OnRoomChange != null)
                    {
                        waitingForRoomChange = true;
                        OnRoomChange(currentRoom);
                    }
                    else
                        FinishedRoomChange();
                    break;
                case Protocol.Kind.Instantiate:
                    Instantiate(message);
                    break;
                case Protocol.Kind.ViewRpc:
                {
                    ushort viewId;
                    byte rpcId;
                    Protocol.Mode mode;
                    Protocol.ReadViewRpc(message, out viewId, out rpcId, out mode);
                    NetworkView view = FindView(viewId);
                    if (view != null)
                        view.ReceiveRpc(rpcId, message);
                    else
                        Debug.LogWarning("PNetU: RPC " + rpcId + " for unknown view " + viewId);
                    break;
                }
                case Protocol.Kind.Stream:
                {
                    NetworkView view = FindView(Protocol.ReadStream(message));
                    if (view != null) view.ReceiveStream(message);
                    break;
                }
                case Protocol.Kind.RemoveView:
                {
                    ushort viewId;
                    byte reason;
                    Protocol.ReadRemoveView(message, out viewId, out reason);
                    NetworkView view = FindView(viewId);
                    if (view != null) view.NetworkRemove(reason);
                    break;
                }
                default:
                    Debug.LogWarning("PNetU: unexpected " + kind + " message from the server");
                    break;
            }
        }

        /// <summary>
        /// Loads the prefab through Resources, instantiates it, gets or adds its NetworkView, sets id,
        /// owner and IsMine, and raises OnFinishedCreation.
        /// </summary>
        static void Instantiate(NetIncomingMessage message)
        {
            Protocol.InstantiateHeader header = Protocol.ReadInstantiate(message);
            GameObject prefab = Resources.Load(header.PrefabPath) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("PNetU: cannot instantiate view " + header.ViewId + ": no prefab at " + header.PrefabPath);
                return;
            }
            Vector3 position = new Vector3(header.Position[0], header.Position[1], header.Position[2]);
            Quaternion rotation = new Quaternion(header.Rotation[0], header.Rotation[1], header.Rotation[2], header.Rotation[3]);
            GameObject instance = (GameObject)Object.Instantiate(prefab, position, rotation);
            NetworkView view = instance.GetComponent<NetworkView>();
            if (view == null) view = instance.AddComponent<NetworkView>();

            NetworkView old = FindView(header.ViewId);
            if (old != null && old != view)
            {
                Debug.LogWarning("PNetU: view " + header.ViewId + " instantiated again; the old one is removed");
                old.NetworkRemove(0);
            }

            view.viewID = new NetworkViewId(header.ViewId);
            view.OwnerId = header.OwnerId;
            view.IsMine = header.OwnerId == PlayerId;
            if (message.RemainingBits > 0)
            {
                int start = message.Position;
                view.InstantiateData = new NetIncomingMessage(message.Data, message.LengthBits);
                view.InstantiateData.Position = start;
            }
            views[header.ViewId] = view;
            view.FinishCreation();
        }
    }

    /// <summary>The hidden persistent component whose Update runs Net's pump.</summary>
    internal sealed class NetPump : MonoBehaviour
    {
        void Update()
        {
            Net.Pump();
        }
    }
}
