using UnityEngine;

/// <summary>
/// One named action's binding. Menu's control screens edit these in place; a checkbox keeps its
/// state in button, (KeyCode)1 on and (KeyCode)2 off.
/// </summary>
public class InputControl
{
    public int menuGroup;
    public string description;
    public bool useButton;
    public KeyCode button = KeyCode.None;
    public bool useMouseButton;
    public MouseButton mouseButton = MouseButton.None;
    public bool useMouseAxis;
    public MouseAxes mouseAxis = MouseAxes.None;
    public bool useJoyAxis;
    public JoyAxes joyAxis = JoyAxes.None;
    public bool useCheckbox;

    /// <summary>How far the bound input is pushed: 0 or 1 for keys and buttons, the axis value otherwise.</summary>
    public float Value()
    {
        if (useCheckbox)
            return button == (KeyCode)1 ? 1f : 0f;
        float value = 0f;
        if (useButton && button != KeyCode.None && Input.GetKey(button))
            value = 1f;
        if (useMouseButton && mouseButton != MouseButton.None && Input.GetMouseButton((int)mouseButton))
            value = 1f;
        if (useMouseAxis && mouseAxis != MouseAxes.None)
            value = Mathf.Max(value, Input.GetAxis("Mouse" + mouseAxis));
        if (useJoyAxis && joyAxis != JoyAxes.None)
            value = Mathf.Max(value, Input.GetAxis(JoyAxisName(joyAxis)));
        return value;
    }

    /// <summary>The input manager's axis for a joystick direction: JoystickUp, Joystick_3a, ...</summary>
    static string JoyAxisName(JoyAxes axis)
    {
        switch (axis)
        {
            case JoyAxes.Up: case JoyAxes.Down: case JoyAxes.Left: case JoyAxes.Right:
                return "Joystick" + axis;
            case JoyAxes.ZUp: return "Joystick_3a";
            case JoyAxes.ZDown: return "Joystick_3b";
        }
        string[] parts = axis.ToString().Split('_');
        int number = System.Array.IndexOf(new[] { "Four", "Five", "Six", "Seven", "Eight" }, parts[0]) + 4;
        return "Joystick_" + number + (parts[1] == "Up" ? "a" : "b");
    }
}

/// <summary>Mouse buttons 0 to 5; None lies outside them.</summary>
public enum MouseButton { None = -1, Left = 0, Right = 1, Middle = 2, Button3 = 3, Button4 = 4, Button5 = 5 }

public enum MouseAxes { None, Up, Down, Left, Right, ScrollUp, ScrollDown }

public enum JoyAxes
{
    None, Up, Down, Left, Right, ZUp, ZDown, Four_Up, Four_Down, Five_Up, Five_Down,
    Six_Up, Six_Down, Seven_Up, Seven_Down, Eight_Up, Eight_Down
}
