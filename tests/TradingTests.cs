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
        Trade("1", Request);
        Wait(() => Shows("button: [Accept]"));
        Host.Click("Accept");
        Wait(() => Heard("static RPC 40 from Pinkie"));

        Trade("3", "u:9 u:" + Net.PlayerId + " o:false o:false o:false o:false o:false i:0 i:0");
        Wait(() => TradingController.Trading);
        Assert.False(MinimapCamera.Instance.enabled);
        Host.KeyDown(KeyCode.W);
        Host.RunFrames(2);
        Assert.False(CInput.Held("forward"));

        Trade("4", "");
        Wait(() => !TradingController.Trading);
        Host.RunFrames(2);
        Assert.True(MinimapCamera.Instance.enabled);
        Assert.True(CInput.Held("forward"));
    }

    [Fact]
    public void TheTradeWindowListsMyItemsToOfferAndCancels()
    {
        Join("Pinkie");
        server.Command("view Pinkie " + MyView + " 5 i:30 i:256 i:2 o:true i:10 i:1 o:true i:1 i:3 i:0");
        Trade("3", "u:9 u:" + Net.PlayerId + " o:false o:false o:false o:false o:false i:0 i:0");
        var window = GameObject.Find("Trade Window").GetComponent<dfPanel>();
        Wait(() => window.IsVisible);
        var apple = Object.FindObjectsOfType<InventorySlotButtonBehaviour>().Single(s => s.InvItem != null && s.InvItem.Item.Name == "Apple");
        Assert.Equal("Offer", apple.LeftInteract.GetMenuOptions()[0].Title);
        Host.Click("Cancel");
        Wait(() => Heard("static RPC 40 from Pinkie"));
        Trade("4", "");
        Wait(() => !window.IsVisible);
    }

    [Fact]
    public void AFailureReplacesItsRequestNotice()
    {
        Join("Pinkie");
        Trade("1", Request);
        Wait(() => Shows("button: [Accept]"));
        Trade("2", Request);
        Wait(() => Host.Screen.Any(line => line.EndsWith(": Trade Failed")));
        Assert.DoesNotContain(NotificationQueue.Queue, n => n is TradingRequestNotification);
        Host.Click("Dismiss");
        Wait(() => NotificationQueue.Queue.Length == 0);
    }
}
