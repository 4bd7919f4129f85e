/*
 * A window that shows the local player's worn equipment in two columns of clickable icons, with a
 * live view of the player's model between them. SetEquipmentScreenState opens and closes it.
 * Opening turns off input, creates an orthographic camera parented to the player and moves the
 * player onto layer 17, which that camera alone renders. Each OnDraw may scale the GUI down and
 * calls the base window. That leads to OnHUD, which draws the slots and an optional description,
 * then computes camRect. OnDraw copies camRect into the camera's pixel rectangle.
 */
using System;
using UnityEngine;

public class EquipmentBox : HUDWindow
{
	/// <summary>
	/// Checked first thing in OnHUD, so nothing is drawn while it is false.
	/// </summary>
	private bool _isOpen;

	private GUIStyle eqBgStyle;
	private GUIStyle eqIconStyle;
	private GUIStyle descriptionBox;

	/// <summary>
	/// Set in Awake; SetEquipmentScreenState does nothing until it is set.
	/// </summary>
	public static EquipmentBox Instance;

	/// <summary>
	/// Screen-space edges of the gap between the two icon columns, rebuilt on every OnHUD pass and
	/// used to place the model camera.
	/// </summary>
	private float camTop;
	private float camBottom;
	private float camLeft;
	private float camRight;

	private Vector2 bagScroll = Vector2.zero;
	/// <summary>
	/// Design size of the window in unscaled GUI units; OnDraw and CreateEquipmentCamera divide the
	/// screen size by these to get their scale factors.
	/// </summary>
	private float  originalHeight = 650;
	private float originalWidth = 590;

	/// <summary>
	/// Consumed by a single OnHUD pass, which then sets it back to null, so a caller must set it on
	/// every pass to keep the text visible.
	/// </summary>
	public string itemDescription;

	Vector2 descriptionScroll = new Vector2();

	GameObject ncamGobj;
	Camera equipmentCamera;

	/// <summary>
	/// Already in camera pixel space (origin bottom-left), ready to assign to Camera.pixelRect.
	/// </summary>
	Rect camRect;

	/// <summary>
	/// The skin must already be assigned, because the three styles are read from it here. The
	/// window starts hidden until SetEquipmentScreenState(true).
	/// </summary>
	public override void Awake ()
	{
		Instance = this;
		DrawWindow = false;
		hudWindowName = "equipment";
		eqBgStyle = skin.GetStyle("bgImage");
		eqIconStyle = skin.GetStyle("icons");
		descriptionBox = skin.GetStyle("description");
	}

	/// <summary>
	/// Pins the window to the top-left corner at its design size on every call, overriding any
	/// other size or position.
	/// </summary>
	public override void Update()
	{

		hudHeight = (int)originalHeight;
		hudWidth = (int)originalWidth;

		hudX = 0;
		hudY = 0;
	}

