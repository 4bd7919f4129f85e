/*
 * Has the server create objects in front of the pony through the console's spawn command, opens
 * their right-click menus and picks options. Each test then waits until the server hears the
 * matching view RPC. Join, Heard and ClickAt come from Listening. The shop and equipment tests
 * first send server lines that fill the pony's own view.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Objects the server makes in the world (console's spawn): the NPC shop, pick-ups, drops; worn items.</summary>
public class WorldItemsTests : Listening
{
    /// <summary>Makes the prefab's view in front of the pony, sends it the server's lines and picks the option of its right-click menu.</summary>
    void Choose(string prefab, int view, string option, params string[] lines)
    {
        // Spawns the prefab as the given view id, owned by Applejack, at (0, 0.5, 3).
        server.Command("spawn Applejack " + prefab + " " + view + " 0,0.5,3");
        foreach (var line in lines) server.Command(line);
        GameObject made = null;
        // The clone's name is the part of the prefab path after the slash plus "(Clone)", so
        // "Drops/Bag" gives "Bag(Clone)". Without a slash, IndexOf returns -1 and Substring(0)
        // keeps the whole path.
        Wait(() => (made = GameObject.Find(prefab.Substring(prefab.IndexOf('/') + 1) + "(Clone)")) != null);
        // KeyCode.Mouse1 is the right mouse button, which opens the object's menu.
        ClickAt(made.transform.position, KeyCode.Mouse1);
        Wait(() => Shows("button: [" + option + "]"));
        Host.Click(option);
    }

    [Fact]
    public void AnAppleIsPickedUpFromItsMenu()
    {
        Join("Applejack");
        Choose("Items/Apple", 100, "Pick up");
        Wait(() => Heard("view RPC 2 of view 100 from Applejack"));
    }

    [Fact]
    public void ABagsItemIsTakenFromItsMenu()
    {
        Join("Applejack");
        Choose("Drops/Bag", 101, "Take Apple", "view Applejack 101 1 i:2 o:true i:2 i:1 o:true i:1 i:3");
        Wait(() => Heard("view RPC 2 of view 101 from Applejack"));
        // After taking, slot 1 of the drop's items must be empty.
        Assert.Null(Object.FindObjectOfType<ItemDrop>().Items[1]);
    }

    [Fact]
    public void TheShopkeepersShopBuysAndSells()
    {
        Join("Applejack");
        server.Command("view Applejack " + MyView + " 5 i:30 i:10 i:1 o:true i:2 i:1 i:32" + string.Concat(Enumerable.Repeat(" o:false", 32)));
        Choose("NPCs/Shopkeeper", 102, "Shop");
        // The server answers only after the client has asked: RPC 22 is heard from the client
        // first, and then RPC 22 is sent back with the shop's contents.
        Wait(() => Heard("view RPC 22 of view 102"));
        server.Command("view Applejack 102 22 s:\"Sweet Apple Acres\" i:1 i:1 i:10");
        Wait(() => Shows("button: [Apple]"));
        Host.Click("Apple");
        Wait(() => Shows("button: [Buy]"));
        Host.Click("Buy");
        Wait(() => Heard("view RPC 24 of view 102"));
        Host.Click("Fresh from the field.");
        Wait(() => Shows("button: [Sell]"));
        Host.Click("Sell");
        Wait(() => Heard("view RPC 25 of view 102"));
    }

    [Fact]
    public void AWornScarfShowsInTheEquipmentWindow()
    {
        Join("Applejack");
        // The slot is taken from item 10's wearable slots, so the test follows the item data
        // instead of a fixed number.
        int slot = LoE.Data.Item.ConvertWearablePositionToSlot(LoE.Data.StaticData.Items[10].WearableSlots);
        // Slots run from 1 to 32. Only the scarf's slot is filled, and every other slot is sent as
        // empty.
        var worn = Enumerable.Range(1, 32).Select(s => s == slot ? " o:true i:10" : " o:false");
        server.Command("view Applejack " + MyView + " 5 i:30 i:10 i:0 i:32" + string.Concat(worn));
        Host.RunFrames(10);
        Host.Click("Bag");
        Wait(() => Shows("button: [Scarf]"));
        Host.Click("Scarf");
        // Clicking the worn scarf must send RPC 9 on the pony's own view.
        Wait(() => Heard("view RPC 9 of view " + MyView));
    }
}
