// Stand-in of UnityEngine.ParticleSystem (engine stand-in, see README): no particles are drawn; it keeps
// its settings, whether it plays, and how many particles it was told to emit.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public int particleCount { get; private set; }
        public float time { get; set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            isPlaying = true;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.isPlaying = true;
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            isPlaying = false;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.isPlaying = false;
        }

        public void Pause() { isPlaying = false; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
    }
}

namespace UnityEngine
{
    /// <summary>The engine's older particle component: whether it emits.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }
}
