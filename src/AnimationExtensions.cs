/*
 * Wraps Animation.CrossFade in a coroutine so the caller can wait out the fade and then run a
 * callback.
 */
using System;
using UnityEngine;
using System.Collections;

public static class AnimationExtensions
{
    public static IEnumerator CrossFade(this Animation ani, string animationName, float fadeTime, PlayMode playMode = PlayMode.StopSameLayer, Action onComplete = null)
    {
        ani.CrossFade(animationName, fadeTime, playMode);
        // WaitForSeconds counts scaled time, so a slowed or paused time scale delays onComplete.
        yield return new WaitForSeconds(fadeTime);
        if (onComplete != null)
            onComplete();
    }
}
