using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using Lidgren.Network;
using LoE.Shared;
using PNet;
using UnityEngine;

/// <summary>Online in the world, with the server stand-in's log kept, to see what reached the server.</summary>
public abstract class Listening : World
{
    readonly List<string> heard = new List<string>();

    protected void Join(string name)
    {
        Online(name);
        server.Log = line => { lock (heard) heard.Add(line); };
    }

    protected bool Heard(string text)
    {
        lock (heard) return heard.Exists(line => line.Contains(text));
    }

    /// <summary>How many lines of the server's log hold all these texts.</summary>
    protected int Times(params string[] texts)
    {
        lock (heard) return heard.FindAll(line => System.Array.TrueForAll(texts, line.Contains)).Count;
    }

    protected ushort MyView { get { return Player.local.ncc.netview.viewID.guid; } }

    /// <summary>A second player enters the world on the stand-in; its pony shows in this game.</summary>
    protected OtherPlayer Meet(string name)
    {
        var other = new OtherPlayer(server.GamePort, name);
        Wait(() => GameObject.Find(name) != null && other.View != 0);
        return other;
    }

    /// <summary>
    /// Another game on the stand-in, as its protocol sees it: it joins as a guest, makes a character and enters
    /// the world, and casts back every cast that reaches it, with the same message from its own pony (a cast at
    /// its pony comes back at the caster).
    /// </summary>
    protected sealed class OtherPlayer
    {
        readonly FrameConnection connection;
        public volatile ushort View;

        public OtherPlayer(int port, string name)
        {
            connection = new FrameConnection(new TcpClient("localhost", port));
            connection.Start();
            connection.Send(Protocol.Hail(new PlayerConnectionData { UserName = name }.OnSerialize));
            connection.Send(Protocol.FinishedRoomChange("Characters"));
            connection.Send(Protocol.StaticRpc(1, new IntSerializer(-1), new PonyData { name = name }));
            connection.Send(Protocol.FinishedRoomChange(Scenes.Level));
            new Thread(Play) { IsBackground = true }.Start();
        }

        void Play()
        {
            ushort me = 0, caster;
            double time;
            byte rpc;
            Protocol.Mode mode;
            while (!connection.IsFinished)
            {
                NetIncomingMessage m;
                if (!connection.TryReceive(out m)) { Thread.Sleep(5); continue; }
                var kind = Protocol.ReadKind(m);
                if (kind == Protocol.Kind.Welcome) Protocol.ReadWelcome(m, out me, out time);
                else if (kind == Protocol.Kind.Instantiate && Protocol.ReadInstantiate(m).OwnerId == me) View = Protocol.ReadInstantiate(m).ViewId;
                else if (kind == Protocol.Kind.ViewRpc)
                {
                    Protocol.ReadViewRpc(m, out caster, out rpc, out mode);
                    if (rpc != 61 || m.RemainingBits < 24 * 8) continue;
                    // Skill id, position, level and time: 24 bytes, then a target's view id.
                    var cast = new NetOutgoingMessage();
                    cast.Write(m.ReadBytes(24));
                    if (m.RemainingBits == 16) cast.Write(caster);
                    connection.Send(Protocol.ViewRpc(View, rpc, mode, new Bits(cast)));
                }
            }
        }

        sealed class Bits : INetSerializable
        {
            readonly NetOutgoingMessage bits;
            public Bits(NetOutgoingMessage bits) { this.bits = bits; }
            public void OnSerialize(NetOutgoingMessage message) { message.Write(bits); }
            public void OnDeserialize(NetIncomingMessage message) { }
        }
    }
}
