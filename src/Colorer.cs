using UnityEngine;

// Simple script to attached to a prefab to set the materials to a given color at a startup
public class Colorer : MonoBehaviour
{
    [SerializeField]
    private bool _onAwake;

    [SerializeField]
    private Renderer[] _renderers;

    [SerializeField]
    private Color _wakeColor = Color.white;

    /// <summary>
    /// Tints only when _onAwake is set. Otherwise SetColors must be called.
    /// </summary>
    void Awake()
    {
        if (!_onAwake)
            return;

        SetColors(_wakeColor);
    }

    public void SetColors(Color newColor)
    {
        foreach (var ren in _renderers)
        {
            // Renderer.material gives each renderer its own material instance, so others sharing
            // the asset keep their color.
            ren.material.color = newColor;
        }
    }
}
