// Replacement of the df* UI library's base control (DaikonForge, see README), written from its callers in
// src: a component with visibility, enabled state, bounds, opacity, tooltip, focus, child controls and the
// events that src subscribes. Clicks from the host raise Click on the control and then on its parents
// until a handler uses the event, and send OnClick(control, args) to the scripts on each one's object.
// Each object's control keeps its box collider over its screen rectangle in front of the UI camera while
// it is shown, so that rays from that camera find it, as df-GUI's controls do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class dfControl : MonoBehaviour
{
    static dfControl focused;
    static Camera uiCamera;
    /// <summary>Controls the host pressed: each one's click comes in the next frame, after the scripts' Update saw the
    /// press, as df-GUI's comes on the button's release.</summary>
    internal static readonly List<dfControl> Pressed = new List<dfControl>();
    int focusFrame;

    [SerializeField] protected bool isVisible = true;
    [SerializeField] protected bool isEnabled = true;
    [SerializeField] protected Vector2 size;
    [SerializeField] protected Vector2 maxSize;
    [SerializeField] protected Vector3 relativePosition;
    [SerializeField] protected float opacity = 1f;
    [SerializeField] protected string tooltip;

    public event MouseEventHandler Click;
    public event FocusEventHandler GotFocus;
    public event FocusEventHandler LostFocus;
    public event PropertyChangedEventHandler<Vector2> PositionChanged;
    public event PropertyChangedEventHandler<Vector2> SizeChanged;

    protected virtual void Awake() { dfInputManager.Hook(); Place(); }

    protected virtual void LateUpdate()
    {
        if (Pressed.Remove(this)) OnHostClick();
        Place();
    }

    void OnDisable() { Place(); }

    /// <summary>The object's box over the screen rectangle, ten units in front of the UI camera; off while not shown.</summary>
    void Place()
    {
        var box = GetComponent<BoxCollider>();
        if (box == null || GetComponent<dfControl>() != this) return;
        var cam = GetCamera();
        var r = ScreenRect;
        box.enabled = cam != null && isActiveAndEnabled && IsVisible && r.width > 0 && r.height > 0;
        if (!box.enabled) return;
        Vector3 a = transform.InverseTransformPoint(cam.ViewportToWorldPoint(cam.ScreenToViewportPoint(new Vector3(r.xMin, Screen.height - r.yMin, 10f))));
        Vector3 b = transform.InverseTransformPoint(cam.ViewportToWorldPoint(cam.ScreenToViewportPoint(new Vector3(r.xMax, Screen.height - r.yMax, 10f))));
        box.center = (a + b) / 2;
        box.size = new Vector3(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y), 0.01f);
    }

    /// <summary>Shown: its own flag and that of every parent control.</summary>
    public bool IsVisible
    {
        get { return isVisible && (Parent == null || Parent.IsVisible); }
        set { isVisible = value; }
    }

    public bool IsEnabled
    {
        get { return isEnabled && (Parent == null || Parent.IsEnabled); }
        set { isEnabled = value; }
    }

    public void Show() { IsVisible = true; }
    public void Hide() { IsVisible = false; }
    public void Disable() { IsEnabled = false; }

    /// <summary>Width and height in pixels, each held to MaximumSize where that is set.</summary>
    public Vector2 Size
    {
        get { return size; }
        set
        {
            if (maxSize.x > 0) value.x = Mathf.Min(value.x, maxSize.x);
            if (maxSize.y > 0) value.y = Mathf.Min(value.y, maxSize.y);
            if (value == size) return;
            size = value;
            if (SizeChanged != null) SizeChanged(this, value);
        }
    }

    public Vector2 MaximumSize { get { return maxSize; } set { maxSize = value; Size = size; } }
    public float Width { get { return size.x; } }

    /// <summary>Pixels from the parent control's top-left corner, y downwards.</summary>
    public Vector3 RelativePosition
    {
        get { return relativePosition; }
        set
        {
            if (value == relativePosition) return;
            relativePosition = value;
            if (PositionChanged != null) PositionChanged(this, value);
        }
    }

    /// <summary>The same place with y upwards, as Unity's coordinates run.</summary>
    public Vector3 Position
    {
        get { return new Vector3(relativePosition.x, -relativePosition.y, relativePosition.z); }
        set { RelativePosition = new Vector3(value.x, -value.y, value.z); }
    }

    internal Rect ScreenRect
    {
        get
        {
            var p = Parent == null ? Vector2.zero : Parent.ScreenRect.position;
            return new Rect(p.x + relativePosition.x, p.y + relativePosition.y, size.x, size.y);
        }
    }

    public float Opacity { get { return opacity; } set { opacity = Mathf.Clamp01(value); } }
    public string Tooltip { get { return tooltip; } set { tooltip = value; } }

    public dfControl Parent
    {
        get { var p = transform.parent; return p == null ? null : p.GetComponent<dfControl>(); }
    }

    public dfControl GetRootContainer()
    {
        var root = this;
        while (root.Parent != null) root = root.Parent;
        return root;
    }

    /// <summary>The child controls: the controls on the objects right under this one.</summary>
    public IList<dfControl> Controls
    {
        get
        {
            var list = new List<dfControl>();
            foreach (Transform child in transform)
            {
                var c = child.GetComponent<dfControl>();
                if (c != null) list.Add(c);
            }
            return list;
        }
    }

    public void AddControl(dfControl child) { child.transform.parent = transform; }

    public dfControl AddPrefab(GameObject prefab)
    {
        var go = (GameObject)Instantiate(prefab);
        go.transform.parent = transform;
        return go.GetComponent<dfControl>();
    }

    /// <summary>The camera that draws the UI: one on a parent, else the scene's camera on the UI layer (none: null).</summary>
    public Camera GetCamera()
    {
        if (!uiCamera) uiCamera = FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.layer == LayerMask.NameToLayer("UI"));
        return GetComponentInParent<Camera>() ?? (uiCamera ? uiCamera : null);
    }

    public bool HasFocus { get { return focused == this; } }

    /// <summary>A frame after the control took focus (keys of the frame it took it belong to the old one).</summary>
    internal bool HadFocusBefore { get { return HasFocus && focusFrame < Time.frameCount; } }

    public void Focus()
    {
        if (HasFocus) return;
        var old = focused;
        focused = this;
        focusFrame = Time.frameCount;
        if (old != null && old.LostFocus != null) old.LostFocus(old, new dfFocusEventArgs());
        if (GotFocus != null) GotFocus(this, new dfFocusEventArgs());
    }

    internal static dfControl Focused { get { return focused; } }

    /// <summary>A left click by the player: focus, then Click on this control and up its parents until used.</summary>
    internal virtual void OnHostClick()
    {
        Focus();
        var args = new dfMouseEventArgs(this, dfMouseButtons.Left, 1, new Ray(), Vector2.zero, 0f);
        for (var c = this; c != null && !args.Used; c = c.Parent)
        {
            if (c.Click != null) c.Click(c, args);
            c.Signal("OnClick", c, args);
        }
    }

    /// <summary>Calls the method of this name that takes these arguments on each script of the object.</summary>
    protected void Signal(string method, params object[] args)
    {
        foreach (var script in GetComponents<MonoBehaviour>())
            for (var t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length
                        && x.GetParameters().Select((p, i) => p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
                if (m == null) continue;
                try { m.Invoke(script, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                break;
            }
    }
}
