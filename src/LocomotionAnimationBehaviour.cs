/*
 * Drives legacy Animation clips for a character, mirrored to MetaMorph2 morphs and AnimationAudio
 * when those components are present. PlayAnimation either switches the locomotion set or starts a
 * one-off emote clip. While an emote plays, the component is disabled so Update stops, and the
 * owning client's Movement may be stunned. FinishArbitraryAnimation later re-enables the component
 * and fades back to the locomotion clip. When enabled, Update tracks grounding and stillness to
 * cross-fade between the current locomotion, falling and waiting clips, using _currentLocomotion
 * and _checkGrounding as set by SwitchLocomotionAnimations.
 */
using System.Collections;
using LoE.Shared;
using PNetU;
using UnityEngine;

[RequireComponent(typeof(AlignmentTracker))]
[AddComponentMenu("Character/Jump and Idle")]
public class LocomotionAnimationBehaviour : AnimationBehaviour
{
    public Animation ani;
    public MetaMorph2 vani;
    private bool useMorphs;
    public AnimationAudio anaud;
    private bool useAniAud;
    private LegAnimator legAni;
    public AnimationClip jumpingAnimation;
    public float jumpTimeStart = 0f;
    public float jumpBlendTime = 0.2f;
    public AnimationClip fallingAnimation;
    public float fallTimeThreshold = 0.2f;
    public AnimationClip waitingAnimation;
    public AnimationClip landingAnimation;
    /// <summary>
    /// Clip that every fade-back returns to; SwitchLocomotionAnimations replaces it.
    /// </summary>
    private string _currentLocomotion = "locomotion";
    private bool doJumping;
    private bool doWaiting;
    private bool _doLanding;
    /// <summary>
    /// When false, Update stays off after emotes and starting an emote doesn't stop the locomotion
    /// clip.
    /// </summary>
    private bool _checkGrounding = true;
    private AlignmentTracker align;
    private CharacterController cc;
    /// <summary>
    /// Compared against squared speed, so 0.01 means any speed below 0.1 counts as standing still.
    /// </summary>
    [SerializeField] private float nonMoveThreshold = 0.01f;
    private bool didJustGroundDueToLowVelocity;
    private bool ccGrounded;
    private bool grounded;
    private bool waiting;
    private float idleTimer;
    private float fallingTimer;

    private Transform trans;
    private PNetU.NetworkView _netView;
    private bool isPlayingArbitraryAnimation;
    private string lastArbAni;
    private Movement movement;

    void Start()
    {
        // Movement, CharacterController and NetworkView may sit on the root when this component is
        // on a child model, so each lookup falls back to the root.
        align = GetComponent<AlignmentTracker>();
        movement = GetComponent<Movement>() ?? transform.root.GetComponent<Movement>();
        cc = GetComponent<CharacterController>() ?? transform.root.GetComponent<CharacterController>();
        _netView = GetComponent<PNetU.NetworkView>() ?? transform.root.GetComponent<PNetU.NetworkView>();

        // Without a CharacterController there is nothing to test grounding with, so the component
        // turns itself off.
        if (cc == null)
        {
            enabled = false;
            Debug.LogWarning("disabling locomotion animation behaviour as it can't find the appropriate transform");
            return;
        }

        grounded = false;
        
        trans = cc.transform;

        if (!vani)
        {
            vani = GetComponent<MetaMorph2>();
        }
        if (!anaud)
        {
            anaud = GetComponent<AnimationAudio>();
        }
        legAni = GetComponent<LegAnimator>();
        
        useAniAud = anaud != null;
        useMorphs = vani != null;
        
        // Jump and waiting logic only run for clips that are assigned.
        if (jumpingAnimation != null)
        {
            doJumping = true;
        }
        if(waitingAnimation != null)
        {
            doWaiting = true;
        }
        if (landingAnimation != null)
        {
            _doLanding = true;
        }
    }

