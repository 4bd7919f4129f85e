/*
 * Draws the player's inventory window: a scrolling grid of item slots four per row, the bits
 * total, a description pane and a popup with a Wear button. OnDraw scales the GUI around the
 * top-right screen corner so the 600x650 window fits, then GUI.Window calls OnHUD to draw the
 * contents. A slot click becomes a sell click on ShopBox while the shop is open. Otherwise a left
 * click opens the popup for that slot and a right click asks InventoryBehaviour to wear it. IsOpen
 * keeps this window and the equipment screen in step, and an open shop forces the window open on
 * every draw.
 */
using System;
using Lidgren.Network;
using LoE.Data;
using LoE.Shared;
using LoE.Shared.Protocol;
using PNet;
using PNetU;
using UEx;
using UnityEngine;
using LoE;

public class InventoryBox : GWindow
{
	public static InventoryBox Instance;
	/// <summary>
	/// Pixels left free below the window for HUD icons when the window is scaled to fit.
	/// </summary>
	public const int HudIconHeight = 45;

	/// <summary>
	/// Milliseconds after an item click during which Popups draws nothing.
	/// </summary>
	private const int ClickTimeout = 300;
	Vector2 bagScroll = Vector2.zero;
	Texture iconBag;

	bool _isOpen;
	
	/// <summary>
	/// Kept out of Unity serialization. ShopBox clears it, and OnHUD reads it to block clicks under
	/// the popup.
	/// </summary>
	[System.NonSerialized]
	public bool popup = false;
	/// <summary>
	/// Popup bounds in window coordinates. Popups rebuilds them on each draw, and OnHUD tests the
	/// mouse against them.
	/// </summary>
	Rect popupRect = new Rect();
	/// <summary>
	/// Window-relative position of the last left click, used as the popup's top-left corner.
	/// </summary>
	Vector2 RelLastMouseClickPos;
	Item LastClickedItem;
	/// <summary>
	/// Zero-based position in the Items list of the clicked slot, later passed to WearItem.
	/// </summary>
	int LastClickedItemSlot;

	Texture2D popupBG;

	GUIStyle bagFgStyle;
	GUIStyle bagBgStyle;
	GUIStyle bitsStyle;
	GUIStyle bagAreaStyle;
	GUIStyle bagScrollStyle;
	GUIStyle descriptionStyle;
	GUIStyle bagIconStyle;
	
	/// <summary>
	/// Time of the last handled item click; Popups waits ClickTimeout after it.
	/// </summary>
	DateTime LastClick = DateTime.Now;

	/// <summary>
	/// Text for the description pane. A left click sets it, and a hovered slot's tooltip overrides
	/// it.
	/// </summary>
	string itemDescription;
	Vector2 descriptionScroll;
	
	/// <summary>
	/// Left edge of the window in unscaled coordinates, which is screen width minus 600;
	/// getRelMousePos subtracts it.
	/// </summary>
	int hudX;

	float originalHeight = 650;
	float originalWidth = 600;
	float minScale;

	/// <summary>
	/// The setter also focuses the window or calls CInput.QuickEnable, and opens or closes the
	/// equipment screen to match. OnHUD and OnDraw write _isOpen directly, which skips these side
	/// effects.
	/// </summary>
	public bool IsOpen
	{
		get { return _isOpen; }
		set
		{
			_isOpen = value;
			SetInventoryScreenState(value);
			EquipmentBox.SetEquipmentScreenState(value);
		}
	}

	public void Awake()
	{
		iconBag = UEx.Resources.Load<Texture>("GUI/Textures/EO inventory icon");
		popupBG = UEx.Resources.Load("img/shop/popup") as Texture2D;

		Instance = this;
		_isOpen = false;
		GetWindowID();
		// Each skin style's margin and border values are used as rectangles: left and top give the
		// position, right and bottom give the width and height, as the Rect constructions in OnHUD
		// show.
		bagFgStyle = _skin.GetStyle("fgImage");
		bagBgStyle = _skin.GetStyle("bgImage");
		bitsStyle = _skin.GetStyle("bits");
		bagAreaStyle = _skin.GetStyle("bagArea");
		bagScrollStyle = _skin.GetStyle("bagScroll");
		bagIconStyle = _skin.GetStyle("bagIcons");
	}

