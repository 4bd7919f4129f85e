/*
 * Runs the single-player pony of a development build in the game level and drives its menus and
 * world objects through keys, clicks and direct transform moves. Each check waits a few frames and
 * then reads the screen text, chat strings or object state.
 */
using UnityEngine;
using Xunit;

/// <summary>In-world jobs of the single-player pony: the pause menu, minimap, worn items, doors.</summary>
public class WorldHudTests : World
{
    [Fact]
    public void PauseMenuGoesBackToTheGameOrLogsOut()
    {
        SinglePlayer();
        Host.Key(KeyCode.Escape); Host.RunFrames(2);
        Host.Click("Back to game"); Host.RunFrames(2);
        // After "Back to game" the pause menu must be closed, so its Log Out button is gone.
        Assert.DoesNotContain("button: [Log Out]", Host.Screen);
        Host.Key(KeyCode.Escape); Host.RunFrames(2);
        Host.Click("Log Out");
        Wait(() => Application.loadedLevelName == "MainMenu");
        // Logging out must also leave a farewell line in the chat box.
        Assert.Contains(ChatBox.Instance.ChatStrings, m => m.text == "See you next time!");
    }

    [Fact]
    public void MinimapFollowsThePonyAndNamesTheMap()
    {
        SinglePlayer();
        // The pony is moved directly. After three frames the minimap camera must sit above (30,
        // -20) to two decimals, and the map's name must show.
        Player.local.trans.position = new Vector3(30, 0, -20);
        Host.RunFrames(3);
        Assert.Contains("label: Town", Host.Screen);
        var cam = MinimapCamera.Instance.GetComponentInChildren<Camera>().transform.position;
        Assert.Equal(30f, cam.x, 2);
        Assert.Equal(-20f, cam.z, 2);
    }

    [Fact]
    public void AWornItemHidesTheTailUntilTakenOff()
    {
        SinglePlayer();
        var tail = Player.local.ncc.ModelObject.GetComponent<CharacterAppendageSpawner>().Tail;
        var item = new GameObject("Saddle");
        item.transform.parent = Player.local.trans;
        Set(item.AddComponent<ManeAndTailHider>(), "_hideTail", true);
        Host.RunFrames(1);
        Assert.False(tail.activeSelf);
        // Unity destroys objects at the end of the frame, so one more frame passes before the tail
        // is expected back.
        Object.Destroy(item);
        Host.RunFrames(1);
        Assert.True(tail.activeSelf);
    }

    [Fact]
    public void WalkingIntoADoorLoadsItsLevelOffline()
    {
        Host.IsDebugBuild = true;
        Scenes.Register();
        // An extra "Meadow" scene is registered before Start so that the door has a level to load.
        Host.RegisterScene("Meadow", () => new GameObject("Meadow Sign"));
        Host.Start(Scenes.Level);
        Wait(() => Player.local.gameObject != null);
        var door = new GameObject("Door");
        door.transform.position = new Vector3(10, 1, 10);
        door.AddComponent<BoxCollider>().isTrigger = true;
        Set(door.AddComponent<SceneSwitchTrigger>(), "_levelName", "Meadow");
        Frames(1.1f);
        // This point lies inside the door's trigger box, which is centred at (10, 1, 10).
        Player.local.trans.position = new Vector3(10, 0.5f, 10);
        Wait(() => Application.loadedLevelName == "Meadow");
    }
}
