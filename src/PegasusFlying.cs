/*
 * Drives a character's flight from player input: Update chooses, each frame, between flying,
 * taking off and levelling the body back out on the ground, and Start sets the first mode with a
 * short downward raycast. While flying, DoFlight runs barrel rolls and forward loops as timed
 * motions, or else calls CheckVertical, CheckForward and CheckMouseControl. Those update the
 * shared flySpeed, descendSpeed, rollAngle, rollAngle2 and pitchAngle, which DoFlight and
 * CheckMouseControl turn into rotation and CharacterController movement. Mode changes are
 * broadcast through SendFlightMode as flap or idle animations, and the camera is counter-steered
 * against the body's turns.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PegasusFlying : MonoBehaviour
{
    public const float DefaultMaxFlySpeed = 10.8775f;
    private const float acceleration = 2f;

    private const float RunMultiplier = 1.3f;
    private const float SprintMultiplier = 2;

    /// <summary>
    /// Static, so one sensitivity applies to every instance; it scales both the mouse deltas and
    /// the roll and pitch gain in CheckMouseControl.
    /// </summary>
    public static float mouseControlSensitivityModifier = 2.0f;
    public const float maxTurnSpeed = 1f;
    /// <summary>
    /// Keyboard roll rate, ramped up while left or right is held and decayed otherwise; it feeds
    /// both rollAngle and rollAngle2 in DoFlight.
    /// </summary>
    [SerializeField] float rollSpeed = 0;
    /// <summary>
    /// Speed along the body's forward axis; negative values fly backward, down to half the maximum.
    /// </summary>
    private float flySpeed = 0;
    public float speed;
    /// <summary>
    /// Vertical speed where positive means down, since DoFlight moves along -descendSpeed on the
    /// local up axis.
    /// </summary>
    [SerializeField] float descendSpeed = 0;
    /// <summary>
    /// Scales the maximum fly speed together with the pony's body size in CheckForward and
    /// CheckVertical.
    /// </summary>
    public float multiplier = 1;
    private bool canMove = true;
    private Movement movement;
    private CharacterController cc;
    private NetworkCharacterController ncc;
    private Transform trans;
    public MecanimAnimationBehaviour mecanim;
    /// <summary>
    /// Times of the last forward and descend presses, compared with Time.time to detect double taps
    /// within 0.25 s.
    /// </summary>
    private float lastPress, lastDescendPress;
    /// <summary>
    /// Angles in degrees kept within -180..180: rollAngle is the bank written to the z euler angle,
    /// rollAngle2 drives yaw and pitchAngle drives pitch in CheckMouseControl.
    /// </summary>
    private float rollAngle = 0, rollAngle2 = 0, pitchAngle = 0;

    /// <summary>
    /// Set by DoLand and cleared once the grounded levelling in Update snaps the body flat.
    /// </summary>
    public bool correctingRotation = false;

    private bool invertPitch = false;
    /// <summary>
    /// Barrel roll progress: set to +1 or -1 when a roll starts and moved toward zero by deltaTime
    /// each frame, so zero means no roll is running.
    /// </summary>
    private float barrelRoll = 0;
    private float tempAngle = 0;
    public FlightMode flightMode = FlightMode.Grounded;
    public bool rolling = false;

    private AnimationSynchronizer animSynchro;
    /// <summary>
    /// looping covers the loop itself; afterLoop covers its last part and the easing of pitchSpeed
    /// and camera counter-steer that follows it.
    /// </summary>
    public bool looping = false;
    public bool afterLoop = false;
    /// <summary>
    /// Loop phase in radians, advanced by π per second; the loop ends once it passes π.
    /// </summary>
    float loopCurrentRot;
    /// <summary>
    /// Rotation at the start of the loop, restored at its end so the loop finishes exactly on that
    /// orientation whatever the per-frame rotations summed to.
    /// </summary>
    public Quaternion initLoopRot;
    /// <summary>
    /// While set, blocks takeoff, new rolls and loops, and flight movement.
    /// </summary>
    public bool animationLock = false;

    /// <summary>
    /// Per-frame yaw and pitch steps from CheckMouseControl; pitchSpeed is also driven by the loop,
    /// and CheckMouseControl leaves it alone while afterLoop holds.
    /// </summary>
    float yawSpeed = 0f;
    float pitchSpeed = 0f;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
    }

    void Awake()
    {
        movement = GetComponent<Movement>();
        cc = GetComponent<CharacterController>();
        ncc = GetComponent<NetworkCharacterController>();
        animSynchro = GetComponent<AnimationSynchronizer>();
        trans = transform;
    }

    void Start()
    {
        this.flightMode = FlightMode.Grounded;
        // Casts from one unit above the pivot for two units downward, so only ground within about
        // a unit below the pivot keeps the character grounded; otherwise it starts flying and
        // broadcasts the flap animation.
        if (Physics.Raycast(trans.position + Vector3.up, Vector3.down, 2, -279))
            // we are grounded
            return;
        else
        {
            // not grounded, start flying
            this.flightMode = FlightMode.Flying;
            this.SendFlightMode();
        }
    }

    void Update()
    {
        if (Player.local.cam.target != Player.local.trans.FindChild("CameraTarget") || ncc.locked)
        {
            // Do not fly when the camera is detached or the player is locked
            // (most likely in some other state)
            return;
        }
        // Once airborne with jump held, DoTakeoff runs each frame: its first call enters Liftoff
        // and a later fresh jump press enters Flying.
        if (this.flightMode == FlightMode.Flying)
            this.DoFlight();
        else if (!this.cc.isGrounded && CInput.Held("jump") && !animationLock)
            this.DoTakeoff();
        else if (this.flightMode == FlightMode.Grounded)
        {
            // On the ground, pitch and roll ease back toward zero, roll twice as fast as pitch;
            // once both are under 5 degrees they are snapped to zero and correctingRotation is
            // cleared.
            if (Mathf.Abs(trans.eulerAngles.x) >= 5 || Mathf.Abs(trans.eulerAngles.z) >= 5)
            {
                trans.eulerAngles = new Vector3(
                    Mathf.LerpAngle(trans.eulerAngles.x, 0, Time.deltaTime * 4),
                    trans.eulerAngles.y,
                    Mathf.LerpAngle(trans.eulerAngles.z, 0, Time.deltaTime * 8)
                    );
            }
            else
            {
                trans.eulerAngles = new Vector3(
                    0,
                    trans.eulerAngles.y,
                    0);
                correctingRotation = false;
            }
        }
    }

    /// <summary>
    /// Maps Flying and Liftoff to the flap animation and every other mode to idle, then hands the
    /// result to the AnimationSynchronizer.
    /// </summary>
    void SendFlightMode()
    {
        LoE.Shared.CharacterAnimation anim = LoE.Shared.CharacterAnimation.Idle;
        switch (flightMode)
        {
            case FlightMode.Flying:
            case FlightMode.Liftoff:
                anim = LoE.Shared.CharacterAnimation.Flap;
                break;
            case FlightMode.Grounded:
                anim = LoE.Shared.CharacterAnimation.Idle;
                break;
            default:
                break;
        }
        animSynchro.UpdateAnimation(anim);
    }

    void DoFlight()
    {
        // Touching ground ends flight at once and skips the rest of the frame.
        if (cc.isGrounded)
        {
            DoLand();
            return;
        }

        // Stun or animationLock blocks new rolls, loops, keyboard roll and the final move, but a
        // roll or loop already running keeps going.
        canMove = !movement.stunned && !animationLock;

        // A roll can start only when none is running; if both keys go down in the same frame, the
        // left roll wins because it is checked last.
        if (barrelRoll == 0 && canMove)
        {
            if (CInput.Down("rollright"))
            {
                barrelRoll = 1.0f;
                tempAngle = base.transform.eulerAngles.z;
                rolling = true;
            }
            if (CInput.Down("rollleft"))
            {
                barrelRoll = -1.0f;
                tempAngle = base.transform.eulerAngles.z;
                rolling = true;
            }
        }
        else
        {
            trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, tempAngle);
            // sin(|barrelRoll|·π) rises from 0 to 1 and back over the roll, which lasts about a
            // second. Summed over that second, the sideways move is about 8·2/π ≈ 5.1 units and
            // the bank change about 564·2/π ≈ 359 degrees, one full turn.
            cc.Move(base.transform.right * Mathf.Sign(barrelRoll) * Mathf.Sin(Mathf.Abs(barrelRoll) * Mathf.PI) * 8.0f * Time.deltaTime);
            rollAngle -= Mathf.Sign(barrelRoll) * Mathf.Sin(Mathf.Abs(barrelRoll) * Mathf.PI) * 564.0f * Time.deltaTime;
            // Keeps the bank within -180..180, the range the rest of the angle logic expects.
            if (rollAngle > 180)
                rollAngle -= 360;
            if (rollAngle < -180)
                rollAngle += 360;
            trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, rollAngle);
            barrelRoll -= Time.deltaTime * Mathf.Sign(barrelRoll);
            // Ends the roll near zero rather than at an exact zero, which the per-frame
            // subtraction would step past.
            if (Mathf.Abs(barrelRoll) < 0.05f)
            {
                barrelRoll = 0;
                rolling = false;
            }
        }

        if (looping)
        {
            loopCurrentRot += Time.deltaTime * Mathf.PI;
            float mult = Mathf.Abs(Mathf.Sin(loopCurrentRot));
            // 9.8696 is about π², so the per-frame pitch follows |sin| over the loop and sums to 2π
            // radians, one turn about the body's own right axis; the camera gets a matching
            // counter-steer of 20 times that.
            pitchSpeed = Time.deltaTime * -9.8696f * mult;
            trans.Rotate(Vector3.right, pitchSpeed * Mathf.Rad2Deg);
            // Forward speed follows the pitch curve, from 15 units/s at the ends to 30 at the top,
            // about 24.5 units over the whole loop.
            cc.Move(trans.forward * Time.deltaTime * 30 * ((mult) / 2 + 0.5f));
            // The camera is counter-steered for the first 80 percent of the loop; after that
            // afterLoop is set and pitchSpeed becomes a small value that the non-looping branch
            // winds down.
            if (loopCurrentRot < 0.8f * Mathf.PI && !afterLoop)
            {
                MainCamera.CounterSteer(new Vector3(0, Time.deltaTime * -197.392f * Mathf.Abs(Mathf.Sin(loopCurrentRot / 1.5f)), 0));
            }
            else
            {
                afterLoop = true;
                pitchSpeed = Time.deltaTime * -Mathf.Abs(Mathf.Sin(loopCurrentRot / 1.5f));
            }
            // 0.5·2·π is π, so the loop ends after about one second.
            if (loopCurrentRot > 0.5f * 2 * Mathf.PI)
            {
                looping = false;
                trans.rotation = initLoopRot;
                loopCurrentRot = 0;
            }
        }
        else
        {
            if (afterLoop)
            {
                // After the loop, the camera keeps counter-steering with the fading pitchSpeed,
                // which rises by deltaTime/2 per frame until it passes -0.01 and is zeroed.
                MainCamera.CounterSteer(new Vector3(0, 20 * pitchSpeed, 0));
                if (pitchSpeed < -0.01f)
                    pitchSpeed += Time.deltaTime / 2;
                else
                {
                    pitchSpeed = 0;
                    afterLoop = false;
                }
            }
            if (CInput.Down("frontflip") && canMove)
            {
                // The loop starts on the next frame; this frame still applies vertical, forward
                // and mouse control.
                this.looping = true;
                this.afterLoop = false;
                this.initLoopRot = trans.rotation;
            }

            // Speeds are updated before mouse control turns the body, and the final move uses the
            // new orientation.
            CheckVertical();
            CheckForward();
            float rollInput = 0;
            // Mouse steering and keyboard roll are ignored during a barrel roll.
            if (barrelRoll == 0)
            {
                CheckMouseControl();
                if (canMove)
                    rollInput = CInput.Axis("left", "right");
            }
            else
                rollInput = 0;
            if (rollInput != 0)
            {
                // Axis input is cut down to its sign, so partial stick travel rolls at the full
                // rate.
                if (rollInput < 0)
                    rollInput = -1;
                else
                    rollInput = 1;
                // The rate grows by a third per frame and is cut back to maxTurnSpeed once it
                // passes it; these steps are per frame, not scaled by deltaTime.
                if (rollSpeed * rollInput > maxTurnSpeed)
                    rollSpeed = maxTurnSpeed * rollInput;
                else
                    rollSpeed += (1.0f / 3.0f) * rollInput;
            }
            else if (rollSpeed < 0)
            {
                // With no input the rate returns to zero by 0.2 per frame and is clamped so it
                // cannot cross to the other side.
                rollSpeed += 0.2f;
                if (rollSpeed > 0)
                    rollSpeed = 0;
            }
            else if (rollSpeed > 0)
            {
                rollSpeed -= 0.2f;
                if (rollSpeed < 0)
                    rollSpeed = 0;
            }

            if (rollSpeed != 0)
            {
                // Visible bank builds only while flySpeed is nonzero, but rollAngle2, and the yaw
                // it drives, builds even when hovering; CheckMouseControl reads both on the next
                // frame.
                if (flySpeed != 0)
                    rollAngle += rollSpeed * 2.5f;
                rollAngle2 += rollSpeed * 2;
            }

            // Combined forward and vertical speed, exposed for other components to read.
            speed = Mathf.Sqrt(Mathf.Pow(flySpeed, 2) + Mathf.Pow(-descendSpeed, 2));

            // Local direction with -descendSpeed on y and flySpeed on z, turned into world space
            // by the current rotation.
            Vector3 moveDir = trans.TransformDirection(0, -descendSpeed, flySpeed);
            if (canMove)
                cc.Move(moveDir * Time.deltaTime);
        }
    }

    void DoTakeoff()
    {
        // Each call clears roll, loop and steering state, so nothing carries over from an earlier
        // flight.
        rollAngle = 0;
        rollAngle2 = 0;
        pitchAngle = 0;
        barrelRoll = 0;
        rolling = false;
        looping = false;
        loopCurrentRot = 0;
        if (this.flightMode == FlightMode.Grounded)
        {
            this.flightMode = FlightMode.Liftoff;
            // Liftoff starts from the current ground move speed, so leaving the ground keeps
            // momentum.
            this.flySpeed = movement.moveSpeed;
            this.descendSpeed = 0;
        }
        else if (this.flightMode == FlightMode.Liftoff && CInput.Down("jump"))
        {
            // Only a new jump press, not a held key, turns Liftoff into Flying; the flap animation
            // is sent only here.
            this.flightMode = FlightMode.Flying;
            this.SendFlightMode();
        }
    }

    public void DoLand(bool sendAnimation = true)
    {
        correctingRotation = true;
        looping = false;
        barrelRoll = 0;
        MainCamera.localInstance.tempAngle = 0f;
        this.flightMode = FlightMode.Grounded;
        // Passing false changes the mode without broadcasting the idle animation.
        if (sendAnimation)
            this.SendFlightMode();
    }

    void CheckForward()
    {
        if (movement.stunned)
            return;
        // A second forward press within 0.25 s, with at least 10 energy and walk not held, starts
        // sprinting; every qualifying press updates lastPress.
        if (CInput.Down("forward") && Player.local.combat.Energy.Current >= 10)
        {
            if (Time.time - lastPress < 0.25f && !CInput.Held("walk"))
                movement.sprinting = true;
            lastPress = Time.time;
        }
        // With body size 1 and multiplier 1 the walk cap is 10.8775, the run cap 1.3 times that,
        // about 14.14, and the sprint cap twice it, about 21.76.
        float flyMaxSpeed = PegasusFlying.DefaultMaxFlySpeed * Player.local.ponyData.BodySize * this.multiplier;
        if (!CInput.Held("forward") || CInput.Held("walk"))
            movement.sprinting = false;
        if (CInput.Held("forward"))
        {
            float modifiedMaxSpeed = flyMaxSpeed;
            if (!movement.sprinting)
            {
                if (!CInput.Held("walk"))
                    modifiedMaxSpeed = flyMaxSpeed * RunMultiplier;
            }
            else
            {
                // At 1 energy or less sprint ends, and for that frame the cap stays at the walk
                // value.
                if (Player.local.combat.Energy.Current <= 1)
                    movement.sprinting = false;
                else
                    modifiedMaxSpeed = flyMaxSpeed * SprintMultiplier;
            }
            // Speeds up at twice the cap per second, reaching it from rest in about half a second;
            // a speed above the cap, as after sprint ends, snaps down at once.
            if (flySpeed < modifiedMaxSpeed)
                flySpeed += modifiedMaxSpeed * 2 * Time.deltaTime;
            else
                flySpeed = modifiedMaxSpeed;
        }
        else if (CInput.Held("backward"))
        {
            // Backward flight speeds up the same way toward half the cap.
            if (flySpeed > -flyMaxSpeed / 2)
                flySpeed -= flyMaxSpeed * 2 * Time.deltaTime;
            else
                flySpeed = -flyMaxSpeed / 2;
        }
        else if (flySpeed > 0)
        {
            // With no input, speed drains at twice the cap per second, three times faster while
            // above twice the cap, and stops at zero.
            if (flySpeed > flyMaxSpeed * 2)
                flySpeed -= flyMaxSpeed * 2 * 3 * Time.deltaTime;
            else
                flySpeed -= flyMaxSpeed * 2 * Time.deltaTime;
            if (flySpeed < 0)
                flySpeed = 0;
        }
        else if (flySpeed < 0)
        {
            if (flySpeed < -flyMaxSpeed)
                flySpeed += flyMaxSpeed * 2 * 3 * Time.deltaTime;
            else
                flySpeed += flyMaxSpeed * 2 * Time.deltaTime;
            if (flySpeed > 0)
                flySpeed = 0;
        }
    }

    void CheckVertical()
    {
        if (movement.stunned)
            return;
        // Vertical speed stays frozen during loops and barrel rolls.
        if (looping || barrelRoll != 0)
            return;
        float flyMaxSpeed = PegasusFlying.DefaultMaxFlySpeed * Player.local.ponyData.BodySize * this.multiplier;
        if (CInput.Down("descend"))
        {
            // A double tap of descend within 0.25 s lands in mid-air; unlike other landings, this
            // one leaves correctingRotation false.
            if (Time.time - lastDescendPress < 0.25f)
            {
                this.DoLand();
                this.correctingRotation = false;
            }
            lastDescendPress = Time.time;
        }
        if (CInput.Held("descend"))
        {
            // Steps are per frame: with a cap of 10.8775, each frame adds about 0.36, reaching the
            // limit of about 5.44 in 15 frames.
            if (descendSpeed < flyMaxSpeed / 2)
                descendSpeed += flyMaxSpeed / 2 * 2 / 30f;
            else
                descendSpeed = flyMaxSpeed / 2;
        }
        else if (CInput.Held("jump"))
        {
            // Jump drives descendSpeed negative, which DoFlight turns into climbing.
            if (descendSpeed > -flyMaxSpeed / 2)
                descendSpeed += -flyMaxSpeed / 2 * 2 / 30f;
            else
                descendSpeed = -flyMaxSpeed / 2;
        }
        else
        {
            // With neither key held, vertical speed returns toward zero twice as fast, by a
            // fifteenth of the cap per frame, and is clamped at zero.
            if (descendSpeed > 0)
            {
                descendSpeed -= flyMaxSpeed / 2 * 2 / 15f;
                if (descendSpeed < 0)
                    descendSpeed = 0;
            }
            else if (descendSpeed < 0)
            {
                descendSpeed += flyMaxSpeed / 2 * 2 / 15f;
                if (descendSpeed > 0)
                    descendSpeed = 0;
            }
        }
    }

    /// <summary>
    /// Checks if the secondary mouse button is held, and performs controlled pitching and rolling.
    /// </summary>
    void CheckMouseControl()
    {
        // Ignore mouse control if the shop is open
        if (ShopBox.Instance != null && ShopBox.Instance.IsOpen)
            return;

        // Dead zone for the scaled mouse delta; smaller movements are ignored.
        float pointThreshold = 0.01f;
        float outerPointThreshold = pointThreshold;

        // Check if we should invert pitch or not
        invertPitch = CInput.Float("invertPitch") == 1;

        // Figure out mouse delta values

        float pitch = 0f;
        float yaw = 0f;
        if ( canMove )
        {
            // pitch holds the horizontal mouse axis and drives roll and yaw; yaw holds the
            // vertical axis and drives pitchAngle.
            pitch = CInput.Axis("mouseright", "mouseleft")     * PegasusFlying.mouseControlSensitivityModifier * 0.01f * Time.deltaTime;
            yaw   = CInput.Axis("mousedown" , "mouseup")       * PegasusFlying.mouseControlSensitivityModifier * 0.01f * Time.deltaTime;
        }

        // Secondary mouse button was held, so "steer" using the mouse.
        if ( CInput.Held("secondary") )
        {
            // Mouse bank builds only while flySpeed is nonzero.
            if (flySpeed != 0)
            {
                // Apply the roll
            
                // Do left/right first
                if (pitch >= pointThreshold || pitch <= -pointThreshold)
                {
                    // The amount past the dead zone, capped at 2, is rescaled by 1/(1 -
                    // threshold), then multiplied by sensitivity and by a gain of 8, or 2.5 while
                    // a keyboard roll key is held.
                    rollAngle -=
                        (Mathf.Min(Mathf.Abs(pitch) - pointThreshold, 2.0f) *
                        Mathf.Sign(pitch) *
                        (1 / (1 - pointThreshold)) *
                        PegasusFlying.mouseControlSensitivityModifier * (CInput.Axis("left", "right") == 0 ? 8.0f : 2.5f));
                }
                // Fix the rolling since we don't want it to ever go above 180 or below -180
                if (rollAngle > 180)
                    rollAngle -= 360;
                if (rollAngle < -180)
                    rollAngle += 360;
            }

            /* Slow roll intentionally does not need the IF number check,
             * it WANTS to be an equal(-ish) amount of yaw and roll */
            if (pitch >= pointThreshold || pitch <= -pointThreshold)
            {
                rollAngle2 -=
                    (Mathf.Min(Mathf.Abs(pitch) - pointThreshold, 2.0f) *
                    Mathf.Sign(pitch) *
                        (1 / (1 - pointThreshold)) *
                    PegasusFlying.mouseControlSensitivityModifier * (CInput.Axis("left", "right") == 0 ? 8.0f : 2.5f));
            }
            if (rollAngle2 > 180)
                rollAngle2 -= 360;
            if (rollAngle2 < -180)
                rollAngle2 += 360;

            // Then apply pitch
            if (yaw >= outerPointThreshold || yaw <= -outerPointThreshold)
            {
                // Shaped like the roll input, but without the cap of 2.
                pitchAngle -=
                    ((Mathf.Abs(yaw) - outerPointThreshold) *
                     Mathf.Sign(yaw) *
                     (1 / (1 - outerPointThreshold)) *
                     PegasusFlying.mouseControlSensitivityModifier * (CInput.Axis("left", "right") == 0 ? 8.0f : 2.5f));
            }
            if (pitchAngle > 180)
                pitchAngle -= 360;
            if (pitchAngle < -180)
                pitchAngle += 360;
        }

        // Lightly reduce (to zero) any leftover roll.
        // This can happen if you release the mouse before it stops moving the avatar
        if (Mathf.Abs(rollAngle) < 0.1f)
            rollAngle = 0;
        else
            rollAngle *= 0.9f;

        // Each angle shrinks by 10 percent per frame: 45 degrees falls under 0.1 and snaps to zero
        // after about 58 frames.
        if (Mathf.Abs(rollAngle2) < 0.1f)
            rollAngle2 = 0;
        else
            rollAngle2 *= 0.9f;

        if (Mathf.Abs(pitchAngle) < 0.1f)
            pitchAngle = 0;
        else
            pitchAngle *= 0.9f;


        // min(|a|, |180 - |a||) makes the turn rate peak at 90 degrees and fall to zero at 0 and
        // 180, so 30 and 150 both give 30·deltaTime.
        yawSpeed = Mathf.Sign(rollAngle2) * Mathf.Min(Mathf.Abs(rollAngle2), Mathf.Abs(180 - Mathf.Abs(rollAngle2))) * Time.deltaTime;
        // While afterLoop holds, pitchSpeed belongs to the loop easing and is left unchanged.
        if (!afterLoop)
            pitchSpeed = (invertPitch ? -1 : 1) * Mathf.Sign(pitchAngle) * Mathf.Min(Mathf.Abs(pitchAngle), Mathf.Abs(180 - Mathf.Abs(pitchAngle))) * Time.deltaTime;

        float newPitchAngle = trans.eulerAngles.x - pitchSpeed * 4.5f;
        // Euler x comes back in 0..360, so values past 180 are read as negative and the result is
        // clamped to ±87 degrees: 350 becomes -10, 100 becomes 87 and 270 becomes -87.
        newPitchAngle = Mathf.Min(87, newPitchAngle < 180 ? newPitchAngle : 360 - newPitchAngle) * (newPitchAngle < 180 ? 1 : -1);
        // Pitch and yaw steps are scaled by 4.5 and 3, the same factors the camera counter-steer
        // below uses with the opposite sign.
        trans.eulerAngles = new Vector3(newPitchAngle, trans.eulerAngles.y - yawSpeed * 3, rollAngle);

        // This might not create this "slow roll", but it does fix the issue of a wobble when starting to roll
        if (Mathf.Sign(rollAngle) == Mathf.Sign(rollAngle2) && Mathf.Abs(rollAngle) >= Mathf.Abs(rollAngle2))
            rollAngle2 = rollAngle;

        // THE ORDER OF THE TRANSFORMS MATTER!!!!!

        // Do not try to counter-steer if we aren't moving; this causes gittery camera movements
        if (flightMode == FlightMode.Flying)
            MainCamera.CounterSteer(new Vector3(-yawSpeed * 3, -pitchSpeed * 4.5f, 0));
    }
}
