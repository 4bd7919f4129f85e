/*
 * Tests of the single-player pony's third-person camera, each started by the constructor's
 * SinglePlayer. They cover scroll zoom and arrow-key orbit, recovery of a null target, a wall
 * pulling the camera in, and clicks that open the shop menu or clear the current target.
 */
using UnityEngine;
using Xunit;

/// <summary>The third-person camera of the single-player pony and the clicks it passes into the world.</summary>
public class CameraTests : World
{
    public CameraTests() { SinglePlayer(); }

    /// <summary>
    /// Distance is measured from the camera transform to its target; the zoom and wall tests
    /// compare it against fixed bounds.
    /// </summary>
    static float Distance { get { return Vector3.Distance(Player.local.cam.camTrans.position, Player.local.cam.target.position); } }

    [Fact]
    public void ScrollZoomsInAndArrowKeysOrbit()
    {
        Frames(1);
        // The camera starts about 4.5 units out; ten frames of scroll at axis value 100, followed
        // by a second and a half of settling, are expected to bring it to 1.1, to one decimal.
        Assert.InRange(Distance, 4.4f, 4.6f);
        Host.Axis("MouseScrollUp", 100);
        Host.RunFrames(10);
        Host.Axis("MouseScrollUp", 0);
        Frames(1.5f);
        Assert.Equal(1.1f, Distance, 1);
        var before = Player.local.cam.camTrans.position;
        Host.KeyDown(KeyCode.LeftArrow);
        Frames(0.5f);
        Host.KeyUp(KeyCode.LeftArrow);
        Host.RunFrames(1);
        // Half a second of Left Arrow must move the camera more than 0.3 units.
        Assert.True(Vector3.Distance(before, Player.local.cam.camTrans.position) > 0.3f);
    }

    [Fact]
    public void ALostCameraTargetFallsBackToThePonys()
    {
        Player.local.cam.target = null;
        Host.RunFrames(2);
        Assert.Equal(Player.local.trans.FindChild("CameraTarget"), Player.local.cam.target);
    }

    [Fact]
    public void AWallBehindThePonyPullsTheCameraIn()
    {
        Frames(1);
        var target = Player.local.cam.target;
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.size = new Vector3(6, 6, 0.2f);
        // The wall stands 2 units from the target along the line toward the camera and faces the
        // same way as the camera, so a camera left behind it would be over 2 units away.
        wall.transform.position = target.position + (Player.local.cam.camTrans.position - target.position).normalized * 2;
        wall.transform.rotation = Player.local.cam.camTrans.rotation;
        Frames(1);
        Assert.True(Distance < 2, Distance.ToString());
    }

    [Fact]
    public void RightClickingTheShopOffersItsMenuUntilUsedOrLeft()
    {
        var shop = GameObject.Find("Shop").transform.position;
        // The pony is put 6 units behind and 1 below the shop before the right-click.
        Player.local.trans.position = shop + new Vector3(0, -1, -6);
        Host.RunFrames(2);
        ClickAt(shop, KeyCode.Mouse1);
        Assert.Contains("button: [Shop]", Host.Screen);
        Host.Click("Shop");
        Host.RunFrames(2);
        Assert.Contains(Host.Log, l => l.Contains("primaryevent rpc sent"));
        Assert.DoesNotContain("button: [Shop]", Host.Screen);
        ClickAt(shop, KeyCode.Mouse1);
        Assert.Contains("button: [Shop]", Host.Screen);
        // Moving the mouse away and waiting 1.6 seconds must close the reopened menu without a
        // click.
        Host.MousePosition(new Vector3(5, 5, 0));
        Frames(1.6f);
        Assert.DoesNotContain("button: [Shop]", Host.Screen);
    }

    [Fact]
    public void ALeftClickOnNothingClickableDropsTheTarget()
    {
        Targeting.Instance.Target = GameObject.Find("Shop");
        // Beside the pony: it is Targetable too.
        ClickAt(Player.local.trans.position + Player.local.trans.forward * 5 + Player.local.trans.right * 4, KeyCode.Mouse0);
        Assert.Null(Targeting.Instance.Target);
    }
}
