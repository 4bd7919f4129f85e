/*
 * Picks a look target for an EyeSolver, and a coroutine repeats the pick at random intervals. When
 * SplitChance returns true, it looks for the nearest other player within 5 units whose eye bone
 * lies inside a cone ahead. When that check is skipped or finds no one, it aims at a random point
 * in the same cone. Each target is cleared after the settle time. Every second frame, LateUpdate
 * also clears the target once the averaged eye dot falls to .99 or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UEx;

public class EyeLookBehaviour : MonoBehaviour 
{
	[SerializeField]
	private EyeSolver _eyeSolver;

	private LayerMask playerMask;
	private NetworkCharacterController myController;

	private float averagedEyeDot;
	
	private Transform _randomLook;
	
	[SerializeField]
	private float _randomEyeSettleTime = 1.0f; //How long to stay looking at a random point
	
	[SerializeField]
	private float _randomEyeTime = 10.0f; //How long the target will remain at a specific location (update times)

	[SerializeField]
	private float _randomCone = .1f;
	
	#region Init
	void Awake()
	{
		if (_eyeSolver == null)
			_eyeSolver = GetComponent<EyeSolver>();
		MonoBehaviourExtensions.Assert(this, _eyeSolver != null, "Need an EyeSolver either attached or assigned");
		// Converts the layer index n into a bit mask with bit n set, as OverlapSphere expects.
		playerMask = 1 << (LayerMask.NameToLayer("Player"));
	}

	void Start()
	{
		myController = transform.root.GetComponent<NetworkCharacterController>();
		StartCoroutine(LookAtThings());
	}
	#endregion
	private IEnumerator LookAtThings()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0, 1));
		while (true)
		{
			// With the defaults the wait is 1 + 10 + [0,10], so 11 to 21 seconds between picks.
			yield return new WaitForSeconds(_randomEyeSettleTime + _randomEyeTime + UnityEngine.Random.Range(0f, _randomEyeTime));
			EyeSolver closestSolver = null;
			if (ExtRandom<bool>.SplitChance())
			{
				float distance = float.PositiveInfinity;
				//find nearest player direction that is ~forwarded?
				var cols = Physics.OverlapSphere(transform.position, 5f, playerMask);
				for (int i = 0; i < cols.Length; i++)
				{
					Collider coll = cols[i];
					NetworkCharacterController ncc = coll.GetComponent<NetworkCharacterController>();
					if (ncc == null || ncc == myController)
						continue;
					// We don't have access to the attached game object for the remote player, only the network player component
					if (ncc.ModelObject == null)
						continue;
					
					EyeSolver otherSolves = ncc.ModelObject.GetComponent<EyeSolver>();
					if (!otherSolves)
						continue;

					var heading = otherSolves.EyeLookBone.position - _eyeSolver.EyeLookBone.position;

					// dot is how close we are in the facing direction
					float dot = Vector3.Dot(_eyeSolver.EyeLookForward, heading.normalized);
					// The default 0.1 requires a dot of at least 0.9, about 26 degrees or less off
					// the eye's forward direction.
					if (dot < 1f - _randomCone)
                        continue;

					// Squared distances keep the same order as true distances, so the nearest
					// passing solver wins.
					var dist = Vector3X.SqrDistance(otherSolves.EyeLookBone.position, _eyeSolver.EyeLookBone.position);
					if (!(dist < distance)) 
                        continue;
					
					distance = dist;
					closestSolver = otherSolves;
				}
			}
			if (closestSolver != null)
			{
				_eyeSolver.LookAtTarget = closestSolver.EyeLookBone;
				StartCoroutine(WaitClearLookTarget());
			}
			else
			{
				var randDir = Vector3X.RandomDirection(_randomCone, _eyeSolver.EyeLookForward);
				
				SetRandomLookPosition(_eyeSolver.EyeLookBone.position + randDir);
			}
		}
	}

	void LateUpdate()
	{
		if (Time.frameCount % 2 != 0)
			return;
		// Above .99 the value eases toward the target, and below it the value follows the target
		// at once, so a dropping dot clears the look target promptly.
		float targetDot = (_eyeSolver.AnimatedLeftEyeDot + _eyeSolver.AnimatedRightEyeDot) *.5f;
		if (targetDot > .99f)
			averagedEyeDot = MathX.Lerp(targetDot, averagedEyeDot, Time.deltaTime * .75f);
		else
			averagedEyeDot = targetDot;
		
		if (averagedEyeDot <= .99f)
			_eyeSolver.LookAtTarget = null;
	}
	
	private void SetRandomLookPosition(Vector3 newPos)
	{
		RandomLookTarget.position = newPos;
		
		_eyeSolver.LookAtTarget = RandomLookTarget;
		StartCoroutine(WaitClearLookTarget());
	}
	
	private IEnumerator WaitClearLookTarget()
	{
		yield return new WaitForSeconds(_randomEyeSettleTime);
		_eyeSolver.LookAtTarget = null;
	}
	
	protected Transform RandomLookTarget
	{
		get
		{
			// Created on first use as a child of this object and reused after that.
			if (_randomLook == null)
			{
				_randomLook = new GameObject("random look target").transform;
				_randomLook.parent = transform;
			}
			
			return _randomLook; 
		}
	}
}
