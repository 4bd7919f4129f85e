/*
 * Holds one Surface value on a game object, listed under Audio.
 */
using UnityEngine;

[AddComponentMenu("Audio/Sound Surface")]
public class SoundSurface : MonoBehaviour
{
    public Surface surface;
}
