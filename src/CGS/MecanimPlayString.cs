/*
 * Pulses an Animator bool parameter so it behaves like a one-frame trigger. PlayAnimation sets the
 * hashed parameter to true, and a coroutine sets it back to false at the end of the frame. Awake
 * falls back to the Animator on the same GameObject when none is assigned.
 */
using System.Collections;
using UEx;
using UnityEngine;

namespace CGS
{
	/// <summary>
	///     Used to trigger animations. Does not support multi-frame function calls yet.
	/// </summary>
	internal class MecanimPlayString : MonoBehaviour
	{
		[SerializeField]
		private Animator _animator;
		private void Awake()
		{
			if (_animator == null)
			{
				_animator = GetComponent<Animator>();
			}
			this.Assert(_animator != null, "disabling due to lack of set Animator");
			
		}

		public void PlayAnimation(string boolName)
		{
			var nameHash = Animator.StringToHash(boolName);
			_animator.SetBool(nameHash, true);
			StartCoroutine(RevertCastedAnimation(nameHash));
		}
		

		private IEnumerator RevertCastedAnimation(int animHash)
		{

			// Waiting for end of frame lets the Animator read the true value during this frame
			// before it is cleared.
			yield return new WaitForEndOfFrame();
			_animator.SetBool(animHash, false);

		}
	}
}
