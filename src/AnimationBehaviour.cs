/*
 * Base animation component whose hooks do nothing unless overridden.
 */
using UnityEngine;
using LoE.Shared;

public class AnimationBehaviour : MonoBehaviour
{
	public virtual void PlayAnimation(CharacterAnimation cAnimation)
	{

	}

	public virtual void Death()
	{

	}
}
