using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The bag window and the saddlebag panel over the inventory the server sends.</summary>
public class InventoryTests : Listening
{
    void GetItems(string name) { server.Command("view " + name + " " + MyView + " 5 i:30 i:256 i:3 o:true i:10 i:1 o:false o:true i:1 i:3 i:0"); }

    [Fact]
    public void TheBagShowsTheItemsAndWearsTheClickedOne()
    {
        Join("Rarity");
        GetItems("Rarity");
        Host.RunFrames(10);
        Host.Click("Bag");
        Wait(() => Shows("label: 3\nApple"));
        Assert.Contains("label: 30 bits", Host.Screen);
        Host.Click("Warm and woolly.");
        Wait(() => Shows("button: [Wear]"));
        Host.Click("Wear");
        Wait(() => Heard("view RPC 8 of view " + MyView));
        Host.Click("Bag");
        Host.RunFrames(2);
        Assert.DoesNotContain("label: 30 bits", Host.Screen);
    }

    [Fact]
    public void TheSaddlebagHasASlotPerItemTitledWithItsName()
    {
        Join("Sweetie");
        GetItems("Sweetie");
        Wait(() => Shows("df label: Empty"));
        var slots = Object.FindObjectsOfType<InventorySlotButtonBehaviour>();
        Assert.Equal(3, slots.Length);
        var apple = slots.Single(s => s.InvItem != null && s.InvItem.ItemID == 1);
        Assert.Equal("Apple", apple.RightInteract.interactionName);
        Assert.Equal("Apple", apple.LeftInteract.interactionName);
        Assert.Equal("0", apple.GetComponentInChildren<dfSprite>().SpriteName);
        Assert.Contains("df label: 3", Host.Screen);
        Assert.Contains("df label: 30", Host.Screen);
    }
}
