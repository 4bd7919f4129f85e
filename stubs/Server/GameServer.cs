// Part of the server stand-in: the game server. One thread accepts connections, handles every client's
// frames (PNet.Protocol over PNet.FrameConnection) and runs the console's lines, so its state needs no
// locks. What it does is only what the client's code expects to be told: the character list, saving a
// character and entering the world, a door's room change, chat and view RPC relay; everything else is logged.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Lidgren.Network;
using LoE.Shared;
using PNet;
using PNetU;
using UnityEngine;

namespace Server
{
    sealed partial class GameServer
    {
        const string CharacterRoom = "Characters";

        readonly StandIn server;
        readonly List<Client> clients = new List<Client>();
        readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
        /// <summary>Buffered view RPCs per view id, sent again to clients that see the view later.</summary>
        readonly Dictionary<ushort, List<NetOutgoingMessage>> buffered = new Dictionary<ushort, List<NetOutgoingMessage>>();
        TcpListener listener;
        Thread loop;
        volatile bool running;
        ushort nextPlayerId = 1, nextViewId = 1;
        int nextCharacterId = 1;

        public GameServer(StandIn server)
        {
            this.server = server;
        }

        sealed class Client
        {
            public FrameConnection Connection;
            public ushort Id;
            public string UserName = string.Empty;
            public Account Account;
            public string Room = string.Empty;
            public Character Character;
            /// <summary>The player's network view, 0 while not in the world.</summary>
            public ushort ViewId;
            /// <summary>In a room that a door led to other than the game level (a minigame), where it has no pony.</summary>
            public bool InMinigame;

            public string Who { get { return Character != null ? Character.Pony.name + " (" + UserName + ", player " + Id + ")" : UserName + " (player " + Id + ")"; } }
        }

        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            running = true;
            loop = new Thread(Loop) { IsBackground = true, Name = "stand-in game server" };
            loop.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            running = false;
            if (loop != null) loop.Join(2000);
            foreach (Client c in clients) c.Connection.Close("server stopped");
            clients.Clear();
            listener.Stop();
        }

        public void Enqueue(string line)
        {
            commands.Enqueue(line);
        }

        void Loop()
        {
            while (running)
            {
                while (listener.Pending())
                {
                    Client c = new Client { Connection = new FrameConnection(listener.AcceptTcpClient()) };
                    c.Connection.Start();
                    clients.Add(c);
                }
                foreach (Client c in clients.ToArray())
                {
                    NetIncomingMessage message;
                    while (c.Connection.TryReceive(out message))
                    {
                        try { Handle(c, message); }
                        catch (Exception e) { server.Log("message from " + c.Who + " failed: " + e.Message); }
                    }
                    if (c.Connection.IsFinished) Leave(c, c.Connection.CloseReason);
                }
                string line;
                while (commands.TryDequeue(out line))
                {
                    try { Command(line); }
                    catch (Exception e) { server.Log("command failed: " + e.Message); }
                }
                Thread.Sleep(5);
            }
        }

