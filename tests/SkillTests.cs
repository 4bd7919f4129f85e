/*
 * Tests the skill hotbar against the server. A view RPC 195 gives the local pony a skill table,
 * Tiles collects the hotbar's tiles, and keys, clicks and view RPC 61 drive casts and sparks.
 * GetHeal sends the table and waits until a tile exists, which callers need before pressing a key.
 */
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
        // DfHotbarTile components whose Tile is still null are dropped, so empty slots don't
        // count.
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
        // Right after the key press the tile shows Used; the next wait requires it to return to
        // Normal, once its cooldown ends.
        Assert.Equal(HotbarTile.Status.Used, tile.DisplayStatus);
        Wait(() => tile.DisplayStatus == HotbarTile.Status.Normal);
    }

    [Fact]
    public void ASecondPlayerSeesACastAndCastsItBack()
    {
        Join("Twilight");
        Meet("Moon Dancer");
        GetHeal();
        Host.Key(KeyCode.Alpha1);
        // The other player's cast back spawns Heal(Clone) at the local pony's position.
        Wait(() => GameObject.Find("Heal(Clone)") != null);
        Assert.Equal(Player.local.trans.position, GameObject.Find("Heal(Clone)").transform.position);
    }

    [Fact]
    public void ASparkStaysWhereItIsUntilASkillSendsIt()
    {
        Transform spark = null;
        Load(() =>
        {
            spark = new GameObject("Spark").transform;
            spark.position = new Vector3(1, 2, 3);
            // A linear 0-to-1 curve gives the component something to animate along; with no skill
            // sending it, three frames must leave it at 1,2,3.
            Set(spark.gameObject.AddComponent<AnimateToSkillTarget>(), "_curve", AnimationCurve.Linear(0, 0, 1, 1));
        });
        Host.RunFrames(3);
        Assert.Equal(new Vector3(1, 2, 3), spark.position);
    }

    [Fact]
    public void ASparkFliesFromTheCasterToTheTarget()
    {
        Join("Twilight");
        // View RPC 61 carries the target point 3,0,4; the spark must start within a unit of the
        // caster and end exactly at that point.
        server.Command("view Twilight " + MyView + " 61 i:2 v:3,0,4 i:1 f:0");
        Wait(() => GameObject.Find("Spark(Clone)") != null);
        var spark = GameObject.Find("Spark(Clone)").transform;
        Assert.True(Vector3.Distance(spark.position, Player.local.trans.position) < 1f);
        Wait(() => spark.position == new Vector3(3, 0, 4));
    }

    [Fact]
    public void ClickingAnotherPonyTargetsItForASpark()
    {
        Join("Twilight");
        // Meet's View is the other pony's view, and view RPC 201 moves it to 4,0,3.
        server.Command("view Twilight " + Meet("Moon Dancer").View + " 201 v:4,0,3");
        var pony = GameObject.Find("Moon Dancer");
        Wait(() => pony.transform.position == new Vector3(4, 0, 3));
        // This is the same table as GetHeal's except for a middle value of 2; casting it here
        // produces a spark.
        server.Command("view Twilight " + MyView + " 195 b:0 i:1 i:2 i:1");
        Wait(() => Tiles().Any());
        // ClickAt projects the point through the main camera, so the click lands where that spot
        // is on screen.
        ClickAt(pony.transform.position + Vector3.up);
        Assert.Same(pony, Targeting.Instance.Target);
        Assert.True(GameObject.Find("Reticle").GetComponent<dfPanel>().IsVisible);
        Host.Key(KeyCode.Alpha1);
        // The other player casts it back at this pony.
        Wait(() => GameObject.Find("Spark(Clone)") != null);
        var spark = GameObject.Find("Spark(Clone)").transform;
        Assert.True(Vector3.Distance(spark.position, pony.transform.position) < 1f);
        Wait(() => spark.position == Player.local.trans.position);
    }
}
