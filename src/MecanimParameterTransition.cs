/*
 * Sets an Animator integer parameter once each time layer 0 starts a listed transition. Awake
 * hashes each serialized entry's transition and parameter names into a dictionary keyed by
 * transition hash, then finds the Animator. Update matches the running transition's name hash
 * against that dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using UEx;

public class MecanimParameterTransition : MonoBehaviour
{

	[SerializeField]
	private IntTransition[] _intTransitions;

	[SerializeField]
	private Animator _animator;

	/// <summary>
	/// An entry with a repeated transition name overwrites the earlier one.
	/// </summary>
	private readonly Dictionary<int, Transition> _transitions = new Dictionary<int, Transition>();
	/// <summary>
	/// Set once a value is written so it is written only once per transition; cleared on the first
	/// frame with no transition.
	/// </summary>
	private bool _isTransitioning;

	private void Awake()
	{
		ResetTransitions();

		if (_animator == null)
			_animator = GetComponent<Animator>();

		this.Assert(_animator != null, "requires an Animator to be set");
	}

	private void ResetTransitions()
	{
		_transitions.Clear();
		foreach (var transition in _intTransitions)
		{
			transition.CalcHashes();
			_transitions[transition.NameHash] = transition;
		}
	}

	private void Update()
	{
		var isInTransition = _animator.IsInTransition(0);
		if (_isTransitioning && isInTransition)
			return;
		if (_isTransitioning && !isInTransition)
		{
			_isTransitioning = false;
			return;
		}
		if (!isInTransition)
			return;

		var transitionInfo = _animator.GetAnimatorTransitionInfo(0);

		Transition transition;
		// userNameHash is the hash of the transition's name, the same value StringToHash gives for
		// _transition.
		if (!_transitions.TryGetValue(transitionInfo.userNameHash, out transition))
			return;

		_isTransitioning = true;
		transition.SetValue(_animator);
	}

	private abstract class Transition
	{
		[System.NonSerialized]
		public int NameHash;
		[System.NonSerialized]
		protected int ParameterHash;

		[SerializeField]
		private string _transition = string.Empty;
		[SerializeField]
		private string _parameter = string.Empty;

		public abstract void SetValue(Animator animator);

		public void CalcHashes()
		{
			NameHash = Animator.StringToHash(_transition);
			ParameterHash = Animator.StringToHash(_parameter);
		}
	}

	[System.Serializable]
	private class IntTransition : Transition
	{
		[SerializeField]
		private int _parameterValue;

		public override void SetValue(Animator animator)
		{
			animator.SetInteger(ParameterHash, _parameterValue);
		}
	}
}