    /// <summary>
    /// Restores full weight on the locomotion clip whenever the component is enabled again,
    /// including after an emote finishes.
    /// </summary>
    void OnEnable()
    {
        if (ani["locomotion"] != null)
        {
            ani["locomotion"].weight = 1f;
        }
    }

    /// <summary>
    /// Any unlisted value plays "stand", which the string overload treats as a request to end the
    /// current emote.
    /// </summary>
    public override void PlayAnimation(CharacterAnimation cAnimation)
    {
        switch (cAnimation)
        {
            case CharacterAnimation.walking:
            case CharacterAnimation.Idle:
                SwitchLocomotionAnimations("locomotion", checkGrounding: true, useIK: true);
                break;
            case CharacterAnimation.flying:
            case CharacterAnimation.Flap:
                SwitchLocomotionAnimations("flyingLocomotion", checkGrounding: false, useIK: false);
                break;
            case CharacterAnimation.swimming:
                SwitchLocomotionAnimations("swimLocomotion", checkGrounding: false, useIK: false);
                break;

            case CharacterAnimation.callhorse:
                PlayAnimation("frankie_facehoof", true);
                break;
            case CharacterAnimation.stand:
                PlayAnimation("frankie_sit2_sit", true);
                break;
            case CharacterAnimation.groundpound:
                PlayAnimation("ground pound", true);
                break;
            case CharacterAnimation.CuteDance:
                PlayAnimation("frankie_CuteDance", true);
                break;
            case CharacterAnimation.Layon:
                PlayAnimation("frankie_lay", true);
                break;
            default:
                PlayAnimation("stand", true);
                break;
        }
    }
    
    public void PlayAnimation(string animationName, bool disableControl)
    {
        // Asking for "locomotion" or "stand" ends the current emote; a sit or lay still playing
        // first plays its matching stand-up clip and returns to locomotion when it ends.
        if (animationName == "locomotion" || animationName == "stand")
        {
            if (isPlayingArbitraryAnimation && lastArbAni == "frankie_sit2_sit")
            {
                ani.CrossFade("frankie_sit2_stand", 0.3f);
                StartCoroutine(FinishArbitraryAnimation(ani["frankie_sit2_stand"].length, 0.2f));

            }
            else if (isPlayingArbitraryAnimation && lastArbAni == "frankie_lay")
            {
                ani.CrossFade("frankie_layStand", 0.3f);
                StartCoroutine(FinishArbitraryAnimation(ani["frankie_layStand"].length, 0.2f));
            }
            else
            {
                // With no stand-up clip to play, the emote ends at once with a slower 0.5 second
                // fade.
                StartCoroutine(FinishArbitraryAnimation(0f, 0.5f));
            }
        }
        else if (ani[animationName] != null && !isPlayingArbitraryAnimation)
        {
            lastArbAni = animationName;
            // Stops Update so grounding and idle fades can't override the emote.
            enabled = false;
            isPlayingArbitraryAnimation = true;
            ani.CrossFade(animationName, 0.3f);
            var originalWrapMode = ani[animationName].wrapMode;
            if (useMorphs)
            {
                vani.Play(animationName, 1, originalWrapMode);
            }
            if (useAniAud)
            {
                anaud.Play(animationName);
            }
            if (_checkGrounding)
            {
                ani.Stop(_currentLocomotion);
            }

            // Only the owning client stuns movement, and only when the caller asks for control to
            // be taken.
            if (_netView && _netView.IsMine && disableControl)
            {
                movement.stunned = true;
            }

            // Clips that play once end themselves after their length; other clips keep playing
            // until "locomotion" or "stand" is requested.
            if (ani[animationName].wrapMode == WrapMode.Once)
            {
                StartCoroutine(FinishArbitraryAnimation(ani[animationName].length, 0.2f));
            }
        }
    }

