// Stand-in for the Unity engine's textures and sprites (UnityEngine, CoreModule/ImageConversion): Texture, Texture2D,
// RenderTexture, Sprite. No pixels are kept: a texture knows its size and, when loaded from an image file, that file's
// bytes; LoadImage reads the size from a PNG or JPEG header. A blank placeholder (missing art) is 100×100 pixels.
using System;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public partial class Texture
    {
        internal int m_Width = 100, m_Height = 100;
        public virtual int width => m_Width;
        public virtual int height => m_Height;
    }

    public partial class Texture2D
    {
        byte[] m_Image;

        internal Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>Takes the image's size from a PNG or JPEG file; false (texture unchanged) for anything else.</summary>
        public bool LoadImage(byte[] data)
        {
            if (!ImageHeader.TryReadSize(data, out var w, out var h)) return false;
            m_Width = w; m_Height = h; m_Image = data;
            return true;
        }

        /// <summary>The image file the texture was loaded from (nothing is drawn into a texture here), or no bytes.</summary>
        public byte[] EncodeToJPG() => m_Image ?? new byte[0];

        /// <summary>Nothing is rendered, so there are no pixels to read.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public partial class RenderTexture
    {
        internal RenderTexture() { }
    }

    public partial class Sprite
    {
        Texture2D m_Texture;
        Rect m_Rect = new Rect(0, 0, 100, 100);
        Vector2 m_Pivot = new Vector2(50, 50);
        float m_PixelsPerUnit = 100f;

        internal Sprite() { }

        /// <summary>A sprite over part of a texture; the pivot is given relative to the rectangle (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = Vector2.Scale(pivot, rect.size), m_PixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };

        public Texture2D texture => m_Texture ?? (m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height) { name = name });
        public Rect rect => m_Rect;
        public float pixelsPerUnit => m_PixelsPerUnit;
        /// <summary>The pivot in pixels from the rectangle's bottom left.</summary>
        public Vector2 pivot => m_Pivot;
        /// <summary>In local units around the pivot.</summary>
        public Bounds bounds => new Bounds((m_Rect.size * 0.5f - m_Pivot) / m_PixelsPerUnit, m_Rect.size / m_PixelsPerUnit);
    }

    static class ImageHeader
    {
        internal static bool TryReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d == null) return false;
            // PNG: signature, then the IHDR chunk with the width and height (big-endian)
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = BigEndian(d, 16, 4); height = BigEndian(d, 20, 4);
                return width > 0 && height > 0;
            }
            // JPEG: walk the segments to a start-of-frame marker, which holds the height and width
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    int marker = d[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = BigEndian(d, i + 5, 2); width = BigEndian(d, i + 7, 2);
                        return width > 0 && height > 0;
                    }
                    i += 2 + BigEndian(d, i + 2, 2);
                }
            }
            return false;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
            return v;
        }
    }
}
