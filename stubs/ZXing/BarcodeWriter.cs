// Stand-in for the Unity build of ZXing.Net's non-generic BarcodeWriter, whose Write gives UnityEngine.Color32 pixels.
// That build isn't available here; the encoding is done by the real ZXing.Net package (BarcodeWriterGeneric).
using UnityEngine;
using ZXing.Common;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriterGeneric
    {
        /// <summary>Pixels row by row from the top row, Options.Width * Options.Height of them, black modules on white.</summary>
        public Color32[] Write(string contents)
        {
            BitMatrix m = Encode(contents);
            var pixels = new Color32[m.Width * m.Height];
            Color32 black = new Color32(0, 0, 0, 255), white = new Color32(255, 255, 255, 255);
            for (int y = 0; y < m.Height; y++)
                for (int x = 0; x < m.Width; x++)
                    pixels[y * m.Width + x] = m[x, y] ? black : white;
            return pixels;
        }
    }
}
