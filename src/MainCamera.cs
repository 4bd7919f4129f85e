using System;
using System.Linq;
using System.Collections.Generic;
using LoE.Shared;
using UnityEngine;

public class MainCamera : MonoBehaviour
{

	#region Vars, Get, Set

	private const float cameraYOffset = 0f;


	[NonSerialized]   //Use this if variable is not save relevant, and don't use SerializeField
	public Vector3 speed = new Vector3(50, 50, 0.5f);

	[NonSerialized]
	public Vector3 minLimit = new Vector3(-360f, -15, 1.1f);   //minimum camera angle

	[NonSerialized]
	public Vector3 maxLimit = new Vector3(360f, 65, 8f);   //maximum camera angle

	[NonSerialized]
	public float defaultAngle = 15f;


	public LayerMask ignoreLayers = new LayerMask();

	public Movement movement;

	private float zoomDist = 3f;
	public float ZoomDist
	{
		get { return zoomDist; }
	}
	[SerializeField]
	private float maxInteractDistance = 20;

	public Camera PonyCamera;
	public Camera FarCamera;
	public Transform camTrans;
	public Transform target;
	public static Camera Main;  //static reference to UnityEngine.Camera.main

	private float lastHitDistance;
	private bool isPegasus;
	private PegasusFlying pegasusFlying;

	public float bodySize;
	public float tempAngle;
	const float timerThreshold = 0.5f;
	private bool timerRunning;
	private float clickTimer;
	private RightInteractBehaviour clickTarget;

	private float overrideZoom;
	private bool overrideZoomFrame;

	private bool autoSmooth = true;

	private float flightTimer;

	public static MainCamera localInstance;



	#endregion

	void OnApplicationQuit()
	{
		PlayerPrefs.SetInt("clickTut", clickTut);
	}

	void Awake()
	{
		clickTut = PlayerPrefs.GetInt("clickTut", 0);

		Screen.showCursor = true;
		Screen.lockCursor = false;
		// Zoom starts halfway between the limits. With 1.1 and 8, that is 4.55.
		zoomDist = (minLimit.z + maxLimit.z) / 2;
		// The pitch limits are shifted by defaultAngle because defaultAngle is added back when the
		// rotation is built. With -15..65, the stored range becomes -30..50.
		minLimit.y -= defaultAngle;
		maxLimit.y -= defaultAngle;

		if (PonyCamera.rigidbody)
			PonyCamera.rigidbody.freezeRotation = true;

		PonyCamera.clearFlags = CameraClearFlags.Depth;
		camTrans = PonyCamera.transform;
		Main = Camera.main;
		movement = GetComponent<Movement>();

	}

	// Use this for initialization
	void Start()
	{
		localInstance = this;
		useGUILayout = false;

		isPegasus = GetComponent<NetworkCharacterController>().ponyData.race == CharacterType.Pegasus;
		pegasusFlying = GetComponent<PegasusFlying>();

	}

	/// <summary>
	/// This is shared static orbit state: x is yaw, y is pitch offset and z is distance.
	/// CounterSteer lets other code push it.
	/// </summary>
	public static Vector3 current = new Vector3(0, 0, 3);
	public static void CounterSteer(Vector3 amount)
	{
		current -= amount;
	}

	private int lastHotControl;

	void OnGUI()
	{
		if (Event.current.type == EventType.Repaint)
		{
			// Only sampled on Repaint, so LateUpdate sees the previous GUI frame's hot control.
			lastHotControl = GUIUtility.hotControl;
		}
	}

	private static int clickTut = 0;
	private static bool hasClickedThisLoad = false;

	private bool disconnect = false;

