using System.Collections.Generic;
using Athena;
using UnityEngine;

/// <summary>
/// The scene side of the nav editor: the room's nav mesh as the server sent it, the vertices added
/// here and not yet sent, what was picked in the world, and a navigation path to show and step
/// through. Made on first use; it belongs to the level, so a level load drops it with the mesh.
/// </summary>
public class NavMeshScene : MonoBehaviour
{
	static NavMeshScene instance;

	public static NavMeshScene Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("NavMeshScene").AddComponent<NavMeshScene>();
			return instance;
		}
	}

	/// <summary>Squared distance from the camera within which the mesh is drawn.</summary>
	public static float MaxDrawDistance = 50 * 50;

	/// <summary>How near to a vertex a click in the world must land to pick it.</summary>
	const float PICK_RADIUS = 1f;

	public NavMesh nav;
	public Vector3 startNav, endNav;

	readonly List<NavVertex> newVertices = new List<NavVertex>();
	/// <summary>Picked vertices, oldest first: three make a node.</summary>
	readonly List<NavVertex> selectedVertices = new List<NavVertex>();
	/// <summary>Picked nodes, oldest first: two can be linked.</summary>
	readonly List<NavNode> selectedNodes = new List<NavNode>();
	Vector3[] path;
	int nextPathPoint;

	/// <summary>The vertex picked last, or null.</summary>
	public NavVertex fSelectedVertex { get { return selectedVertices.Count > 0 ? selectedVertices[selectedVertices.Count - 1] : null; } }

	/// <summary>The node picked last, or null.</summary>
	public NavNode fSelectedNode { get { return selectedNodes.Count > 0 ? selectedNodes[selectedNodes.Count - 1] : null; } }

	/// <summary>The last two nodes picked, oldest first; null where fewer were picked.</summary>
	public NavNode[] SelectedNodes()
	{
		var nodes = new NavNode[2];
		selectedNodes.CopyTo(nodes);
		return nodes;
	}

	public void Deselect()
	{
		selectedVertices.Clear();
		selectedNodes.Clear();
	}

	/// <summary>The editor closed: unsent vertices, the selection and the path are dropped.</summary>
	public void Close()
	{
		Deselect();
		newVertices.Clear();
		path = null;
	}

	/// <summary>A vertex not yet on the server (index -1), picked at once.</summary>
	public void CreateVert(Vector3 position)
	{
		var vert = new NavVertex { x = position.x, y = position.y, z = position.z };
		newVertices.Add(vert);
		Pick(selectedVertices, vert, 3);
	}

	/// <summary>The three picked vertices, which then count as sent; null unless exactly three are picked.</summary>
	public NavVertex[] CreateNodeFromSelectedVertices()
	{
		if (selectedVertices.Count != 3)
			return null;
		var verts = selectedVertices.ToArray();
		foreach (var v in verts)
			newVertices.Remove(v);
		selectedVertices.Clear();
		return verts;
	}

	/// <summary>Picks the vertex nearest the point within PICK_RADIUS; false if there is none.</summary>
	public bool SelectVertex(Vector3 point)
	{
		NavVertex best = null;
		float bestDistance = PICK_RADIUS * PICK_RADIUS;
		foreach (var v in AllVertices())
		{
			float d = (v.ToVector3() - point).sqrMagnitude;
			if (d <= bestDistance)
			{
				best = v;
				bestDistance = d;
			}
		}
		if (best == null)
			return false;
		Pick(selectedVertices, best, 3);
		return true;
	}

	public void SelectNode(Vector3 point)
	{
		var node = NodeAt(point);
		if (node != null)
			Pick(selectedNodes, node, 2);
	}

	public void SetNavigationPath(Vector3[] nodes)
	{
		path = nodes;
		nextPathPoint = 0;
	}

	/// <summary>Moves the local player to the next point of the path.</summary>
	public void NextNav()
	{
		if (path == null || nextPathPoint >= path.Length)
		{
			Debug.Log("no further navigation point");
			return;
		}
		Player.local.trans.position = path[nextPathPoint++];
	}

	/// <summary>
	/// Finds a path from startNav to endNav over the nodes here (A* over nodes that share an edge,
	/// passing through the middle of each shared edge) and shows it.
	/// </summary>
	public void DoLocalNavigation()
	{
		NavNode start = NodeAt(startNav), end = NodeAt(endNav);
		if (start == null || end == null)
		{
			Debug.Log("start or end of the navigation is not on the nav mesh");
			return;
		}
		var cost = new Dictionary<NavNode, float> { { start, 0 } };
		var cameFrom = new Dictionary<NavNode, NavNode>();
		var open = new List<NavNode> { start };
		var closed = new HashSet<NavNode>();
		while (open.Count > 0)
		{
			var current = open[0];
			foreach (var n in open)
				if (cost[n] + Distance(n, end) < cost[current] + Distance(current, end))
					current = n;
			if (current == end)
				break;
			open.Remove(current);
			closed.Add(current);
			foreach (var next in nav.Nodes)
			{
				if (closed.Contains(next) || SharedEdge(current, next) == null)
					continue;
				float c = cost[current] + Distance(current, next);
				float known;
				if (cost.TryGetValue(next, out known) && known <= c)
					continue;
				cost[next] = c;
				cameFrom[next] = current;
				if (!open.Contains(next))
					open.Add(next);
			}
		}
		if (!cost.ContainsKey(end))
		{
			Debug.Log("no navigation path between start and end");
			return;
		}
		var points = new List<Vector3> { endNav };
		for (var node = end; node != start; node = cameFrom[node])
		{
			var edge = SharedEdge(cameFrom[node], node);
			points.Add((Vertex(edge[0]) + Vertex(edge[1])) / 2);
		}
		points.Add(startNav);
		points.Reverse();
		SetNavigationPath(points.ToArray());
	}

	void Update()
	{
		if (path != null)
			for (int i = 1; i < path.Length; i++)
				Debug.DrawLine(path[i - 1], path[i], Color.green);

		if (!NavEditor.IsShowing || nav == null || Camera.main == null)
			return;
		var eye = Camera.main.transform.position;
		foreach (var node in nav.Nodes)
		{
			Vector3 a = Vertex(node.Vertices[0]), b = Vertex(node.Vertices[1]), c = Vertex(node.Vertices[2]);
			if (((a + b + c) / 3 - eye).sqrMagnitude > MaxDrawDistance)
				continue;
			var color = selectedNodes.Contains(node) ? Color.magenta : Color.blue;
			Debug.DrawLine(a, b, color);
			Debug.DrawLine(b, c, color);
			Debug.DrawLine(c, a, color);
		}
		foreach (var v in AllVertices())
		{
			var p = v.ToVector3();
			if ((p - eye).sqrMagnitude <= MaxDrawDistance)
				Debug.DrawLine(p, p + Vector3.up, selectedVertices.Contains(v) ? Color.magenta : v.index == -1 ? Color.red : Color.white);
		}
	}

	static void Pick<T>(List<T> picked, T item, int max)
	{
		picked.Remove(item);
		picked.Add(item);
		if (picked.Count > max)
			picked.RemoveAt(0);
	}

	IEnumerable<NavVertex> AllVertices()
	{
		if (nav != null)
			foreach (var v in nav.Vertices)
				yield return v;
		foreach (var v in newVertices)
			yield return v;
	}

	Vector3 Vertex(int index)
	{
		return nav.Vertices[index].ToVector3();
	}

	Vector3 Center(NavNode node)
	{
		return (Vertex(node.Vertices[0]) + Vertex(node.Vertices[1]) + Vertex(node.Vertices[2])) / 3;
	}

	float Distance(NavNode a, NavNode b)
	{
		return Vector3.Distance(Center(a), Center(b));
	}

	/// <summary>The two vertex indexes the nodes share, or null when they are not neighbours.</summary>
	static int[] SharedEdge(NavNode a, NavNode b)
	{
		if (a == b)
			return null;
		var shared = new List<int>(2);
		foreach (int v in a.Vertices)
			if (System.Array.IndexOf(b.Vertices, v) >= 0)
				shared.Add(v);
		return shared.Count == 2 ? shared.ToArray() : null;
	}

	/// <summary>
	/// The node whose triangle, seen from above, holds the point; where several do (floors over
	/// each other), the one whose surface there is nearest in height.
	/// </summary>
	NavNode NodeAt(Vector3 point)
	{
		if (nav == null)
			return null;
		NavNode best = null;
		float bestHeight = float.MaxValue;
		foreach (var node in nav.Nodes)
		{
			Vector3 a = Vertex(node.Vertices[0]), b = Vertex(node.Vertices[1]), c = Vertex(node.Vertices[2]);
			float area = (b.x - a.x) * (c.z - a.z) - (c.x - a.x) * (b.z - a.z);
			if (area == 0)
				continue;
			float u = ((b.x - point.x) * (c.z - point.z) - (c.x - point.x) * (b.z - point.z)) / area;
			float v = ((c.x - point.x) * (a.z - point.z) - (a.x - point.x) * (c.z - point.z)) / area;
			float w = 1 - u - v;
			if (u < 0 || v < 0 || w < 0)
				continue;
			float height = Mathf.Abs(u * a.y + v * b.y + w * c.y - point.y);
			if (height < bestHeight)
			{
				best = node;
				bestHeight = height;
			}
		}
		return best;
	}
}
