/*
 * Helpers for Unity's immediate-mode OnGUI system: outlined text, labels with temporary colours, a
 * masked password field and horizontal line layouts. The outline routines draw the same label four
 * times, shifted one pixel in each direction in the outline colour, and then once on top. The
 * GUILayout variants first reserve a rect from the layout and then call those routines. The
 * coloured-label helpers change shared GUI state and put it back before returning. The Line
 * methods wrap a caller's drawing delegate in a horizontal group, with flexible space for
 * alignment, and BeginLine/EndLine split one group across two calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CGS;

public static class EGUI
{

    #region Constants

    /// <summary>
    /// The minimum window height and width.
    /// </summary>
    public const int MINWINDOWHEIGHT = 600,
                     MINWINDOWWIDTH  = 800;

    #endregion

    #region GUI* Methods & Wrappers

    /// <summary>
    /// Draws a text-based outline around the indicated control's text.
    /// </summary>
    /// <param name="position">The position of the GUI Control</param>
    /// <param name="text">The text of the outline (the text of the GUI Control)</param>
    /// <param name="style">the style</param>
    /// <param name="outlineColor">the outline color</param>
    public static void DrawOutline(Rect position, string text, GUIStyle style, Color outlineColor)
    {
        GUIStyle style2 = style;
        Color color = style.normal.textColor;
        style.normal.textColor = outlineColor;
        // The offsets go x-1, x+1, back to x, then y-1, y+1, back to y, so the four outline copies
        // surround the final copy drawn at the unshifted position.
        position.x--;
        GUI.Label(position, text, style);
        position.x += 2f;
        GUI.Label(position, text, style);
        position.x--;
        position.y--;
        GUI.Label(position, text, style);
        position.y += 2f;
        GUI.Label(position, text, style);
        position.y--;
        // The original colour is set back before the last draw, so the top copy uses the style's
        // own colour and the style is left as it was found.
        style.normal.textColor = color;
        GUI.Label(position, text, style);
        style = style2;
    }

    /// <summary>
    /// Same four-copy outline, but the top copy uses insideColor, and the style still has
    /// insideColor as its text colour after the call; a caller passing a shared style has to
    /// restore it.
    /// </summary>
    public static void DrawOutline(Rect position, string text, GUIStyle style, Color outlineColor, Color insideColor)
    {
        GUIStyle style2 = style;
        style.normal.textColor = outlineColor;
        position.x--;
        GUI.Label(position, text, style);
        position.x += 2f;
        GUI.Label(position, text, style);
        position.x--;
        position.y--;
        GUI.Label(position, text, style);
        position.y += 2f;
        GUI.Label(position, text, style);
        position.y--;
        style.normal.textColor = insideColor;
        GUI.Label(position, text, style);
        style = style2;
    }

    public static void GUILayoutDrawOutline(string text, GUIStyle style, Color outlineColor, Color insideColor, params GUILayoutOption[] guiLayoutOptions)
    {
        GUIContent content = new GUIContent(text);
        // Asks the layout for a rect sized to the text in this style; the layout options can
        // override its width or height.
        Rect position = GUILayoutUtility.GetRect(content, style, guiLayoutOptions);
        DrawOutline(position, text, style, outlineColor, insideColor);
    }

    public static void GUILayoutDrawOutline(string text, Color outlineColor, Color insideColor, params GUILayoutOption[] guiLayoutOptions)
    {
        GUIContent content = new GUIContent(text);
        // Uses the shared skin label style, so its text colour is put back after the two-colour
        // draw leaves it set to insideColor.
        GUIStyle labelStyle = GUI.skin.label;
        Color color = labelStyle.normal.textColor;
        Rect position = GUILayoutUtility.GetRect(content, labelStyle, guiLayoutOptions);
        DrawOutline(position, text, labelStyle, outlineColor, insideColor);
        labelStyle.normal.textColor = color;
    }

    public static void GUILayoutDrawOutline(string text, Color outlineColor, params GUILayoutOption[] guiLayoutOptions)
    {
        GUIContent content = new GUIContent(text);
        GUIStyle labelStyle = GUI.skin.label;
        // No save and restore is needed here because the single-colour DrawOutline puts the
        // label's text colour back itself.
        Rect position = GUILayoutUtility.GetRect(content, labelStyle, guiLayoutOptions);
        DrawOutline(position, text, labelStyle, outlineColor);
    }

    public static void GUILayoutDrawBGColoredLabel(string text, Color textColor, Color background, params GUILayoutOption[] guiLayoutOptions)
    {
        // GUI.contentColor and GUI.backgroundColor apply to every control drawn after them, so
        // both are saved and set back right after this one label.
        Color oldContentColor = GUI.contentColor;
        Color oldBackgroundColor = GUI.backgroundColor;
        GUI.backgroundColor = background;
        GUI.contentColor = textColor;
        GUILayout.Label(text, guiLayoutOptions);
        GUI.backgroundColor = oldBackgroundColor;
        GUI.contentColor = oldContentColor;
    }

    public static void GUILayoutDrawBGColoredLabel(string text, Color background, params GUILayoutOption[] guiLayoutOptions)
    {
        // Only the background is tinted; the text keeps whatever contentColor is current.
        Color oldBackgroundColor = GUI.backgroundColor;
        GUI.backgroundColor = background;
        GUILayout.Label(text, guiLayoutOptions);
        GUI.backgroundColor = oldBackgroundColor;
    }

    #endregion

    #region Password box

    /// <summary>
    /// Just like GUILayout.PasswordField, but it actually hides the password real nice
    /// </summary>
    /// <param name="password"><b>A LIST</b> to return the characters of the password.</param>
    public static List<char> SuperSecurePasswordBox(List<char> password, params GUILayoutOption[] guiLayoutOptions)
    {
        char[] display = new char[password.Count];
        // One '*' per stored character. The mask is built before this event is handled, so a key
        // typed now shows up on the next GUI pass.
        display = password.Select(a => '*').ToArray();
        string passwordString = new string(display);
        GUI.SetNextControlName("loginPasswordField");
        // Reserves a fixed 150 by 25 rect, and the keyboard control ID below is taken for that
        // rect.
        Rect rect = GUILayoutUtility.GetRect(150, 25);
        int controlID = GUIUtility.GetControlID(FocusType.Keyboard, rect);
        switch (Event.current.GetTypeForControl(controlID))
        {
            // A click inside the rect takes keyboard focus and consumes the click; a click
            // elsewhere drops focus only if this field had it.
            case EventType.MouseUp:
                {
                    if (rect.Contains(Event.current.mousePosition))
                    {
                        Event.current.Use();
                        GUIUtility.keyboardControl = controlID;
                    }
                    else if (GUIUtility.keyboardControl == controlID)
                    {
                        GUIUtility.keyboardControl = -1;
                    }
                    break;
                }
            case EventType.KeyDown:
                if (Event.current.isKey && GUIUtility.keyboardControl == controlID)
                {
                    // Backspace removes the last character and does nothing on an empty list.
                    if (Event.current.keyCode == KeyCode.Backspace)
                    {
                        if (password.Count > 0) password.RemoveAt(password.Count - 1);
                    }
                    else
                    {
                        char c = Event.current.character;
                        // Whitespace, control characters and key events carrying no character
                        // ('\0') are not stored, so spaces can't be entered.
                        if (!char.IsWhiteSpace(c) && !char.IsControl(c) && c != '\0')
                        {
                            password.Add(Event.current.character);
                        }
                    }
                }
                break;
        }
        GUIStyle fieldStyle = GUI.skin.FindStyle("textfield");
        // Only the masked string is drawn, using the textfield style so it looks like an input
        // box.
        GUI.Label(rect, passwordString, fieldStyle);
        // Returns the same list it was given, edited in place.
        return password;
    }
    #endregion

    #region Lines

    public static int SmallHeightSpacer { get { return 0 * Screen.height; } }
    public static int SmallWidthSpacer { get { return 0 * Screen.width; } }


    public enum HorizontalCentering
    {
        left, middle, right,
    }

    public enum VerticalCentering
    {
        top, middle, bottom
    }

    /// <summary>
    /// Defines a horizontal line to the GUI, and allows you to fill it in.
    /// </summary>
    /// <param name="action">Just a delegate of something you want to put into the line.</param>
    public static void Line(Action action, int space = 4)
    {
        Line(action, HorizontalCentering.middle, space, true, true);
    }

    public static void BeginLine(Action action, int space = 4)
    {
        Line(action, HorizontalCentering.middle, space, true, false);
    }

    public static void EndLine(Action action, int space = 4)
    {
        Line(action, HorizontalCentering.middle, space, false, true);
    }

    /// <summary>
    /// Right and middle put flexible space before the content, and left and middle put it after;
    /// middle therefore centres it. Each flexible space is only added on the side whose group this
    /// call opens or closes. Example: BeginLine(a) then EndLine(b) gives Horizontal{Flex, a,
    /// Space(4), b, Flex} followed by Space(4), since the first Space falls inside the still-open
    /// group.
    /// </summary>
    public static void Line(Action action, HorizontalCentering center, int space = 4, bool beginHorizontal = true, bool endHorizontal = true)
    {
        if (beginHorizontal) GUILayout.BeginHorizontal();
        if (center == HorizontalCentering.right || center == HorizontalCentering.middle) { if (beginHorizontal) GUILayout.FlexibleSpace(); }
        action();
        if (center == HorizontalCentering.left || center == HorizontalCentering.middle) { if (endHorizontal) GUILayout.FlexibleSpace(); }
        if (endHorizontal) GUILayout.EndHorizontal();
        // GUILayout.Space runs in the direction of the current group. It is a vertical gap once
        // the group is closed, and a horizontal one when the group was left open.
        GUILayout.Space(space);
    }
    #endregion
}
