/*
 * Drives trades with static RPC 40 messages to Pinkie, whose first byte picks the message type.
 * The tests check the notices, the trade window, the trade box and what the client sends back.
 * Request builds the two player ids, the other player's 9 and the local Net.PlayerId, plus both
 * names, for request and failure messages. State sends a type 3 update. Outgoing RPC 40 lines are
 * counted by their bit length, so each wait checks for the total seen so far.
 */
using System.Linq;
using PNetU;
using UnityEngine;
using Xunit;

/// <summary>Trading as the server drives it: the request notice, the open trade, its end or failure.</summary>
public class TradingTests : Listening
{
    /// <summary>A trading message (static RPC 40) of the given type from the server.</summary>
    void Trade(string type, string args)
    {
        server.Command("rpc Pinkie 40 b:" + type + " " + args);
    }

    string Request { get { return "u:9 u:" + Net.PlayerId + " s:Rainbow s:Pinkie"; } }

    [Fact]
    public void AnAcceptedRequestOpensATradeThatLocksInputUntilItEnds()
    {
        Join("Pinkie");
        Bag();
        Trade("1", Request);
        Wait(() => Shows("button: [Accept]"));
        Host.Click("Accept");
        Wait(() => Heard("static RPC 40 from Pinkie"));

        // A type 3 state with every flag false and two empty lists opens the trade.
        Trade("3", "u:9 u:" + Net.PlayerId + " o:false o:false o:false o:false o:false i:0 i:0");
        Wait(() => TradingController.Trading);
        // While trading, the minimap camera is off and holding W doesn't register as forward;
        // after type 4 ends the trade both come back, with W still held.
        Assert.False(MinimapCamera.Instance.enabled);
        Host.KeyDown(KeyCode.W);
        Host.RunFrames(2);
        Assert.False(CInput.Held("forward"));
        Host.Click("Cancel");
        // Cancel sends an 8-bit RPC 40.
        Wait(() => Times("static RPC 40 from", "(8 bits") == 1);

        Trade("4", "");
        Wait(() => !TradingController.Trading);
        Host.RunFrames(2);
        Assert.True(MinimapCamera.Instance.enabled);
        Assert.True(CInput.Held("forward"));
    }

    /// <summary>The trade's state from the server: readiness (mine second), final readiness, finished, my offered items.</summary>
    void State(string ready, string final, string finished, string mine)
    {
        Trade("3", "u:9 u:" + Net.PlayerId + " " + ready + " " + final + " " + finished + " i:0 " + mine);
    }

    [Fact]
    public void AUserTradesByClickingTheWindowsSlotsAndBoxes()
    {
        Join("Pinkie");
        Bag();
        State("o:false o:false", "o:false o:false", "o:false", "i:0");
        var window = GameObject.Find("Trade Window").GetComponent<dfPanel>();
        Wait(() => window.IsVisible && Shows("df label: 3"));
        // My inventory's first slot, the scarf, and its menu's Offer.
        Host.Click("Inventory Slot(Clone)");
        Wait(() => Shows("button: [Offer]"));
        Host.Click("Offer");
        // The offer goes out as a 72-bit RPC 40, and the state that follows puts one entry in mine
        // items.
        Wait(() => Times("static RPC 40 from", "(72 bits") == 1);
        State("o:false o:false", "o:false o:false", "o:false", "i:1 i:10 i:1");
        Wait(() => GameObject.Find("mine items").transform.childCount == 1);
        Host.Click("Ready");
        // Ready and Final Ready each send an 8-bit RPC 40, so the count of those reaches 2 at the
        // second click.
        Wait(() => Times("static RPC 40 from", "(8 bits") == 1);
        State("o:true o:true", "o:false o:false", "o:false", "i:1 i:10 i:1");
        // Both ready flags set to true show Ready checked while Final Ready stays unchecked.
        Wait(() => Shows("df checkbox: [x] Ready") && Shows("df checkbox: [ ] Final Ready"));
        Host.Click("Final Ready");
        Wait(() => Times("static RPC 40 from", "(8 bits") == 2);
        State("o:true o:true", "o:true o:true", "o:true", "i:1 i:10 i:1");
        // With every flag true and finished set, the window hides.
        Wait(() => !window.IsVisible);
    }

    [Fact]
    public void TheTradeBoxAsksTheAmountOfTheClickedItemAndOffersIt()
    {
        Join("Pinkie");
        Bag();
        State("o:false o:false", "o:false o:false", "o:false", "i:0");
        // The test creates the TradeBox itself; the wait needs both its Theirs label and the
        // loaded inventory before the item is clicked.
        new GameObject("Trade Box").AddComponent<TradeBox>();
        Wait(() => Shows("label: Theirs:") && InventoryBehaviour.myInventory != null);
        Assert.DoesNotContain("label: Amount:", Host.Screen);
        // The apples, two of them.
        TradeBox.Instance.OnInvItemClick(0, 1);
        Wait(() => Shows("label: Amount:"));
        Host.Type("2", "Amount");
        Host.Click("OK");
        // OK sends the chosen item with the typed amount, and the wait matches those bytes in what
        // the server heard.
        Wait(() => Heard("01 00 00 00 02 00 00 00"));
        Host.RunFrames(2);
        Assert.DoesNotContain("label: Amount:", Host.Screen);
    }

    [Fact]
    public void AFailureReplacesItsRequestNotice()
    {
        Join("Pinkie");
        Trade("1", Request);
        Wait(() => Shows("button: [Accept]"));
        Trade("2", Request);
        // The failure shows as Trade Failed and removes the request notice from the queue; Dismiss
        // then empties the queue.
        Wait(() => Host.Screen.Any(line => line.EndsWith(": Trade Failed")));
        Assert.DoesNotContain(NotificationQueue.Queue, n => n is TradingRequestNotification);
        Host.Click("Dismiss");
        Wait(() => NotificationQueue.Queue.Length == 0);
    }
}