	protected override void OnHUD ()
	{
		// The window stays blank while the shop window reports itself open, even if the equipment
		// screen is open.
		if (!_isOpen || (ShopBox.Instance != null && ShopBox.Instance.IsOpen)) return;

		if (InventoryBehaviour.myInventory != null)
		{
			// The style's margin values are used as x, y, width and height of the background, not
			// as margins.
			GUI.DrawTexture(new Rect(eqBgStyle.margin.left, eqBgStyle.margin.top, eqBgStyle.margin.right, eqBgStyle.margin.bottom), eqBgStyle.normal.background);

			// The gap runs from the right edge of the left column (margin.left + 64) to the right
			// column's x (margin.right), and from the first row down to the bottom of the fourth
			// row.
			camTop = eqIconStyle.margin.top + eqIconStyle.padding.top;
			camLeft = eqIconStyle.margin.left + 64;
			camRight = eqIconStyle.margin.right;
			camBottom = eqIconStyle.margin.top + eqIconStyle.padding.top * 4 + 64;


			// Each occupied slot draws its atlas icon and a transparent 64x64 button over it. The
			// button's tooltip is the item name, and clicking it unequips that slot index. The
			// cast throws if the worn item is not an ItemEquipment.
			if (InventoryBehaviour.myInventory.WornItems[8] != null)
			{
				GUI.DrawTextureWithTexCoords(new Rect(camLeft-64, camTop, 64, 64), InventoryBehaviour.ItemAtlas, InventoryExtensions.GetTexCoords((ItemEquipment)InventoryBehaviour.myInventory.WornItems[8], InventoryBehaviour.ItemAtlas));
				if (GUI.Button(new Rect(eqIconStyle.margin.left, eqIconStyle.margin.top + eqIconStyle.padding.top, 64, 64), new GUIContent(string.Empty, InventoryBehaviour.myInventory.WornItems[8].Name)))
				{
					InventoryBehaviour.myInventoryBehaviour.UnwearItem(8);
				}
			}

			if (InventoryBehaviour.myInventory.WornItems[10] != null)
			{
				GUI.DrawTextureWithTexCoords(new Rect(eqIconStyle.margin.left, eqIconStyle.margin.top + eqIconStyle.padding.top * 2, 64, 64), InventoryBehaviour.ItemAtlas, InventoryExtensions.GetTexCoords((ItemEquipment)InventoryBehaviour.myInventory.WornItems[10], InventoryBehaviour.ItemAtlas));
				if (GUI.Button(new Rect(eqIconStyle.margin.left, eqIconStyle.margin.top + eqIconStyle.padding.top * 2, 64, 64), new GUIContent(string.Empty, InventoryBehaviour.myInventory.WornItems[10].Name)))
				{
					InventoryBehaviour.myInventoryBehaviour.UnwearItem(10);
				}
			}

			if (InventoryBehaviour.myInventory.WornItems[7] != null)
			{
				GUI.DrawTextureWithTexCoords(new Rect(eqIconStyle.margin.left, eqIconStyle.margin.top + eqIconStyle.padding.top * 3, 64, 64), InventoryBehaviour.ItemAtlas, InventoryExtensions.GetTexCoords((ItemEquipment)InventoryBehaviour.myInventory.WornItems[7], InventoryBehaviour.ItemAtlas));
				if (GUI.Button(new Rect(eqIconStyle.margin.left, eqIconStyle.margin.top + eqIconStyle.padding.top * 3, 64, 64), new GUIContent(string.Empty, InventoryBehaviour.myInventory.WornItems[7].Name)))
				{
					InventoryBehaviour.myInventoryBehaviour.UnwearItem(7);
				}
			}

			if (InventoryBehaviour.myInventory.WornItems[4] != null)
			{
				// camBottom - 64 works out to margin.top + padding.top * 4, the same y as this
				// slot's button.
				GUI.DrawTextureWithTexCoords(new Rect(eqIconStyle.margin.left, camBottom - 64, 64, 64), InventoryBehaviour.ItemAtlas, InventoryExtensions.GetTexCoords((ItemEquipment)InventoryBehaviour.myInventory.WornItems[4], InventoryBehaviour.ItemAtlas));
				if (GUI.Button(new Rect(eqIconStyle.margin.left, eqIconStyle.margin.top + eqIconStyle.padding.top * 4, 64, 64), new GUIContent(string.Empty, InventoryBehaviour.myInventory.WornItems[4].Name)))
				{
					InventoryBehaviour.myInventoryBehaviour.UnwearItem(4);
				}
			}

			if (InventoryBehaviour.myInventory.WornItems[12] != null)
			{
				// The right column repeats the left column's pattern at x = margin.right, with
				// rows at padding.top multiples 1 to 4.
				GUI.DrawTextureWithTexCoords(new Rect(eqIconStyle.margin.right, eqIconStyle.margin.top + eqIconStyle.padding.top, 64, 64), InventoryBehaviour.ItemAtlas, InventoryExtensions.GetTexCoords((ItemEquipment)InventoryBehaviour.myInventory.WornItems[12], InventoryBehaviour.ItemAtlas));
				if (GUI.Button(new Rect(eqIconStyle.margin.right, eqIconStyle.margin.top + eqIconStyle.padding.top, 64, 64), new GUIContent(string.Empty, InventoryBehaviour.myInventory.WornItems[12].Name)))
				{
					InventoryBehaviour.myInventoryBehaviour.UnwearItem(12);
				}
			}

			if (InventoryBehaviour.myInventory.WornItems[31] != null)
			{
				GUI.DrawTextureWithTexCoords(new Rect(eqIconStyle.margin.right, eqIconStyle.margin.top + eqIconStyle.padding.top * 2, 64, 64), InventoryBehaviour.ItemAtlas, InventoryExtensions.GetTexCoords((ItemEquipment)InventoryBehaviour.myInventory.WornItems[31], InventoryBehaviour.ItemAtlas));
				if (GUI.Button(new Rect(eqIconStyle.margin.right, eqIconStyle.margin.top + eqIconStyle.padding.top * 2, 64, 64), new GUIContent(string.Empty, InventoryBehaviour.myInventory.WornItems[31].Name)))
				{
					InventoryBehaviour.myInventoryBehaviour.UnwearItem(31);
				}
			}

			if (InventoryBehaviour.myInventory.WornItems[30] != null)
			{
				GUI.DrawTextureWithTexCoords(new Rect(eqIconStyle.margin.right, eqIconStyle.margin.top + eqIconStyle.padding.top * 3, 64, 64), InventoryBehaviour.ItemAtlas, InventoryExtensions.GetTexCoords((ItemEquipment)InventoryBehaviour.myInventory.WornItems[30], InventoryBehaviour.ItemAtlas));
				if (GUI.Button(new Rect(eqIconStyle.margin.right, eqIconStyle.margin.top + eqIconStyle.padding.top * 3, 64, 64), new GUIContent(string.Empty, InventoryBehaviour.myInventory.WornItems[30].Name)))
				{
					InventoryBehaviour.myInventoryBehaviour.UnwearItem(30);
				}
			}

			if (InventoryBehaviour.myInventory.WornItems[5] != null)
			{
				GUI.DrawTextureWithTexCoords(new Rect(eqIconStyle.margin.right, eqIconStyle.margin.top + eqIconStyle.padding.top * 4, 64, 64), InventoryBehaviour.ItemAtlas, InventoryExtensions.GetTexCoords((ItemEquipment)InventoryBehaviour.myInventory.WornItems[5], InventoryBehaviour.ItemAtlas));
				if (GUI.Button(new Rect(eqIconStyle.margin.right, eqIconStyle.margin.top + eqIconStyle.padding.top * 4, 64, 64), new GUIContent(string.Empty, InventoryBehaviour.myInventory.WornItems[5].Name)))
				{
					InventoryBehaviour.myInventoryBehaviour.UnwearItem(5);
				}
			}

			// The description box's margin gives the viewport, its border gives the content
			// rectangle, and its padding gives the label.
			if (itemDescription != null)
			{
				GUIContent itemCont = new GUIContent(itemDescription);
				// The text is measured with the default label style at a wrap width of
				// padding.right, and that height makes the scroll content as tall as the text.
				float itemHeight = UnityEngine.GUI.skin.label.CalcHeight(itemCont, descriptionBox.padding.right);
				descriptionScroll = GUI.BeginScrollView(new Rect(descriptionBox.margin.left, descriptionBox.margin.top, descriptionBox.margin.right, descriptionBox.margin.bottom), descriptionScroll, new Rect(descriptionBox.border.left, descriptionBox.border.top, descriptionBox.border.right, descriptionBox.border.top + itemHeight));
				GUI.Label(new Rect(descriptionBox.padding.left, descriptionBox.padding.top, descriptionBox.padding.right, itemHeight), itemCont);
				GUI.EndScrollView();
				itemDescription = null;
			}

			Vector2 topLeft, bottomRight;
			topLeft = GUIUtility.GUIToScreenPoint(new Vector2(camLeft,camTop-30));
			bottomRight = GUIUtility.GUIToScreenPoint(new Vector2(camRight,camBottom+10));
			// GUI y runs downward and pixelRect y runs upward, so y is flipped. Example: screen
			// height 1080, topLeft (100, 50), bottomRight (500, 400) gives x 100, y 680, width
			// 400, height 350.
			camRect = new Rect(topLeft.x, Screen.height-bottomRight.y, bottomRight.x-topLeft.x, bottomRight.y-topLeft.y);
		}


	}

