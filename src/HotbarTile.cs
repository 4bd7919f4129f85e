using UnityEngine;

/// <summary>
/// Represents an abstract tile in a player's hotbar
/// </summary>
public abstract class HotbarTile
{
    public dfAtlas Atlas { get; set; }

    public string SpriteName { get; set; }

    public string ToolTip { get; set; }

    public float Progress { get; protected set; }

    public Status DisplayStatus { get; protected set; }

    public abstract void OnClick();

    public virtual void OnUpdate() {}

    public static dfAtlas GetAtlasInstance(string resourcePath)
    {
        return UEx.Resources.Load<dfAtlas>(resourcePath);
    }
    
    public enum Status
    {
        Normal = 0,
        Used = 1,
        WaitingInput = 2
    }
}

/// <summary>
/// A tile within a player's hotbar that does absolutely nothing, used for display purposes only.
/// </summary>
public class DefaultHotbarTile : HotbarTile
{
    public override void OnClick() {}
}

/// <summary>
/// A tile within a player's hot bar that can be sticky or not.
/// </summary>
public abstract class ClickOrStickTile : HotbarTile
{
    /// <summary>
    /// A sticky tile toggles between OnStart and OnEnd; a non-sticky tile calls only OnStart on
    /// each click and never OnEnd.
    /// </summary>
    public bool IsSticky;

    private bool _pressed;
    public bool Pressed
    {
        get { return _pressed; }
        set
        {
            _pressed = value;
            // Setting Pressed also keeps the tile's displayed status in sync with it.
            DisplayStatus = _pressed ? Status.Used : Status.Normal;
        }
    }

    public override void OnClick()
    {
        if (IsSticky)
        {
            Pressed = !Pressed;

            if (Pressed)
                OnStart();
            else
                OnEnd();
        }
        else
        {
            OnStart();
        }
    }

    public virtual void OnStart() {}

    public abstract void OnEnd();
}

/// <summary>
/// A tile within a player's hotbar that is sticky, and should be used with Begin and End methods optionally.
/// </summary>
public abstract class StickyHotbarTile : HotbarTile
{
    private bool _pressed;
    public bool Pressed
    {
        get { return _pressed; }
        set
        {
            _pressed = value;
            DisplayStatus = _pressed ? Status.Used : Status.Normal;
        }
    }

    /// <summary>
    /// Every click flips the state, so OnBegin and OnEnd always alternate.
    /// </summary>
    public override void OnClick()
    {
        Pressed = !Pressed;

        if (Pressed)
            OnBegin();
        else
            OnEnd();
    }

    //Allow us to manually begin other use cases
    public void Begin()
    {
        // Begin and End ignore calls that would not change the state, so neither callback fires
        // twice in a row.
        if (Pressed)
            return;

        Pressed = true;
        OnBegin();
    }

    public void End()
    {
        if (!Pressed)
            return;

        Pressed = false;
        OnEnd();
    }

    public abstract void OnBegin();

    public abstract void OnEnd();
}
