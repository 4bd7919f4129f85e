// Replacement of the MeshCombineUtility script (Unity standard-assets helper, see README): joins mesh
// instances into one mesh, each instance's vertices moved by its matrix.
using System.Collections.Generic;
using UnityEngine;

public static class MeshCombineUtility
{
    public struct MeshInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
        public Matrix4x4 transform;
    }

    /// <summary>The joined mesh, as a triangle list (strips are a drawing hint the result has no use for).</summary>
    public static Mesh Combine(MeshInstance[] instances, bool generateStrips)
    {
        var vertices = new List<Vector3>();
        var normals = new List<Vector3>();
        var uv = new List<Vector2>();
        var triangles = new List<int>();
        foreach (var instance in instances)
        {
            if (instance.mesh == null) continue;
            int offset = vertices.Count;
            var v = instance.mesh.vertices;
            var n = instance.mesh.normals;
            var u = instance.mesh.uv;
            for (int i = 0; i < v.Length; i++)
            {
                vertices.Add(instance.transform.MultiplyPoint(v[i]));
                normals.Add(i < n.Length ? instance.transform.MultiplyVector(n[i]).normalized : Vector3.up);
                uv.Add(i < u.Length ? u[i] : Vector2.zero);
            }
            foreach (int t in instance.mesh.triangles) triangles.Add(t + offset);
        }
        var combined = new Mesh { name = "Combined Mesh" };
        combined.vertices = vertices.ToArray();
        combined.normals = normals.ToArray();
        combined.uv = uv.ToArray();
        combined.triangles = triangles.ToArray();
        return combined;
    }
}
