using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>From the main menu into the world, as a player goes, against the server stand-in.</summary>
public class WayInTests : Scene, IDisposable
{
    readonly Server.StandIn server = new Server.StandIn { Log = line => { } };

    public WayInTests()
    {
        // The client fetches the game data from port 1031 of the chosen server, whatever its game port.
        server.Start(1031, 0);
        Host.RealTime = true;
        Scenes.Register();
        Host.Start();
    }

    public new void Dispose()
    {
        PNetU.Net.Disconnect();
        server.Stop();
        // A fresh process has no login status, which single-player needs.
        TwilightSparkle.Status = null;
        base.Dispose();
    }

    static bool Shows(string line) { return Host.Screen.Contains(line); }

    static void Wait(Func<bool> condition) { Assert.True(Host.RunUntil(condition, 500), string.Join("\n", Host.Screen)); }

    static void LogIn(string password)
    {
        Host.Click("Login");
        Host.RunFrames(2);
        Host.Type("demo", "Username");
        Host.Type(password, "Password");
        Host.RunFrames(2);
        Host.Click("Log in");
    }

    void EnterServer()
    {
        LogIn("demo");
        Wait(() => Shows("button: [Local stand-in]"));
        Host.Click("Local stand-in");
        Wait(() => Application.loadedLevelName == "Characters" && Shows("button: [New Pony]"));
    }

    [Fact]
    public void AWrongPasswordShowsTheRefusal()
    {
        LogIn("wrong");
        Wait(() => Shows("button: [Close]"));
        Assert.Contains(Host.Screen, line => line.Contains("wrong user name or password"));
    }

    [Fact]
    public void ChoosingAServerDownloadsItsDataAndConnects()
    {
        EnterServer();
        Assert.EndsWith(Path.Combine("data", "Items.xml"), Directory.GetFiles(WebDataLoader.DRIVE_DATA_LOCATION, "Items.xml", SearchOption.AllDirectories).Single());
        Assert.StartsWith(Host.PersistentDataPath, WebDataLoader.DRIVE_DATA_LOCATION);
        Assert.NotNull(LoE.Data.StaticData.Items);
    }

    [Fact]
    public void ANewCharacterSavedAndPlayedStandsInTheWorld()
    {
        EnterServer();
        Host.Click("New Pony");
        Host.RunFrames(2);
        Host.Type("Dusk", "Name");
        Host.RunFrames(2);
        Host.Click("Play");
        Wait(() => Application.loadedLevelName == Scenes.Level && Player.local.gameObject != null);
        Assert.Equal("Dusk", Player.local.name);
        Assert.True(Player.local.ncc.netview.IsMine);
    }
}
