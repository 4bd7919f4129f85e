/*
 * Tests of how a pony moves and animates. Some run in the single-player world, some in a scene
 * that Load builds from only the components under test, and some online as a pegasus or earth
 * pony. They press keys through Host, advance by frames or seconds, and then check position,
 * flight mode, the stunned flag, playing animations and log lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>How a pony moves and looks: emotes that hold it still, jiggling bones, a pegasus's flight, swimming.</summary>
public class CharacterMotionTests : World
{
    [Fact]
    public void AnEmoteHoldsThePonyStillUntilItStands()
    {
        SinglePlayer();
        var animation = Player.local.gameObject.GetComponent<Animation>();
        Say("/dance");
        // The emote stuns the pony at once, so half a second of W leaves its position exactly
        // unchanged.
        Assert.True(Player.local.movement.stunned);
        var at = Player.local.trans.position;
        Host.KeyDown(KeyCode.W);
        Frames(0.5f);
        Host.KeyUp(KeyCode.W);
        Assert.Equal(at, Player.local.trans.position);
        Say("/e wave");
        // A second emote followed by 0.6 seconds must end the stun and return the pony to its
        // locomotion animation.
        Frames(0.6f);
        Assert.False(Player.local.movement.stunned);
        Assert.True(animation.IsPlaying("locomotion"));
    }

    [Fact]
    public void StandEndsASitAndThePonyWalks()
    {
        SinglePlayer();
        Say("/sit");
        Assert.True(Player.local.movement.stunned);
        Say("/stand");
        // A Return on the empty input leaves it for the game's keys.
        Host.Key(KeyCode.Return);
        // A second and a half is allowed for standing up before W is pressed.
        Frames(1.5f);
        var at = Player.local.trans.position;
        Host.KeyDown(KeyCode.W);
        Frames(0.5f);
        Host.KeyUp(KeyCode.W);
        Assert.NotEqual(at, Player.local.trans.position);
        // Standing once more plays no second stand-up.
        Say("/stand");
        Assert.False(Player.local.gameObject.GetComponent<Animation>().IsPlaying("frankie_sit2_stand"));
    }

    [Fact]
    public void AStillPonysFidgetPlaysOn()
    {
        SinglePlayer();
        var animation = Player.local.gameObject.GetComponent<Animation>();
        // A 2-second fidget clip is added and used as both the falling and waiting animation, with
        // jumping and waiting switched on through the fixture's Set.
        animation.AddClip(new AnimationClip { name = "fidget", length = 2 }, "fidget");
        var locomotion = Player.local.gameObject.GetComponent<LocomotionAnimationBehaviour>();
        locomotion.fallingAnimation = locomotion.waitingAnimation = animation["fidget"].clip;
        Set(locomotion, "doJumping", true);
        Set(locomotion, "doWaiting", true);
        Wait(() => animation.IsPlaying("fidget"));
        // The clip must still be playing five frames after it started, so it is not cut off right
        // away.
        Host.RunFrames(5);
        Assert.True(animation.IsPlaying("fidget"));
    }

    [Fact]
    public void AMecanimFidgetReturnsToIdle()
    {
        Animator animator = null;
        Load(() =>
        {
            var model = new GameObject("Model");
            animator = model.AddComponent<Animator>();
            var mecanim = model.AddComponent<MecanimAnimationBehaviour>();
            Set(mecanim, "animator", animator);
            Set(mecanim, "charAnimations", new string[0]);
        });
        // An idle loop lasts a second here, each with a one-in-five fidget.
        Frames(40);
        // CAnim is expected at 0 when the 40 seconds end.
        Assert.Equal(0, animator.GetInteger("CAnim"));
    }

    [Fact]
    public void EyesWithoutTheirAnimatedTargetsKeepWorking()
    {
        Load(() =>
        {
            // The main camera is tagged MainCamera, and the eye renderer is given three material
            // slots.
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var head = new GameObject("Head");
            var eyes = head.AddComponent<MeshRenderer>();
            eyes.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
            var solver = head.AddComponent<EyeSolver>();
            Set(solver, "_renderer", eyes);
            Set(solver, "EyeForwardBone", head.transform);
        });
        Frames(0.1f);
        // The test passes when no log line starting with "Exception" appears in a tenth of a
        // second.
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void ARigidbodyControllerIsGroundedOnlyWhileItTouchesBelow()
    {
        RigidbodyController body = null;
        Load(() => body = new GameObject("Body", typeof(CapsuleCollider), typeof(Rigidbody)).AddComponent<RigidbodyController>());
        // A contact one unit straight below, sent directly as OnCollisionStay, must make the body
        // grounded; one frame later, with no new contact, it must not be.
        var feet = new ContactPoint { point = Vector3.down, thisCollider = body.GetComponent<Collider>() };
        body.SendMessage("OnCollisionStay", new Collision { contacts = new[] { feet } });
        Assert.True(body.IsGrounded);
        Host.RunFrames(1);
        Assert.False(body.IsGrounded);
    }

    [Fact]
    public void HoofstepsSoundWhileThePonyWalks()
    {
        SinglePlayer();
        Frames(0.5f);
        // Half a second standing still must log no hoofstep, while half a second of W must log
        // more than one.
        Assert.DoesNotContain("sound: hoofstep (LOCAL)", Host.Log);
        Host.KeyDown(KeyCode.W);
        Frames(0.5f);
        Host.KeyUp(KeyCode.W);
        Assert.True(Host.Log.Count(l => l == "sound: hoofstep (LOCAL)") > 1);
    }

    [Fact]
    public void AJiggleBoneSagsAndStretchesOnlyNearTheCamera()
    {
        JiggleBone near = null, far = null;
        Load(() =>
        {
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            // The bones sit 3 and 30 units in front of the camera; only the near one is expected
            // to sag below the horizontal and change scale, while the far one keeps exactly its
            // forward and unit scale.
            near = Bone(new Vector3(0, 0, 3));
            far = Bone(new Vector3(0, 0, 30));
        });
        Frames(1);
        Assert.True(near.transform.forward.y < -0.1f, near.transform.forward.ToString());
        Assert.NotEqual(Vector3.one, near.transform.localScale);
        Assert.Equal(Vector3.forward, far.transform.forward);
        Assert.Equal(Vector3.one, far.transform.localScale);
    }

    static JiggleBone Bone(Vector3 at)
    {
        var bone = new GameObject("Bone").AddComponent<JiggleBone>();
        bone.transform.position = at;
        bone.MaximumMovement = 1;
        return bone;
    }

    [Fact]
    public void APegasusTakesOffWithJumpAndLandsOnTheGround()
    {
        Online("Cloud Chaser", "pegasus");
        // Space held 0.2 seconds and then tapped once is expected to put the pegasus into flight.
        Host.RunFrames(5);
        Host.KeyDown(KeyCode.Space);
        Frames(0.2f);
        Host.KeyUp(KeyCode.Space);
        Host.RunFrames(1);
        Host.Key(KeyCode.Space);
        Wait(() => Player.local.flightMode == FlightMode.Flying);
        Host.KeyDown(KeyCode.Space);
        // A second of held Space while flying must lift the pony above 1; holding C then lands it,
        // below 0.5.
        Frames(1);
        Host.KeyUp(KeyCode.Space);
        Assert.True(Player.local.trans.position.y > 1, Player.local.trans.position.ToString());
        Host.KeyDown(KeyCode.C);
        Wait(() => Player.local.flightMode == FlightMode.Grounded);
        Host.KeyUp(KeyCode.C);
        Assert.True(Player.local.trans.position.y < 0.5f);
    }

    [Fact]
    public void SpaceMakesAJumpThatLandsAndFlightEndsWithoutABob()
    {
        Online("Cloud Chaser", "pegasus");
        var pony = Player.local.trans;
        Host.RunFrames(5);
        Host.Key(KeyCode.Space);
        // A single tap makes a jump that must rise above 1 and come back below 0.01.
        Wait(() => pony.position.y > 1);
        Wait(() => pony.position.y < 0.01f);
        Host.Key(KeyCode.Space);
        Frames(0.2f);
        // Two taps 0.2 seconds apart are the double tap that starts flight.
        Host.Key(KeyCode.Space);
        Wait(() => Player.local.flightMode == FlightMode.Flying);
        // Forward, then descend, is no double tap.
        Host.Key(KeyCode.W);
        Host.RunFrames(2);
        Host.Key(KeyCode.C);
        Host.RunFrames(2);
        Assert.Equal(FlightMode.Flying, Player.local.flightMode);
        // A front flip turns about the pony's own right side: half way round it faces back, upside down.
        Host.KeyDown(KeyCode.Space);
        Frames(0.5f);
        Host.KeyUp(KeyCode.Space);
        // Facing +x, the pony's forward is right and its right side points back, so halfway
        // through the flip forward must point nearly along -x and right must still point along
        // back.
        pony.rotation = Quaternion.Euler(0, 90, 0);
        Host.Key(KeyCode.R);
        Frames(0.5f);
        Assert.True(Vector3.Dot(Vector3.right, pony.forward) < -0.85f, pony.forward.ToString());
        Assert.True(Vector3.Dot(Vector3.back, pony.right) > 0.98f, pony.right.ToString());
        Frames(0.6f);
        // A double tap of descend lands in mid-air: the pony falls from there.
        Host.Key(KeyCode.C);
        Host.RunFrames(2);
        Host.Key(KeyCode.C);
        Wait(() => Player.local.flightMode == FlightMode.Grounded);
        // The height at landing is kept, and three frames later the pony must be lower.
        float landed = pony.position.y;
        Host.RunFrames(3);
        Assert.True(pony.position.y < landed, landed + " to " + pony.position.y);
    }

    [Fact]
    public void AnEarthPonyJumpsWithoutFlyingAndAnotherPlayersPegasusStaysOnTheGround()
    {
        Online("Dusk", "earth");
        Meet("Rival", LoE.Shared.CharacterType.Pegasus);
        var rival = Player.ByName["Rival"];
        var at = rival.trans.position;
        Host.Key(KeyCode.Space);
        Frames(0.2f);
        // An earth pony's tap and one-second hold of Space must only jump, and the test waits
        // until it is back on the ground.
        Host.KeyDown(KeyCode.Space);
        Frames(1);
        Host.KeyUp(KeyCode.Space);
        Wait(() => Player.local.trans.position.y < 0.01f);
        // The rival pegasus must not move, and both of its cameras must stay off.
        Assert.Equal(at, rival.trans.position);
        Assert.False(rival.cam.enabled || rival.cam.PonyCamera.enabled);
    }

    [Fact]
    public void APonySwimsAcrossThePondWithoutGravityAndWalksOut()
    {
        SinglePlayer();
        var swim = Player.local.gameObject.GetComponent<SwimBehavior>();
        var pony = Player.local.trans;
        // The pond lies behind the spawn; the pony backs into it and across.
        Host.KeyDown(KeyCode.S);
        Wait(() => swim.swimming);
        // Swimming ends a moment after the last touch of the water, which holds the pony up until then.
        Wait(() => !swim.swimming);
        // When swimming ends the pony must be past z -13.5 yet still above 0.05, then fall to the
        // ground and be grounded while walking out.
        Assert.True(pony.position.z < -13.5f && pony.position.y > 0.05f, pony.position.ToString());
        Host.KeyUp(KeyCode.S);
        Wait(() => pony.position.y < 0.01f && pony.GetComponent<CharacterController>().isGrounded);
    }
}
