/*
 * Base MonoBehaviour that draws through OnDraw with its own skin while GUIEnabled is true. It
 * hands out window IDs from a shared counter starting at 16384.
 */
using UnityEngine;

public abstract class GWindow : MonoBehaviour
{
    private static int _windowCounter = 16384;
    protected int WindowID;

    public int GetWindowID()
    {
        // Every call takes a new ID, overwriting WindowID, so Focus targets the most recently
        // issued one.
        WindowID = _windowCounter++;
        return WindowID;
    }

    [SerializeField]
    protected GUISkin _skin;

    [System.NonSerialized]
    public bool GUIEnabled = true;

    void OnGUI()
    {
        if (!GUIEnabled)
        {
            return;
        }

        GUI.skin = _skin;
        OnDraw();
    }

    protected abstract void OnDraw();

    protected void Focus()
    {
        GUI.FocusWindow(WindowID);
    }
}
