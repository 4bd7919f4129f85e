/*
 * Caches Camera.main once per frame, so repeated reads in the same frame, including null results,
 * reuse the first lookup.
 */
using UnityEngine;

public class CameraCache
{
    static Camera _main;
    static int _thisFrame = -1;

    public static Camera Main
    {
        get
        {
            if (Time.frameCount != _thisFrame)
            {
                _main = Camera.main;
                _thisFrame = Time.frameCount;
            }
            return _main;
        }
    }
}