	void Update()
	{
		if (Player.local.cam.target == null)
		{
			Player.local.cam.target = Player.local.trans.FindChild("CameraTarget");
			Player.local.cam.camTrans.parent = Player.local.trans;
		}

		IMouseButton buttons = IMouseButton.None;
		if (Input.GetMouseButtonUp(0)) buttons |= IMouseButton.Left;
		if (Input.GetMouseButtonUp(1)) buttons |= IMouseButton.Right;
		if (Input.GetMouseButtonUp(2)) buttons |= IMouseButton.Middle;

		// Only mouse-up events that are not over dfGUI controls reach world objects.
		if (buttons == IMouseButton.None || dfInputManager.ControlUnderMouse != null) return;

		Ray cameraRay = CameraCache.Main.ScreenPointToRay(Input.mousePosition);

		var raycastHits = Physics.RaycastAll(cameraRay, maxInteractDistance);

		if (raycastHits.Length == 0) return; // Nothing was hit, exit.

		var clickables = new List<IClickable>(raycastHits.Length);
		foreach (var hit in raycastHits)
		{

			var components = hit.transform.GetComponents(typeof (IClickable));

			foreach (var component in components)
			{
				var clickable = component as IClickable;
				if (clickable == null) continue;

				clickables.Add(clickable);
			}
		}

		if (clickables.Count == 0)
		{
			if (buttons.Contains(IMouseButton.Left))
			{
				Targeting.Instance.Target = null;
			}
			return;
		}


		// Order the stuff we found be priority, which is always an integer
		clickables = clickables.OrderByDescending(i => i.Priority).ToArray().ToList();

		foreach (var clickable in clickables)
		{
			// Get a list of buttons this clickable listens to.
			var relevantButtons = buttons & clickable.Listening;

			if (relevantButtons != IMouseButton.None) clickable.Click(relevantButtons);

			// Remove consumed buttons from the buttons enum. 
			buttons ^= relevantButtons;

			// Stop iterating clickables if the buttons enum ever has nothing left..
			// just an optimization since we can't really interact with more than one thing at a time.
			if (buttons == IMouseButton.None) break;
		}
	}

	private float _secondaryTime;

