/*
 * Checks the df hotbar and the target reticle in a single-player world. Scrolling the item bar
 * snaps to a group and routes the number keys to that group's slots. The reticle follows the
 * target with a health bar, and with an energy bar only when the target is a character.
 */
using UnityEngine;
using Xunit;

/// <summary>The action bar's groups and bars, and the reticle over the target.</summary>
public class HotbarTests : World
{
    /// <summary>
    /// Counts OnClick calls so the test can tell which slot a key fired.
    /// </summary>
    class Counting : HotbarTile
    {
        public int Clicks;
        public override void OnClick() { Clicks++; }
    }

    [Fact]
    public void ScrollingSnapsToAGroupWhoseSlotsTheKeysFire()
    {
        SinglePlayer();
        var tiles = new Counting[11];
        for (int i = 0; i < tiles.Length; i++) DfHotBar.Instance.AddSlot(tiles[i] = new Counting());
        Player.local.combat.Health.Current = 25;
        var items = GameObject.Find("Items").GetComponent<dfScrollPanel>();
        items.ScrollPosition = new Vector2(500, 0);
        Host.RunFrames(2);
        // A scroll to 500 settles back at 480 with the group label reading 2; in that group the
        // key for the first slot fires tiles[10], not tiles[0].
        Assert.Equal(480, items.ScrollPosition.x);
        Assert.Equal("2", GameObject.Find("Slot Group").GetComponent<dfLabel>().Text);
        // Health set to 25 reads as 0.25 on the slider.
        Assert.Equal(0.25f, GameObject.Find("Health").GetComponent<dfSlider>().Value);
        Host.Key(KeyCode.Alpha1);
        Host.RunFrames(2);
        Assert.Equal(1, tiles[10].Clicks);
        Assert.Equal(0, tiles[0].Clicks);
    }

    [Fact]
    public void ReticleShowsEnergyOnlyForCharacters()
    {
        SinglePlayer();
        var energy = GameObject.Find("Target Energy").GetComponent<dfSlider>();
        Player.local.combat.Health.Current = 40;
        Targeting.Instance.Target = Player.local.gameObject;
        Host.RunFrames(2);
        Assert.Equal(0.4f, GameObject.Find("Target Health").GetComponent<dfSlider>().Value);
        Assert.Same(Player.local.gameObject, GameObject.Find("Reticle").GetComponent<dfFollowObject>().attach);
        Assert.True(energy.IsVisible);
        Targeting.Instance.Target = new GameObject("Rock");
        Host.RunFrames(2);
        Assert.False(energy.IsVisible);
        // Once the target is destroyed, the whole reticle panel hides.
        Object.Destroy(Targeting.Instance.Target);
        Host.RunFrames(2);
        Assert.False(GameObject.Find("Reticle").GetComponent<dfPanel>().IsVisible);
    }
}
