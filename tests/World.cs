using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of in-world jobs start here: in the game level as the single-player pony of a development
/// build, or online through the server stand-in (login, server, a new character, Play).
/// </summary>
public abstract class World : Scene, IDisposable
{
    protected Server.StandIn server;

    protected static bool Shows(string line) { return Host.Screen.Contains(line); }

    /// <summary>The chat window shows a line ending in text after its time.</summary>
    protected static bool ChatShows(string text) { return Host.Screen.Any(l => l.StartsWith("df label: [") && l.EndsWith("]" + text)); }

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
        server = new Server.StandIn { Log = line => { } };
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

    /// <summary>Online and in the world as a new character of the demo account.</summary>
    protected void Online(string name, string race = null)
    {
        StartOnline();
        EnterServer();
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
        }
        // A fresh process has no login status, which single-player needs (a log-out sets one).
        TwilightSparkle.Status = null;
        // Nor an inventory from the server.
        InventoryBehaviour.myInventory = null;
        base.Dispose();
    }
}
