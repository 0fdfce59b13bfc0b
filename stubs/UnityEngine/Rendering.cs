// Stand-in for Unity's rendering types (Camera, renderers, Material, Shader, textures, Sprite, RenderSettings): written from the game's calls, not the engine.
// Nothing is drawn; values are kept and textures hold real pixels.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var c in Object.StandInAll<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public float fieldOfView = 60, orthographicSize = 5, depth;
        public bool orthographic;
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            Shader s;
            // An unknown name gives a new Shader here, cached under that name, unlike Unity's
            // Shader.Find, which returns null when no shader has that name.
            if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    // Named properties: "_Color" (color), "_MainTex" offset (mainTextureOffset).
    public class Material : Object
    {
        Dictionary<string, object> p = new Dictionary<string, object>();
        internal Renderer owner;
        public Shader shader;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; p = new Dictionary<string, object>(source.p); }

        T Get<T>(string n, T d) { object v; return p.TryGetValue(n, out v) ? (T)v : d; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public void SetColor(string name, Color value) { p[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float value) { p[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetTextureOffset(string name, Vector2 value) { p[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
    }

    // material/materials hand out copies this renderer owns (made on first read), as Unity does;
    // sharedMaterial gives the assigned one.
    public class Renderer : Component
    {
        Material[] m = { new Material { name = "Default-Material" } };
        public bool enabled = true;
        public int sortingOrder;
        /// <summary>
        /// This box sits at the transform's position and is sized by its lossy scale; Unity's
        /// Renderer.bounds encloses the rendered geometry in world space, so the two differ for
        /// most meshes and sprites.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        Material[] Own()
        {
            Material[] r = null;
            for (int i = 0; i < m.Length; i++)
                if (m[i] != null && m[i].owner != this)
                {
                    if (r == null) r = (Material[])m.Clone();
                    r[i] = new Material(m[i]) { owner = this, name = m[i].name + " (Instance)" };
                }
            if (r != null) m = r;
            return m;
        }
        public Material[] materials { get { return (Material[])Own().Clone(); } set { m = (Material[])value.Clone(); } }
        public Material material { get { return Own().Length > 0 ? m[0] : null; } set { sharedMaterial = value; } }
        public Material sharedMaterial
        {
            get { return m.Length > 0 ? m[0] : null; }
            set { var r = m.Length > 0 ? (Material[])m.Clone() : new Material[1]; r[0] = value; m = r; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] pts = { Vector3.zero, new Vector3(0, 0, 1) };
        public float startWidth = 1, endWidth = 1, widthMultiplier = 1;
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= pts.Length) { Debug.LogError("The line has no point " + index + "; it has " + pts.Length + "."); return; }
            var r = (Vector3[])pts.Clone(); r[index] = position; pts = r;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5, startWidth = 1, endWidth = 1, widthMultiplier = 1;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
    }

    // Pixels are stored row by row from the bottom-left, as GetPixels returns them.
    public class Texture2D : Texture
    {
        Color[] px;
        public TextureFormat format { get; private set; }
        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored and only one level of pixels is kept, whereas Unity builds a mip
        /// chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; format = textureFormat; px = new Color[width * height]; }

        int w { get { return width; } }
        int h { get { return height; } }
        int Wrap(int v, int n) { return wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(v, 0, n - 1) : ((v % n) + n) % n; }
        public Color GetPixel(int x, int y) { return px[Wrap(y, h) * w + Wrap(x, w)]; }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = color; }
        public Color[] GetPixels() { return (Color[])px.Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                System.Array.Copy(px, (y + j) * w + x, r, j * blockWidth, blockWidth);
            return r;
        }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                System.Array.Copy(colors, j * blockWidth, px, (y + j) * w + x, blockWidth);
        }
        public void Apply() { } // the pixels are kept in one place, so they are already up to date
    }

    // A rect cut of a texture; pivot is in pixels from the rect's bottom-left (Create takes it normalised).
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Bounds bounds
        {
            get { return new Bounds(new Vector3(rect.width / 2 - pivot.x, rect.height / 2 - pivot.y, 0) / pixelsPerUnit, new Vector3(rect.width, rect.height, 0) / pixelsPerUnit); }
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static FogMode fogMode;
        public static Color fogColor, ambientLight;
        public static float fogDensity, fogStartDistance, fogEndDistance;
        public static Material skybox;
        static RenderSettings() { StandInReset(); }
        internal static void StandInReset()
        {
            fog = false; fogMode = FogMode.ExponentialSquared; fogColor = new Color(0.5f, 0.5f, 0.5f, 1);
            ambientLight = new Color(0.2f, 0.2f, 0.2f, 1); fogDensity = 0.01f; fogStartDistance = 0; fogEndDistance = 300; skybox = null;
            // The other engine-wide values REST keeps go back to their defaults too.
            AudioListener.volume = 1; AudioListener.pause = false; UnityEngine.EventSystems.EventSystem.current = null;
        }
    }
}
