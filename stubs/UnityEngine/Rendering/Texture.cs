// Stand-in for the Unity engine (not Unity's code): textures: their size and sampling settings; a Texture2D keeps its pixels; render textures hold nothing, as nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        internal int m_Width, m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        Color[] _pixels;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width; m_Height = height;
            _pixels = Enumerable.Repeat(new Color(0.804f, 0.804f, 0.804f, 0.804f), width * height).ToArray();
        }

        /// <summary>Coordinates outside the texture are wrapped or clamped by wrapMode, as Unity does.</summary>
        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp) { x = System.Math.Clamp(x, 0, m_Width - 1); y = System.Math.Clamp(y, 0, m_Height - 1); }
            else { x = ((x % m_Width) + m_Width) % m_Width; y = ((y % m_Height) + m_Height) % m_Height; }
            return y * m_Width + x;
        }

        public void SetPixel(int x, int y, Color color) { if (m_Width > 0 && m_Height > 0) _pixels[Index(x, y)] = color; }
        public Color GetPixel(int x, int y) { return m_Width > 0 && m_Height > 0 ? _pixels[Index(x, y)] : default; }
        /// <summary>Would upload the pixels to the GPU; there is none, and the pixels are kept here.</summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> Temporary = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }

        internal int depth { get; set; }

        /// <summary>A render texture from the pool: a released one of the same size is reused.</summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            RenderTexture rt = Temporary.FirstOrDefault(t => t != null && t.width == width && t.height == height && t.depth == depthBuffer);
            if (rt != null) { Temporary.Remove(rt); return rt; }
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null && !Temporary.Contains(temp)) Temporary.Add(temp); }
    }
}
