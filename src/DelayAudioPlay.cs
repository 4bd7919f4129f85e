/*
 * Starts the attached AudioSource after the serialized delay in seconds.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class DelayAudioPlay : MonoBehaviour {
	[SerializeField]
	float _delayTime;
	
	void Awake ()
	{
		this.audio.PlayDelayed(_delayTime);
	}
}