        void Handle(Client c, NetIncomingMessage message)
        {
            Protocol.Kind kind = Protocol.ReadKind(message);
            if (c.Id == 0 && kind != Protocol.Kind.Hail)
            {
                server.Log(kind + " before the hail; connection closed");
                c.Connection.Close("no hail");
                return;
            }
            switch (kind)
            {
                case Protocol.Kind.Hail:
                    Hail(c, message);
                    break;
                case Protocol.Kind.Disconnect:
                    c.Connection.Close(Protocol.ReadDisconnect(message));
                    break;
                case Protocol.Kind.FinishedRoomChange:
                    string room = Protocol.ReadRoom(message);
                    if (room != c.Room)
                        server.Log(c.Who + " finished loading " + room + ", but is in " + c.Room);
                    else if (room == CharacterRoom)
                        SendCharacters(c);
                    else if (room == server.Level)
                        EnterWorld(c);
                    else if (!c.InMinigame)
                    {
                        c.InMinigame = true;
                        server.Log(c.Who + " plays " + room);
                    }
                    else
                    {
                        // Loaded again: the client left the minigame for the game level (MinigameHandler.ExitMinigame).
                        c.InMinigame = false;
                        c.Room = server.Level;
                        EnterWorld(c);
                    }
                    break;
                case Protocol.Kind.StaticRpc:
                    StaticRpc(c, Protocol.ReadStaticRpc(message), message);
                    break;
                case Protocol.Kind.ViewRpc:
                    ViewRpc(c, message);
                    break;
                case Protocol.Kind.SceneObjectRpc:
                    Protocol.SceneObjectHeader so = Protocol.ReadSceneObjectRpc(message);
                    if (so.RpcId == 1 && so.TypeName == "SceneSwitchTrigger")
                    {
                        server.Log(c.Who + " takes the door to " + so.ObjectData);
                        ChangeRoom(c, so.ObjectData);
                    }
                    else
                        server.Log("scene object RPC " + so.RpcId + " of " + so.TypeName + " " + so.ObjectData + " from " + c.Who + ": not handled");
                    break;
                case Protocol.Kind.Stream:
                    ushort streamView = Protocol.ReadStream(message);
                    if (streamView == c.ViewId)
                        SendToRoom(c.Room, Protocol.Copy(message), c);
                    break;
                default:
                    server.Log(kind + " from " + c.Who + ": not handled");
                    break;
            }
        }

        void Hail(Client c, NetIncomingMessage message)
        {
            if (c.Id != 0)
            {
                server.Log("second hail from " + c.Who + " ignored");
                return;
            }
            PlayerConnectionData hail = new PlayerConnectionData();
            hail.OnDeserialize(message);
            lock (server.Sessions) server.Sessions.TryGetValue(hail.SessionKey ?? string.Empty, out c.Account);
            c.Id = nextPlayerId++;
            if (c.Account == null)
            {
                // No session from the login (the client's Local Login, or SkipLogin): a guest account of that
                // name (no password hash, so the login never takes it), kept while the server runs.
                string name = string.IsNullOrEmpty(hail.UserName) ? "guest" : hail.UserName;
                lock (server.Accounts)
                {
                    c.Account = server.Accounts.Find(a => a.PassHash == null && a.Name == name);
                    if (c.Account == null) server.Accounts.Add(c.Account = new Account { Name = name, Access = 1 });
                }
                server.Log("hail of '" + hail.UserName + "' without a known session: guest account " + name);
            }
            c.UserName = c.Account.Name;
            server.Log(c.Who + " connected");
            c.Connection.Send(Protocol.Welcome(c.Id, NetTime.Now));
            ChangeRoom(c, CharacterRoom);
        }

        /// <summary>Takes the player out of the world (if in it) and sends the room change.</summary>
        void ChangeRoom(Client c, string room)
        {
            LeaveWorld(c);
            c.Room = room;
            c.Connection.Send(Protocol.RoomChange(room));
        }

        void SendCharacters(Client c)
        {
            List<Character> characters = c.Account.Characters;
            c.Connection.Send(Protocol.StaticRpc((byte)ReceiveRPCs.LetCharacterSelect, new Raw(m =>
            {
                m.Write(characters.Count);
                foreach (Character character in characters) character.Pony.OnSerialize(m);
            })));
            server.Log(c.Who + ": sent " + characters.Count + " characters");
        }

        void StaticRpc(Client c, byte id, NetIncomingMessage message)
        {
            if (id == 1 && c.Room == CharacterRoom)
            {
                int slot = message.ReadInt32();
                PonyData pony = new PonyData();
                pony.OnDeserialize(message);
                SaveAndPlay(c, slot, pony);
            }
            else if (id == 1)
            {
                // The /ponies command: a user's characters, answered as a chat line.
                string user = message.ReadString();
                Account account = server.FindAccount(user);
                string names = account == null ? "no such user" : string.Join(", ", account.Characters.ConvertAll(ch => ch.Pony.name));
                SendChat(c, ChatType.System, "[Ponies]", user + ": " + names);
            }
            else if (id == 3)
            {
                string name = message.ReadString().Trim();
                if (name.Length == 0)
                    SendError(c, "Please enter a name.");
                else if (NameTaken(name, null))
                    SendError(c, "The name " + name + " is taken.");
                else
                    c.Connection.Send(Protocol.StaticRpc((byte)ReceiveRPCs.Announcement, new Raw(m => { m.Write("The name " + name + " is free."); m.Write(5f); })));
            }
            else if (id == PacketType.ChatMessage)
                Chat(c, message);
            else
                server.Log("static RPC " + id + " from " + c.Who + " (" + Arguments(message) + "): not handled");
        }

