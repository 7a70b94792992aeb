// Stand-in for ZXing's Unity build (zxing.unity.dll): a BarcodeWriter whose output is Unity's Color32[] pixels; the encoding itself is ZXing.Net's.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Color32Renderer();
        }
    }

    public class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        public Color32 Foreground = new Color32(0, 0, 0, 255);
        public Color32 Background = new Color32(255, 255, 255, 255);

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content) => Render(matrix, format, content, null);

        /// <summary>One pixel per module, row after row.</summary>
        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            Color32[] pixels = new Color32[matrix.Width * matrix.Height];
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++) pixels[y * matrix.Width + x] = matrix[x, y] ? Foreground : Background;
            }
            return pixels;
        }
    }
}
