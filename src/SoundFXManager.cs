/*
 * Copies the serialized clips to a static array and builds a template object carrying
 * SoundFXSource. Each playSound call clones that template and plays the requested clip index on
 * the clone.
 */
using UnityEngine;

public class SoundFXManager : MonoBehaviour {
    #region Singleton

    private static SoundFXManager audioManager;
    public static SoundFXManager Audio { get { return audioManager; } }

    #endregion

    [SerializeField]
    private AudioClip[] sounds;
    public static AudioClip[] Sounds { get; private set; }
    private static GameObject sourceInstance;

    void Awake() {
        Sounds = sounds;
        // The template stays in the scene, and clones are made from it.
        sourceInstance = new GameObject("Sound Effect", typeof(SoundFXSource));
    }

    public static void playSound(int clip) {
        GameObject gObject = Instantiate(sourceInstance) as GameObject;
        gObject.GetComponent<SoundFXSource>().Play(clip);
    }
}
