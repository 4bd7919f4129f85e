/*
 * Checks the bag and the df inventory windows against an inventory the server sends in an online
 * session, and the bag in single player before the pony exists. Online tests join as a character,
 * call Bag, open a window, then Wait until the screen shows the expected text or the server log
 * shows the expected RPC.
 */
using UnityEngine;
using Xunit;

/// <summary>The bag window over the inventory the server sends.</summary>
public class InventoryTests : Listening
{
    [Fact]
    public void TheBagShowsTheItemsAndWearsTheClickedOne()
    {
        Join("Rarity");
        Bag();
        Host.RunFrames(10);
        Host.Click("Bag");
        Wait(() => Shows("label: 3\nApple"));
        Assert.Contains("label: 30 bits", Host.Screen);
        Host.Click("Warm and woolly.");
        Wait(() => Shows("button: [Wear]"));
        Assert.Contains("label: Scarf - Warm and woolly.", Host.Screen);
        Host.Click("Wear");
        // Wearing is confirmed by the RPC reaching the server for the player's own view, not by
        // the screen.
        Wait(() => Heard("view RPC 8 of view " + MyView));
        Host.Click("Bag");
        Host.RunFrames(2);
        Assert.DoesNotContain("label: 30 bits", Host.Screen);
    }

    [Fact]
    public void TheBagOpensAndClosesBeforeThePonyIsThere()
    {
        SinglePlayer();
        // As before the server's pony arrives.
        Player.local = new Player(null);
        Host.Click("Bag");
        Wait(() => Shows("window: equipment"));
        // The open bag turns the minimap camera off, and closing the bag turns it back on.
        Assert.False(MinimapCamera.Instance.enabled);
        Host.Click("Bag");
        Wait(() => MinimapCamera.Instance.enabled);
    }

    [Fact]
    public void AnEmptiedSlotOfTheDfInventoryHudShowsNoIcon()
    {
        Join("Rarity");
        Bag();
        Host.Click("Inventory");
        Wait(() => Shows("df label: 3"));
        // The server takes the three apples.
        server.Command("view " + Player.local.name + " " + MyView + " 7 b:1 i:3");
        Wait(() => Shows("df label: Empty"));
        // Once the slot is empty, its label reads Empty and at least one foreground sprite has an
        // empty sprite name, so no icon is drawn.
        Assert.Contains(Host.FindAll("FgSprite"), s => s.GetComponent<dfSprite>().SpriteName == string.Empty);
    }

    [Fact]
    public void TheDfInventoryHudsRightClickMenuWearsTheItem()
    {
        Join("Rarity");
        Bag();
        Host.Click("Inventory");
        Wait(() => Shows("df label: 3"));
        // The first slot, the scarf: the mouse goes there, then the right button.
        Host.Click("Inventory Slot(Clone)");
        Host.RunFrames(3);
        Host.Key(KeyCode.Mouse1);
        Wait(() => Shows("button: [Wear]"));
        Host.Click("Wear");
        Wait(() => Heard("view RPC 8 of view " + MyView));
    }
}
