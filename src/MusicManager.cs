using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside the AudioSource that plays the music; MusicVolume sets the volume of every such
/// source, those that appear later included.
/// </summary>
public class MusicManager : MonoBehaviour
{
    static float musicVolume = 1f;
    static readonly List<MusicManager> playing = new List<MusicManager>();

    public static float MusicVolume
    {
        get { return musicVolume; }
        set
        {
            musicVolume = value;
            foreach (var m in playing)
                m.Apply();
        }
    }

    void OnEnable()
    {
        playing.Add(this);
        Apply();
    }

    void OnDisable()
    {
        playing.Remove(this);
    }

    void Apply()
    {
        var source = GetComponent<AudioSource>();
        if (source != null)
            source.volume = musicVolume;
    }
}
