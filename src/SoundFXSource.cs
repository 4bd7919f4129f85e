/*
 * Plays one clip once and then destroys its own GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundFXSource : MonoBehaviour {
    private AudioSource audioSource;
    /// <summary>
    /// Keeps Update from destroying the object before Play has started any sound.
    /// </summary>
    private bool hasPlayed = false;

    void Awake() {
        audioSource = audio;
    }

    void Update() {
        if (hasPlayed && !audioSource.isPlaying)
            Destroy(gameObject);
    }

    public void Play(int clip) {
        audioSource.clip = SoundFXManager.Sounds[clip];
        audioSource.loop = false;
        audioSource.Play();
        hasPlayed = true;
    }

}