	public void PublicOnHUD()
	{
	}

	/// <summary>
	/// Retried on every draw until EquipmentBox.Instance exists, then cached.
	/// </summary>
	void GetDescriptionStyle()
	{
		if (descriptionStyle == null && EquipmentBox.Instance != null)
			descriptionStyle = EquipmentBox.Instance.skin.GetStyle("inventoryDescription");
	}

	protected void OnHUD(int windowID)
	{
		// An open shop keeps the inventory visible. Only the field is set, so the equipment screen
		// and focus are not touched.
		if (ShopBox.Instance != null && ShopBox.Instance.IsOpen)
			_isOpen = true;

		if (!_isOpen)
		{
			// Clearing the popup here means it does not reappear when the window is opened again.
			if (popup) popup = false;
			return;
		}

		GetDescriptionStyle();

		if (InventoryBehaviour.myInventory != null)
		{
			GUI.DrawTexture(new Rect(bagBgStyle.margin.left, bagBgStyle.margin.top, bagBgStyle.margin.right, bagBgStyle.margin.bottom), bagBgStyle.normal.background);

			// Four slots per row, rounded up: MaxSize 30 gives 7.5, so 8 rows. ymax sets the
			// scroll content height and the slider's range.
			int rows = Mathf.CeilToInt(InventoryBehaviour.myInventory.MaxSize / 4.0f);
			int ymax = bagIconStyle.margin.bottom * rows;

			GUI.BeginScrollView(new Rect(bagAreaStyle.margin.left, bagAreaStyle.margin.top, bagAreaStyle.margin.right, bagAreaStyle.margin.bottom), bagScroll, new Rect(0, 0, 352, ymax));

			// currentIndex is the column (1 to 4) and currentRow the row. count is the zero-based
			// slot index that the shop and WearItem receive.
			int currentIndex = 1;
			int currentRow = 1;
			int count = 0;
			int numPerRow = InventoryBehaviour.ItemAtlas.width / 64;
			int marginX = bagIconStyle.margin.left;
			int marginY = bagIconStyle.margin.top;
			// Draws the background strip for the first row; each later row's strip is drawn when
			// the loop wraps.
			GUI.DrawTexture(new Rect(bagIconStyle.border.left, marginY + bagIconStyle.border.top, bagIconStyle.border.right, bagIconStyle.border.bottom), bagIconStyle.normal.background);
			string earlyDraw = null;
			Rect tooltipR = new Rect();
			foreach (InventoryItem item in InventoryBehaviour.myInventory.Items)
			{
				// After four slots the next one starts a new row, so the fifth item begins row 2.
				// Items past the last computed row are not drawn.
				if (currentIndex > 4)
				{
					currentIndex = 1;
					currentRow++;
					if (currentRow > rows) break;
					marginY += bagIconStyle.margin.bottom + bagIconStyle.margin.top;
					marginX = bagIconStyle.margin.left;
					GUI.DrawTexture(new Rect(bagIconStyle.border.left, marginY + bagIconStyle.border.top, bagIconStyle.border.right, bagIconStyle.border.bottom), bagIconStyle.normal.background);
				}
				// A null entry is an empty slot. It still advances the position and the slot count
				// so indices stay aligned.
				if (item != null)
				{
					Item iData = StaticData.Items[item.ItemID];
					Rect isr = new Rect(marginX + bagIconStyle.padding.left, marginY + bagIconStyle.padding.top, bagIconStyle.padding.right, bagIconStyle.padding.bottom);
					GUI.DrawTextureWithTexCoords(isr, InventoryBehaviour.ItemAtlas, iData.GetTexCoords(InventoryBehaviour.ItemAtlas));
					GUI.Label(isr, item.Amount + "\n" + iData.Name);

					// Skips the button while the mouse is over this window's popup or the shop's
					// popup, so a click there does not also hit the slot beneath.
					if (!popup || !popupRect.Contains(getRelMousePos()))
					{
						if (!ShopBox.Instance.popup || !ShopBox.Instance.popupRect.Contains(ShopBox.Instance.getAbsMousePos()))
						{

							// The invisible button carries the item description as its tooltip,
							// and hovering it fills GUI.tooltip.
							if (GUI.Button(isr, new GUIContent(string.Empty, iData.Description)))
							{
								if (ShopBox.Instance.IsOpen)
									ShopBox.Instance.OnItemClick(Event.current.button, count, TransactionMode.Sell);
								else
								{
									// If trade active, exit
									if (TradeBox.Instance && TradeBox.Instance.IsOpen)
									{
									}
									// If LMB, popup BG
									else if (Event.current.button == 0)
									{
										popup = true;
										// Closes the shop's popup so only this one shows.
										ShopBox.Instance.popup = false;

										RelLastMouseClickPos = getRelMousePos();

										LastClickedItem = item.Item;
										LastClickedItemSlot = count;

										itemDescription = item.Item.Name + " - " + item.Item.Description;
									}
									// If RMB, equip
									else if (Event.current.button == 1)
									{
										Debug.Log("right clicked " + count);
										InventoryBehaviour.myInventoryBehaviour.WearItem((byte) count);
									}
									else Debug.Log("unhandled click " + Event.current.button + " for item " + count);
								}

								// Every handled click restarts the ClickTimeout delay before
								// Popups draws again.
								LastClick = DateTime.Now;
							}
						}
					}

					// Marks slots already queued for sale while the shop is in sell mode.
					if (ShopBox.Instance != null && ShopBox.Instance.Mode == TransactionMode.Sell && ShopBox.Instance.Queue.Contains(count))
					{
						ShopGfx.DrawSelector(isr);
					}

					if (item.Amount > 1) GUI.Label(new Rect(isr.x, isr.y, 64, 64), item.Amount.ToString());

					// The hovered tooltip is copied out and cleared so that later slots in this
					// loop do not pick it up again. After the loop it replaces the description.
					if (!string.IsNullOrEmpty(GUI.tooltip))
					{
						tooltipR = new Rect(isr);
						tooltipR.x += 10;
						tooltipR.y += 10;
						tooltipR.width = 150;
						tooltipR.height = 30;

						earlyDraw = GUI.tooltip;
						GUI.tooltip = null;
					}
				}

				currentIndex++;
				count++;
				marginX += bagIconStyle.margin.right + bagIconStyle.margin.left;
			}
			if (earlyDraw != null) itemDescription = earlyDraw;

			GUI.EndScrollView();
			GUI.DrawTexture(new Rect(bagFgStyle.margin.left, bagFgStyle.margin.top, bagFgStyle.margin.right, bagFgStyle.margin.bottom), bagFgStyle.normal.background);
			GUI.Label(new Rect(bitsStyle.margin.left, bitsStyle.margin.top, bitsStyle.margin.right, bitsStyle.margin.bottom), InventoryBehaviour.myInventory.Bits + " bits", bitsStyle);

			// The return value of BeginScrollView is not kept, so this slider is what moves
			// bagScroll.y, across the range 0 to ymax.
			bagScroll.y = GUI.VerticalSlider(new Rect(bagScrollStyle.margin.left, bagScrollStyle.margin.top, bagScrollStyle.margin.right, bagScrollStyle.margin.bottom), bagScroll.y, 0, ymax);
			// The description pane uses the equipment skin; Popups then switches to the dialog
			// skin.
			GUI.skin = EquipmentBox.Instance.skin;
			if (itemDescription != null)
			{
				GUIContent content = new GUIContent(itemDescription);
				if (descriptionStyle.normal.background != null)
					GUI.DrawTexture(new Rect(descriptionStyle.margin.left, descriptionStyle.margin.top, descriptionStyle.margin.right, descriptionStyle.margin.bottom), descriptionStyle.normal.background);

				// Measures the text height at the pane's width so the inner content is tall enough
				// for long descriptions to scroll.
				float contentHeight = GUI.skin.label.CalcHeight(content, descriptionStyle.padding.right);

				descriptionScroll = GUI.BeginScrollView(new Rect(descriptionStyle.margin.left, descriptionStyle.margin.top, descriptionStyle.margin.right, descriptionStyle.margin.bottom), descriptionScroll,
					new Rect(descriptionStyle.border.left, descriptionStyle.border.top, descriptionStyle.border.right, descriptionStyle.border.top + contentHeight));
				GUI.Label(new Rect(descriptionStyle.padding.left, descriptionStyle.padding.top, descriptionStyle.padding.right, contentHeight), content);
				GUI.EndScrollView();
			}

			// Drawn last, so the popup sits on top of the grid and the description pane.
			Popups();
		}
	}
	protected override void OnDraw()
	{

		if (ShopBox.Instance != null && ShopBox.Instance.IsOpen)
			_isOpen = true;

		// The matrix is restored after the window is drawn, so the scaling does not affect other
		// GUI drawn afterward.
		Matrix4x4 prematrix = GUI.matrix;
		Vector2 rpos = new Vector2(Screen.width, 0);

		// scale down the inventory UI to fit within half of the screen horizontally
		// and vertically leave 45px for the icons
		minScale = Mathf.Min((Screen.width / 2) / originalWidth, (Screen.height - HudIconHeight) / originalHeight);
		// On a 1024x600 screen: min(512/600, 555/650) is about 0.853, so the GUI shrinks. Scaling
		// happens only below 1, and the pivot at the top-right corner keeps the window against the
		// right edge.
		if (minScale < 1f) GUIUtility.ScaleAroundPivot(new Vector2(minScale, minScale), rpos);

		// The window sits flush with the right edge in unscaled space; scaling around that corner
		// keeps it there.
		hudX = (int) (Screen.width - originalWidth);
        
		GUI.Window(WindowID, new Rect(hudX, 0, originalWidth, originalHeight), OnHUD, string.Empty);
		GUI.matrix = prematrix;

		// Escape closes through IsOpen, so the equipment screen and input state follow.
		if (Input.GetKeyDown(KeyCode.Escape))
			IsOpen = false;
	}