	private void CreateEquipmentCamera()
	{
		// Called from SetEquipmentScreenState only when the local player and its transform exist,
		// so the camera follows the player as a child.
		ncamGobj = new GameObject ("equipmentCamera");
		equipmentCamera = ncamGobj.AddComponent<Camera>();
		Transform trans = ncamGobj.transform;
		trans.parent = Player.local.trans;
		trans.localPosition = new Vector3(-0.5234145f, 0.5823364f, 0.429719f);
		trans.localEulerAngles = new Vector3(0, 131.1f,0);

		equipmentCamera.orthographic = true;
		equipmentCamera.clearFlags = CameraClearFlags.SolidColor;
		equipmentCamera.backgroundColor = XKCDColors.AlmostBlack;
		equipmentCamera.orthographicSize = 0.7f;
		equipmentCamera.farClipPlane = 1.5f;
		equipmentCamera.nearClipPlane = 0.05f;
		// Renders only layer 17, the layer the player's hierarchy is moved onto when the screen
		// opens.
		equipmentCamera.cullingMask = 131072; // 2^17
		equipmentCamera.depth = 2;

		// Example at 1920x1080: min(3.25, 1.66) gives multiplier 1.66 and scale 1. The width uses
		// the unclamped multiplier (382 * 1.66 ≈ 634). OnDraw later replaces this rectangle with
		// camRect.
		float multiplier = Mathf.Min(Screen.width/originalWidth, Screen.height/originalHeight);
		float scale = multiplier > 1f ? 1f : multiplier;
		equipmentCamera.pixelRect = new Rect(106*scale, (((float)Screen.height-eqBgStyle.border.bottom)/2+320f)*scale, 382*multiplier, ((float)Screen.height-eqBgStyle.border.bottom*multiplier)/2*scale);
	}

