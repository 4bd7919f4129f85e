/*
 * Drives a Mecanim Animator from gameplay state. PlayAnimation writes enum values into the CAnim
 * and LocoState integer parameters, and short coroutines reset some of them after one frame.
 * Update feeds turn speed and a Jump flag from a grounding test. It also locks Movement and
 * PegasusFlying whenever the current state is not one of the charAnimations states. A separate
 * Idling coroutine occasionally triggers a random fidget while the character stands still.
 */
using System.Collections;
using System.Collections.Generic;
using LoE.Shared;
using UEx;
using UnityEngine;
using Random = UnityEngine.Random;

public class MecanimAnimationBehaviour : AnimationBehaviour
{
    /// <summary>
    /// CAnim value that selects a random idle fidget.
    /// </summary>
    private const int RANDOM_IDLE_CANIM_VALUE = 300;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private AlignmentTracker tracker;

    private int _rotYSpeed;
    private int _cAnim;
    private int _jumpBool;
    private int _locomotionState;

    [SerializeField] private string[] charAnimations;
    private int[] charAnimationHashes;

    private Movement _movement;
    private PegasusFlying _flying;
    private CharacterController _cc;
    private bool _grounded;
    private Transform _trans;
    public float jumpTimeStart = 0f;
    public float jumpBlendTime = 0.2f;
    public float fallTimeThreshold = 0.2f;
    [SerializeField] private float nonMoveThreshold = 0.01f;
    private bool ccGrounded;
    private bool didJustGroundDueToLowVelocity;
    private float fallingTimer;
    // Use this for initialization

    private void Awake()
    {
        _rotYSpeed = Animator.StringToHash("RotY");
        _cAnim = Animator.StringToHash("CAnim");
        _jumpBool = Animator.StringToHash("Jump");
        _locomotionState = Animator.StringToHash("LocoState");

        // State names are hashed once here so NotAnimationLocked compares integers each frame.
        charAnimationHashes = new int[charAnimations.Length];
        
        for (int i = 0; i < charAnimations.Length; i++)
        {
            charAnimationHashes[i] = Animator.StringToHash(charAnimations[i]);
        }
    }
	void Start ()
	{
        _movement = GetComponent<Movement>().NullCoalesce(transform.root.GetComponent<Movement>());
	    _flying = GetComponent<PegasusFlying>().NullCoalesce(transform.root.GetComponent<PegasusFlying>());
        _cc = GetComponent<CharacterController>().NullCoalesce(transform.root.GetComponent<CharacterController>());

        // Started before the CharacterController check, so idle fidgets still run if the component
        // disables itself.
        StartCoroutine(Idling());

	    if (_cc == null)
	    {
	        enabled = false;
            Debug.LogWarning("disabling mecanim behaviour as it can't find the appropriate transform");
	        return;
	    }
        _grounded = false;
        _trans = _cc.transform;
	}

    private IEnumerator Idling()
    {
        // Waits one frame so the Animator reports a valid state length.
        yield return null;
        float idleLength = animator.GetCurrentAnimatorStateInfo(0).length;
        
        while (true)
        {
            int canim = animator.GetInteger(_cAnim);
            if (canim == 0)
            {
                // The wait follows the current idle clip's length only while CAnim is 0; during an
                // emote, the last idle length is reused.
                idleLength = animator.GetCurrentAnimatorStateInfo(0).length;
            }
            yield return new WaitForSeconds(idleLength);

            float speedz = animator.GetFloat(AnimatorPositionController.SpeedZ);

            
            // A fidget starts only when a random roll passes and SpeedZ is within 0.01 of zero.
            if (ExtRandom<bool>.Chance(1, 5) && UEx.MathX.Approximately(speedz, 0f, 0.01f))
            {
                animator.SetInteger(_cAnim, RANDOM_IDLE_CANIM_VALUE);

                yield return new WaitForEndOfFrame();
                float nextLength = animator.GetNextAnimatorStateInfo(0).length;
                // Once the fidget has begun, the parameter goes back to idle so it plays once.
                animator.SetInteger(_cAnim, 0);
                yield return new WaitForSeconds(nextLength);
            }
        }
    }
    void OnEnable()
    {
        animator.SetFloat("BlinkSpeed", Random.Range(0.99f, 1.01f));
    }

