// Stand-in for the Unity engine's rendering types. Nothing is drawn: each keeps what the game sets
// (sprites, colours, materials, line points) so that it can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1,
    }

    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new Shader carrying the given name, whereas Unity's Shader.Find returns
        /// null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Texture : Object
    {
        protected int m_width;
        protected int m_height;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>A texture whose pixels are kept; one from Resources is an empty placeholder.</summary>
    public class Texture2D : Texture
    {
        private Color[] m_pixels;

        public Texture2D() : this(0, 0)
        {
        }

        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
            m_pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_width && y < m_height)
                m_pixels[y * m_width + x] = color;
        }

        /// <summary>
        /// Coordinates outside the texture give Color.clear here, whereas Unity clamps or repeats
        /// them according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            return x >= 0 && y >= 0 && x < m_width && y < m_height ? m_pixels[y * m_width + x] : Color.clear;
        }

        /// <summary>
        /// Empty: pixels written with SetPixel can be read at once, whereas in Unity Apply is what
        /// uploads them to the GPU.
        /// </summary>
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }

        /// <summary>
        /// The extrude and meshType arguments are ignored here, whereas Unity uses them to build
        /// the sprite's mesh.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            if (source == null)
                return;
            shader = source.shader;
            name = source.name;
            foreach (var pair in source.m_colors)
                m_colors[pair.Key] = pair.Value;
            foreach (var pair in source.m_textures)
                m_textures[pair.Key] = pair.Value;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Vector2 mainTextureOffset { get; set; }

        public void SetColor(string property, Color value) { m_colors[property] = value; }
        public Color GetColor(string property) { return m_colors.TryGetValue(property, out Color c) ? c : Color.white; }
        public void SetTexture(string property, Texture value) { m_textures[property] = value; }
        public Texture GetTexture(string property) { return m_textures.TryGetValue(property, out Texture t) ? t : null; }
    }

    public class Renderer : Component
    {
        private Material m_material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public bool receiveShadows { get; set; }

        public Material sharedMaterial
        {
            get { return m_material; }
            set { m_material = value; }
        }

        /// <summary>As in Unity, reading it gives this renderer a copy of its own.</summary>
        public Material material
        {
            // Hands back the same instance that sharedMaterial holds, and creates an empty
            // Material only when none is set. Unity instead gives the renderer its own copy of the
            // shared material the first time this is read.
            get
            {
                if (m_material == null)
                    m_material = new Material();
                return m_material;
            }
            set { m_material = value; }
        }

        /// <summary>
        /// Centred on the transform's position and sized only by its lossyScale, whereas Unity
        /// takes a renderer's bounds from the mesh or sprite it draws.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> m_positions = new List<Vector3>();

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;

        public int positionCount
        {
            get { return m_positions.Count; }
            set
            {
                while (m_positions.Count < value)
                    m_positions.Add(Vector3.zero);
                if (m_positions.Count > value)
                    m_positions.RemoveRange(value, m_positions.Count - value);
            }
        }

        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3,
    }
}
