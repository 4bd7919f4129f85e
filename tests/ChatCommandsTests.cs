/*
 * Tests of chat window input and slash commands, each starting single-player. A test types lines
 * through Say, then checks the chat window, the pony's speed, position, animation or active state,
 * the sunlight, or the cloud-ring race.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The chat window and the slash commands typed into it, as the single-player pony of a development build.</summary>
public class ChatCommandsTests : World
{
    public ChatCommandsTests()
    {
        SinglePlayer();
    }

    [Fact]
    public void ATypedLineShowsInTheChatWindow()
    {
        Say("hello there");
        Assert.True(ChatShows("Local: hello there"), Host.ScreenText);
        Assert.Contains("df textbox Chat Input: ", Host.Screen);
    }

    [Fact]
    public void AFunctionRunsItsCommandWithTheCallersWords()
    {
        // The function runs its command with the caller's words appended, so "/greet dear pony"
        // prints "hello dear pony"; "overwrite" replaces the definition.
        Say("/function /greet /print hello");
        Say("/greet dear pony");
        Assert.True(ChatShows("hello dear pony"), Host.ScreenText);
        Say("/function overwrite /greet /print bye");
        Say("/greet");
        Assert.True(ChatShows("bye"), Host.ScreenText);
    }

    [Fact]
    public void ATimerRunsItsCommandLater()
    {
        Say("/timer 500 /walkspeed 3");
        // The delay is 500 ms, so the multiplier is still 1 right away and must be 3 after 0.6
        // seconds.
        Assert.Equal(1f, Player.local.movement.multiplier);
        Frames(0.6f);
        Assert.Equal(3f, Player.local.movement.multiplier);
    }

    [Fact]
    public void TeleMovesThePonyThere()
    {
        Say("/tele 10 0 5");
        // The reply prints each coordinate to one decimal.
        Assert.True(ChatShows("Teleported to position (10.0, 0.0, 5.0)."), Host.ScreenText);
        Assert.Equal(10f, Player.local.trans.position.x, 3);
        Assert.Equal(5f, Player.local.trans.position.z, 3);
    }

    [Fact]
    public void WalkspeedScalesTheWalk()
    {
        Say("/walkspeed 2");
        Assert.True(ChatShows("Set movement speed multiplier to 2."), Host.ScreenText);
        Assert.Equal(2f, Player.local.movement.multiplier);
    }

    [Fact]
    public void DanceEmotePlaysOnThePony()
    {
        var animation = Player.local.gameObject.GetComponent<Animation>();
        Say("/dance");
        Assert.True(animation.IsPlaying("frankie_CuteDance"));
        Say("/e wave");
        Assert.False(animation.IsPlaying("frankie_CuteDance"));
    }

    [Fact]
    public void CinemaCameraHidesThePonyUntilTurnedOff()
    {
        var pony = Player.local.gameObject;
        Say("/cc true");
        // Cinema camera on must hide the pony and lock the cursor; off must show the pony again.
        Assert.False(pony.activeSelf);
        Assert.True(Screen.lockCursor);
        Say("/cc false");
        Assert.True(pony.activeSelf);
    }

    [Fact]
    public void TimeSetsTheSkyToTheHour()
    {
        var sun = GameObject.Find("Sunlight").GetComponent<Light>();
        Say("/time 12");
        float noon = sun.intensity;
        Say("/time 0");
        // Noon sunlight must be brighter than midnight, and "/time ?" prints the hour last set, 0.
        Assert.True(noon > sun.intensity, noon + " " + sun.intensity);
        Say("/time ?");
        Assert.True(ChatShows("0"), Host.ScreenText);
    }

    [Fact]
    public void RaceLightsTheRingsOneAfterAnother()
    {
        var rings = Object.FindObjectOfType<CloudRingCon>().rings;
        Say("/race start");
        Assert.True(ChatShows("The race has been started for you."), Host.ScreenText);
        // Five rings are lit at the start; reaching ring 0 counts one and must light rings[5].
        Assert.Equal(5, rings.Count(r => r.gameObject.activeSelf));
        Player.local.trans.position = rings[0].position;
        Frames(0.1f);
        Assert.Equal(1, CloudRingCon.count);
        Assert.True(rings[5].gameObject.activeSelf);
        Assert.Contains(Host.Screen, l => l.StartsWith("label: Time Left: "));
        // The clock counts down between rings, and the last ring, however fast, ends the race.
        float left = TimeLeft();
        Frames(0.5f);
        Assert.True(TimeLeft() < left, left + " " + TimeLeft());
        for (int i = 1; i < rings.Length; i++)
        {
            Player.local.trans.position = rings[i].position;
            Frames(0.1f);
        }
        // Passing every remaining ring, however quickly, must remove the timer label and hide the
        // race sign; "/race end" then stops the race.
        Assert.DoesNotContain(Host.Screen, l => l.StartsWith("label: Time Left: "));
        Assert.False(Host.FindAll("Race Sign").Single().activeSelf);
        Say("/race end");
    }

    static float TimeLeft()
    {
        var label = Host.Screen.First(l => l.StartsWith("label: Time Left: "));
        // The 18 characters cut are "label: " (7) and "Time Left: " (11); the trailing s is
        // trimmed before parsing, so "label: Time Left: 12.5s" gives 12.5.
        return float.Parse(label.Substring(18).TrimEnd('s'), System.Globalization.CultureInfo.InvariantCulture);
    }
}
