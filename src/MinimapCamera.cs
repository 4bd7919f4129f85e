using System;
using System.Collections.Generic;
using UnityEngine;
using UEx;

/// <summary>
/// Corner minimap driven by a child orthographic camera that looks straight down from a fixed
/// height under the player, plus IMGUI frame, zoom buttons and map label.
/// </summary>
public class MinimapCamera : MonoBehaviour
{
	#region Static Minimap Raw Render Texture positioning (absolute)
	/// <summary>
	/// The minimap texture camera positon.
	/// </summary>
	public static Vector3 MINIMAP_TEXTURE_CAMERA_POSITON = new Vector3(0f, -510f, 0f);

	/// <summary>
	/// The minimap camera y position.
	/// </summary>
	public static float MINIMAP_CAMERA_Y_POSITION = -500f;

	/// <summary>
	/// The minimap minimum zoom level.
	/// </summary>
	public static int MINIMAP_MIN_ZOOM_LEVEL = 150;

	/// <summary>
	/// The minimap max zoom level.
	/// </summary>
	public static int MINIMAP_MAX_ZOOM_LEVEL = 250;

	/// <summary>
	/// The minimap mask object.
	/// </summary>
	public Transform MaskObject;

	/// <summary>
	/// The minimap texture. (Contains the minimap texture)
	/// </summary>
	public Transform MinimapTexture;

	/// <summary>
	/// The minimap back.
	/// </summary>
	[SerializeField] private Renderer minimapBack;

	/// <summary>
	/// The player marker. (relative to the minimap object)
	/// </summary>
	public Transform PlayerMarker;

	/// <summary>
	/// The compass. (relative to minimap camera)
	/// </summary>
	public Transform Compass;
	
	public Transform TimeCircle;
	public float TimeCircleRotationOffset;

	/// <summary>
	/// The objective markers.
	/// </summary>
	[NonSerialized] public List<Transform> ObjectiveMarkers;

	/// <summary>
	/// The GUI skin.
	/// </summary>
	public GUISkin skin;
	#endregion
	#region Non Static
	/// <summary>
	/// The camera target.
	/// </summary>
	[NonSerialized] private GameObject cameraTarget;

	/// <summary>
	/// The campos.
	/// </summary>
	private Vector3 campPos;

	/// <summary>
	/// Set per map from MapData; while true the player marker wobbles randomly and the north-up
	/// toggle is ignored.
	/// </summary>
	private bool _confused;

	/// <summary>
	/// The minimap camera.
	/// </summary>
	private Camera minimapCamera;

	/// <summary>
	/// The of the rotation part that the map has to align.
	/// </summary>
	[SerializeField]
	private float northRotation;
	#endregion
	#region UI Mappings
	/// <summary>
	/// The name of the map.
	/// </summary>
	static string mapName;

	/// <summary>
	/// The text that shows up on the minimap.
	/// </summary>
	static string minimapText;

	/// <summary>
	/// The size of the mask object relative to the render texture's zoom level.
	/// </summary>
	public float MaskObjectRelativeScale = 0.8f;

	/// <summary>
	/// The size of the compass object relative to the render texture's zoom level.
	/// </summary>
	public float CompassObjectRelativeScale = 0.8f;

	/// <summary>
	/// The current zoom level. This is the minimap camera's orthographic size.
	/// </summary>
	private int currentZoomLevel = 200;

	/// <summary>
	/// Determines if the player's arrow will always point towards the top of the minimap.
	/// </summary>
	private bool PlayerPointsNorth;
	#endregion
	#region Instance
	/// <summary>
	/// The instance of <see cref="MinimapCamera"/>.
	/// </summary>
	private static MinimapCamera instance = null;
	/// <summary>
	/// Reference to the Minimap instance.
	/// </summary>
	public static MinimapCamera Instance
	{
		get
		{
			return instance;
		}
	}
	#endregion
	//-------------------------------------------------------------------------
	#region Confused
	public float RandomRotationSpeed = 1f;
	public float RandomRotationMultiplyer = 10f;
	#endregion
	/// <summary>
	/// Registers the single instance and loads per-map data before the texture is positioned,
	/// because SetMapData overwrites the static texture position.
	/// </summary>
	public void Awake()
	{
		instance = this;
		this.minimapCamera = base.GetComponentInChildren<Camera>();

		this.SetMapData();

		if (MinimapTexture != null)
		{
			if (!MinimapTexture.renderer.enabled)
			{
				MinimapTexture.renderer.enabled = true;
			}

			this.MinimapTexture.position = MINIMAP_TEXTURE_CAMERA_POSITON;
		}
	}

