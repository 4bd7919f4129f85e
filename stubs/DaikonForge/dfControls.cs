// Replacement of the df* UI library's controls (DaikonForge, see README), written from their callers in src:
// panels, buttons, labels, rich-text labels with links, textboxes, sliders, scrollbars, scroll panels,
// sprites, checkboxes, and the component that keeps a control over a scene object.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class dfPanel : dfControl { }

public class dfTextureSprite : dfControl { }

public class dfButton : dfControl
{
    public enum ButtonState { Default, Focus, Hover, Pressed, Disabled }

    [SerializeField] protected string text = string.Empty;

    public string Text { get { return text; } set { text = value ?? string.Empty; } }
    public ButtonState State { get; set; }
}

public class dfLabel : dfControl
{
    [SerializeField] protected string text = string.Empty;

    public string Text { get { return text; } set { text = value ?? string.Empty; } }
}

public class dfMarkupTagAnchor
{
    public dfMarkupTagAnchor(string href) { HRef = href; }

    public string HRef { get; private set; }
}

/// <summary>A label of markup; the host sees its text without tags and clicks its links by their text.</summary>
public class dfRichTextLabel : dfControl
{
    public delegate void LinkClickEventHandler(dfRichTextLabel sender, dfMarkupTagAnchor tag);

    static readonly Regex anchors = new Regex("<a\\s+href=\"([^\"]*)\"\\s*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    [SerializeField] protected string text = string.Empty;

    public event LinkClickEventHandler LinkClicked;

    public string Text { get { return text; } set { text = value ?? string.Empty; } }

    internal static string Plain(string markup) { return Regex.Replace(markup, "<[^>]*>", string.Empty).Trim(); }

    internal IEnumerable<string> Lines { get { return Regex.Split(text, "<br\\s*/?>", RegexOptions.IgnoreCase); } }

    internal bool ClickLink(string caption)
    {
        foreach (Match m in anchors.Matches(text))
            if (Plain(m.Groups[2].Value) == caption)
            {
                if (LinkClicked != null) LinkClicked(this, new dfMarkupTagAnchor(m.Groups[1].Value));
                return true;
            }
        return false;
    }
}

/// <summary>Takes the host's typing; Return in a frame after it took focus submits the text.</summary>
public class dfTextbox : dfControl
{
    [SerializeField] protected string text = string.Empty;

    public event PropertyChangedEventHandler<string> TextChanged;
    public event PropertyChangedEventHandler<string> TextSubmitted;

    public string Text
    {
        get { return text; }
        set
        {
            value = value ?? string.Empty;
            if (value == text) return;
            text = value;
            if (TextChanged != null) TextChanged(this, value);
        }
    }

    void Update()
    {
        if (HadFocusBefore && IsVisible && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) && TextSubmitted != null)
            TextSubmitted(this, text);
    }
}

public class dfSlider : dfControl
{
    public float Value { get; set; }
}

/// <summary>Value runs from 0 to MaxValue less the visible ScrollSize.</summary>
public class dfScrollbar : dfControl
{
    [SerializeField] protected float value, maxValue = 100f, scrollSize = 1f, increment = 1f;

    public float MaxValue { get { return maxValue; } set { maxValue = value; Value = this.value; } }
    public float ScrollSize { get { return scrollSize; } set { scrollSize = value; Value = this.value; } }
    public float IncrementAmount { get { return increment; } set { increment = value; } }
    public float Value { get { return value; } set { this.value = Mathf.Clamp(value, 0f, Mathf.Max(0f, maxValue - scrollSize)); } }
}

/// <summary>With AutoLayout it places its child controls in a row, with WrapLayout in rows as wide as itself.</summary>
public class dfScrollPanel : dfControl
{
    [SerializeField] protected Vector2 scrollPosition;

    public event PropertyChangedEventHandler<Vector2> ScrollPositionChanged;

    public int ScrollWheelAmount { get; set; }
    public bool AutoLayout { get; set; }
    public bool WrapLayout { get; set; }

    public Vector2 ScrollPosition
    {
        get { return scrollPosition; }
        set
        {
            if (value == scrollPosition) return;
            scrollPosition = value;
            if (ScrollPositionChanged != null) ScrollPositionChanged(this, value);
        }
    }

    protected override void LateUpdate()
    {
        float x = 0, y = 0, row = 0;
        if (AutoLayout)
            foreach (var c in Controls)
            {
                if (WrapLayout && x > 0 && x + c.Size.x > Width) { x = 0; y += row; row = 0; }
                c.RelativePosition = new Vector3(x, y);
                x += c.Size.x;
                row = Mathf.Max(row, c.Size.y);
            }
        base.LateUpdate();
    }
}

public class dfSprite : dfControl
{
    [SerializeField] protected dfAtlas atlas;
    [SerializeField] protected string spriteName;
    [SerializeField] protected float fillAmount = 1f;
    [SerializeField] protected Color color = Color.white;

    public dfAtlas Atlas { get { return atlas; } set { atlas = value; } }
    public string SpriteName { get { return spriteName; } set { spriteName = value; } }
    public float FillAmount { get { return fillAmount; } set { fillAmount = Mathf.Clamp01(value); } }
    public Color Color { get { return color; } set { color = value; } }
}

/// <summary>A click toggles it.</summary>
public class dfCheckbox : dfControl
{
    [SerializeField] protected bool isChecked;

    public bool IsChecked { get { return isChecked; } set { isChecked = value; } }

    internal override void OnHostClick()
    {
        isChecked = !isChecked;
        base.OnHostClick();
    }
}

/// <summary>Keeps the control on its object centred over the attached scene object as the main camera sees it.</summary>
public class dfFollowObject : MonoBehaviour
{
    public GameObject attach;

    void LateUpdate()
    {
        var control = GetComponent<dfControl>();
        var cam = Camera.main;
        if (attach == null || control == null || cam == null) return;
        var p = cam.WorldToScreenPoint(attach.transform.position);
        control.RelativePosition = new Vector3(p.x - control.Size.x / 2, Screen.height - p.y - control.Size.y / 2);
    }
}
