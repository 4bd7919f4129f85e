/*
 * Checks how a pony's look is built: the single-player pony's materials and appendages, items the
 * server puts on and takes off through view RPCs, hats hidden when rendering is switched off,
 * name-tag colours, and cutie-mark loading from disk. Model reads the local player's model
 * transform, and Has searches its descendants by name, so the item tests poll Has until a clone
 * appears or goes. Tests that build their own objects do so inside Load, so scripts wake once
 * everything exists, and Set fills serialized fields the scene would otherwise supply.
 */
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>How a spawned pony looks: its colours, horn, worn items and cutie mark, from its PonyData and the server.</summary>
public class PonyLookTests : World
{
    static Transform Model { get { return Player.local.ncc.ModelObject.transform; } }

    /// <summary>
    /// GetComponentsInChildren skips inactive objects by default, so only active parts are found.
    /// </summary>
    static bool Has(string part) { return Model.GetComponentsInChildren<Transform>().Any(t => t.name == part); }

    [Fact]
    public void TheSpawnedPonyHasItsColoursAndHorn()
    {
        SinglePlayer();
        var spawner = Model.GetComponent<CharacterAppendageSpawner>();
        var body = Model.GetComponent<SkinnedMeshRenderer>();
        // Color32 channels are bytes, so 128 converts to about 0.502 and 98 to about 0.384; the
        // comparison is against those converted floats.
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
        // The take-off argument is one below the slot the put-on used: 5 then 4 here, and 31 then
        // 30 in the hat test.
        server.Command(view + "9 b:4");
        Wait(() => !Has("Scarf(Clone)"));
    }

    [Fact]
    public void SwitchingRenderingOffHidesTheWornHats()
    {
        CharacterAppendageSpawner pony = null;
        // Load runs this lambda as the scene builder, so pony is only set once Load returns.
        Load(() => pony = new GameObject("Pony").AddComponent<CharacterAppendageSpawner>());
        Host.RegisterPrefab("Hats/Cap", () =>
        {
            var cap = new GameObject("Cap");
            // The HairColorer's hairRenderer is pointed at the cap's own MeshRenderer, the
            // renderer the assertion later reads.
            Set(cap.AddComponent<HairColorer>(), "hairRenderer", cap.AddComponent<MeshRenderer>());
            return cap;
        });
        var hat = pony.AddHat("Hats/Cap", 1, 31);
        // SendMessage calls SetRenderState on every script of the pony's GameObject, with false as
        // its argument.
        pony.SendMessage("SetRenderState", false);
        Assert.False(hat.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void NameTagsOfOneFontKeepTheirOwnColours()
    {
        // Both tags share this font and so its material; the check is that setting B blue
        // afterwards leaves A red.
        var font = new Font { material = new Material(Shader.Find("Diffuse")) };
        Load(() =>
        {
            foreach (var name in new[] { "A", "B" })
            {
                var text = new GameObject(name).AddComponent<TextMesh>();
                text.font = font;
                Set(text.gameObject.AddComponent<OverHeadNameHandler>(), "textBox", text);
            }
        });
        GameObject.Find("A").GetComponent<OverHeadNameHandler>().SetColor(Color.red);
        GameObject.Find("B").GetComponent<OverHeadNameHandler>().SetColor(Color.blue);
        Assert.Equal(Color.red, GameObject.Find("A").GetComponent<TextMesh>().color);
    }

    [Fact]
    public void AMarkAskedForWhileItsDiskCopyIsRevalidatedLoadsWithoutAnError()
    {
        CutieMarkLoader first = null, second = null;
        Load(() =>
        {
            first = new GameObject("A").AddComponent<CutieMarkLoader>();
            second = new GameObject("B").AddComponent<CutieMarkLoader>();
        });
        // Disk data goes to this test's own persistent folder, which Dispose deletes.
        WebDataLoader.DRIVE_DATA_LOCATION = Host.PersistentDataPath;
        Directory.CreateDirectory(Host.PersistentDataPath + CutieMarkManager.DRIVE_IMAGE_LOCATION);
        // An 8×8 texture encoded as PNG is enough to serve as the cached mark.
        File.WriteAllBytes(Host.PersistentDataPath + CutieMarkManager.DRIVE_IMAGE_LOCATION + "mark.png", new Texture2D(8, 8).EncodeToPNG());
        // The revalidation asks a port where nothing listens.
        CutieMarkManager.WEB_IMAGE_LOCATION = "http://localhost:1/";
        // The first load starts from the disk copy and revalidates it; two frames later the second
        // asks for the same mark while that request is still under way.
        first.LoadCutieMark("mark");
        Host.RunFrames(2);
        second.LoadCutieMark("mark");
        // The sleep gives the refused request to port 1 time to finish before the last frames run.
        Thread.Sleep(500);
        Host.RunFrames(2);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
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
        // Half a second of frames lets a removal that spread to the stacked hat take effect before
        // the check.
        Frames(0.5f);
        Assert.True(Has("TopHat(Clone)"));
    }
}
