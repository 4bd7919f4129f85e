using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Lidgren.Network;
using LoE.Shared;
using PNet;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of in-world jobs start here: in the game level as the single-player pony of a development
/// build, or online through the server stand-in (login, server, a new character, Play).
/// </summary>
public abstract class World : Scene, IDisposable
{
    protected Server.StandIn server;
    static Server.StandIn running;

    protected static bool Shows(string line) { return Host.Screen.Contains(line); }

    /// <summary>The chat window shows a line ending in text after its time.</summary>
    protected static bool ChatShows(string text) { return Host.Screen.Any(l => l.StartsWith("df label: [") && l.EndsWith("]" + text)); }

    /// <summary>My inventory from the server: 30 bits, a scarf, three apples.</summary>
    protected void Bag() { server.Command("view " + Player.local.name + " " + MyView + " 5 i:30 i:256 i:2 o:true i:10 i:1 o:true i:1 i:3 i:0"); }

    protected static ushort MyView { get { return Player.local.ncc.netview.viewID.guid; } }

    protected static void Wait(Func<bool> condition) { Assert.True(Host.RunUntil(condition, 1500), string.Join("\n", Host.Screen)); }

    /// <summary>Types a line into the chat window and sends it with Return.</summary>
    protected static void Say(string line)
    {
        Host.Type(line, "Chat Input");
        Host.RunFrames(2);
        Host.Key(KeyCode.Return);
        Host.RunFrames(3);
    }

    protected static void SinglePlayer()
    {
        Host.IsDebugBuild = true;
        Scenes.Register();
        Host.Start(Scenes.Level);
        Wait(() => Player.local.gameObject != null);
    }

    /// <summary>Starts the server stand-in (its web side on the port the client downloads from) and the game's main menu.</summary>
    protected void StartOnline()
    {
        // A test whose constructor failed was never disposed: its server goes now, so that the port is free.
        if (running != null) running.Stop();
        server = running = new Server.StandIn { Log = line => { } };
        server.Start(1031, 0);
        Host.RealTime = true;
        Scenes.Register();
        Host.Start();
    }

    protected static void LogIn(string password, string user = "demo")
    {
        Host.Click("Login");
        Host.RunFrames(2);
        Host.Type(user, "Username");
        Host.Type(password, "Password");
        Host.RunFrames(2);
        Host.Click("Log in");
    }

    /// <summary>Logs in to an account of the stand-in (each one's password is its name) and chooses its server.</summary>
    protected static void EnterServer(string user = "demo")
    {
        LogIn(user, user);
        Wait(() => Shows("button: [Local stand-in]"));
        Host.Click("Local stand-in");
        Wait(() => Application.loadedLevelName == "Characters" && Shows("button: [New Pony]"));
    }

    /// <summary>A new pony of this name (and race: earth, unicorn or pegasus; else a random one) enters the world.</summary>
    protected static void Play(string name, string race = null)
    {
        Host.Click("New Pony");
        Host.RunFrames(2);
        if (race != null) Host.Click(race + "Icon");
        Host.Type(name, "Name");
        Host.RunFrames(2);
        Host.Click("Play");
        Wait(() => Application.loadedLevelName == Scenes.Level && Player.local.gameObject != null);
    }

    /// <summary>Online and in the world as a new character of the account (the demo account by default).</summary>
    protected void Online(string name, string race = null, string user = "demo")
    {
        StartOnline();
        EnterServer(user);
        Play(name, race);
    }

    public new void Dispose()
    {
        // Notices are static, as in a running game; each test starts with none.
        NotificationQueue.Remove(NotificationQueue.Queue);
        if (server != null)
        {
            PNetU.Net.Disconnect();
            server.Stop();
            running = null;
        }
        // A fresh process has no login status, which single-player needs (a log-out sets one).
        TwilightSparkle.Status = null;
        // Nor an inventory from the server.
        InventoryBehaviour.myInventory = null;
        base.Dispose();
    }

    /// <summary>A second player enters the world on the stand-in; its pony shows in this game.</summary>
    protected OtherPlayer Meet(string name, CharacterType race = CharacterType.Unknown)
    {
        var other = new OtherPlayer(server.GamePort, name, race);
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
        /// <summary>The last head aim (view RPC 203) that reached it.</summary>
        public Vector3 Aim;

        public OtherPlayer(int port, string name, CharacterType race)
        {
            connection = new FrameConnection(new TcpClient("localhost", port));
            connection.Start();
            connection.Send(Protocol.Hail(new PlayerConnectionData { UserName = name }.OnSerialize));
            connection.Send(Protocol.FinishedRoomChange("Characters"));
            connection.Send(Protocol.StaticRpc(1, new IntSerializer(-1), new PonyData { name = name, race = race }));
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
                else if (kind == Protocol.Kind.Instantiate)
                {
                    var made = Protocol.ReadInstantiate(m);
                    if (made.OwnerId == me) View = made.ViewId;
                }
                else if (kind == Protocol.Kind.ViewRpc)
                {
                    Protocol.ReadViewRpc(m, out caster, out rpc, out mode);
                    if (rpc == 203) Aim = PNetU.Vector3Serializer.Deserialize(m);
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
