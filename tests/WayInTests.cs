/*
 * Drives the game as a player would, from the main menu through login, server choice and a new
 * character into the world, and on into the maze minigame and back. Each test calls the World
 * helpers in order, and each waits on the screen or the loaded level before the next step. The
 * server these steps talk to is started in the constructor and stopped in World.Dispose.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>From the main menu into the world, as a player goes, against the server stand-in.</summary>
public class WayInTests : World
{
    public WayInTests()
    {
        // xUnit builds a new instance for each test, so every test gets its own server on the
        // fixed port and a fresh main menu.
        StartOnline();
    }

    [Fact]
    public void AWrongPasswordShowsTheRefusal()
    {
        LogIn("wrong");
        // The refusal comes back asynchronously, so the dialog's Close button is awaited before
        // its text is checked; Wait fails after 1500 and dumps the screen.
        Wait(() => Shows("button: [Close]"));
        Assert.Contains(Host.Screen, line => line.Contains("wrong user name or password"));
    }

    [Fact]
    public void TheServerListShowsOnlyAfterALogin()
    {
        Host.RunFrames(2);
        // Two frames without a login must not show the server button.
        Assert.DoesNotContain("df button: [Local stand-in]", Host.Screen);
        LogIn("demo");
        Wait(() => Shows("df button: [Local stand-in]"));
    }

    [Fact]
    public void ChoosingAServerDownloadsItsDataAndConnects()
    {
        EnterServer();
        // Single() also requires that exactly one Items.xml exists anywhere under the download
        // location, and it must sit in a "data" folder.
        Assert.EndsWith(Path.Combine("data", "Items.xml"), Directory.GetFiles(WebDataLoader.DRIVE_DATA_LOCATION, "Items.xml", SearchOption.AllDirectories).Single());
        Assert.StartsWith(Host.PersistentDataPath, WebDataLoader.DRIVE_DATA_LOCATION);
        Assert.NotNull(LoE.Data.StaticData.Items);
    }

    [Fact]
    public void ANewCharacterSavedAndPlayedStandsInTheWorld()
    {
        EnterServer();
        Play("Dusk");
        Assert.Equal("Dusk", Player.local.name);
        Assert.True(Player.local.ncc.netview.IsMine);
    }

    [Fact]
    public void TheMazeDoorLeadsIntoTheMinigameAndItsExitBack()
    {
        EnterServer();
        Play("Dusk");
        // The door is behind the spawn, to the left: a turn of about 45 degrees, then backwards.
        Host.KeyDown(KeyCode.D);
        Host.RunFrames(12);
        Host.KeyUp(KeyCode.D);
        Host.KeyDown(KeyCode.S);
        // S stays held until the minigame level has loaded, however many frames the walk takes.
        Wait(() => Application.loadedLevelName == "PonyMuncher");
        Host.KeyUp(KeyCode.S);
        // Escape in the minigame brings up a prompt, and "No" on it must lead back to the game
        // level with a rebuilt pony that this client still owns.
        Host.Key(KeyCode.Escape);
        Wait(() => Shows("button: [No]"));
        Host.Click("No");
        Wait(() => Application.loadedLevelName == Scenes.Level && Player.local.gameObject != null);
        Assert.True(Player.local.ncc.netview.IsMine);
    }
}