	/// <summary>
	/// Static, so it can be called without a reference. It does nothing until Awake has set
	/// Instance.
	/// </summary>
	public static void SetInventoryScreenState(bool isOpen)
	{
		if (Instance == null) return;
		Instance._isOpen = isOpen;
		if (isOpen)
			Instance.Focus();
		else CInput.QuickEnable();
	}

	public void Popups()
	{
		// Nothing is drawn until ClickTimeout has passed since the last item click.
		if ((DateTime.Now - LastClick).TotalMilliseconds <= ClickTimeout) return;

		GUI.skin = DialogBox.Instance.skin;

		if (popup)
		{
			// The popup opens at the click point and uses the fixed shop popup size.
			popupRect = new Rect(RelLastMouseClickPos.x, RelLastMouseClickPos.y, ShopGfx.pxPopupW, ShopGfx.pxPopupH);
			GUI.BeginGroup(popupRect);
			GUI.DrawTexture(new Rect(0, 0, ShopGfx.pxPopupW, ShopGfx.pxPopupH), popupBG);

			// The label style belongs to the shared dialog skin, so the font changes are undone
			// after drawing the name.
			Color oldColor = GUI.skin.label.normal.textColor;
			int oldSize = GUI.skin.label.fontSize;
			FontStyle oldStyle = GUI.skin.label.fontStyle;

			GUI.skin.label.normal.textColor = Color.white;
			GUI.skin.label.fontSize = 20;
			GUI.skin.label.fontStyle = FontStyle.Bold;
			GUI.Label(new Rect(20, 10, ShopGfx.pxPopupW, ShopGfx.pxPopupH/3), LastClickedItem.Name);

			// No two items wear in the same position, so only add one button per item
			if (LastClickedItem.WearableSlots != WearablePosition.None && GUI.Button(new Rect(0, ShopGfx.pxPopupH/3, ShopGfx.pxPopupW, ShopGfx.pxPopupH/3), "Wear"))
			{
				// Wears the slot recorded at click time, then closes the popup.
				InventoryBehaviour.myInventoryBehaviour.WearItem((byte) LastClickedItemSlot);
				popup = false;
			}

			GUI.skin.label.normal.textColor = oldColor;
			GUI.skin.label.fontSize = oldSize;
			GUI.skin.label.fontStyle = oldStyle;

			GUI.EndGroup();
		}
	}

	/// <summary>
	/// Converts the mouse position to window-relative GUI coordinates. On a 720-high screen with
	/// hudX 680, mouse (900, 100) becomes (220, 620).
	/// </summary>
	Vector2 getRelMousePos()
	{
		return new Vector2(Input.mousePosition.x - hudX, Screen.height - Input.mousePosition.y);
	}
}
