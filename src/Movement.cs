using LoE.Shared;
using UnityEngine;

/// <summary>
/// The ground motor of the local character: forward and backward move it and left and right turn it
/// through its CharacterController; "walk" slows it, a sprint speeds it up, jump leaves the ground and
/// gravity brings it back. A stunned or animation-locked character stands still, and while it flies
/// or swims other components move it.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class Movement : MonoBehaviour
{
	/// <summary>Walking speed of a pony of BodySize 1; running and sprinting scale it as flight does.</summary>
	public const float WalkSpeed = 4f;
	private const float RunMultiplier = 1.5f;
	private const float SprintMultiplier = 2.5f;

	public float moveSpeed;
	public float multiplier = 1;
	public float turnSpeed = 180;
	public float jumpSpeed = 8;
	public float gravity = 20;
	public bool sprinting;
	public bool stunned;
	public bool animationLock;

	private CharacterController cc;
	private NetworkCharacterController ncc;
	private PegasusFlying flying;
	private SwimBehavior swim;
	private float verticalSpeed;

	void Awake()
	{
		cc = GetComponent<CharacterController>();
		ncc = GetComponent<NetworkCharacterController>();
		flying = GetComponent<PegasusFlying>();
		swim = GetComponent<SwimBehavior>();
	}

	void Update()
	{
		if (ncc == null || ncc.netview == null || !ncc.netview.IsMine || ncc.locked)
			return;
		// Only Flying is flight; a Liftoff still jumps and falls. Flight ends with no vertical speed.
		if (flying != null && flying.enabled && flying.flightMode == FlightMode.Flying)
		{
			verticalSpeed = 0;
			return;
		}

		bool canMove = !stunned && !animationLock;
		float bodySize = ncc.ponyData != null ? ncc.ponyData.BodySize : 1;
		float forward = canMove ? CInput.Axis("forward", "backward") : 0;
		if (forward <= 0 || CInput.Held("walk"))
			sprinting = false;
		float speed = WalkSpeed * bodySize * multiplier;
		if (!CInput.Held("walk"))
			speed *= sprinting ? SprintMultiplier : RunMultiplier;
		moveSpeed = forward > 0 ? forward * speed : forward * speed / 2;

		if (canMove)
			transform.Rotate(0, CInput.Axis("right", "left") * turnSpeed * Time.deltaTime, 0);

		bool swimming = swim != null && swim.swimming;
		if (cc.isGrounded || swimming)
			verticalSpeed = canMove && CInput.Down("jump") ? jumpSpeed : swimming ? 0 : -1;
		else
			verticalSpeed -= gravity * Time.deltaTime;

		cc.Move((transform.forward * moveSpeed + Vector3.up * verticalSpeed) * Time.deltaTime);
	}
}