        /// <summary>What an RPC's arguments hold, for the log: their size, and their whole bytes in hex.</summary>
        static string Arguments(NetIncomingMessage message)
        {
            string size = message.RemainingBits + " bits of arguments";
            if (message.RemainingBits < 8) return size;
            return size + ": " + BitConverter.ToString(message.ReadBytes(message.RemainingBits / 8)).Replace('-', ' ');
        }

        bool NameTaken(string name, Character except)
        {
            foreach (Account account in server.Accounts)
                foreach (Character ch in account.Characters)
                    if (ch != except && string.Equals(ch.Pony.name, name, StringComparison.OrdinalIgnoreCase))
                        return true;
            return false;
        }

        void SaveAndPlay(Client c, int slot, PonyData pony)
        {
            List<Character> characters = c.Account.Characters;
            Character character = slot >= 0 && slot < characters.Count ? characters[slot] : null;
            if (string.IsNullOrEmpty(pony.name) || pony.name.Trim().Length == 0)
            {
                SendError(c, "Please enter a name.");
                return;
            }
            if (NameTaken(pony.name, character))
            {
                SendError(c, "The name " + pony.name + " is taken.");
                return;
            }
            if (character == null)
            {
                character = new Character { Id = nextCharacterId++ };
                characters.Add(character);
            }
            character.Pony = pony;
            c.Character = character;
            server.Log(c.Who + ": character saved; entering " + server.Level);
            ChangeRoom(c, server.Level);
        }

        /// <summary>
        /// The player's view (PlayerBase, owned by the player, instantiated with its PonyData) for everyone
        /// in the room, the others' views for the player, then the room bounds and the time.
        /// </summary>
        void EnterWorld(Client c)
        {
            if (c.Character == null)
            {
                server.Log(c.Who + " is in " + c.Room + " without a character");
                return;
            }
            c.ViewId = nextViewId++;
            SendToRoom(c.Room, InstantiatePlayer(c), null);
            foreach (Client other in clients)
            {
                if (other == c || other.ViewId == 0 || other.Room != c.Room) continue;
                c.Connection.Send(InstantiatePlayer(other));
                List<NetOutgoingMessage> kept;
                if (buffered.TryGetValue(other.ViewId, out kept))
                    foreach (NetOutgoingMessage m in kept) c.Connection.Send(m);
            }
            Bounds bounds = PonyData.DefaultBounds;
            c.Connection.Send(Protocol.StaticRpc((byte)ReceiveRPCs.Utility, new ByteSerializer((byte)UtilRPCs.Bound),
                new Vector3Serializer(bounds.min), new Vector3Serializer(bounds.max)));
            c.Connection.Send(Protocol.StaticRpc((byte)ReceiveRPCs.TimeFromServer, new Raw(m => m.WriteTime(false))));
            server.Log(c.Who + " is in the world in " + c.Room + " with view " + c.ViewId);
        }

        static NetOutgoingMessage InstantiatePlayer(Client c)
        {
            Protocol.InstantiateHeader header = new Protocol.InstantiateHeader { PrefabPath = "PlayerBase", ViewId = c.ViewId, OwnerId = c.Id };
            return Protocol.Instantiate(header, c.Character.Pony);
        }

        void LeaveWorld(Client c)
        {
            if (c.ViewId == 0) return;
            SendToRoom(c.Room, Protocol.RemoveView(c.ViewId, 0), c);
            buffered.Remove(c.ViewId);
            c.ViewId = 0;
        }

        void Leave(Client c, string reason)
        {
            LeaveWorld(c);
            clients.Remove(c);
            server.Log(c.Who + " left: " + reason);
        }

