/*
 * Holds three volume levels, each starting at 1, and raises the matching event on every
 * assignment, even when the value does not change.
 */
using System;
using UnityEngine;

public sealed class AudioSetting
{
    public Action MasterChanged;
    public Action MusicChanged;
    public Action EffectsChanged;

    float master = 1;
    float music = 1;
    float effects = 1;

    public AudioSetting()
    {
        // Empty handlers keep each delegate non-null so the setters can invoke it without a null
        // check.
        MasterChanged  += () => { };
        MusicChanged   += () => { };
        EffectsChanged += () => { };
    }

    public float Master
    {
        get { return master; }
        set
        {
            master = value;
            MasterChanged();
        }
    }

    public float Music
    {
        get { return music; }
        set
        {
            music = value;
            MusicChanged();
        }
    }

    public float Effects
    {
        get { return effects; }
        set
        {
            effects = value;
            EffectsChanged();
        }
    }
}
