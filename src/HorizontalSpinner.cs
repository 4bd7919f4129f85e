/*
 * Draws a left button, the selected element and a right button, stepping the selection through a
 * fixed array without wrapping and calling selectionChanged after each step. The constructors
 * differ only in how the centre is drawn: the element's ToString, a selector string, or a caller's
 * action.
 */
using System;
using System.Linq;
using UnityEngine;

public class HorizontalSpinner<T>
    where T : class
{
    public T[] list;
    public GUIMethod selectionChanged;
    private Func<bool> leftButton;
    private Func<bool> rightButton;
    private int selected;
    private Action<T> center;

    public T Selected
    {
        get { return list.Length > 0 ? list[selected] : null; }
        set
        {
            // IndexOf gives -1 for a value not in the list, and Max turns that into 0.
            selected = Math.Max(Array.IndexOf(list, value), 0);
        }
    }

    public HorizontalSpinner(Func<bool> leftButton, Func<bool> rightButton, T[] list, int width)
    {
        this.leftButton = leftButton;
        this.rightButton = rightButton;
        this.list = list;

        center = (t) =>
        {
            GUILayout.Label(t.ToString(), GUILayout.Width(width));
        };
    }

    public HorizontalSpinner(Func<bool> leftButton, Func<bool> rightButton, T[] list, Func<T, string> stringSelector, int width)
    {
        this.leftButton = leftButton;
        this.rightButton = rightButton;
        this.list = list;

        center = (t) =>
        {
            GUILayout.Label(stringSelector(t), GUILayout.Width(width));
        };
    }

    public HorizontalSpinner(Func<bool> leftButton, Func<bool> rightButton, T[] list, Action<T> center)
    {
        this.leftButton = leftButton;
        this.rightButton = rightButton;
        this.list = list;
        this.center = center;
    }

    public void OnGUI()
    {
        // The button delegate is called first so it is drawn every pass; the bound check only
        // stops the step at index 0.
        if (leftButton() && selected > 0)
        {
            selected--;
            if (selectionChanged != null)
            {
                selectionChanged();
            }
        }

        if (list.Length == 0)
        {
            GUILayout.Label("none");
        }
        else
        {
            center(list[selected]);
        }

        // On an empty list Length - 1 is -1, so the right button never moves the index.
        if (rightButton() && selected < list.Length - 1)
        {
            selected++;
            if (selectionChanged != null)
            {
                selectionChanged();
            }
        }
    }
}
