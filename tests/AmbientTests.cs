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
        stars.AddComponent<StarCloudDayNight>().Set("_visibility", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0), new Keyframe(1, 1)));
        DayNightController.Instance.FreezeTime(true, 0);
        Host.RunFrames(2);
        Assert.Equal(1, stars.GetComponent<Renderer>().material.GetColor("_TintColor").a, 2);
        DayNightController.Instance.FreezeTime(true, 12);
        Host.RunFrames(2);
        Assert.Equal(0, stars.GetComponent<Renderer>().material.GetColor("_TintColor").a, 2);
    }

    [Fact]
    public void AMazeSoundPlaysOnceAndGoes()
    {
        var clip = new AudioClip { name = "step" };
        Load(() => new GameObject("Sounds").AddComponent<SoundFXManager>().Set("sounds", new[] { clip }));
        SoundFXManager.playSound(0);
        Host.RunFrames(1);
        var played = Object.FindObjectsOfType<AudioSource>();
        Assert.Contains(played, s => s.clip == clip && s.isPlaying);
        Frames(1.5f);
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), s => s.clip == clip);
    }
}
