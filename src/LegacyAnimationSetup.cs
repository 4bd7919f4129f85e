/*
 * Applies per-clip settings to a legacy Animation component in Awake, then starts the default clip
 * in Start. An optional random start delay and speed change keep copies of the same object out of
 * sync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LegacyAnimationSetup : MonoBehaviour
{
	[Serializable]
	private sealed class AnimationSettings
	{
		public AnimationBlendMode BlendMode;
		public WrapMode WrapMode;
		public int Layer;
		public Transform MixingTransform;
		public string Name = string.Empty;
	}
	[SerializeField]
	private AnimationSettings[] _animationSettings;
	[SerializeField]
	private bool _doRandomPrimaryClipLength;
	private Animation _ani;
	
	void Awake()
	{
		_ani = GetComponent<Animation>();
		for (int i = 0; i < _animationSettings.Length; i++)
		{
			AnimationSettings settings = _animationSettings[i];
			AnimationState animationState = _ani[settings.Name];
			// A named clip that is missing on the component is skipped.
			if (animationState == null)
				continue;
			animationState.blendMode = settings.BlendMode;
			// Default leaves the clip's own wrap mode in place.
			if (settings.WrapMode != WrapMode.Default)
				animationState.wrapMode = settings.WrapMode;
			animationState.layer = settings.Layer;
			if (settings.MixingTransform != null)
				animationState.AddMixingTransform(settings.MixingTransform, true);
		}
	}
	
	/// <summary>
	/// Ends at once when there is no Animation component or no default clip.
	/// </summary>
	private IEnumerator Start()
	{
		if (_ani == null)
        {
			yield break;
		}
		if (_ani.clip == null)
		{
			yield break;
		}
		//Warp animation speeds to provide some randomness from the animation system
        if (!_doRandomPrimaryClipLength)
        {
            _ani.Play();
        }
        else
        {
            var state = _ani[_ani.clip.name];
            // The speed changes by up to 1% either way, and play starts after a random delay of up
            // to one clip length.
            state.speed *= UnityEngine.Random.Range(0.99f, 1.01f);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, state.length));
            _ani.Play(_ani.clip.name);
        }
	}
}
