// Stand-in for the Unity engine's textures (Texture, Texture2D, RenderTexture, ImageConversion),
// written for this machine: a real RGBA pixel buffer, row 0 at the bottom as in Unity; images are
// decoded with StbImageSharp and encoded with StbImageWriteSharp. A RenderTexture is blank (there
// is no renderer here).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected int m_width, m_height;
        public int width { get { return m_width; } }
        public int height { get { return m_height; } }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int __width, int __height, int __depth) { m_width = __width; m_height = __height; }
        public static RenderTexture active { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        internal Color32[] m_pixels;

        public Texture2D(int __width, int __height) { Resize(__width, __height); }

        internal void Resize(int __width, int __height)
        {
            m_width = __width;
            m_height = __height;
            m_pixels = new Color32[__width * __height];
        }

        public Color GetPixel(int __x, int __y)
        {
            __x = Math.Clamp(__x, 0, m_width - 1);
            __y = Math.Clamp(__y, 0, m_height - 1);
            return m_pixels[__y * m_width + __x];
        }

        public void SetPixel(int __x, int __y, Color __color)
        {
            if (__x >= 0 && __y >= 0 && __x < m_width && __y < m_height) m_pixels[__y * m_width + __x] = __color;
        }

        /// <summary>Bilinear sample at normalized coordinates, clamped at the edges.</summary>
        public Color GetPixelBilinear(float __u, float __v)
        {
            float _x = __u * m_width - 0.5f, _y = __v * m_height - 0.5f;
            int _x0 = (int)Math.Floor(_x), _y0 = (int)Math.Floor(_y);
            float _fx = _x - _x0, _fy = _y - _y0;
            Color Mix(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
            return Mix(Mix(GetPixel(_x0, _y0), GetPixel(_x0 + 1, _y0), _fx), Mix(GetPixel(_x0, _y0 + 1), GetPixel(_x0 + 1, _y0 + 1), _fx), _fy);
        }

        public void SetPixels32(Color32[] __colors)
        {
            if (__colors.Length != m_pixels.Length) throw new ArgumentException("Array size must be width x height");
            Array.Copy(__colors, m_pixels, __colors.Length);
        }

        /// <summary>Copies a rect of the active RenderTexture, which is blank here.</summary>
        public void ReadPixels(Rect __source, int __destX, int __destY)
        {
            for (int y = 0; y < (int)__source.height; ++y)
            {
                for (int x = 0; x < (int)__source.width; ++x) SetPixel(__destX + x, __destY + y, new Color(0, 0, 0, 1));
            }
        }

        public void Apply() { }

        internal byte[] TopDownBytes()
        {
            var _bytes = new byte[m_width * m_height * 4];
            for (int y = 0; y < m_height; ++y)
            {
                for (int x = 0; x < m_width; ++x)
                {
                    var _c = m_pixels[(m_height - 1 - y) * m_width + x];
                    int i = (y * m_width + x) * 4;
                    _bytes[i] = _c.r; _bytes[i + 1] = _c.g; _bytes[i + 2] = _c.b; _bytes[i + 3] = _c.a;
                }
            }
            return _bytes;
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D __tex, byte[] __data)
        {
            ImageResult _image;
            try
            {
                _image = ImageResult.FromMemory(__data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            __tex.Resize(_image.Width, _image.Height);
            for (int y = 0; y < _image.Height; ++y)
            {
                for (int x = 0; x < _image.Width; ++x)
                {
                    int i = (y * _image.Width + x) * 4;
                    __tex.m_pixels[(_image.Height - 1 - y) * _image.Width + x] = new Color32(_image.Data[i], _image.Data[i + 1], _image.Data[i + 2], _image.Data[i + 3]);
                }
            }
            return true;
        }

        public static byte[] EncodeToPNG(this Texture2D __tex)
        {
            using var _stream = new MemoryStream();
            new ImageWriter().WritePng(__tex.TopDownBytes(), __tex.width, __tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, _stream);
            return _stream.ToArray();
        }

        public static byte[] EncodeToJPG(this Texture2D __tex)
        {
            using var _stream = new MemoryStream();
            new ImageWriter().WriteJpg(__tex.TopDownBytes(), __tex.width, __tex.height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, _stream, 75);
            return _stream.ToArray();
        }
    }
}
