/*
 * Base class for windows drawn with GUI.Window. The static ID counter gives each instance its own
 * window ID. A static field tracks the single active window. Focus only sets a flag, and the
 * actual focus change happens on the next OnDraw.
 */
using UnityEngine;

public abstract class HUDWindow
{
	public GUISkin skin;

	protected string hudWindowName = "HUD window";
	protected int hudWidth = 200;
	protected int hudHeight = 200;
	protected int hudX, hudY;
	protected bool DrawWindow = true;


	protected int hudId;
	static int hudIdCounter = 0;

	public HUDWindow()
	{
		// IDs come from a static counter shared by all HUDWindow instances, in construction order.
		hudId = hudIdCounter++;
	}

	protected Rect hudWindowRect
	{
		get
		{
			return new Rect(hudX, hudY, hudWidth, hudHeight);
		}
	}

	protected Rect hudMouseRect
	{
		get
		{
			// Converts the window rectangle to bottom-up screen coordinates, matching mouse
			// positions. Example: screen height 1080, hudY 0, height 650 gives y 430.
			return new Rect(hudX, Screen.height - hudHeight - hudY, hudWidth, hudHeight);
		}
	}

	static HUDWindow hudActive;

	public virtual void Awake() {
	}

	public virtual void Start() {
	}

	public virtual void Update() {
	}

	public bool Hidden = false;

    float v;

    bool _focusWindowThisFrame;

	public virtual void OnDraw()
	{
        // Focus requests are applied here so that GUI.FocusWindow runs inside a GUI pass.
        if (_focusWindowThisFrame)
        {
            hudActivate();
            _focusWindowThisFrame = false;
        }

		if (DrawWindow) 
			GUI.Window(hudId, hudWindowRect, hudWindow, hudWindowName);
	}

	void hudActivate()
	{
		GUI.FocusWindow(hudId);
		hudActive = this;
		OnHUDFocus(true);
	}

	void hudDeactivate()
	{
		GUI.UnfocusWindow();
		hudActive = null;
		OnHUDFocus(false);
	}

	protected bool hudIsActive
	{
		get
		{
			return hudActive == this;
		}
		
		// Setting true deactivates any other active window first, so at most one HUDWindow is
		// active; repeated sets of the same value do nothing.
		set
		{
			if (value) {
				if (hudActive == this) return;
				// If another hud window is active deactivate it before activating this window
				if (hudActive != null)
					hudActive.hudDeactivate();
				
				hudActivate();
			} else {
				if (hudActive != this) return;
				hudDeactivate();
			}
		}
	}

    public void Focus()
    {
        _focusWindowThisFrame = true;
    }

	protected void hudWindow(int id)
	{
		OnHUD();
	}

	protected abstract void OnHUD();

	protected virtual void OnHUDFocus(bool focus)
	{
	}
}
