using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The skill hotbar the server fills, casting from it, and casts the server passes on.</summary>
public class SkillTests : Listening
{
    /// <summary>The server's skill table: Heal (a self-cast) at level 1.</summary>
    void GetHeal()
    {
        server.Command("view Twilight " + MyView + " 195 b:0 i:1 i:1 i:1");
        Wait(() => Tiles().Any());
    }

    static HotbarTile[] Tiles()
    {
        return Object.FindObjectsOfType<DfHotbarTile>().Select(t => t.Tile).Where(t => t != null).ToArray();
    }

    [Fact]
    public void TheServersSkillTableFillsTheHotbar()
    {
        Join("Twilight");
        GetHeal();
        Assert.Equal("Heal", Assert.Single(Tiles()).ToolTip);
    }

    [Fact]
    public void AHotbarKeyCastsASelfCastAndTheTileCoolsDown()
    {
        Join("Twilight");
        GetHeal();
        var tile = Tiles()[0];
        Host.Key(KeyCode.Alpha1);
        Wait(() => Heard("view RPC 61 of view " + MyView));
        Assert.Equal(HotbarTile.Status.Used, tile.DisplayStatus);
        Wait(() => tile.DisplayStatus == HotbarTile.Status.Normal);
    }

    [Fact]
    public void AnotherCastPlaysItsEffectAtTheTarget()
    {
        Join("Twilight");
        server.Command("view Twilight " + MyView + " 61 i:1 v:3,0,4 i:1 f:0");
        Wait(() => GameObject.Find("Heal(Clone)") != null);
        Assert.Equal(new Vector3(3, 0, 4), GameObject.Find("Heal(Clone)").transform.position);
    }

    [Fact]
    public void ASparkFliesFromTheCasterToTheTarget()
    {
        Join("Twilight");
        server.Command("view Twilight " + MyView + " 61 i:2 v:3,0,4 i:1 f:0");
        Wait(() => GameObject.Find("Spark(Clone)") != null);
        var spark = GameObject.Find("Spark(Clone)").transform;
        Assert.True(Vector3.Distance(spark.position, Player.local.trans.position) < 1f);
        Wait(() => spark.position == new Vector3(3, 0, 4));
    }

    [Fact]
    public void ClickingATargetableMakesItTheTarget()
    {
        SinglePlayer();
        var box = new GameObject("Dummy").AddComponent<BoxCollider>();
        box.gameObject.AddComponent<Targetable>();
        box.transform.position = Player.local.trans.position + Player.local.trans.forward * 4 + Vector3.up;
        Host.RunFrames(2);
        Host.MousePosition(Camera.main.WorldToScreenPoint(box.transform.position));
        Host.Key(KeyCode.Mouse0);
        Host.RunFrames(3);
        Assert.Same(box.gameObject, Targeting.Instance.Target);
        Assert.True(GameObject.Find("Reticle").GetComponent<dfPanel>().IsVisible);
    }
}
