// Replacement of the df* UI library's input manager (DaikonForge, see README): the control under the mouse,
// and the library's part in the host (UnityEngine.Host): clicks on controls by object name, button text or
// link text (a control's click puts the mouse on it and presses the left button there), typing into
// textboxes by name (or the focused one), and the visible controls' text on the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class dfInputManager
{
    static readonly Func<string, bool> click = Click;
    static readonly Func<string, string, bool> type = Type;
    static readonly Action<List<string>> write = Write;

    /// <summary>Joins the host once (again after Host.Reset cleared it); called as each control wakes.</summary>
    internal static void Hook()
    {
        if (Host.ClickTargets.Contains(click)) return;
        Host.ClickTargets.Add(click);
        Host.TypeTargets.Add(type);
        Host.ScreenWriters.Add(write);
    }

    static IEnumerable<dfControl> Shown()
    {
        return UnityEngine.Object.FindObjectsOfType<dfControl>().Where(c => c.isActiveAndEnabled && c.IsVisible);
    }

    /// <summary>The innermost shown control whose bounds hold the mouse, or null.</summary>
    public static dfControl ControlUnderMouse
    {
        get
        {
            var mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            return Shown().Where(c => c.ScreenRect.Contains(mouse)).OrderBy(c => Depth(c)).LastOrDefault();
        }
    }

    static int Depth(dfControl c) { int d = 0; for (var p = c.Parent; p != null; p = p.Parent) d++; return d; }

    static bool Click(string caption)
    {
        foreach (var c in Shown().Where(c => c.IsEnabled))
        {
            var button = c as dfButton;
            var rich = c as dfRichTextLabel;
            if (rich != null && rich.ClickLink(caption)) return true;
            if (c.name != caption && (button == null || button.Text != caption)) continue;
            // The player's mouse goes to the control's centre and presses the left button there.
            var r = c.ScreenRect;
            Host.MousePosition(new Vector3(r.center.x, Screen.height - r.center.y));
            Host.Key(KeyCode.Mouse0);
            dfControl.Pressed.Add(c);
            return true;
        }
        return false;
    }

    static bool Type(string name, string text)
    {
        var box = Shown().OfType<dfTextbox>().FirstOrDefault(t => t.IsEnabled && (name == null ? t.HasFocus : string.Equals(t.name, name, StringComparison.OrdinalIgnoreCase)));
        if (box == null) return false;
        box.Focus();
        box.Text = text;
        return true;
    }

    static void Write(List<string> lines)
    {
        foreach (var c in Shown())
        {
            if (c is dfLabel && ((dfLabel)c).Text.Length > 0) lines.Add("df label: " + ((dfLabel)c).Text);
            else if (c is dfButton) lines.Add("df button: [" + (((dfButton)c).Text.Length > 0 ? ((dfButton)c).Text : c.name) + "]");
            else if (c is dfTextbox) lines.Add("df textbox " + c.name + ": " + ((dfTextbox)c).Text);
            else if (c is dfCheckbox) lines.Add("df checkbox: [" + (((dfCheckbox)c).IsChecked ? "x" : " ") + "] " + c.name);
            else if (c is dfRichTextLabel)
                foreach (var line in ((dfRichTextLabel)c).Lines.Select(dfRichTextLabel.Plain).Where(l => l.Length > 0)) lines.Add("df label: " + line);
        }
    }
}
