// Stand-in of UnityEngine's rendering objects (engine stand-in, see README): nothing is drawn; renderers,
// materials, cameras, lights, meshes and textures keep the values set on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum TransparencySortMode { Default, Perspective, Orthographic }
    public enum LightType { Spot, Directional, Point, Area }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogEndDistance { get; set; } = 300f;
        public static Color fogColor { get; set; } = Color.gray;
        public static Color ambientLight { get; set; } = Color.gray;
        public static Material skybox { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unlike Unity, which returns null for a shader name it can't find, this stub makes a new
        /// Shader for any name and never returns null.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        /// <summary>The renderer that made this copy for itself (Renderer.material), if one did.</summary>
        internal Renderer owner;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; properties = new Dictionary<string, object>(source.properties); }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string name, T fallback) { object v; return properties.TryGetValue(name, out v) && v is T ? (T)v : fallback; }

        public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
        public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
        public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
        public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + ".offset", Vector2.zero); }
        public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + ".offset"] = offset; }
        public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + ".scale", Vector2.one); }
        public void SetTextureScale(string propertyName, Vector2 scale) { properties[propertyName + ".scale"] = scale; }
    }

    public class Renderer : Component
    {
        Material[] shared = { new Material((Shader)null) };

        public bool enabled { get; set; } = true;
        /// <summary>
        /// In Unity, isVisible means some camera sees the renderer. This stub never draws anything,
        /// so here it is true whenever the renderer is enabled and its object is active.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                var local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                // Unity's bounds is the world box that encloses the rotated mesh, but this stub
                // scales the mesh bounds and ignores rotation. A renderer without a mesh counts as
                // a unit cube.
                return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
            }
        }

        public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; } }
        public Material[] sharedMaterials { get { return shared.ToArray(); } set { shared = value.ToArray(); } }

        /// <summary>The renderer's own copies of its materials, each made at first use of a material that isn't yet
        /// its own (a shared one, one set on it, or one its original made before it was instantiated), as the engine does.</summary>
        public Material[] materials
        {
            get
            {
                shared = shared.Select(m => m == null || m.owner == this ? m : new Material(m) { owner = this }).ToArray();
                return shared.ToArray();
            }
            set { shared = value.ToArray(); }
        }

        public Material material
        {
            get { return materials.FirstOrDefault(); }
            set { materials = new[] { value }; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] vertices { get { return verts.ToArray(); } set { verts = value.ToArray(); RecalculateBounds(); } }
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int subMeshCount { get; set; } = 1;

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }

        public void Clear() { verts = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
    }

    public class MeshFilter : Component
    {
        Mesh meshValue;
        public Mesh sharedMesh { get; set; }
        public Mesh mesh
        {
            // Unity copies the whole shared mesh, but this stub's copy keeps only the vertices, uv
            // and triangles. Normals, colors and subMeshCount start out empty or at their
            // defaults.
            get { if (meshValue == null) { meshValue = new Mesh { name = sharedMesh != null ? sharedMesh.name : "" }; if (sharedMesh != null) { meshValue.vertices = sharedMesh.vertices; meshValue.uv = sharedMesh.uv; meshValue.triangles = sharedMesh.triangles; } sharedMesh = meshValue; } return meshValue; }
            set { meshValue = value; sharedMesh = value; }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, DXT1 = 10, DXT5 = 12 }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                return PlayerLoop.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        /// <summary>
        /// Unity's current is the camera that is rendering at that moment and is null outside
        /// rendering. This stub always gives the main camera instead.
        /// </summary>
        public static Camera current { get { return main; } }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = Color.black;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public TransparencySortMode transparencySortMode { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }
        public int pixelWidth { get { return Mathf.Max(1, Mathf.RoundToInt(Screen.width * rect.width)); } }
        public int pixelHeight { get { return Mathf.Max(1, Mathf.RoundToInt(Screen.height * rect.height)); } }
        public Rect pixelRect
        {
            get { return new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public RenderingPath renderingPath { get; set; }

        float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>World point to screen pixels (z is the distance along the view), by the pinhole model.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(pixelRect.x + v.x * pixelWidth, pixelRect.y + v.y * pixelHeight, v.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            if (orthographic)
                return new Vector3(0.5f + local.x / (orthographicSize * 2 * aspect), 0.5f + local.y / (orthographicSize * 2), local.z);
            float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(0.5f + local.x / (z * TanHalf * aspect) * 0.5f, 0.5f + local.y / (z * TanHalf) * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var local = orthographic
                ? new Vector3((v.x - 0.5f) * orthographicSize * 2 * aspect, (v.y - 0.5f) * orthographicSize * 2, v.z)
                : new Vector3((v.x - 0.5f) * 2 * v.z * TanHalf * aspect, (v.y - 0.5f) * 2 * v.z * TanHalf, v.z);
            return transform.TransformPoint(local);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z); }

        public Ray ViewportPointToRay(Vector3 v)
        {
            var near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            var far = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        public void Render() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; }
        public float nearClipPlane { get; set; } = 0.1f;
        public float farClipPlane { get; set; } = 100f;
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 10f;
        public bool orthographic { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public float characterSize { get; set; } = 1f;
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float offsetZ { get; set; }
        public bool richText { get; set; } = true;
    }

    public enum TextAlignment { Left, Center, Right }

    /// <summary>A terrain's size and its splat map: one weight per texture layer at each point.</summary>
    public class TerrainData : Object
    {
        float[,,] alphamaps = new float[1, 1, 1];
        public Vector3 size { get; set; } = new Vector3(1000, 600, 1000);
        public int alphamapLayers { get { return alphamaps.GetLength(2); } }
        public int alphamapWidth { get { return alphamaps.GetLength(1); } }
        public int alphamapHeight { get { return alphamaps.GetLength(0); } }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            // Unlike Unity, which reports an error for a block outside the map, this stub clamps
            // out-of-range coordinates to the nearest edge. The map is one point with a single
            // layer of weight 0, and this stub has no way to change it.
            var block = new float[height, width, alphamapLayers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < alphamapLayers; l++)
                        block[j, i, l] = alphamaps[Mathf.Clamp(y + j, 0, alphamapHeight - 1), Mathf.Clamp(x + i, 0, alphamapWidth - 1), l];
            return block;
        }

    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public class GUIElement : Behaviour { }

    public class GUITexture : GUIElement
    {
        public Texture texture { get; set; }
        public Color color { get; set; } = Color.gray;
    }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = string.Empty;
        public Material material { get; set; }
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }
}
