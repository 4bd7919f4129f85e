/*
 * Drives HUD features by sending RPCs to the player Dusk through server.Command, then checks the
 * screen, the chat window and what the server logs back. The constructor brings Dusk online and
 * then collects each server log line into received. That list is locked, because the log callback
 * writes to it while WaitForServer polls it for a fragment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>HUD jobs the server drives, sent from the stand-in's console to a player in the world.</summary>
public class ServerDrivenHudTests : World, System.IDisposable
{
    readonly List<string> received = new List<string>();

    public ServerDrivenHudTests()
    {
        Online("Dusk");
        server.Log = line => { lock (received) received.Add(line); };
    }

    /// <summary>The popups these leave would outlive the test in the static queue, as they don't outlive a process.</summary>
    public new void Dispose()
    {
        NotificationQueue.Remove(NotificationQueue.Queue.ToArray());
        base.Dispose();
    }

    void WaitForServer(string part) { Wait(() => { lock (received) return received.Any(l => l.Contains(part)); }); }

    /// <summary>
    /// Last throws on an empty chat, so callers read it only after a command has written a reply.
    /// </summary>
    static string LastChat { get { return ChatBox.Instance.ChatStrings.Last().text; } }

    /// <summary>
    /// Prefix for view RPCs aimed at Dusk's own view; MyView is read anew on each use.
    /// </summary>
    string View { get { return "view Dusk " + MyView + " "; } }

    [Fact]
    public void AnnouncementShowsUntilItsTimeRunsOut()
    {
        server.Command("rpc Dusk 3 s:\"Server restart\" f:1");
        Wait(() => Shows("label: Server restart"));
        // 1.5 seconds of frames outlasts the time of 1 sent with the announcement (f:1), so by
        // then the label must be gone.
        Frames(1.5f);
        Assert.DoesNotContain("label: Server restart", Host.Screen);
    }

    [Fact]
    public void DialogShowsTheLineAndSendsTheChosenOption()
    {
        server.Command("rpc Dusk 10");
        server.Command("rpc Dusk 11 s:\"Hello there, traveller.\" s:Mayor_npc_1 u:0");
        // The option list is a count, 2 here, then a flag and a label for each option; the dialog
        // at the end of the next test uses a count of 1.
        server.Command("rpc Dusk 12 i:2 o:true s:Yes o:true s:No");
        Wait(() => Shows("button: [Yes]"));
        Assert.Contains("button: [Hello there, traveller.]", Host.Screen);
        Assert.Contains("label: Mayor", Host.Screen);
        Host.Click("Yes");
        // Clicking Yes must make Dusk send static RPC 12 to the server.
        WaitForServer("static RPC 12 from Dusk");
        server.Command("rpc Dusk 13");
        Wait(() => !Shows("label: Mayor"));
    }

    [Fact]
    public void OptionsBrowsedInAnEndedDialogLeaveTheNextDialogWhole()
    {
        // The button font size is read before browsing, so it can be checked unchanged after the
        // next arrow is clicked.
        int fontSize = DialogBox.Instance.skin.button.fontSize;
        server.Command("rpc Dusk 10");
        server.Command("rpc Dusk 11 s:Hi s:Mayor_npc_1 u:0");
        server.Command("rpc Dusk 12 i:2 o:true s:Yes o:true s:No");
        Wait(() => Shows("button: [Yes]"));
        Host.Click("nextArrow on");
        Wait(() => Shows("button: [No]"));
        Assert.Equal(fontSize, DialogBox.Instance.skin.button.fontSize);
        // The first dialog is ended and a new one is started; its single option must still show.
        server.Command("rpc Dusk 13");
        server.Command("rpc Dusk 10");
        server.Command("rpc Dusk 11 s:Bye s:Mayor_npc_1 u:0");
        server.Command("rpc Dusk 12 i:1 o:true s:Farewell");
        Wait(() => Shows("button: [Farewell]"));
    }

    [Fact]
    public void AFriendGoingOfflineIsNotifiedAfterTheFirstList()
    {
        // As in a fresh process, no friend list has come yet.
        NetworkMenu.FriendUpdateCount = 0;
        // The first list after the reset flags Ace online but raises no notice; only the second
        // list, which changes the flag to 0, notifies.
        server.Command("rpc Dusk 20 b:22 i:1 o:true b:1 s:Ace s:\"Ace Star\" u:5 i:7");
        Host.RunFrames(10);
        Assert.DoesNotContain("label: Ace is online.", Host.Screen);
        server.Command("rpc Dusk 20 b:22 i:1 o:true b:0 s:Ace s:\"Ace Star\" u:0 i:7");
        Wait(() => Shows("label: Ace is offline."));
    }

    [Fact]
    public void InventoryFromTheServerIsListedAndWornOnRequest()
    {
        Bag();
        Host.RunFrames(10);
        Say("/inventory");
        // The reply lists the items Bag sent, with name and count on each line, under an Inventory
        // heading.
        Assert.Equal("Inventory:\nApple (3)\nScarf (1)", LastChat);
        // Wearing goes out as view RPC 8, the same number the server uses to put an item on in the
        // look tests.
        Say("/wearitem 1 5");
        WaitForServer("view RPC 8 of view");
    }

    [Fact]
    public void AFriendRequestIsAcceptedInTheBook()
    {
        server.Command("rpc Dusk 20 b:22 i:1 o:true b:4 s:Bee s:\"Bee Bop\" u:0 i:8");
        // The request's name only shows once the Book is opened.
        Host.Click("Book");
        Wait(() => Shows("label: Bee Bop"));
        Host.Click("Accept");
        WaitForServer("static RPC 20 from Dusk");
    }

    [Fact]
    public void JournalEntriesFromTheServerAreListed()
    {
        server.Command("rpc Dusk 7 i:1 s:\"Lost Cat\" s:\"Find the cat.\"");
        Host.RunFrames(10);
        Say("/listjournals");
        Assert.Contains("Lost Cat: Find the cat.", LastChat);
    }
}
