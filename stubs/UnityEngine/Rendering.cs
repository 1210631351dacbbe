// Stands in for Unity's rendering types (Camera, renderers, sprites, textures, materials, canvas): plain objects that keep their state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds rendering state without drawing anything: the values set on cameras, renderers,
    /// materials, textures and canvases are kept and read back. Camera converts points with an
    /// orthographic mapping built from Screen size, its viewport rect and orthographicSize.
    /// Renderer bounds come from each subclass's LocalSize, which for a SpriteRenderer is the
    /// sprite's bounds from its pixel rect, pivot and pixelsPerUnit. Texture2D keeps a flat,
    /// row-major pixel array that GetPixelBilinear samples and EncodeToPNG writes out as a real
    /// PNG.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
    public enum RenderTextureFormat { ARGB32, Depth, ARGBHalf, Shadowmap, RGB565, ARGB4444, ARGB1555, Default }
    public enum SpriteMeshType { FullRect, Tight }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
        /// <summary>
        /// Unity's Camera.current is the camera being rendered and is set only during rendering
        /// callbacks; this stub always gives Camera.main.
        /// </summary>
        public static Camera current => main;
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public Rect pixelRect => new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight);
        public float aspect => (float)pixelWidth / pixelHeight;

        // Orthographic projection: the view is 2 * orthographicSize world units high, centred on the camera.
        float UnitsPerPixel => 2f * orthographicSize / pixelHeight;
        /// <summary>
        /// Always maps orthographically, because this stub has no perspective mode; Unity applies
        /// perspective projection to perspective cameras. For example, with orthographicSize 5 and
        /// a 1000-pixel-high view, one world unit is 100 pixels.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            return new Vector3(local.x / UnitsPerPixel + pixelRect.x + pixelWidth / 2f, local.y / UnitsPerPixel + pixelRect.y + pixelHeight / 2f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.TransformPoint(new Vector3((position.x - pixelRect.x - pixelWidth / 2f) * UnitsPerPixel, (position.y - pixelRect.y - pixelHeight / 2f) * UnitsPerPixel, position.z));
        /// <summary>
        /// Unity draws the camera's view into its target; here nothing happens.
        /// </summary>
        public void Render() { }
    }

    public class Renderer : Component
    {
        Material[] materialList = new Material[0];
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity's isVisible is true only when some camera sees the renderer; this stub checks just
        /// enabled and active in hierarchy.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Bounds bounds => new Bounds(transform.position, Vector3.Scale(LocalSize, transform.lossyScale));
        internal virtual Vector3 LocalSize => Vector3.one;
        public Material sharedMaterial
        {
            get => materialList.FirstOrDefault();
            set => materialList = new[] { value };
        }
        /// <summary>
        /// Unity's material getter gives this renderer its own copy of the shared material; this
        /// stub returns the shared one, so edits reach every user. The same holds for materials,
        /// which returns the stored array itself.
        /// </summary>
        public Material material
        {
            get => sharedMaterial;
            set => sharedMaterial = value;
        }
        public Material[] sharedMaterials { get => materialList; set => materialList = value; }
        public Material[] materials { get => materialList; set => materialList = value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector3 LocalSize => sprite == null ? Vector3.zero : sprite.bounds.size;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void Clear() { }
    }

    public class LineRenderer : Renderer
    {
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for an unknown shader name; this stub makes a new Shader for any
        /// name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Keeps the properties set on it (color and mainTexture are _Color and _MainTex).</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name ?? "";
        }
        public Material(Material source) : this(source.shader)
        {
            foreach (var p in source.properties) properties[p.Key] = p.Value;
            keywords.UnionWith(source.keywords);
        }
        public Shader shader { get; set; }
        T Get<T>(string name, T fallback) => properties.TryGetValue(name, out var v) && v is T t ? t : fallback;
        public Color color { get => Get("_Color", Color.white); set => SetColor("_Color", value); }
        public Texture mainTexture { get => Get<Texture>("_MainTex", null); set => SetTexture("_MainTex", value); }
        public void SetColor(string name, Color value) => properties[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetFloat(string name, float value) => properties[name] = value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public float mipMapBias { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    /// <summary>Keeps its pixels. LoadImage takes the size from a PNG or JPEG header and leaves the pixels blank (images are not decoded).</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        /// <summary>
        /// Its pixels start as all-zero Colors, which is transparent black, while Unity's
        /// whiteTexture is white.
        /// </summary>
        public static Texture2D whiteTexture { get; } = new Texture2D(4, 4);
        public TextureFormat format { get; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color32[] GetPixels32() => pixels.Select(p => (Color32)p).ToArray();
        public Color GetPixelBilinear(float u, float v)
        {
            float x = Mathf.Repeat(u, 1f) * width - 0.5f, y = Mathf.Repeat(v, 1f) * height - 0.5f;
            int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
            Color At(int px, int py) => pixels[Mathf.Clamp(py, 0, height - 1) * width + Mathf.Clamp(px, 0, width - 1)];
            float fx = x - x0, fy = y - y0;
            return Color.LerpUnclamped(Color.LerpUnclamped(At(x0, y0), At(x0 + 1, y0), fx), Color.LerpUnclamped(At(x0, y0 + 1), At(x0 + 1, y0 + 1), fx), fy);
        }
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public void SetPixels(Color[] colors, int miplevel) => SetPixels(colors);
        public void SetPixels32(Color32[] colors) => pixels = colors.Select(c => (Color)c).ToArray();
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        /// <summary>
        /// Unity copies pixels from the active render target; this stub leaves the pixels
        /// unchanged.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            if (data != null && data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + (data[i + 2] << 8 | data[i + 3]))
                {
                    if (data[i + 1] >= 0xC0 && data[i + 1] <= 0xCF && data[i + 1] != 0xC4 && data[i + 1] != 0xC8 && data[i + 1] != 0xCC)
                    {
                        h = data[i + 5] << 8 | data[i + 6];
                        w = data[i + 7] << 8 | data[i + 8];
                        break;
                    }
                }
            }
            if (w <= 0 || h <= 0) return false;
            width = w;
            height = h;
            pixels = new Color[w * h];
            return true;
        }

        public byte[] EncodeToPNG()
        {
            var raw = new System.IO.MemoryStream();
            var rows = GetPixels32();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var c = rows[y * width + x];
                    raw.Write(new[] { c.r, c.g, c.b, c.a });
                }
            }
            var packed = new System.IO.MemoryStream();
            using (var zlib = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zlib);
            var png = new System.IO.MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            void Chunk(string type, byte[] body)
            {
                var content = System.Text.Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
                png.Write(BigEndian((uint)body.Length));
                png.Write(content);
                uint crc = 0xFFFFFFFF;
                foreach (var b in content)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ crc >> 1 : crc >> 1;
                }
                png.Write(BigEndian(~crc));
            }
            Chunk("IHDR", BigEndian((uint)width).Concat(BigEndian((uint)height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk("IDAT", packed.ToArray());
            Chunk("IEND", new byte[0]);
            return png.ToArray();
        }
        static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
    }

    public class Sprite : Object
    {
        float pixelsPerUnit = 100f;
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) => data = System.Text.Encoding.UTF8.GetBytes(text);
        /// <summary>Not Unity's API: how the host makes a binary asset.</summary>
        public TextAsset(byte[] bytes) => data = bytes;
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float planeDistance { get; set; } = 100f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        readonly List<Material> materials = new List<Material>();
        public int materialCount => materials.Count;
        public void SetMaterial(Material material, int index)
        {
            while (materials.Count <= index) materials.Add(null);
            materials[index] = material;
        }
    }

    public static class RectTransformUtility
    {
        static Vector3 ScreenToWorld(Camera cam, Vector2 screenPoint) => cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
        /// <summary>
        /// Always returns true; Unity returns false when the screen point's ray misses the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(ScreenToWorld(cam, screenPoint));
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            rect.rect.Contains(rect.InverseTransformPoint(ScreenToWorld(cam, screenPoint)));
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class RenderSettings
    {
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>Immediate-mode drawing: nothing is drawn here; the colour is kept.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }
}
