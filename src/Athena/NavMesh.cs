using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Athena
{
	/// <summary>A corner of the nav mesh; index is its place in NavMesh.Vertices, -1 before the server has it.</summary>
	public class NavVertex
	{
		public int index = -1;
		public float x, y, z;

		public Vector3 ToVector3() { return new Vector3(x, y, z); }
	}

	/// <summary>A walkable triangle of the nav mesh, by the indexes of its three vertices.</summary>
	public class NavNode
	{
		public int Id;
		public int[] Vertices = new int[3];
	}

	/// <summary>
	/// The walkable surface of a room, as the server sends it (utility RPC Nav) and the nav editor
	/// shows it. Binary, little-endian: Int32 vertex count, each vertex three Singles x, y, z; then
	/// Int32 node count, each node Int32 Id and three Int32 vertex indexes.
	/// </summary>
	public class NavMesh
	{
		public List<NavVertex> Vertices = new List<NavVertex>();
		public List<NavNode> Nodes = new List<NavNode>();

		public static NavMesh Load(Stream stream)
		{
			var mesh = new NavMesh();
			using (var reader = new BinaryReader(stream))
			{
				int vertices = reader.ReadInt32();
				for (int i = 0; i < vertices; i++)
					mesh.Vertices.Add(new NavVertex { index = i, x = reader.ReadSingle(), y = reader.ReadSingle(), z = reader.ReadSingle() });
				int nodes = reader.ReadInt32();
				for (int i = 0; i < nodes; i++)
				{
					var node = new NavNode { Id = reader.ReadInt32() };
					for (int v = 0; v < 3; v++)
						node.Vertices[v] = reader.ReadInt32();
					if (node.Vertices[0] >= vertices || node.Vertices[1] >= vertices || node.Vertices[2] >= vertices)
						throw new InvalidDataException("Nav node " + node.Id + " names a vertex the mesh lacks");
					mesh.Nodes.Add(node);
				}
			}
			return mesh;
		}
	}
}
