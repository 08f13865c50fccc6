// Stand-in for the Unity engine (UnityEngine rendering: Mesh, renderers, Material, Shader, textures, Gizmos): plain data, nothing is drawn.
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine.Rendering
{
    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}

namespace UnityEngine
{
    public enum FilterMode { Bilinear }

    public class Mesh : Object
    {
        Vector3[] v = new Vector3[0], n = new Vector3[0];
        int[] t = new int[0];
        public Bounds bounds { get; set; }
        /// <summary>
        /// This is always 0 here, whereas Unity returns the number of blend shapes the mesh holds.
        /// </summary>
        public int blendShapeCount => 0;
        public int vertexCount => v.Length;
        public Vector3[] vertices { get => (Vector3[])v.Clone(); set { v = (Vector3[])value.Clone(); RecalculateBounds(); } }
        /// <summary>
        /// Here bounds are recomputed when vertices are set but not when triangles are set. Unity
        /// recalculates the bounds when triangles are assigned.
        /// </summary>
        public int[] triangles { get => (int[])t.Clone(); set => t = (int[])value.Clone(); }
        public void RecalculateBounds()
        {
            if (v.Length == 0) { bounds = default; return; }
            Bounds b = new Bounds(v[0], Vector3.zero);
            foreach (Vector3 p in v) b.Encapsulate(p);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            n = new Vector3[v.Length];
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 f = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
                n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set => sharedMesh = value; }
    }

    public class Renderer : Component
    {
        Material[] mats;
        public Material[] sharedMaterials { get => (Material[])(mats ?? new Material[0]).Clone(); set => mats = (Material[])value.Clone(); }
        public Material sharedMaterial { get => mats != null && mats.Length > 0 ? mats[0] : null; set => sharedMaterials = new[] { value }; }
        public Material[] materials
        {
            get
            {
                Material[] a = sharedMaterials;
                for (int i = 0; i < a.Length; i++)
                    if (a[i] != null && a[i].owner != this) a[i] = new Material(a[i]) { name = a[i].name + " (Instance)", owner = this };
                mats = a;
                return sharedMaterials;
            }
            set => sharedMaterials = value;
        }
        public Material material
        {
            get { Material[] a = materials; return a.Length > 0 ? a[0] : null; }
            set { Material[] a = mats != null && mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; a[0] = value; mats = a; }
        }
        internal virtual Bounds LocalBounds { get { MeshFilter f = GetComponent<MeshFilter>(); return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : default; } }
        public Bounds bounds
        {
            get
            {
                Bounds l = LocalBounds;
                Transform tr = transform;
                Vector3 c = l.center, e = l.extents, s = tr.lossyScale, p = tr.position;
                Quaternion r = tr.rotation;
                Bounds b = new Bounds(p + r * Vector3.Scale(c, s), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(p + r * Vector3.Scale(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z), s));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Dictionary<int, float> weights = new Dictionary<int, float>();
        Bounds? local;
        public Mesh sharedMesh;
        public Transform rootBone;
        public Transform[] bones = new Transform[0];
        public bool updateWhenOffscreen;
        public Bounds localBounds { get => local ?? (sharedMesh != null ? sharedMesh.bounds : default); set => local = value; }
        internal override Bounds LocalBounds => localBounds;
        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out float w) ? w : 0;
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// This returns a new Shader for any name. Unity returns null when no shader with that name
        /// is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        static readonly HashSet<string> standard = new HashSet<string> { "_Color", "_MainTex", "_Glossiness", "_Metallic", "_Mode", "_SrcBlend", "_DstBlend", "_ZWrite" };
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        HashSet<string> keywords = new HashSet<string>();
        internal Renderer owner;
        public Shader shader;
        public int renderQueue = 2000;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            keywords = new HashSet<string>(source.keywords);
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        /// <summary>
        /// The standard property names count as present whatever the shader is. In Unity the answer
        /// depends on the shader's actual properties.
        /// </summary>
        public bool HasProperty(string n) => standard.Contains(n) || floats.ContainsKey(n) || colors.ContainsKey(n) || textures.ContainsKey(n);
        public float GetFloat(string n) => floats.TryGetValue(n, out float f) ? f : 0;
        public void SetFloat(string n, float value) => floats[n] = value;
        public void SetInt(string n, int value) => floats[n] = value;
        public Color GetColor(string n) => colors.TryGetValue(n, out Color c) ? c : default;
        public void SetColor(string n, Color value) => colors[n] = value;
        public Texture GetTexture(string n) => textures.TryGetValue(n, out Texture t) ? t : null;
        public void SetTexture(string n, Texture value) => textures[n] = value;
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] px;
        public Texture2D(int width, int height) { Reinitialize(width, height); }
        public bool Reinitialize(int w, int h) { width = w; height = h; px = new Color[w * h]; return true; }
        public Color[] GetPixels() => (Color[])px.Clone();
        public void SetPixels(Color[] colors) => Array.Copy(colors, px, px.Length);
        /// <summary>
        /// Out-of-range coordinates are always clamped here. Unity clamps or repeats them according
        /// to the texture's wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) => px[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        /// <summary>
        /// This is an empty body: nothing is uploaded, and makeNoLongerReadable is ignored, so
        /// GetPixels keeps working. In Unity that flag makes the pixel data unreadable.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
        public bool LoadImage(byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Reinitialize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    px[y * width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
                }
            return true;
        }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();
        public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to, color));
        internal static void Clear() { lines.Clear(); color = Color.white; }
    }
}
