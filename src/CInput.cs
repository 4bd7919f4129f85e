using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's input by action name ("forward", "slot1", ...) over the engine's keys, mouse and
/// axes. Bindings start from the defaults below; those the player changed are kept in PlayerPrefs.
/// </summary>
[StartupHook("ApplicationLoad")]
public static class CInput
{
    const string PREF_PREFIX = "CInput.";

    public static Dictionary<string, InputControl> inputs = Defaults();

    /// <summary>DisableAll calls not yet matched by an EnableAll; game input is off while above 0.</summary>
    static int disabled;
    /// <summary>Actions held down by Press (the /keydown command) until Release.</summary>
    static readonly HashSet<string> pressed = new HashSet<string>();
    static HashSet<string> heldNow = new HashSet<string>(), heldBefore = new HashSet<string>();
    static int trackedFrame = -1;

    static Dictionary<string, InputControl> Defaults()
    {
        var d = new Dictionary<string, InputControl>();
        Key(d, "forward", 0, "Forward", KeyCode.W);
        Key(d, "backward", 0, "Backward", KeyCode.S);
        Key(d, "left", 0, "Left", KeyCode.A);
        Key(d, "right", 0, "Right", KeyCode.D);
        Key(d, "jump", 0, "Jump / Fly up", KeyCode.Space);
        Key(d, "descend", 0, "Descend", KeyCode.C);
        Key(d, "walk", 0, "Walk", KeyCode.LeftShift);
        Key(d, "rollleft", 0, "Roll left", KeyCode.Q);
        Key(d, "rollright", 0, "Roll right", KeyCode.E);
        Key(d, "frontflip", 0, "Front flip", KeyCode.R);
        Key(d, "cameraleft", 0, "Camera left", KeyCode.LeftArrow);
        Key(d, "cameraright", 0, "Camera right", KeyCode.RightArrow);
        Key(d, "cameraup", 0, "Camera up", KeyCode.UpArrow);
        Key(d, "cameradown", 0, "Camera down", KeyCode.DownArrow);
        d["invertPitch"] = new InputControl { menuGroup = 0, description = "Invert flight pitch", useCheckbox = true, button = (KeyCode)2 };
        foreach (var axis in new[] { MouseAxes.Left, MouseAxes.Right, MouseAxes.Up, MouseAxes.Down, MouseAxes.ScrollUp, MouseAxes.ScrollDown })
            d["mouse" + axis.ToString().ToLowerInvariant()] = new InputControl { menuGroup = 1, description = "Mouse " + axis, useMouseAxis = true, mouseAxis = axis };
        for (int i = 1; i <= 10; i++)
            Key(d, "slot" + i % 10, 2, "Hotbar slot " + i, KeyCode.Alpha0 + i % 10);
        Key(d, "ToggleGUI", 3, "Hide the interface", KeyCode.F1);
        Mouse(d, "primary", 4, "Select / Use", MouseButton.Left);
        Mouse(d, "secondary", 4, "Look / Interact", MouseButton.Right);
        Mouse(d, "tertiary", 4, "Free look", MouseButton.Middle);
        return d;
    }

    static void Key(Dictionary<string, InputControl> d, string name, int group, string description, KeyCode key)
    {
        d[name] = new InputControl { menuGroup = group, description = description, useButton = true, button = key, useMouseButton = true };
    }

    static void Mouse(Dictionary<string, InputControl> d, string name, int group, string description, MouseButton button)
    {
        d[name] = new InputControl { menuGroup = group, description = description, useButton = true, useMouseButton = true, mouseButton = button };
    }

    /// <summary>Starts from the default bindings with the player's saved ones over them, and input on.</summary>
    public static void ApplicationLoad()
    {
        inputs = Defaults();
        foreach (var input in inputs)
        {
            string saved = PlayerPrefs.GetString(PREF_PREFIX + input.Key, null);
            if (saved == null)
                continue;
            int[] v = saved.Split(',').Select(int.Parse).ToArray();
            input.Value.button = (KeyCode)v[0];
            input.Value.mouseButton = (MouseButton)v[1];
            input.Value.mouseAxis = (MouseAxes)v[2];
            input.Value.joyAxis = (JoyAxes)v[3];
        }
        disabled = 0;
        pressed.Clear();
    }

    public static void SavePreference(string key)
    {
        var c = inputs[key];
        PlayerPrefs.SetString(PREF_PREFIX + key, (int)c.button + "," + (int)c.mouseButton + "," + (int)c.mouseAxis + "," + (int)c.joyAxis);
        PlayerPrefs.Save();
    }

    public static void DisableAll()
    {
        disabled++;
    }

    public static void EnableAll()
    {
        if (disabled > 0)
            disabled--;
    }

    /// <summary>Turns game input back on at once, however often it was disabled.</summary>
    public static void QuickEnable()
    {
        disabled = 0;
    }

    public static void Press(string name)
    {
        pressed.Add(name);
    }

    public static void Release(string name)
    {
        pressed.Remove(name);
    }

    static float Value(string name)
    {
        InputControl c;
        if (pressed.Contains(name))
            return 1f;
        return inputs.TryGetValue(name, out c) ? c.Value() : 0f;
    }

    /// <summary>
    /// Held states of this frame and of the last frame that asked, taken at the first question
    /// of each frame; Down and Up are the changes between them.
    /// </summary>
    static void Track()
    {
        if (trackedFrame == Time.frameCount)
            return;
        trackedFrame = Time.frameCount;
        var t = heldBefore;
        heldBefore = heldNow;
        heldNow = t;
        heldNow.Clear();
        foreach (var name in inputs.Keys.Concat(pressed))
            if (Value(name) > 0f)
                heldNow.Add(name);
    }

    public static bool Held(string name)
    {
        Track();
        return disabled == 0 && heldNow.Contains(name);
    }

    public static bool Down(string name)
    {
        Track();
        return disabled == 0 && heldNow.Contains(name) && !heldBefore.Contains(name);
    }

    public static bool Up(string name)
    {
        Track();
        return disabled == 0 && !heldNow.Contains(name) && heldBefore.Contains(name);
    }

    /// <summary>The action's value; a checkbox reads 1 when on, whether or not game input is off.</summary>
    public static float Float(string name)
    {
        InputControl c;
        if (inputs.TryGetValue(name, out c) && c.useCheckbox)
            return c.Value();
        return disabled == 0 ? Value(name) : 0f;
    }

    /// <summary>From -1 (negative action) to 1 (positive action); mouse axes give their full value.</summary>
    public static float Axis(string positive, string negative)
    {
        return Float(positive) - Float(negative);
    }
}
