/*
 * Squeezes or stretches the object's local x scale so it keeps a fixed target aspect (16:9 by
 * default) whatever the screen aspect is. Start stores the original scale, and UpdateAspect
 * rebuilds the scale from it every tenth of a second. An optional extra factor, aspectScaler,
 * shrinks or grows the whole object when the screen is narrower than aspectScalerCheck.
 */
using UnityEngine;

[AddComponentMenu("GUI/Aspect Correction")]
public class AspectCorrectionFixer : MonoBehaviour
{
    private Vector3 originalScale;
    private Vector2 currentScaledSize;
    [SerializeField]
    private float aspectWidth = 16.0f; // 16 part of a 16:9 fraction
    [SerializeField]
    private float aspectHeight = 9.0f; // 9 part of a 16:9 fraction
    [SerializeField]
    private bool doAspectCorrect = true;
    [SerializeField]
    private float aspectScaler; //Used to scale size up or down after correction (when at aspect)
    [SerializeField]
    private float aspectScalerCheck; //What point to start doing the aspect scale (timetested .512)

    private Transform trans;
    void Start()
    {
        trans = transform;
        originalScale = trans.localScale;
        if (guiTexture)
        {
            currentScaledSize.x = transform.localScale.x * guiTexture.texture.width;
            currentScaledSize.y = transform.localScale.y * guiTexture.texture.height;
        }
        else if (guiText)
        {
            
        }
        // Polling by name, rather than per frame, picks up window resizes within 0.1 s.
        InvokeRepeating("UpdateAspect", 0.1f, 0.1f);
    }

    void UpdateAspect()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        if (doAspectCorrect)
        {
            // Width factor = target aspect / screen aspect. At 4:3, 1.778 / 1.333 gives 1.333, so
            // x grows by a third. At exactly 16:9 the factor is 1.
            float sizeX = originalScale.x * (aspectWidth / aspectHeight / aspect);
            trans.localScale = new Vector3(sizeX, originalScale.y, originalScale.z);
            // A scaler of 0 would collapse the scale to zero, so it counts as turned off.
            if (aspectScaler != 0f && aspect < aspectScalerCheck)
            {
                trans.localScale = trans.localScale * aspect * aspectScaler;
            }
        }
        else
        {
            // If the check fails here, the scale is left as last set and not reset to the
            // original.
            if (aspectScaler != 0f && aspect < aspectScalerCheck)
            {
                trans.localScale = originalScale * (aspect * aspectScaler);
            }
        }
    }
}
