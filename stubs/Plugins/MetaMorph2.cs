// Replacement of the MetaMorph2 morph-animation script (third-party, see README): keeps which morph
// animations play, at what weight and wrap mode, kept in step with the legacy clips of the same name;
// Once clips end after their clip length, stopped ones fade out.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MetaMorph2 : MonoBehaviour
{
    class Morph { public float weight, start, fadeEnd = -1f, length; public WrapMode wrap; }

    readonly Dictionary<string, Morph> playing = new Dictionary<string, Morph>();

    public void Play(string animationName, int weight, WrapMode wrapMode)
    {
        var anim = GetComponent<Animation>();
        var state = anim != null ? anim[animationName] : null;
        playing[animationName] = new Morph { weight = weight, start = Time.time, wrap = wrapMode, length = state != null ? state.length : 1f };
    }

    public void Stop(string animationName, float fadeTime)
    {
        Morph m;
        if (playing.TryGetValue(animationName, out m)) m.fadeEnd = Time.time + fadeTime;
    }

    void Update()
    {
        foreach (var entry in playing.ToList())
        {
            var m = entry.Value;
            bool ended = m.wrap == WrapMode.Once && Time.time - m.start >= m.length;
            if (ended || m.fadeEnd >= 0f && Time.time >= m.fadeEnd) playing.Remove(entry.Key);
        }
    }
}
