// Stand-in for the Unity build of ZXing.Net's non-generic BarcodeWriter, whose Write returns Color32[]:
// the NuGet package lacks that class, so this one renders the real package's BitMatrix into Unity
// pixels (black modules, white background, row 0 at the bottom as in a Texture2D).
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter() { Renderer = new Color32Renderer(); }
    }

    public class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        public Color32[] Render(BitMatrix __matrix, BarcodeFormat __format, string __content) { return Render(__matrix, __format, __content, null); }

        public Color32[] Render(BitMatrix __matrix, BarcodeFormat __format, string __content, EncodingOptions __options)
        {
            var _result = new Color32[__matrix.Width * __matrix.Height];
            for (int y = 0; y < __matrix.Height; ++y)
            {
                for (int x = 0; x < __matrix.Width; ++x)
                {
                    byte _v = __matrix[x, y] ? (byte)0 : (byte)255;
                    _result[(__matrix.Height - 1 - y) * __matrix.Width + x] = new Color32(_v, _v, _v, 255);
                }
            }
            return _result;
        }
    }
}
