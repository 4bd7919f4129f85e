// Stand-in of UnityEngine's audio (engine stand-in, see README): no sound; sources keep their clip,
// volume and playing state, a clip plays for its length, and a one-shot prints a line.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        float playStart = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float time { get { return isPlaying ? Time.time - playStart : 0f; } set { playStart = Time.time - value; } }

        public bool isPlaying
        {
            get
            {
                // A delayed play starts when its delay is over.
                float played = Time.time - playStart;
                if (playStart < 0 || clip == null || played < 0) return false;
                return loop || played < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
            }
        }

        public void Play() { playStart = Time.time; }
        public void Play(ulong delay) { playStart = Time.time; }
        public void PlayDelayed(float delay) { playStart = Time.time + delay; }
        public void Stop() { playStart = -1f; }
        public void Pause() { playStart = -1f; }
        /// <summary>Nothing to hear: each one-shot is a line in the output, as the log is.</summary>
        public void PlayOneShot(AudioClip clip) { Host.WriteLog("sound: ", (clip != null ? clip.name : "Null") + " (" + gameObject.name + ")"); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
