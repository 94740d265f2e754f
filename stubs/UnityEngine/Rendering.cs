// Stand-in for the Unity 4 engine API (UnityEngine): rendering, audio and physics holders (Camera, Renderer, Material, Texture, Mesh, AudioSource, ...).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Depth = 3 }
    public enum RenderingPath { VertexLit = 0 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureFormat { RGB24 = 3 }
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture { get; set; }
        public RenderingPath renderingPath { get; set; }
        public bool hdr { get; set; }
        public bool orthographic { get; set; }
        public float depth { get; set; }
        public float farClipPlane { get; set; } = 1000f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (var o in EngineCore.SceneObjects())
                {
                    if (o.tag != "MainCamera" || !EngineCore.IsActive(o)) continue;
                    var c = o.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Draws nothing here, whereas Unity renders the camera into its target at once.
        /// </summary>
        public void Render() { }
    }

    public class Light : Behaviour
    {
        public int cullingMask { get; set; } = -1;
    }

    public class Renderer : Component
    {
        Material shared;
        bool instanced;

        public Material sharedMaterial { get => shared; set { shared = value; instanced = false; } }

        // As in Unity, the first read clones the shared material for this renderer.
        public Material material
        {
            get
            {
                if (shared == null) return null;
                if (!instanced)
                {
                    shared = new Material(shared) { name = shared.name + " (Instance)" };
                    instanced = true;
                }
                return shared;
            }
            set { shared = value; instanced = true; }
        }

        public bool castShadows { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
    }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public bool useWorldSpace { get; set; } = true;
        /// <summary>
        /// SetWidth and SetColors ignore their arguments and store nothing, whereas Unity keeps the
        /// width and colors for drawing the line.
        /// </summary>
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
        public void SetVertexCount(int count)
        {
            while (positions.Count < count) positions.Add(Vector3.zero);
            if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
        }
        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Count) positions[index] = position; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        Shader() { }
        /// <summary>
        /// Returns a shader for any non-null name and keeps one per name, so a second Find with the
        /// same name gives the same object; Unity returns null for a shader it does not have.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!shaders.TryGetValue(name, out var s) || s == null) shaders[name] = s = new Shader { objName = name };
            return s;
        }
    }

    // Property values live in dictionaries; HasProperty answers for the properties that were set.
    public class Material : Object
    {
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Material source)
        {
            if (ReferenceEquals(source, null)) return;
            objName = source.objName;
            shader = source.shader;
            renderQueue = source.renderQueue;
            textures = new Dictionary<string, Texture>(source.textures);
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            floats = new Dictionary<string, float>(source.floats);
        }

        internal override Object CloneObject() => new Material(this);

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public bool HasProperty(string propertyName) =>
            propertyName != null && (textures.ContainsKey(propertyName) || colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName));
        public Texture GetTexture(string propertyName) => propertyName != null && textures.TryGetValue(propertyName, out var t) ? t : null;
        public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public Color GetColor(string propertyName) => propertyName != null && colors.TryGetValue(propertyName, out var c) ? c : new Color(0f, 0f, 0f, 0f);
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
        public float GetFloat(string propertyName) => propertyName != null && floats.TryGetValue(propertyName, out var f) ? f : 0f;
        public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
    }

    public class Texture : Object
    {
        internal int w = 8, h = 8;
        internal Texture() { }
        public int width => w;
        public int height => h;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public float mipMapBias { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; }

        // A blank texture; PNG data gives it its size.
        internal static Texture2D Placeholder(string name, byte[] data)
        {
            var t = new Texture2D(8, 8, TextureFormat.RGB24, false) { objName = name };
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                t.w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                t.h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return t;
        }

        /// <summary>
        /// ReadPixels and Apply do nothing, so no pixels are copied from the active render target
        /// as they are in Unity.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() { }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Each call makes a new texture and ReleaseTemporary does nothing, while Unity pools
        /// temporaries and can hand a released one back.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture { w = width, h = height };
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        public int vertexCount => verts.Length;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static float haloStrength { get; set; } = 0.5f;
        public static float flareStrength { get; set; } = 1f;
    }

    public class Font : Object
    {
        public string[] fontNames { get; set; } = new string[0];
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Draws nothing, whereas Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class Collider : Component { }
    public class BoxCollider : Collider { }

    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length { get; set; }
    }

    // Keeps a playing flag that Play and Stop toggle, until its clip's length has passed; nothing is heard.
    public class AudioSource : Behaviour
    {
        bool playing;
        double playedAt;
        public AudioClip clip { get; set; }
        public bool isPlaying => playing && (clip == null || Time.elapsed - playedAt < clip.length);
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        /// <summary>
        /// Play and Stop reset this to 0, and it does not advance while playing, unlike Unity,
        /// where it tracks the playback position.
        /// </summary>
        public float time { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public void Play() { playing = true; playedAt = Time.elapsed; time = 0f; }
        public void Stop() { playing = false; time = 0f; }
    }
}