	public override void OnDraw()
	{
		GUI.skin = skin;
		Matrix4x4 old = GUI.matrix;
		Vector2 scalePivot = new Vector2(0,0);
		// Shrinks only, never enlarges. At 1024x600: min(512/590, 555/650) = min(0.87, 0.85) gives
		// 0.85. At 1280x720 both ratios exceed 1, so no scaling is applied. Screen.width/2 is
		// integer division.
		float scalar = Mathf.Min(Screen.width/2/originalWidth, (Screen.height-45)/originalHeight);
		if (scalar < 1) GUIUtility.ScaleAroundPivot(new Vector2(scalar, scalar), scalePivot);
		base.OnDraw();
		GUI.matrix = old;
		// Skipped when no camera exists or it has been destroyed. It applies the last camRect
		// computed by OnHUD.
		if (equipmentCamera) equipmentCamera.pixelRect = camRect;
	}

	public static void SetEquipmentScreenState(bool isOpen)
	{
		// Before Awake has run, both opening and closing are silently ignored.
		if (Instance == null) return;
		Instance._isOpen = isOpen;
		Instance.DrawWindow = isOpen;

		// Both branches use MinimapCamera.Instance without a null check, so it must exist whenever
		// this is called.
		if (isOpen)
		{
			// HUDWindow.Focus only raises a flag; the window is actually activated on its next
			// OnDraw.
			CInput.DisableAll();
			Instance.Focus();
			if (Player.local != null && Player.local.trans != null)
			{
				Instance.CreateEquipmentCamera();
				Player.local.trans.ChangeLayersRecursively(17); //17 for gui layer
			}

            MinimapCamera.Instance.HideMinimap(); // Hide minimap while equipment is shown
		}
		else
		{
			// Undoes the open branch in reverse: input back on, camera removed, player layer
			// restored, minimap shown.
			CInput.QuickEnable();
			// Destroy runs at the end of the frame; equipmentCamera compares as null once it is gone.
			UnityEngine.Object.Destroy(Instance.ncamGobj);
			if (Player.local != null && Player.local.trans != null)
			{
				Player.local.trans.ChangeLayersRecursively(8); //Go back to correct layer
			}

			MinimapCamera.Instance.ShowMinimap(); // Show minimap after equipment is closed
        }
	}
}
