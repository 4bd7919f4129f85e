/*
 * On Awake, adds a SoundSurface with this surface to every collider's object in its hierarchy, one
 * per collider.
 */
using UnityEngine;

[AddComponentMenu("Audio/Sound Surface Root")]
public class SoundSurfaceRoot : SoundSurface
{
    void Awake()
    {
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            SoundSurface ss = collider.gameObject.AddComponent<SoundSurface>();
            ss.surface = surface;
        }
    }
}
