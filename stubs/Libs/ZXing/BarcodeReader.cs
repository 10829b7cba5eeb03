// The Unity build of ZXing.Net's non-generic BarcodeReader (ZXing.BarcodeReader), which the served ZXing.Net package's
// .NET build lacks: a one-class subclass of the package's BarcodeReaderGeneric that decodes Unity Color32 pixels.
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric
    {
        /// <summary>Decodes the barcode in width × height pixels (bottom row first, as Unity gives them).</summary>
        public Result Decode(Color32[] rawColor32, int width, int height)
        {
            if (rawColor32 == null || width <= 0 || height <= 0 || rawColor32.Length < width * height)
            {
                return null;
            }
            var bytes = new byte[width * height * 4];
            for (int i = 0, b = 0; i < width * height; i++)
            {
                Color32 c = rawColor32[i];
                bytes[b++] = c.r;
                bytes[b++] = c.g;
                bytes[b++] = c.b;
                bytes[b++] = c.a;
            }
            return Decode(new RGBLuminanceSource(bytes, width, height, RGBLuminanceSource.BitmapFormat.RGBA32));
        }
    }
}
