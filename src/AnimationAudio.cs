/*
 * Keeps an AudioSource, taken from the inspector or else from the root object of the hierarchy,
 * and turns the component off when neither exists. Play starts one coroutine per call. AudioFile
 * pairs a name with a clip and volume, and has an isPlaying flag that the coroutine holds true for
 * the clip's length and that Stop clears after stopping the source.
 */
using System.Collections;
using UnityEngine;

public class AnimationAudio : MonoBehaviour
{
    private class AudioFile
    {
        public string name = string.Empty;
        public AudioClip audioClip;
        [SerializeField] public float volume = 1f;
        [System.NonSerialized] public bool isPlaying;
    }

    [SerializeField] private AudioSource aud;

    void Awake()
    {
        // The root object is checked only when nothing was assigned, and with no source found the
        // component disables itself so later calls find it off.
        if (!aud)
        {
            aud = transform.root.GetComponent<AudioSource>();
        }

        if (!aud)
        {
            enabled = false;
        }
    }

    IEnumerator CoPlay(string audioFileName)
    {
        AudioFile toPlay = null;
        if (toPlay != null)
        {
            aud.PlayOneShot(toPlay.audioClip, toPlay.volume);

            toPlay.isPlaying = true;
            yield return new WaitForSeconds(toPlay.audioClip.length);
            toPlay.isPlaying = false;
        }
        yield break;
    }

    public void Play(string audioFileName)
    {
        StartCoroutine(CoPlay(audioFileName));
    }

    public void Stop(string audioFileName)
    {
        AudioFile audioFile = null;
        if (audioFile != null)
        {
            aud.Stop();
            audioFile.isPlaying = false;
        }
    }
}
