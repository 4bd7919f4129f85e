/*
 * Draws a colour picker: a colour circle beside three text fields holding red, green and blue on a
 * 0–255 scale. Each OnGUI pass first takes the circle's colour, then lets each typed field
 * override its channel in turn. It stores the result through the color property, which raises
 * colorChanged only when the value really differs. The circleChanged flag decides whether the
 * fields are rewritten from the colour or keep the user's raw text.
 */
using UnityEngine;

public class ColorChooser {
    /// <summary>
    /// Called by the color setter, and only when the new value differs from the last one reported.
    /// </summary>
    public GUIMethod colorChanged;

    private string label, r, g, b;
    private Texture colorCircle;
    /// <summary>
    /// When true, the next OnGUI refills all three text fields from the current colour and discards
    /// any typed text.
    /// </summary>
    private bool circleChanged;
    private Color _prevColor, _color;

    public ColorChooser(string name, Texture colorPicker) {
        this.label = name;
        this.colorCircle = colorPicker;
    }

    public Color color {
        get {
            return _color;
        }
        set {
            // Every assignment flags a refresh of the fields, even one to an equal colour.
            circleChanged = true;
            _color = value;
            if (_prevColor != _color) {
                _prevColor = _color;
                if (colorChanged != null) {
                    colorChanged();
                }
            }
        }
    }

    /// <summary>
    /// Changes the colour without raising colorChanged; the next OnGUI rewrites the text fields
    /// from it.
    /// </summary>
    public void SetColorNoCall(Color newColor) {
        circleChanged = true;
        _color = _prevColor = newColor;
    }

    public void OnGUI() {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        Color newColor = color;

        newColor = RGBCircle.Layout(newColor, label, colorCircle);

        // Moving the circle makes the text fields follow it in this same pass.
        if (color != newColor) {
            circleChanged = true;
        }

        GUILayout.BeginVertical();
        if (circleChanged) {
            r = GUILayout.TextField((newColor.r * 255).ToString("F0"), GUILayout.Width(100));
        } else {
            r = GUILayout.TextField(r, GUILayout.Width(100));
        }

        float rValue = newColor.r;
        // An empty field means 0. Text that fails to parse also gives 0, because TryParse sets its
        // out value to 0 on failure. "128" becomes 128 / 255 ≈ 0.502.
        if (r == string.Empty) {
            rValue = 0;
        } else {
            float.TryParse(r, out rValue);
        }

        // The three-argument constructor sets alpha to 1, so any alpha is dropped.
        newColor = new Color((rValue / 255), newColor.g, newColor.b);
        

        // Draws the channel letter inside the field it just laid out, using a textfield style with
        // no background so only the letter shows.
        Rect guiRect = GUILayoutUtility.GetLastRect();
        GUIStyle style = new GUIStyle("textfield");
        style.normal.background = null;
        style.alignment = TextAnchor.MiddleLeft;

        GUI.Label(guiRect, "R", style);

        if (circleChanged) {
            g = GUILayout.TextField((newColor.g * 255).ToString("F0"), GUILayout.Width(100));
        } else {
            g = GUILayout.TextField(g, GUILayout.Width(100));
        }

        float gValue = newColor.g;
        if (g == string.Empty) {
            gValue = 0;
        } else {
            float.TryParse(g, out gValue);
        }

        newColor = new Color(newColor.r, (gValue / 255), newColor.b);

        guiRect = GUILayoutUtility.GetLastRect();
        GUI.Label(guiRect, "G", style);


        if (circleChanged) {
            b = GUILayout.TextField((newColor.b * 255).ToString("F0"), GUILayout.Width(100));
        } else {
            b = GUILayout.TextField(b, GUILayout.Width(100));
        }

        float bValue = newColor.b;
        if (b == string.Empty) {
            bValue = 0;
        } else {
            float.TryParse(b, out bValue);
        }

        newColor = new Color(newColor.r, newColor.g, (bValue / 255));

        guiRect = GUILayoutUtility.GetLastRect();
        GUI.Label(guiRect, "B", style);
        GUILayout.EndVertical();

        GUILayout.FlexibleSpace();

        GUILayout.EndHorizontal();

        // Assigning through the property raises colorChanged, and it also sets circleChanged.
        color = newColor;
        // Cleared last, so the next pass keeps the typed text instead of rewriting it.
        circleChanged = false;
    }
}
