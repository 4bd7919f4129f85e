/*
 * Sends static RPCs to the player Pip through Rpc and checks what each does in the chat window,
 * the notification queue, the HUD, the pony's position, the day clock and the room bounds, and
 * what follows when the server goes away. The constructor brings Pip online and then records each
 * server log line under a lock; ServerLogged searches those lines for a fragment and Chatted needs
 * an exact chat line. Each test waits on one visible effect first, because Rpc returns before the
 * client has acted.
 */
using System.Collections.Generic;
using System.Linq;
using LoE.Shared;
using UnityEngine;
using Xunit;

/// <summary>What the server's static RPCs do in the world, sent from the stand-in's console.</summary>
public class ServerMessagesTests : World
{
    readonly List<string> serverLog = new List<string>();

    public ServerMessagesTests()
    {
        // xUnit never calls Dispose when a constructor throws, so the catch tears the world down
        // itself before rethrowing.
        try { Online("Pip"); }
        catch { Dispose(); throw; }
        server.Log = line => { lock (serverLog) serverLog.Add(line); };
    }

    void Rpc(string line) { server.Command("rpc Pip " + line); }

    static bool Chatted(string text) { return ChatBox.Instance.ChatStrings.Any(m => m.text == text); }

    bool ServerLogged(string text) { lock (serverLog) return serverLog.Any(l => l.Contains(text)); }

    [Fact]
    public void AnnouncementRenameAndPartyNoteShowInTheChatWindow()
    {
        Rpc("3 s:\"Restart soon\" f:30");
        Rpc("4 s:Old s:New");
        Rpc("20 b:30 i:7 o:true");
        // The wait is on the last of the three RPCs, and the checks below expect the earlier two
        // to have arrived by then.
        Wait(() => ChatShows("Join Party: 7 - Owner: True"));
        Assert.True(ChatShows("[Announcement]: Restart soon"), Host.ScreenText);
        Assert.True(ChatShows("[Rename]: Old to New"), Host.ScreenText);
        // The announcement is also queued as a notification, and it is the newest entry.
        Assert.Equal("Restart soon", NotificationQueue.Last.Message);
    }

    [Fact]
    public void NoticesPopUpAndTheHudButtonListsAndDismissesThem()
    {
        Rpc("3 s:\"Restart soon\" f:30");
        // The df label counts the notices: 1 after the announcement, 0 after Dismiss.
        Wait(() => Shows("df label: 1"));
        Assert.Contains("Restart soon", Host.ScreenText);
        Host.Click("Notifications");
        Host.RunFrames(2);
        Assert.True(NotificationBox.Instance.IsOpen);
        Host.Click("Dismiss");
        Wait(() => Shows("df label: 0"));
        Assert.Empty(NotificationQueue.Queue);
    }

    [Fact]
    public void ServerErrorShowsABox()
    {
        Rpc("2 s:\"Name taken\"");
        Wait(() => Host.ScreenText.Contains("Name taken"));
        Assert.Contains("Error", Host.ScreenText);
    }

    [Fact]
    public void TeleportMovesThePony()
    {
        // The vector argument is x,y,z, so the pony ends at x 12 and z −7.
        Rpc("5 v:12,0,-7");
        Wait(() => Player.local.trans.position.x == 12f);
        Assert.Equal(-7f, Player.local.trans.position.z);
    }

    [Fact]
    public void ServerTimeSetsTheDayClock()
    {
        // The float sent is NetTime.ClockOffset plus 5000, and the day clock must then pass 4000.
        Rpc("6 f:" + (Lidgren.Network.NetTime.ClockOffset + 5000));
        Wait(() => DayNightController.Time > 4000);
    }

    [Fact]
    public void RoomBoundsComeAsMinimumThenMaximum()
    {
        Rpc("210 b:58 v:-50,-10,-60 v:50,40,60");
        // Waiting on max and then reading min relies on one RPC setting both.
        Wait(() => PositionRotationSynchronization.RoomBounds.max == new Vector3(50, 40, 60));
        Assert.Equal(new Vector3(-50, -10, -60), PositionRotationSynchronization.RoomBounds.min);
    }

    [Fact]
    public void NpcDialogOpensShowsItsLinesAndCloses()
    {
        Rpc("10");
        Rpc("11 s:\"Welcome to town\" s:Guard u:0");
        Rpc("12 i:2 o:true s:Thanks o:true s:Bye");
        Wait(() => Shows("button: [Thanks]"));
        Assert.Contains("button: [Welcome to town]", Host.Screen);
        Assert.Contains("label: Guard", Host.Screen);
        Rpc("13");
        Wait(() => !Shows("button: [Welcome to town]"));
    }

    [Fact]
    public void AcceptingAPartyInviteJoinsThroughTheServer()
    {
        Rpc("20 b:33 i:7 s:Bob");
        Wait(() => Host.ScreenText.Contains("Bob has invited you"));
        Host.Click("Yes");
        Wait(() => ServerLogged("static RPC 20 from"));
        // Clicking Yes both sends static RPC 20 and writes the joined line to chat, with Bob's
        // name taken from the invite.
        Assert.True(Chatted("You have joined Bob's party."));
    }

    [Fact]
    public void FriendStatusNotifiesOnlyOnChangesAfterTheFirstBatch()
    {
        // Reset so the next batch counts as the first.
        NetworkMenu.FriendUpdateCount = 0;
        Rpc("20 b:22 i:1 o:true b:0 s:alice s:Alicia u:0 i:9");
        // The first batch only files the friend under database id 9, with no notice.
        Wait(() => InfoBook.Friends.ByDatabase.ContainsKey(9));
        Assert.Null(NotificationQueue.Last);
        Rpc("20 b:22 i:1 o:true b:1 s:alice s:Alicia u:3 i:9");
        // The second batch sets the online flag with u value 3, which keys OnlineFriends, and
        // queues the online message.
        Wait(() => InfoBook.Friends.OnlineFriends.ContainsKey(3));
        Assert.Equal("alice is online.", NotificationQueue.Last.Message);
    }

    [Fact]
    public void TradeRequestPopsUpAndAFailureReplacesIt()
    {
        Rpc("40 b:1 u:5 u:1 s:Bob s:Pip");
        Wait(() => Host.ScreenText.Contains("request to trade from 5[Bob]"));
        Rpc("40 b:2 u:5 u:1 s:Bob s:Pip");
        // A failure for the same two users takes the request's text off the screen and leaves a
        // TradingFailureNotification as the newest entry.
        Wait(() => !Host.ScreenText.Contains("request to trade from 5[Bob]"));
        Assert.IsType<TradingFailureNotification>(NotificationQueue.Last);
    }

    [Fact]
    public void LosingTheServerOffersTheWayBackToTheMenu()
    {
        server.Stop();
        Wait(() => Shows("button: [Return to Menu]"));
        Assert.Contains("Disconnected", Host.ScreenText);
        Host.Click("Return to Menu");
        // The wait needs both the MainMenu level loaded and its Login button drawn.
        Wait(() => Application.loadedLevelName == "MainMenu" && Shows("button: [Login]"));
    }
}
