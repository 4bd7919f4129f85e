/*
 * Fades a renderer's colour property from startColor up to the material's original colour over
 * fadeInTime, then toward endColor over fadeOutTime. Each frame it copies that colour to every
 * extra renderer. Start arms the switch with Invoke and can schedule destruction for when both
 * phases end.
 */
using UnityEngine;

class FadeOut : MonoBehaviour
{
    public Renderer FadeRenderer;
    public Renderer[] renderers;
    public string renderField = "_Color";
    public string renderersField = "_Color";
    public Color startColor = Color.white;
    public float fadeInTime = 0.0f;
    public Color endColor = Color.white;
    public Color renderersEndColor = Color.white;
    public float fadeOutTime = 0.0f;
    public bool autoDestroy = false;
    private Color maxColor;

    void Start()
    {
        // Read before the writes below overwrite it with startColor, so the fade-in target is the
        // material's own colour.
        maxColor = FadeRenderer.material.GetColor(renderField);
        Invoke("StartFadeout", fadeInTime);
        startTime = Time.time;
        if (autoDestroy)
        {
            Destroy(this.gameObject, fadeInTime + fadeOutTime);
        }

        FadeRenderer.material.SetColor(renderField, startColor);
        foreach (Renderer r in renderers)
        {
            r.material.SetColor(renderersField, startColor);
        }
        
    }

    float startTime;
    bool isFadingOut = false;

    void Update()
    {
        if (!FadeRenderer) return;
        if (!isFadingOut)
        {
            // Color.Lerp clamps its factor, so after fadeInTime the colour holds at maxColor until
            // StartFadeout runs.
            FadeRenderer.material.SetColor(renderField, Color.Lerp(startColor, maxColor, (Time.time - startTime) / fadeInTime));

            foreach (Renderer r in renderers)
            {
                if (!r) continue;
                // The extra renderers take the main renderer's freshly set colour, so all of them
                // stay in step.
                r.material.SetColor(renderersField, FadeRenderer.material.GetColor(renderField));
            }
        }
        else
        {
            FadeRenderer.material.SetColor(renderField, Color.Lerp(maxColor, endColor, (Time.time - startTime) / fadeOutTime));
            foreach (Renderer r in renderers)
            {
                if (!r) continue;
                r.material.SetColor(renderersField, FadeRenderer.material.GetColor(renderField));
            }

        }
    }


    void StartFadeout()
    {
        // Re-enables the component in case it was disabled, so that Update drives the fade-out.
        this.enabled = true;
        startTime = Time.time;
        isFadingOut = true;
    }

}