    /// <summary>
    /// Undoes the emote start after waitTime. The owner's movement is unstunned even if
    /// disableControl was false.
    /// </summary>
    private IEnumerator FinishArbitraryAnimation(float waitTime, float crossFadeTime = 0.2f)
    {
        yield return new WaitForSeconds(waitTime);
        enabled = _checkGrounding;
        ani.Stop(lastArbAni);
        ani.CrossFade(_currentLocomotion, crossFadeTime);
        if (useMorphs)
        {
            vani.Stop(lastArbAni, 0.2f);
        }
        if (useAniAud)
        {
            anaud.Stop(lastArbAni);
        }
        isPlayingArbitraryAnimation = false;

        if (_netView && _netView.IsMine)
        {
            movement.stunned = false;
        }
    }

    public void SwitchLocomotionAnimations(string locomotionName, bool checkGrounding, bool useIK)
    {
        useIK = false;
        _checkGrounding = checkGrounding;
        ani.CrossFade(locomotionName, 0.2f);
        // The ground set always re-enables Update; other sets keep it on only if they ask for
        // grounding checks.
        if (locomotionName == "locomotion")
        {
            _currentLocomotion = locomotionName;
            legAni.UseIK = false;
            legAni.enableLegParking = false;
            enabled = true;
        }
        else
        {
            _currentLocomotion = locomotionName;
            enabled = checkGrounding;
            legAni.UseIK = useIK;
            legAni.enableLegParking = useIK;
        }
    }

    void Update()
    {
        var velM = align.velocity.magnitude;

        if(cc == null)
        {
            return;
        }

        ccGrounded = cc.isGrounded;
        // With Movement off, isGrounded can go stale, so a 0.01 step down tests for ground below
        // and the step up afterwards puts the transform back.
        if (!ccGrounded && !movement.enabled)
        {
            if ((cc.Move(trans.up*-0.01f) & CollisionFlags.Below) != 0)
            {
                ccGrounded = true;
            }
            trans.position += trans.up * 0.01f;
        }

        if (doJumping)
        {
            if(align.velocity.sqrMagnitude < nonMoveThreshold)
            {
                if (!didJustGroundDueToLowVelocity)
                {
                    didJustGroundDueToLowVelocity = true;
                }
            }
            else
            {
                didJustGroundDueToLowVelocity = false;
            }

            // Leaving the ground clears the flag, and touching down or stopping fades back to
            // locomotion. Staying airborne adds time: with the default 0.2 at 60 frames per
            // second, the falling clip starts on about the twelfth frame. It plays only once
            // because the timer then stops growing.
            if (grounded && !ccGrounded)
            {
                grounded = false;
                waiting = false;
            }
            else if (!grounded && (ccGrounded || didJustGroundDueToLowVelocity))
            {

                grounded = true;
                waiting = false;
                fallingTimer = 0f;
                ani.CrossFade(_currentLocomotion, 0.2f);
            }
            else if(fallingTimer < fallTimeThreshold && !grounded)
            {
                fallingTimer += Time.deltaTime;
                if(fallingTimer >= fallTimeThreshold)
                {
                    ani.CrossFade(fallingAnimation.name, 0.1f);
                }
            }
        }

        if (doWaiting)
        {
            if (velM == 0)
            {
                idleTimer += Time.deltaTime;
                if (idleTimer > 3f)
                {
                    // The waiting clip restarts only when it is unstarted or has run past its
                    // length, so a clip that is still playing isn't cut off.
                    if ((ani[waitingAnimation.name].time == 0f) || (ani[waitingAnimation.name].time >= ani[waitingAnimation.name].length))
                    {
                        ani[waitingAnimation.name].time = 0f;
                        ani.CrossFade(waitingAnimation.name);
                        waiting = true;
                    }
                    // The timer restarts between -6 and -2, so the next waiting clip needs 5 to 9
                    // more seconds of stillness to pass the 3 second mark.
                    idleTimer = -(2f + 4f * Random.value);
                }
            }
            else if (velM > 0 && waiting)
            {
                // Moving after a waiting clip fades back to locomotion and restarts the idle
                // count.
                ani.CrossFade(_currentLocomotion);
                waiting = false;
                idleTimer = 0f;
            }
        }
    }
}
