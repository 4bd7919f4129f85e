/*
 * Scene dressing tests on a World fixture. Star tint alpha should follow a visibility curve over a
 * frozen hour. A map's Info asset with a north direction should turn the Orbs object to a yaw of
 * 90 degrees. A SoundFXManager clip should play once, after which its AudioSource should be gone.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Scene dressing that follows the game: the night sky and the minigames' sounds.</summary>
public class AmbientTests : World
{
    [Fact]
    public void StarsShowAtNightAndFadeByDay()
    {
        SinglePlayer();
        var stars = new GameObject("Stars");
        stars.AddComponent<MeshRenderer>().material.SetColor("_TintColor", Color.white);
        // The curve is 1 at both ends and 0 at its middle, so hour 0 expects alpha 1 and hour 12,
        // half of a day, expects alpha 0, each to two decimals.
        stars.AddComponent<StarCloudDayNight>().Set("_visibility", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0), new Keyframe(1, 1)));
        DayNightController.Instance.FreezeTime(true, 0);
        // Two frames are run before each read, so the renderer's tint is checked after the frozen
        // hour has had frames to take effect.
        Host.RunFrames(2);
        Assert.Equal(1, stars.GetComponent<Renderer>().material.GetColor("_TintColor").a, 2);
        DayNightController.Instance.FreezeTime(true, 12);
        Host.RunFrames(2);
        Assert.Equal(0, stars.GetComponent<Renderer>().material.GetColor("_TintColor").a, 2);
    }

    [Fact]
    public void TheMapsNorthTurnsTheOrbsAsFarAsTheSun()
    {
        // The map's info asset, SceneInfo/Test/Info, in a data folder of this test's own.
        string data = Host.DataPath;
        // The data path is pointed at a folder under the persistent path for this test, and the
        // finally block puts the old one back so later tests read the real assets.
        Host.DataPath = Path.Combine(Host.PersistentDataPath, "Assets");
        var info = Path.Combine(Host.DataPath, "Resources", "SceneInfo", "Test");
        Directory.CreateDirectory(info);
        Directory.CreateDirectory(Path.Combine(Host.DataPath, "default", "cutiemarks"));
        // A north of 1,0 is expected to leave the Orbs at a y angle between 89.9 and 90.1 degrees.
        File.WriteAllText(Path.Combine(info, "Info.txt"), "north:1,0;");
        // Loading the "Sprites/star cloud" resource gets an empty GameObject named Stars from this
        // registration.
        Host.RegisterPrefab("Sprites/star cloud", () => new GameObject("Stars"));
        try
        {
            Load(() =>
            {
                RenderSettings.skybox = new Material(Shader.Find("Skybox"));
                new GameObject("Sunlight").AddComponent<Light>();
            });
            // As the game level's set-up does once its scene is there.
            DayNightController.Instance.InitScene();
            Host.RunFrames(1);
            Assert.InRange(GameObject.Find("Orbs").transform.eulerAngles.y, 89.9f, 90.1f);
        }
        finally { Host.DataPath = data; }
    }

    [Fact]
    public void AMazeSoundPlaysOnceAndGoes()
    {
        var clip = new AudioClip { name = "step" };
        Load(() => new GameObject("Sounds").AddComponent<SoundFXManager>().Set("sounds", new[] { clip }));
        // Index 0 picks the one clip given to the manager's sounds array.
        SoundFXManager.playSound(0);
        Host.RunFrames(1);
        var played = Object.FindObjectsOfType<AudioSource>();
        Assert.Contains(played, s => s.clip == clip && s.isPlaying);
        // After about one and a half seconds no AudioSource with the clip may remain, whether or
        // not it is playing.
        Frames(1.5f);
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.clip == clip);
    }
}
