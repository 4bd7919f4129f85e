// Part of the PNet replacement: the wire protocol between the client (PNetU) and the server stand-in
// (stubs/Server), kept here so that both sides use the same code.
//
// Frame: Int32 little-endian count of payload BITS, then ceil(bits / 8) payload bytes. The exact bit
// count travels so that RemainingBits on the receiving side is exact.
// Payload: the bits of a NetOutgoingMessage. The first byte is the Kind; the rest depends on the kind
// (values are written with the NetBuffer calls; a string is Int32 UTF-8 byte count + bytes):
//   Hail               C->S  hail data written by Net.WriteHailMessage
//   Welcome            S->C  UInt16 player id, Double server network time
//   Disconnect         both  String reason (before Welcome it means the connection was refused)
//   StaticRpc          both  Byte rpc id, args
//   RoomChange         S->C  String room (scene) name
//   FinishedRoomChange C->S  String room name (the client has loaded the room)
//   Instantiate        S->C  String prefab path, UInt16 view id, UInt16 owner player id,
//                            3 x Float position, 4 x Float rotation (x, y, z, w), then the data
//   ViewRpc            both  UInt16 view id, Byte rpc id, Byte Mode, args
//   Stream             both  UInt16 view id, then the view's stream data
//   RemoveView         S->C  UInt16 view id, Byte reason code
//   SceneObjectRpc     C->S  UInt16 scene object id, String component type name, String game object
//                            name, String object data (SerializeObjectData), Byte rpc id, args
// "args" are the INetSerializable arguments written one after the other with OnSerialize.
using System;
using System.IO;
using Lidgren.Network;

namespace PNet
{
    public static class Protocol
    {
        public enum Kind : byte
        {
            Hail = 1,
            Welcome = 2,
            Disconnect = 3,
            StaticRpc = 4,
            RoomChange = 5,
            FinishedRoomChange = 6,
            Instantiate = 7,
            ViewRpc = 8,
            Stream = 9,
            RemoveView = 10,
            SceneObjectRpc = 11,
        }

        /// <summary>
        /// Who receives a view RPC. Server: only the server. Others: the server passes it to every other
        /// client. All: like Others, and the sending client runs it itself at once. The buffered modes
        /// route like their plain forms (a server may also keep them for clients that join later).
        /// </summary>
        public enum Mode : byte
        {
            Server = 0,
            Others = 1,
            All = 2,
            OthersBuffered = 3,
            AllBuffered = 4,
        }

        /// <summary>Largest accepted frame, in bits (64 MiB).</summary>
        public const int MaxFrameBits = 64 * 1024 * 1024 * 8;

        // ---------------- framing ----------------