	// Camera logic on LateUpdate to only update after all character movement logic has been handled.
	void LateUpdate()
	{
		if (ShopBox.Instance != null && ShopBox.Instance.IsOpen)
		{
			return;
        }

		// Don't do anything without a camera or while the GUI has the mouse
		if (!PonyCamera || lastHotControl != 0 || dfInputManager.ControlUnderMouse != null)
		{
			return;
		}

		var speedDelta = speed * Time.deltaTime;
		float scroll = CInput.Axis("mousescrollup", "mousescrolldown");
		if (scroll != 0)
		{
			zoomDist = Mathf.Clamp(zoomDist - scroll * speedDelta.z, minLimit.z, maxLimit.z);
		}

		
		
		float amt = 50*Time.deltaTime;
		bool userInput = false;

		if (CInput.Held("cameraleft"))
		{
			current.x += amt;
			userInput = true;
		}
		if (CInput.Held("cameraright"))
		{
			current.x -= amt;
			userInput = true;
		}
		if (CInput.Held("cameraup"))
		{
			if (current.y < maxLimit.y)
				current.y += amt;
			
			userInput = true;
		}
		if (CInput.Held("cameradown"))
		{
			if (current.y > minLimit.y)
				current.y -= amt;
			
			userInput = true;
		}

		if (CInput.Down("secondary"))
		{
			_secondaryTime = Time.time;
		}

		// The secondary button counts as a mouse drag only after being held more than 0.2 s, so
		// short clicks do not lock the cursor or turn the camera.
		bool movingMouse = CInput.Held("secondary") && Time.time - _secondaryTime > 0.2f,
			 looking = CInput.Held("tertiary");

		// When moving
		if (movingMouse || CInput.Held("forward") || CInput.Held("backward"))
		{
			autoSmooth = true;
		}

		// When turning
		else if (looking || userInput)
		{
			autoSmooth = false;
		}
		
		if (movingMouse || looking) Screen.lockCursor = true;
		else Screen.lockCursor = false;

		if (looking || (movingMouse && (Player.local.flightMode != FlightMode.Flying || movement.stunned)))
		{
			current.x += CInput.Axis("mouseright", "mouseleft")*speedDelta.x/500;
			current.y -= CInput.Axis("mouseup", "mousedown")*speedDelta.y/500;
			
			current.x = ClampAngle(current.x, minLimit.x, maxLimit.x);
			current.y = ClampAngle(current.y, minLimit.y, maxLimit.y);
		}
		else if (autoSmooth && !userInput)
		{
			// This eases yaw and pitch back toward 0 at 4 times the angle per second, capped at
			// the current magnitude so it never overshoots past zero.
			current.x = current.x - Mathf.Min(Math.Abs(current.x), Math.Abs((Mathf.DeltaAngle(current.x, 0) * 4) * Time.deltaTime)) * Mathf.Sign(current.x);
			current.y = current.y - Mathf.Min(Math.Abs(current.y), Math.Abs((Mathf.DeltaAngle(current.y, 0) * 4) * Time.deltaTime)) * Mathf.Sign(current.y);
		}

		Quaternion rotation;
		if (!(isPegasus && (pegasusFlying.rolling || pegasusFlying.looping)))
		{
			// The roll is saved here so it can be held during rolls and loops in the branches
			// below.
			tempAngle = camTrans.localEulerAngles.z; 

			//The angle mathf.sin is the degree to rotate around z, that is the current roll of the character
			//To get the angle I use the code below. It has a ternary to calculate if the angle is positive or negative
			//The other code multiplies this if by 0.0174532924F.  I am not 100% I understand this magic number but I figured it out.  (There are 360 degrees in a circle, and 2pi radians.  one radian equals 57.29578 degrees.  very close to the forementioned number.)

			rotation = Quaternion.Euler(defaultAngle + current.y +
											Mathf.Sin(transform.eulerAngles.z*Mathf.Deg2Rad)*
												(transform.eulerAngles.z <= 180 ? 
												transform.eulerAngles.z : transform.eulerAngles.z - 360), current.x, -transform.eulerAngles.z);
		}
		else if (isPegasus && pegasusFlying.looping)
		{
			rotation = Quaternion.Euler(defaultAngle + current.y, current.x, 0);
		}
		else if (isPegasus && pegasusFlying.rolling)
		{
			rotation = Quaternion.Euler(current.y, current.x, tempAngle - transform.eulerAngles.z);
		}
		else
		{
			rotation = Quaternion.Euler(defaultAngle + current.y, current.x, tempAngle - transform.eulerAngles.z);
		}

		// While flying, rotation keeps slerping and continues for 0.75 s after flight ends,
		// instead of snapping.
		if (Player.local.flightMode == FlightMode.Flying) flightTimer = .75f;

		if (flightTimer > 0 && !(isPegasus && Player.local.pegasusFlying.looping))
		{
			camTrans.localRotation = Quaternion.Slerp(camTrans.localRotation, rotation, 
				Mathf.Max(Quaternion.Angle(camTrans.localRotation, rotation) / 15f, 3f) * 2 *
					(movingMouse && Player.local.flightMode != FlightMode.Flying ? 15 : 1) * Time.deltaTime);
			flightTimer -= Time.deltaTime;

		}
		else
		{
			camTrans.localRotation = rotation;
			flightTimer = 0;
		}


		int uselayers = ~(int)ignoreLayers;


		var negZoom = (camTrans.position - target.position).normalized;

		// Check for obstruction
		if (Physics.CheckCapsule(target.position, target.position + negZoom * zoomDist, .3f, uselayers))
		{
			RaycastHit sphereHit;
			Physics.SphereCast(target.position, .3f, negZoom, out sphereHit, zoomDist, uselayers);

			// A zero distance is ignored, which keeps the previous hit distance.
			if (sphereHit.distance > 0f) lastHitDistance = sphereHit.distance;

			if (zoomDist > lastHitDistance)
			{
				// The camera pulls in fast (25 per second) when blocked and eases back out slowly
				// (5 per second). The lower clamp allows 1 unit closer than minimum zoom.
				current.z = Mathf.Lerp(current.z, Mathf.Clamp(lastHitDistance, minLimit.z - 1, maxLimit.z), Time.deltaTime*25);
			}
			else
			{
				current.z = Mathf.Lerp(current.z, zoomDist, Time.deltaTime*5);
			}
		}
		else
		{
			current.z = Mathf.Lerp(current.z, zoomDist, Time.deltaTime*5);
		}

		// OverrideZoom applies for only one frame; the flag is set elsewhere.
		if (overrideZoomFrame)
		{
			current.z = overrideZoom;
			overrideZoomFrame = false;
		}

		camTrans.localPosition = camTrans.localRotation*new Vector3(0, 0, -current.z) + target.localPosition;
	}

	public float OverrideZoom { set { overrideZoom = value; } }

	static float ClampAngle(float angle, float min, float max)
	{
		// This wraps the angle into -360..360 before clamping, so yaw limits of ±360 never clamp
		// in practice.
		while (angle < -360)
			angle += 360;
		while (angle > 360)
			angle -= 360;
		return Mathf.Clamp(angle, min, max);
	}
}
