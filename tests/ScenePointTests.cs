/*
 * Moves the joined local pony into trigger places and waits for the RPCs the server hears from
 * them. Each point test enters by setting the position, runs the point's chat command, then leaves
 * by going back to the origin. After that, the command must no longer reply with the point's name.
 */
using UnityEngine;
using Xunit;

/// <summary>Places in the level that tell the server when the pony comes in.</summary>
public class ScenePointTests : Listening
{
    [Fact]
    public void AShopPointTellsTheServerOnEnterShopAndLeave()
    {
        Join("Rarity");
        Player.local.trans.position = new Vector3(10, 0, 0);
        Wait(() => Heard("scene object RPC 1 of ShopPoint 7"));
        Say("/shop");
        Wait(() => Heard("scene object RPC 3 of ShopPoint 7"));
        Player.local.trans.position = Vector3.zero;
        Wait(() => Heard("scene object RPC 10 of ShopPoint 7"));
        Assert.NotEqual("Shop point", CommandHandler.Execute("/shop"));
    }

    [Fact]
    public void AFarmingPointFarmsByCommandWhileThePonyIsIn()
    {
        Join("Fluttershy");
        Player.local.trans.position = new Vector3(0, 0, 10);
        Wait(() => Heard("scene object RPC 1 of FarmingPoint 5"));
        Say("/farm");
        Wait(() => Heard("scene object RPC 3 of FarmingPoint 5"));
        Player.local.trans.position = Vector3.zero;
        Wait(() => Heard("scene object RPC 10 of FarmingPoint 5"));
        Assert.NotEqual("Farming point", CommandHandler.Execute("/farm"));
    }

    [Fact]
    public void AQuestZoneTellsTheServerWhenEntered()
    {
        Join("Applejack");
        Player.local.trans.position = new Vector3(-10, 0, 0);
        // The quest zone reports as a view RPC on view 0, not as a scene object RPC.
        Wait(() => Heard("view RPC 49 of view 0"));
    }
}
