/*
 * A single shared context menu drawn with immediate-mode GUI. EnableMenu takes the entries and the
 * title from a clicked RightInteractBehaviour, places a window at the mouse and marks the menu
 * visible. OnDraw draws that window on every GUI event, and DrawInteractWindow shows each entry as
 * a button if it has a callback or as a plain label if it does not. Update closes the menu once
 * the pointer has stayed outside the window for the timeout. A mouse release outside the window
 * also closes it. All of this works through the static visibility flag and the instance fields
 * that disable resets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InteractMenu : HUDWindow
{
	/// <summary>
	/// Seconds the pointer may stay outside the window before Update closes the menu.
	/// </summary>
	const double timeOut = 1.5;

	public InteractMenu()
	{
		if (skin == null) skin = Resources.Load("GUI/Context Menu") as GUISkin;

		if (instance != this) instance = this;
	}

	/// <summary>
	/// Static, so every instance reads and writes the same visibility flag.
	/// </summary>
	static bool menuVisible = false;
	static InteractMenu instance = new InteractMenu();

	/// <summary>
	/// Hides the menu and clears its entries, title and height. It runs on timeout, on a release
	/// outside the window, and before a chosen entry's callback.
	/// </summary>
	void disable()
	{
		menuVisible = false;
		actions = null;
		menuHeight = 0;
		title = string.Empty;
	}

	public static InteractMenu Instance { get { return instance; } }

	#region Overrides of HUDWindow

	public override void Start()
	{
	}

	public override void Update()
	{
		if (!menuVisible) return;

		// Input measures y from the bottom of the screen but GUI rects measure it from the top, so
		// y is flipped first: on a 1080-high screen, mouse y 80 becomes GUI y 1000.
		if (windowPos.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))) timer = 0;
		else timer += Time.deltaTime;
		if (timer >= timeOut) disable();
	}

	public override void OnDraw()
	{
		GUI.skin = skin;

		if (!menuVisible || actions == null) return;

		// GUILayout.Window returns the rect after dragging and auto-sizing, and it is stored so
		// that later hit tests use the real bounds.
		windowPos = GUILayout.Window(31, windowPos, DrawInteractWindow, string.Empty);

		if (Event.current.type == EventType.MouseUp)
		{
			if (!windowPos.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y))) disable();
		}
	}

	void DrawInteractWindow(int id)
	{
		// The window function runs after OnDraw, which may have closed the menu in this event.
		if (actions == null) return;

		GUILayout.Label(title);
		foreach (var action in actions)
		{
			if (action.OnClick != null)
			{
				if (GUILayout.Button(action.Title))
				{
					// Closing first clears menuVisible, so a callback that calls EnableMenu can
					// open a new menu instead of being refused.
					disable();
					action.OnClick();
				}
			}
			else GUILayout.Label(action.Title, skin.button);
		}
	}

	#endregion

	public void EnableMenu(RightInteractBehaviour clickedObject)
	{
		// Don't open a new window if one is already there
		if (menuVisible) return;

		actions = clickedObject.GetMenuOptions();

		title = clickedObject.interactionName;

		// With no entries the menu stays hidden, so OnDraw and Update skip it.
		if (actions.Count == 0)
		{
			Debug.Log("enablemenu no actions");
			return;
		}

		menuVisible = true;
		timer = 0;

		// Calculate correct X for menu to appear
		if (Input.mousePosition.x + menuWidth > Screen.width)
			menuX = (int) Input.mousePosition.x - menuWidth;
		else menuX = (int) Input.mousePosition.x;
		// Calculate correct Y for menu to appear
		// Workaround for mouse and gui space being different
		if (((Screen.height - Input.mousePosition.y) + menuHeight) > Screen.height)
			menuY = (Screen.height - menuHeight);
		else menuY = Screen.height - (int) Input.mousePosition.y;

		// With the mouse at x 1880 on a 1920-wide screen, 1880 + 100 exceeds 1920, so the menu
		// opens leftward at x 1780. The height starts at zero and GUILayout.Window grows it to fit
		// the content.
		windowPos = new Rect(menuX, menuY, menuWidth, menuHeight);
	}

	/// <summary>
	/// Seconds spent outside the window; reset to 0 on open and whenever the pointer is over the
	/// window.
	/// </summary>
	double timer = 0;

	/// <summary>
	/// Null while the menu is closed; DrawInteractWindow checks this before drawing.
	/// </summary>
	private List<InteractActionReturn> actions;

	int menuHeight;

	/// <summary>
	/// Fixed width, also used by EnableMenu to decide whether the menu must open to the left of the
	/// mouse.
	/// </summary>
	int menuWidth = 100;

	int menuX;

	int menuY;

	Rect windowPos;

	string title;

	protected override void OnHUD()
	{
	}
}