    public override void PlayAnimation(CharacterAnimation cAnimation)
    {
        int anim = (int) cAnimation;
        bool revertToDefault = false;

        switch (cAnimation)
        {
            case CharacterAnimation.walking:
            case CharacterAnimation.flying:
            case CharacterAnimation.swimming:
                // LocoState is a one-frame pulse: the value is written and reset to -1 after the
                // frame.
                animator.SetInteger(_locomotionState, anim);
                StartCoroutine(RevertCastedAnimation(_locomotionState, -1));
                return;

            // Idle clears CAnim to 0.
            case CharacterAnimation.idle:
                anim = 0;
                revertToDefault = false;
                break;
            case CharacterAnimation.Wave:
            case CharacterAnimation.Bow:
            case CharacterAnimation.Nod:
            case CharacterAnimation.Laugh:
            case CharacterAnimation.Shrug:
            case CharacterAnimation.groundpound:
                revertToDefault = true;
                break;
            // Custom for custom emotes
            default:
                // Custom emotes flagged sticky, and values with no EmoteData, leave CAnim set
                // until another call changes it.
                EmoteData emote = EmoteData.GetEmote(cAnimation);
                if (emote != null && !emote.IsSticky)
                {
                    revertToDefault = true;
                }
                break;
        }
        
        animator.SetInteger(_cAnim, anim);
        if (revertToDefault)
        {
            StartCoroutine(RevertCastedAnimation(_cAnim, 0));
        }
    }

    public override void Death()
    {
        Debug.Log("Death animation");
        animator.SetTrigger("Death");
    }

    /// <summary>
    /// Waiting until the end of the frame lets the Animator see the value for one update before it
    /// is reset.
    /// </summary>
    private IEnumerator RevertCastedAnimation(int animHash, int value)
    {
        yield return new WaitForEndOfFrame();
        animator.SetInteger(animHash, value);
    }

    void Update()
    {
        animator.SetFloat(_rotYSpeed, tracker.angularVelocitySmoothed.y);

        if(_cc == null)
        {
            return;
        }

        ccGrounded = _cc.isGrounded;
        // With Movement off, isGrounded can go stale, so a 0.01 step down tests for ground and the
        // step up restores the position.
        if(!ccGrounded && !_movement.enabled)
        {
            if ((_cc.Move(_trans.up*-0.01f) & CollisionFlags.Below) != 0)
            {
                ccGrounded = true;
            }
            _trans.position += _trans.up * 0.01f;
        }

        if (tracker.velocity.sqrMagnitude < nonMoveThreshold)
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

        if (_grounded && !ccGrounded)
        {
            _grounded = false;
        }
        else if ((!_grounded && ccGrounded) || didJustGroundDueToLowVelocity)
        {
            _grounded = true;
            fallingTimer = 0;
            animator.SetBool(_jumpBool, false);
            
        }
        else if (fallingTimer < fallTimeThreshold && !_grounded)
        {
            fallingTimer += Time.deltaTime;
            // Jump is set once after fallTimeThreshold seconds airborne, for example 0.2 seconds,
            // which is about twelve frames at 60 frames per second.
            if (fallingTimer >= fallTimeThreshold)
            {
                animator.SetBool(_jumpBool, true);
            }
        }

        // Movement is locked whenever the current state is not one of the charAnimations states.
        _movement.animationLock = !NotAnimationLocked();
        if (_flying)
        {
            _flying.animationLock = !NotAnimationLocked();
        }
    }

    /// <summary>
    /// Scans the state hashes linearly; with an empty charAnimations array it always returns false.
    /// </summary>
    bool NotAnimationLocked()
    {
        int currAnim = animator.GetCurrentAnimatorStateInfo(0).nameHash;

        foreach (var animHash in charAnimationHashes)
        {
            if(currAnim == animHash)
            {
                return true;
            }
        }

        return false;
    }
}