	/// <summary>
	/// Every key is cast without a check, so each map entry must hold all these keys with exactly
	/// these types or the cast throws.
	/// </summary>
	private void SetMapData()
	{
		Dictionary<MapData.Keys, object> dict = MapData.GetMapData(Application.loadedLevelName);

		mapName = (string)dict[MapData.Keys.Name];
		minimapText = mapName;
		_confused = (bool)dict[MapData.Keys.Confused];
		Debug.Log(_confused);
		MINIMAP_TEXTURE_CAMERA_POSITON = (Vector3)dict[MapData.Keys.Position];
		if (MinimapTexture != null)
			MinimapTexture.localScale = (Vector3)dict[MapData.Keys.Scale];
		northRotation = (float)dict[MapData.Keys.North];
		// The colour is stored as Color32, so it must be unboxed as Color32 first; unboxing
		// straight to Color would throw.
		minimapBack.material.color = (Color)(Color32)dict[MapData.Keys.BackColor];
		Texture tex = UEx.Resources.LoadMapInfo<Texture>();

		if (tex != null && MinimapTexture != null)
			MinimapTexture.renderer.material.mainTexture = tex;
	}

	/// <summary>
	/// Camera and marker only follow once a target is set; the time dial turns regardless.
	/// </summary>
	public void Update()
	{
		if (this.cameraTarget != null)
		{
			this.AdjustCamera();
			this.AdjustPlayerMarker();
		}
		this.AdjustTimeCircle();
	}

	public static void SetMapText(string Name)
	{
		// An empty name restores the map's own name as the label.
		minimapText = Name == string.Empty ? mapName : Name;
	}

