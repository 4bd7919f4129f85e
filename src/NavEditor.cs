/*
 * A debug window for editing navigation mesh data. DrawGUI draws a draggable window whose buttons
 * select, add, link, move and delete vertices and nodes through NavMeshScene. Server-side edits
 * are sent as Net.RPC 210, whose first byte differs per button. Update, called each frame,
 * raycasts from the main camera on a left-button release and selects a vertex at the hit point, or
 * a node if no vertex was selected. lastHot, recorded during repaint, stops a release over the
 * window's own controls from also selecting in the scene. IsShowing gates both DrawGUI and Update.
 */
using System;
using LoE.Pathfinding;
using PNet;
using PNetU;
using UnityEngine;
using Athena;

public class NavEditor
{
	static NavEditor instance;
	/// <summary>
	/// Creates the single instance on first access.
	/// </summary>
	public static NavEditor Instance { get { return instance = instance ?? new NavEditor(); } }
	public static Boolean IsShowing { get; set; }
	private Rect windowRect;
	private int lastHot;

	private NavEditor()
	{
		// Starts as a 200x200 window in the top-right corner.
		windowRect = new Rect(Screen.width - 200, 0, 200, 200);
	}

	/// <summary>
	/// Call this in OnGUI for every time
	/// </summary>
	public void DrawGUI()
	{
		if (!IsShowing) return;

		// A null skin makes the window use Unity's default GUI skin.
		GUI.skin = null;
		windowRect = GUILayout.Window(628, windowRect, GUIWindow, "Nav Editor");
		// Keeps the window's top-left corner on screen with at least 10 pixels of room, so it can
		// always be dragged back.
		windowRect.x = Mathf.Clamp(windowRect.x, 0, Screen.width - 10);
		windowRect.y = Mathf.Clamp(windowRect.y, 0, Screen.height - 10);
	}

	private void GUIWindow(Int32 id)
	{
		// The close button uses a fixed Rect in the title-bar corner, so it sits outside the
		// layout flow.
		if (GUI.Button(new Rect(windowRect.width - 20, 2, 18, 18), "x"))
		{
			IsShowing = false;
			NavMeshScene.Instance.Close();
		}
		GUILayout.Label("Draw distance");
		// The slider works on the square root of the distance: its range of 10 to 300 maps to 100
		// to 90000, and a slider value of 50 gives 2500.
		NavMeshScene.MaxDrawDistance = Mathf.Pow(GUILayout.HorizontalSlider(Mathf.Sqrt(NavMeshScene.MaxDrawDistance), 10, 300), 2);

		if (GUILayout.Button("deselect"))
			NavMeshScene.Instance.Deselect();
		GUILayout.Space(10);
		if (GUILayout.Button("move vertex"))
		{
			// Sends the selected vertex's index together with the local player's current position.
			var vert = NavMeshScene.Instance.fSelectedVertex;
			if (vert != null)
				Net.RPC(210
					, new ByteSerializer(52)
					, new IntSerializer(vert.index)
					, new Vector3Serializer(Player.local.trans.position));
		}
		if (GUILayout.Button("link nodes"))
		{
			var nodes = NavMeshScene.Instance.SelectedNodes();
			// Needs both of the first two selected nodes to be present.
			if (nodes[0] != null && nodes[1] != null)
				Net.RPC(210
					, new ByteSerializer(50)
					, new IntSerializer(nodes[0].Id)
					, new IntSerializer(nodes[1].Id));
		}

		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("add vertex"))
		{
			NavMeshScene.Instance.CreateVert(Player.local.trans.position);
		}
		if (GUILayout.Button("add node"))
		{
			var verts = NavMeshScene.Instance.CreateNodeFromSelectedVertices();
			if (verts == null) Debug.Log("no node added, because vertices were not selected correctly");
			else
			{
				// Capacity 7 covers the code byte, three indices and up to three positions. A
				// vertex with index -1 is followed by its position, so indices 4, -1, 9 send 53,
				// 4, -1, position, 9.
				var messages = new System.Collections.Generic.List<INetSerializable>(7);
				messages.Add(new ByteSerializer(53));
				messages.Add(new IntSerializer(verts[0].index));
				if (verts[0].index == -1)
					messages.Add(new Vector3Serializer(verts[0].ToVector3()));
				messages.Add(new IntSerializer(verts[1].index));
				if (verts[1].index == -1)
					messages.Add(new Vector3Serializer(verts[1].ToVector3()));
				messages.Add(new IntSerializer(verts[2].index));
				if (verts[2].index == -1)
					messages.Add(new Vector3Serializer(verts[2].ToVector3()));
				Net.RPC(210, messages.ToArray() );
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("delete node"))
		{
			var node = NavMeshScene.Instance.fSelectedNode;
			if (node != null)
			{
				Net.RPC(210
					, new ByteSerializer(54)
					, new IntSerializer(node.Id));
				// Clears the selection so it no longer holds the node just sent for deletion.
				NavMeshScene.Instance.Deselect();
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("save"))
			Net.RPC(210, new ByteSerializer(56));
		if (GUILayout.Button("get"))
			Net.RPC(210, new ByteSerializer(55));
		GUILayout.EndHorizontal();

		// Recorded only on repaint, so Update sees whether a window control held the mouse during
		// the last drawn frame.
		if (Event.current.type == EventType.repaint)
			lastHot = GUIUtility.hotControl;

		// Called last so the buttons receive mouse events first; the rest of the window acts as a
		// drag handle.
		GUI.DragWindow();
	}

	public void Update()
	{
		if (!IsShowing) return;
		// lastHot equal to 0 means no GUI control was held, so releasing the mouse over a window
		// button does not also select in the scene.
		if (Input.GetMouseButtonUp(0) && lastHot == 0)
		{
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				// A vertex takes priority, and a node is tried only when no vertex was selected.
				var vertexSelected = NavMeshScene.Instance.SelectVertex(hit.point);
				if (!vertexSelected)
					NavMeshScene.Instance.SelectNode(hit.point);
			}
		}

	}
}
