/*
 * Splits rendering between two cameras at the distance where fog is treated as complete. Each
 * frame the near camera's far clip is capped by a distance taken from the current fog settings.
 * The far camera then starts slightly before that cap so the two ranges overlap.
 */
using UnityEngine;

public class CameraFogClipCalc : MonoBehaviour
{
    [SerializeField] private Camera _nearCamera;
    [SerializeField] private Camera _farCamera;
    private float origiFarClip;

    void Awake()
    {
        // The inspector far clip is stored once so every frame caps against it, not against the
        // value a denser fog left on an earlier frame.
        origiFarClip = _nearCamera.farClipPlane;
    }
    
    void Update()
    {
        if (_nearCamera && _farCamera)
            CalcFogClipPlane();
        else
        {
            Debug.LogError("Camera Fog Clip calc disabled due to one of the cameras not being set");
            enabled = false;
        }
    }
        
    void CalcFogClipPlane()
    {
        if (_nearCamera)
        {
            if (RenderSettings.fogMode == FogMode.ExponentialSquared)
            {
                // Example: fogDensity 0.01 gives 100 × 2.628… ≈ 262.8, and the far clip becomes
                // the smaller of that and the stored original.
                float clipDistance = (1.0f / RenderSettings.fogDensity) * 2.628260869565217f;
                _nearCamera.farClipPlane = Mathf.Min(origiFarClip, clipDistance);
            }
            else if (RenderSettings.fogMode == FogMode.Exponential)
            {
                float clipDistance = ((1.0f / RenderSettings.fogDensity) * 10.81977f);

                _nearCamera.farClipPlane = Mathf.Min(origiFarClip, clipDistance);
            }
            else
            {
                _nearCamera.farClipPlane = Mathf.Min(origiFarClip, RenderSettings.fogEndDistance);
            }

            // The 4 unit overlap leaves no gap between what the two cameras draw.
            _farCamera.nearClipPlane = _nearCamera.farClipPlane - 4;
        }
    }
}