        public static void WriteFrame(Stream stream, NetBuffer message)
        {
            int bits = message.LengthBits;
            byte[] frame = new byte[4 + message.LengthBytes];
            frame[0] = (byte)bits;
            frame[1] = (byte)(bits >> 8);
            frame[2] = (byte)(bits >> 16);
            frame[3] = (byte)(bits >> 24);
            Buffer.BlockCopy(message.Data, 0, frame, 4, message.LengthBytes);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>Reads one frame; null when the stream ended cleanly between frames.</summary>
        public static NetIncomingMessage ReadFrame(Stream stream)
        {
            byte[] header = new byte[4];
            if (!ReadExactly(stream, header, 4, true))
                return null;
            int bits = header[0] | (header[1] << 8) | (header[2] << 16) | (header[3] << 24);
            if (bits < 0 || bits > MaxFrameBits)
                throw new InvalidDataException("Bad frame length " + bits);
            byte[] payload = new byte[(bits + 7) >> 3];
            ReadExactly(stream, payload, payload.Length, false);
            return new NetIncomingMessage(payload, bits);
        }

        static bool ReadExactly(Stream stream, byte[] buffer, int count, bool endAllowed)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0)
                {
                    if (done == 0 && endAllowed) return false;
                    throw new EndOfStreamException("Connection closed inside a frame");
                }
                done += n;
            }
            return true;
        }

        // ---------------- writing ----------------

        public static NetOutgoingMessage Begin(Kind kind)
        {
            NetOutgoingMessage m = new NetOutgoingMessage();
            m.Write((byte)kind);
            return m;
        }

        public static void WriteArgs(NetOutgoingMessage message, INetSerializable[] args)
        {
            if (args == null) return;
            foreach (INetSerializable arg in args)
                if (arg != null)
                    arg.OnSerialize(message);
        }

        public static NetOutgoingMessage Hail(Action<NetOutgoingMessage> writeHail)
        {
            NetOutgoingMessage m = Begin(Kind.Hail);
            if (writeHail != null) writeHail(m);
            return m;
        }

        public static NetOutgoingMessage Welcome(ushort playerId, double serverTime)
        {
            NetOutgoingMessage m = Begin(Kind.Welcome);
            m.Write(playerId);
            m.Write(serverTime);
            return m;
        }

        public static NetOutgoingMessage Disconnect(string reason)
        {
            NetOutgoingMessage m = Begin(Kind.Disconnect);
            m.Write(reason);
            return m;
        }

        public static NetOutgoingMessage StaticRpc(byte rpcId, params INetSerializable[] args)
        {
            NetOutgoingMessage m = Begin(Kind.StaticRpc);
            m.Write(rpcId);
            WriteArgs(m, args);
            return m;
        }

        public static NetOutgoingMessage RoomChange(string room)
        {
            NetOutgoingMessage m = Begin(Kind.RoomChange);
            m.Write(room);
            return m;
        }

        public static NetOutgoingMessage FinishedRoomChange(string room)
        {
            NetOutgoingMessage m = Begin(Kind.FinishedRoomChange);
            m.Write(room);
            return m;
        }

        public static NetOutgoingMessage Instantiate(InstantiateHeader header, params INetSerializable[] data)
        {
            NetOutgoingMessage m = Begin(Kind.Instantiate);
            m.Write(header.PrefabPath);
            m.Write(header.ViewId);
            m.Write(header.OwnerId);
            for (int i = 0; i < 3; i++) m.Write(header.Position[i]);
            for (int i = 0; i < 4; i++) m.Write(header.Rotation[i]);
            WriteArgs(m, data);
            return m;
        }

        public static NetOutgoingMessage ViewRpc(ushort viewId, byte rpcId, Mode mode, params INetSerializable[] args)
        {
            NetOutgoingMessage m = Begin(Kind.ViewRpc);
            m.Write(viewId);
            m.Write(rpcId);
            m.Write((byte)mode);
            WriteArgs(m, args);
            return m;
        }

        /// <summary>A stream frame carrying all the bits of streamData.</summary>
        public static NetOutgoingMessage Stream(ushort viewId, NetBuffer streamData)
        {
            NetOutgoingMessage m = Begin(Kind.Stream);
            m.Write(viewId);
            if (streamData != null) m.Write(streamData);
            return m;
        }

        public static NetOutgoingMessage RemoveView(ushort viewId, byte reason)
        {
            NetOutgoingMessage m = Begin(Kind.RemoveView);
            m.Write(viewId);
            m.Write(reason);
            return m;
        }

        public static NetOutgoingMessage SceneObjectRpc(SceneObjectHeader header, params INetSerializable[] args)
        {
            NetOutgoingMessage m = Begin(Kind.SceneObjectRpc);
            m.Write(header.SceneObjectId);
            m.Write(header.TypeName);
            m.Write(header.ObjectName);
            m.Write(header.ObjectData);
            m.Write(header.RpcId);
            WriteArgs(m, args);
            return m;
        }

        /// <summary>An outgoing copy of all the bits of a received message (to pass a frame on unchanged).</summary>
        public static NetOutgoingMessage Copy(NetIncomingMessage received)
        {
            NetOutgoingMessage m = new NetOutgoingMessage(received.LengthBytes);
            m.Write(received);
            return m;
        }

        // ---------------- reading ----------------
        // Each reader expects the message at its start and leaves it at the args / data that follow.

        public static Kind ReadKind(NetIncomingMessage message)
        {
            message.Position = 0;
            return (Kind)message.ReadByte();
        }

        public static void ReadWelcome(NetIncomingMessage message, out ushort playerId, out double serverTime)
        {
            ReadKind(message);
            playerId = message.ReadUInt16();
            serverTime = message.ReadDouble();
        }

        /// <summary>The reason of a Disconnect frame; the rest of a Hail is left for the hail reader.</summary>
        public static string ReadDisconnect(NetIncomingMessage message)
        {
            ReadKind(message);
            return message.ReadString();
        }

        public static byte ReadStaticRpc(NetIncomingMessage message)
        {
            ReadKind(message);
            return message.ReadByte();
        }

        /// <summary>The room name of a RoomChange or FinishedRoomChange frame.</summary>
        public static string ReadRoom(NetIncomingMessage message)
        {
            ReadKind(message);
            return message.ReadString();
        }

        public static InstantiateHeader ReadInstantiate(NetIncomingMessage message)
        {
            ReadKind(message);
            InstantiateHeader h = new InstantiateHeader();
            h.PrefabPath = message.ReadString();
            h.ViewId = message.ReadUInt16();
            h.OwnerId = message.ReadUInt16();
            for (int i = 0; i < 3; i++) h.Position[i] = message.ReadFloat();
            for (int i = 0; i < 4; i++) h.Rotation[i] = message.ReadFloat();
            return h;
        }

        public static void ReadViewRpc(NetIncomingMessage message, out ushort viewId, out byte rpcId, out Mode mode)
        {
            ReadKind(message);
            viewId = message.ReadUInt16();
            rpcId = message.ReadByte();
            mode = (Mode)message.ReadByte();
        }

        public static ushort ReadStream(NetIncomingMessage message)
        {
            ReadKind(message);
            return message.ReadUInt16();
        }

        public static void ReadRemoveView(NetIncomingMessage message, out ushort viewId, out byte reason)
        {
            ReadKind(message);
            viewId = message.ReadUInt16();
            reason = message.ReadByte();
        }

        public static SceneObjectHeader ReadSceneObjectRpc(NetIncomingMessage message)
        {
            ReadKind(message);
            SceneObjectHeader h = new SceneObjectHeader();
            h.SceneObjectId = message.ReadUInt16();
            h.TypeName = message.ReadString();
            h.ObjectName = message.ReadString();
            h.ObjectData = message.ReadString();
            h.RpcId = message.ReadByte();
            return h;
        }

        /// <summary>The fixed fields of an Instantiate frame.</summary>
        public sealed class InstantiateHeader
        {
            public string PrefabPath = string.Empty;
            public ushort ViewId;
            public ushort OwnerId;
            public float[] Position = new float[3];
            public float[] Rotation = new float[] { 0f, 0f, 0f, 1f };
        }

        /// <summary>The fixed fields of a SceneObjectRpc frame.</summary>
        public sealed class SceneObjectHeader
        {
            public ushort SceneObjectId;
            public string TypeName = string.Empty;
            public string ObjectName = string.Empty;
            public string ObjectData = string.Empty;
            public byte RpcId;
        }
    }
}
