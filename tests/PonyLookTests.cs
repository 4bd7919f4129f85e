using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>How a spawned pony looks: its colours, horn, worn items and cutie mark, from its PonyData and the server.</summary>
public class PonyLookTests : World
{
    static Transform Model { get { return Player.local.ncc.ModelObject.transform; } }

    static bool Has(string part) { return Model.GetComponentsInChildren<Transform>().Any(t => t.name == part); }

    [Fact]
    public void TheSpawnedPonyHasItsColoursAndHorn()
    {
        SinglePlayer();
        var spawner = Model.GetComponent<CharacterAppendageSpawner>();
        var body = Model.GetComponent<SkinnedMeshRenderer>();
        Assert.Equal((Color)new Color32(0, 128, 255, 255), body.materials[1].GetColor("_IrisColor"));
        Assert.Equal((Color)new Color32(64, 98, 128, 255), spawner.Mane.GetComponent<SkinnedMeshRenderer>().materials[0].color);
        Assert.True(Has("Horn(Clone)"));
        Assert.False(Has("Wings(Clone)"));
    }

    [Fact]
    public void AnItemTheServerPutsOnShowsUntilTakenOff()
    {
        Online("Dusk");
        string view = "view Dusk " + MyView + " ";
        server.Command(view + "8 i:10 b:5");
        Wait(() => Has("Scarf(Clone)"));
        server.Command(view + "9 b:4");
        Wait(() => !Has("Scarf(Clone)"));
    }

    [Fact]
    public void TakingOffTheBottomHatKeepsTheOneAbove()
    {
        Online("Dusk");
        string view = "view Dusk " + MyView + " ";
        // Slots from 31 up stack hats: the scarf, then the top hat on it.
        server.Command(view + "8 i:10 b:31");
        server.Command(view + "8 i:20 b:32");
        Wait(() => Has("TopHat(Clone)"));
        server.Command(view + "9 b:30");
        Wait(() => !Has("Scarf(Clone)"));
        Frames(0.5f);
        Assert.True(Has("TopHat(Clone)"));
    }
}