        /// <summary>A view RPC from a client: to the other clients in its room by its mode; Server mode is only logged.</summary>
        void ViewRpc(Client c, NetIncomingMessage message)
        {
            ushort viewId;
            byte rpcId;
            Protocol.Mode mode;
            Protocol.ReadViewRpc(message, out viewId, out rpcId, out mode);
            if (mode == Protocol.Mode.Server)
            {
                server.Log("view RPC " + rpcId + " of view " + viewId + " from " + c.Who + " (" + message.RemainingBits + " bits of arguments): not handled");
                return;
            }
            server.Log("view RPC " + rpcId + " of view " + viewId + " from " + c.Who + " passed on (" + mode + ")");
            NetOutgoingMessage copy = Protocol.Copy(message);
            SendToRoom(c.Room, copy, c);
            if (mode == Protocol.Mode.OthersBuffered || mode == Protocol.Mode.AllBuffered)
            {
                List<NetOutgoingMessage> kept;
                if (!buffered.TryGetValue(viewId, out kept)) buffered[viewId] = kept = new List<NetOutgoingMessage>();
                kept.Add(copy);
            }
        }

        /// <summary>Chat (Byte ChatType, [String receiver for a whisper,] String text) as a ChatMessage.</summary>
        void Chat(Client c, NetIncomingMessage message)
        {
            ChatType type = (ChatType)message.ReadByte();
            string text = message.ReadString(), receiver = null;
            if (type == ChatType.Whisper)
            {
                // The whisper tab sends the text alone; /whisper sends the receiver before it.
                if (message.RemainingBits == 0)
                {
                    SendChat(c, ChatType.System, string.Empty, "Whisper to whom? Syntax: /whisper PlayerName Message");
                    return;
                }
                receiver = text;
                text = message.ReadString();
            }
            ChatMessage chat = new ChatMessage
            {
                chatType = type,
                name = c.Character != null ? c.Character.Pony.name : c.UserName,
                text = text,
                CharacterId = c.Character != null ? c.Character.Id : -1,
                accessLevel = c.Account.Access,
            };
            server.Log("chat " + type + " from " + c.Who + (receiver != null ? " to " + receiver : string.Empty) + ": " + chat.text);
            NetOutgoingMessage frame = Protocol.StaticRpc((byte)ReceiveRPCs.Chat, chat);
            if (receiver != null)
            {
                List<Client> to = clients.FindAll(o => o.Character != null && o.Character.Pony.name.StartsWith(receiver, StringComparison.OrdinalIgnoreCase));
                if (to.Count == 0)
                {
                    SendChat(c, ChatType.System, string.Empty, "No player named " + receiver + " is online.");
                    return;
                }
                if (!to.Contains(c)) to.Add(c);
                foreach (Client o in to) o.Connection.Send(frame);
            }
            else if (type == ChatType.Global)
            {
                foreach (Client o in clients)
                    if (o.ViewId != 0) o.Connection.Send(frame);
            }
            else
                SendToRoom(c.Room, frame, null);
        }

        void SendChat(Client c, ChatType type, string name, string text)
        {
            c.Connection.Send(Protocol.StaticRpc((byte)ReceiveRPCs.Chat, new ChatMessage { chatType = type, name = name, text = text }));
        }

        void SendError(Client c, string text)
        {
            c.Connection.Send(Protocol.StaticRpc((byte)ReceiveRPCs.Error, new StringSerializer(text)));
        }

        /// <summary>Sends to every client in the world in the room, but not to except.</summary>
        void SendToRoom(string room, NetOutgoingMessage message, Client except)
        {
            foreach (Client o in clients)
                if (o != except && o.ViewId != 0 && o.Room == room)
                    o.Connection.Send(message);
        }

        /// <summary>RPC arguments written by a function.</summary>
        sealed class Raw : INetSerializable
        {
            readonly Action<NetOutgoingMessage> write;
            public Raw(Action<NetOutgoingMessage> write) { this.write = write; }
            public void OnSerialize(NetOutgoingMessage message) { write(message); }
            public void OnDeserialize(NetIncomingMessage message) { }
        }
    }
}
