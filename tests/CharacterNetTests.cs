using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The character as the server drives it: animations, combat stats and death, and the social commands.</summary>
public class CharacterNetTests : Listening
{
    public CharacterNetTests()
    {
        Join("Dusk");
    }

    /// <summary>
    /// The prefix of every view command aimed at the local pony: the name, its view id, then a code
    /// and typed arguments such as "202 i:".
    /// </summary>
    string View { get { return "Dusk " + MyView + " "; } }

    [Fact]
    public void AnAnimationFromTheServerPlaysOnThePony()
    {
        var animation = Player.local.gameObject.GetComponent<Animation>();
        server.Command("view " + View + "202 i:" + (int)LoE.Shared.CharacterAnimation.CuteDance);
        Wait(() => animation.IsPlaying("frankie_CuteDance"));
    }

    [Fact]
    public void TheHeadAimReachesAnotherPlayer()
    {
        var rival = Meet("Rival");
        var sync = Player.local.gameObject.GetComponent<AnimationSynchronizer>();
        sync.HeadAim = new Vector3(1, 2, 3);
        sync.SendHeadAim();
        Wait(() => rival.Aim == sync.HeadAim);
    }

    [Fact]
    public void HealthFromTheServerFillsTheBarAndDeathRemovesThePonyAfterAWhile()
    {
        server.Command("view " + View + "51 b:0 f:200");
        server.Command("view " + View + "50 b:0 f:50");
        var bar = GameObject.Find("Health").GetComponent<dfSlider>();
        // With the values 200 and then 50, the bar is expected at 0.25, which is 50/200.
        Wait(() => bar.Value == 0.25f);
        var pony = Player.local.gameObject;
        float died = Time.time;
        server.Command("remove " + View + "1");
        Wait(() => pony == null);
        // Removal must wait at least half a second before the pony is destroyed.
        Assert.True(Time.time - died >= 0.5f, "gone before the death animation's time");
    }

    [Fact]
    public void PlayersListsTheRoom()
    {
        Say("/players");
        Assert.Equal("Players in room: Dusk", ChatBox.Instance.ChatStrings.Last().text);
    }

    [Fact]
    public void AHashThatStartsNoShortcutStaysInAChatLine()
    {
        Say("we are #1");
        // A hash inside the text does not start a shortcut, so the whole line is sent as chat from
        // Dusk.
        Wait(() => ChatShows("Dusk: we are #1"));
    }

    [Fact]
    public void AColouredLineShowsOverThePonyWithoutItsTags()
    {
        Host.Click("Local");
        Host.Type("#cFF0000red", "Chat Input");
        Host.Click("Send");
        var bubble = Player.local.gameObject.GetComponentInChildren<TextMesh>();
        Wait(() => bubble.text.Contains("red"));
        // The colour tag must be stripped from the bubble, so no "<" is left in its text.
        Assert.DoesNotContain("<", bubble.text);
    }

    [Fact]
    public void AWhisperComesBackFromTheServer()
    {
        Say("/w Dusk psst, over here");
        Wait(() => ChatBox.Instance.ChatStrings.Any(m => m.text == "psst, over here"));
    }
}