	public void OnGUI()
	{
		GUI.skin = this.skin;
		// Unity clamps GUI.depth, so this large value keeps the minimap drawn behind other OnGUI
		// windows.
		GUI.depth = 32768;
		GUIStyle style = "box";
		// The camera viewport is taken from the "box" style's border and margin values, so
		// changing that skin style moves and resizes the rendered map.
		this.minimapCamera.pixelRect = new Rect(style.border.left, Screen.height - style.border.top - style.margin.top, style.margin.top, style.margin.left);
		GUI.BeginGroup(new Rect(5f, 2f, 156f, 171f));
		GUI.DrawTexture(new Rect(0f, 0f, 156f, 171f), style.normal.background);

		const int size = 9;
		//Button to zoom in
		if (GUI.Button(new Rect(128f, 70f, size, size), string.Empty, "plusbutton"))
			ZoomIn();

		//Button to zoom out
		if (GUI.Button(new Rect(128f, 81f, size, size), string.Empty, "minusbutton"))
			ZoomOut();

		//DEBUG
		if (GUI.Button(new Rect(73f, 18f, size + 1, size + 1), string.Empty, GUIStyle.none))
		{
			PlayerPointsNorth = !PlayerPointsNorth;
		}
		GUI.Label(new Rect(28f, 134f, 100f, 20f), minimapText);
		GUI.EndGroup();
	}
	public void SetCameraTarget(GameObject target)
	{
		this.cameraTarget = target;
	}
	public void ShowMinimap()
	{
		this.minimapCamera.enabled = true;
		this.enabled = true;
	}
	public void HideMinimap()
	{
		if (this.minimapCamera)
		{
			this.minimapCamera.enabled = false;
		}
		// Unity overloads the bool test, so this also skips the call when the component is already
		// destroyed.
		if (this)
		{
			this.enabled = false;
		}
	}
	/// <summary>
	/// Each step is 10 units of orthographic size, clamped to 150..250; smaller size shows less
	/// world. Mask and compass scale with it, e.g. 200 * 0.8 = 160.
	/// </summary>
	public void ZoomIn()
	{
		this.currentZoomLevel -= 10;
		this.currentZoomLevel = Mathf.Clamp(this.currentZoomLevel, MINIMAP_MIN_ZOOM_LEVEL, MINIMAP_MAX_ZOOM_LEVEL);
		this.minimapCamera.orthographicSize = this.currentZoomLevel;

		this.MaskObject.localScale = Vector3.one * MaskObjectRelativeScale * this.currentZoomLevel;
		this.Compass.localScale = Vector3.one * CompassObjectRelativeScale * this.currentZoomLevel;
	}
	public void ZoomOut()
	{
		this.currentZoomLevel += 10;
		this.currentZoomLevel = Mathf.Clamp(this.currentZoomLevel, MINIMAP_MIN_ZOOM_LEVEL, MINIMAP_MAX_ZOOM_LEVEL);

		this.minimapCamera.orthographicSize = this.currentZoomLevel;
		this.MaskObject.localScale = Vector3.one * MaskObjectRelativeScale * this.currentZoomLevel;
		this.Compass.localScale = Vector3.one * CompassObjectRelativeScale * this.currentZoomLevel;
	}
	/// <summary>
	/// Looks straight down with world forward as screen up, then spins about the vertical by the
	/// map's north offset, plus the player's heading when north-up mode is on.
	/// </summary>
	private void AdjustCamera()
	{
		if (!this.minimapCamera.enabled) this.minimapCamera.enabled = true;
		
		this.campPos = this.cameraTarget.transform.position;
		this.campPos.y = MINIMAP_CAMERA_Y_POSITION;

		this.minimapCamera.transform.position = this.campPos;
		this.minimapCamera.transform.LookAt(this.campPos + Vector3.down, Vector3.forward);

		if (this.PlayerPointsNorth && !_confused)
		{
			this.minimapCamera.transform.Rotate(Vector3.up, this.cameraTarget.transform.localRotation.eulerAngles.y + northRotation);
		}
		else
		{
			this.minimapCamera.transform.Rotate(Vector3.up, northRotation);
		}

		this.Compass.LookAt(this.Compass.position + Vector3.down, Vector3.forward);
		// The extra 180 degrees matches the 180 used for the marker rotation in
		// AdjustPlayerMarker.
		this.Compass.Rotate(Vector3.up, northRotation + 180f);
	}
	private void AdjustPlayerMarker()
	{
		if (this.PlayerMarker != null && this.MinimapTexture != null)
		{
			// Marker rotation is about local Z because it lies flat in the minimap; heading is
			// subtracted so it turns opposite to the world yaw.
			if (_confused)
				this.PlayerMarker.localRotation = Quaternion.Euler(0f, 0f, 180f 
					- RandomRotationMultiplyer
					* SmoothRandom.Get(RandomRotationSpeed)
					- this.cameraTarget.transform.localRotation.eulerAngles.y + northRotation);

			else if (this.PlayerPointsNorth)
				this.PlayerMarker.localRotation = Quaternion.Euler(0f, 0f, 180f - northRotation);
			else
				this.PlayerMarker.localRotation = Quaternion.Euler(0f, 0f, 180f - this.cameraTarget.transform.localRotation.eulerAngles.y + northRotation);
		}
	}

	/// <summary>
	/// Maps hours to degrees, e.g. 6h gives 90 before the offset; assumes CurTime runs 0..24 and a
	/// DayNightController exists.
	/// </summary>
	private void AdjustTimeCircle()
	{
		float dialAngle = (DayNightController.Instance.CurTime / 24f) * 360.0f;
		dialAngle += TimeCircleRotationOffset;
		TimeCircle.localEulerAngles = new Vector3(0f, dialAngle, 0f);
	}
}
