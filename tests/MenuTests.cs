/*
 * Starts the real main menu through the scene registry before each test and drives it with clicks
 * and keys. The camera follows the mouse, and a rebinding and the pitch checkbox change CInput.
 * Video settings revert unless confirmed. A button opens a web page through OpenURL, which shows
 * in the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu's own jobs besides the way in: backdrop, settings, key rebinding, links.</summary>
public class MenuTests : World
{
    public MenuTests()
    {
        Scenes.Register();
        Host.Start();
        Host.RunFrames(2);
    }

    [Fact]
    public void MenuCameraDriftsWithTheMouse()
    {
        var cam = Camera.main.transform;
        Host.MousePosition(new Vector3(Screen.width, 0, 0));
        Host.RunFrames(1);
        // With the mouse at x = screen width and y = 0, one frame moves the camera to (0.125,
        // -0.125) at depth -10.
        Assert.Equal(new Vector3(0.125f, -0.125f, -10f), cam.position);
    }

    [Fact]
    public void ARebindingInTheControlsMenuIsSaved()
    {
        Host.Click("Settings"); Host.RunFrames(2);
        Host.Click("Controls"); Host.RunFrames(2);
        Host.Click("Movement"); Host.RunFrames(2);
        // Picks the first movement-group input that shows a key button and no checkbox; its button
        // is found by the current key's name.
        var control = CInput.inputs.First(i => i.Value.menuGroup == 0 && i.Value.useButton && !i.Value.useCheckbox);
        Host.Click(control.Value.button.ToString()); Host.RunFrames(2);
        Assert.Contains("button: [waiting for input]", Host.Screen);
        Host.Key(KeyCode.K); Host.RunFrames(2);
        Assert.Equal(KeyCode.K, CInput.inputs[control.Key].button);
        Assert.Contains("button: [K]", Host.Screen);
        // After a full reset and restart the binding must still be K, so it was read back from the
        // saved preferences.
        Host.Reset(); Scenes.Register(); Host.Start();
        Assert.Equal(KeyCode.K, CInput.inputs[control.Key].button);
    }

    [Fact]
    public void TheInvertFlightPitchCheckboxFlips()
    {
        Host.Click("Settings"); Host.RunFrames(2);
        Host.Click("Controls"); Host.RunFrames(2);
        Host.Click("Movement"); Host.RunFrames(2);
        Host.Click("Off"); Host.RunFrames(3);
        // Turning the option on shows as (KeyCode)1 in the input's button field, and the box now
        // reads On.
        Assert.Equal((KeyCode)1, CInput.inputs["invertPitch"].button);
        Assert.Contains("button: [On]", Host.Screen);
    }

    [Fact]
    public void UnconfirmedVideoSettingsRevertAfterTenSeconds()
    {
        bool fullscreen = Screen.fullScreen;
        Host.Click("Settings"); Host.RunFrames(2);
        Host.Click("Video"); Host.RunFrames(2);
        Host.Click("Fullscreen"); Host.RunFrames(2);
        Host.Click("Apply"); Host.RunFrames(2);
        Assert.Equal(!fullscreen, Screen.fullScreen);
        Assert.Contains("Keep settings?", Host.ScreenText);
        // Still changed after 9.5, reverted by 10.5, so the revert falls between the two.
        Frames(9.5f);
        Assert.Equal(!fullscreen, Screen.fullScreen);
        Frames(1f);
        Assert.Equal(fullscreen, Screen.fullScreen);
        Assert.DoesNotContain("Keep settings?", Host.ScreenText);
    }

    [Fact]
    public void PrivateServerOpensTheBrowser()
    {
        Host.Click("Private Server"); Host.RunFrames(2);
        Assert.Contains(Host.Log, l => l.StartsWith("OpenURL: http"));
    }
}
