// Replacement of the ComboBox IMGUI script (community helper, see README): a button showing the
// current item; clicking it opens the list, clicking an item picks it and closes the list.
using UnityEngine;

public class ComboBox
{
    int selected;
    bool open;

    public void SetSelectedIndex(int index) { selected = index; }

    /// <summary>Draws the box in the current layout; returns the selected index (the one picked this frame, if any).</summary>
    public int LayoutList(GUIContent current, GUIContent[] items, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle)
    {
        if (GUILayout.Button(current, buttonStyle)) open = !open;
        if (open)
        {
            GUILayout.BeginVertical(boxStyle);
            for (int i = 0; i < items.Length; i++)
                if (GUILayout.Button(items[i], listStyle)) { selected = i; open = false; }
            GUILayout.EndVertical();
        }
        return selected;
    }
}
