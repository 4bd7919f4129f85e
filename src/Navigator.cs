/*
 * Draws a small up/down arrow control at a given position and calls the up or down delegate when a
 * press that began inside it is released. OnRender handles one GUI event per call. A mouse-down
 * inside the control takes hot control and records which arrow was hit. The matching mouse-up
 * calls the enabled callbacks and clears the flags. Repaint draws the background and each enabled
 * arrow, hiding an arrow while it is pressed. Textures are loaded once into static fields and
 * shared by all instances.
 */
using PNet;
using PNetU;
using UnityEngine;
using System;

public class Navigator
{
	/// <summary>
	/// Default rects are relative to the control's origin; the constructor shifts them by the given
	/// position.
	/// </summary>
	static readonly Rect defaultNavigatorRect = new Rect(0, 0, 23, 54);
	static readonly Rect defaultArrowUpRect = new Rect(5.43f, 5.14f, 12, 14);
	static readonly Rect defaultArrowDownRect = new Rect(5.43f, 34.71f, 12, 14);

    public Rect rect
    {
        get { return navigatorRect; }
    }
    
    static Texture navigatorImage;
	static Texture arrowUpImage;
	static Texture arrowDownImage;
	private Rect navigatorRect;
	private Rect arrowUpRect;
	private Rect arrowDownRect;
	private bool arrowUpPressed;
	private bool arrowDownPressed;
	/// <summary>
	/// A disabled arrow is neither drawn nor able to fire its callback.
	/// </summary>
	public bool upEnabled = true;
	public bool downEnabled = true;

	public Navigator(Vector2 position)
	{
		if (navigatorImage == null)
			navigatorImage = Resources.Load("Sprites/Icons/navigatorsmall") as Texture;
		if (arrowUpImage == null)
			arrowUpImage = Resources.Load("Sprites/Icons/uparrowsmall") as Texture;
		if (arrowDownImage == null)
			arrowDownImage = Resources.Load("Sprites/Icons/downarrowsmall") as Texture;

		// Set up rects, adding window position offset to each
		navigatorRect = MoveRect(defaultNavigatorRect, position);
		arrowUpRect = MoveRect(defaultArrowUpRect, position);
		arrowDownRect = MoveRect(defaultArrowDownRect, position);
	}

	private Rect MoveRect(Rect rect, Vector2 position)
	{
		return new Rect(rect.x + position.x, rect.y + position.y, rect.width, rect.height);
	}

	public delegate void NavigatorEvent();
	public NavigatorEvent up;
	public NavigatorEvent down;
	public void OnRender()
	{
		// A control ID must be requested on every event in the same order, so that mouse-down and
		// mouse-up resolve to the same ID.
		int controlID = GUIUtility.GetControlID(FocusType.Passive, navigatorRect);
		switch (Event.current.GetTypeForControl(controlID))
		{
			case EventType.mouseDown:
				if (navigatorRect.Contains(Event.current.mousePosition))
				{
					// Taking hot control sends the matching mouse-up to this control even if it is
					// released outside.
					GUIUtility.hotControl = controlID;
					Event.current.Use();

					if (arrowUpRect.Contains(Event.current.mousePosition))
					{
						arrowUpPressed = true;
					}
					if (arrowDownRect.Contains(Event.current.mousePosition))
					{
						arrowDownPressed = true;
					}
				}
				break;
			case EventType.mouseUp:
				if (GUIUtility.hotControl == controlID)
				{
					GUIUtility.hotControl = 0;
					Event.current.Use();
					// Fires on release whether or not the pointer is still over the arrow; only
					// the press position matters.
					if (arrowUpPressed && upEnabled && up != null)
					{
						up();
					}
					if (arrowDownPressed && downEnabled && down != null)
					{
						down();
					}

					arrowUpPressed = false;
					arrowDownPressed = false;
				}
				break;
			case EventType.repaint:
				GUI.DrawTexture(navigatorRect, navigatorImage);
				// Leaving a pressed arrow undrawn shows it as pushed in.
				if (!arrowUpPressed && upEnabled)
					GUI.DrawTexture(arrowUpRect, arrowUpImage);
				if (!arrowDownPressed && downEnabled)
					GUI.DrawTexture(arrowDownRect, arrowDownImage);
				break;
		}
	}
}
