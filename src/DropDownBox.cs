/*
 * Wraps ComboBox to pick one element of an array, showing each element's ToString or a supplied
 * selector string, and calls selectionChanged from OnGUI when the picked index changes.
 */
using System;
using System.Linq;
using UnityEngine;

public class DropDownBox<T>
    where T : class
{
    private GUIContent[] contents;
    private int selected;
    private T[] list;
    public GUIMethod selectionChanged;
    private int prevSelected;

    public T Selected
    {
        get { return list.Length > 0 ? list[selected] : null; }
        set
        {
            // Array.IndexOf returns -1 for a value not in the list, or for null on an empty list,
            // and Max clamps that to 0; a duplicated value resolves to its first index.
            selected = Math.Max(Array.IndexOf(list, value), 0);
            comboBox.SetSelectedIndex(selected);
        }
    }

    private ComboBox comboBox = new ComboBox();

    public DropDownBox(T[] list, int selected)
    {
        this.list = list;
        contents = (from i in list select new GUIContent(i.ToString())).ToArray<GUIContent>();
        Selected = list.Length > 0 ? list[selected] : null;
        prevSelected = selected;
    }

    public DropDownBox(T[] list, Func<T, string> stringSelector, int selected)
    {
        this.list = list;
        contents = (from i in list select new GUIContent(stringSelector(i))).ToArray<GUIContent>();
        Selected = list.Length > 0 ? list[selected] : null;
        prevSelected = selected;
    }

    public void OnGUI(GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle)
    {
        // Nothing is drawn for an empty list, because contents[selected] would have no element to
        // show.
        if (list.Length > 0)
        {
            GUILayout.BeginVertical();
            selected = comboBox.LayoutList(contents[selected], contents, buttonStyle, boxStyle, listStyle);
            GUILayout.EndVertical();
            if (prevSelected != selected)
            {
                if (selectionChanged != null)
                {
                    prevSelected = selected;
                    selectionChanged();
                }
            }
        }
    }
}
