/*
 * Gives the byte size of one pixel in an uncompressed Unity texture format, so raw pixel data can
 * be sized from it: a 256 by 256 RGBA32 image takes 256 × 256 × 4 = 262144 bytes.
 */
using System;
using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
    public static class TextureFormatExtension
    {
        /// <summary>
        /// Bytes per pixel of an uncompressed format: RGBA32 gives 4, RGB24 3, RGB565 and RGBA4444
        /// 2. A block-compressed format throws.
        /// </summary>
        public static int GetBytesPerPixel(this TextureFormat lFormat)
        {
            switch (lFormat)
            {
                case TextureFormat.Alpha8:
                case TextureFormat.R8:
                    return 1;
                case TextureFormat.RGB565:
                case TextureFormat.RGBA4444:
                case TextureFormat.ARGB4444:
                // R16 holds one 16-bit channel and RG16 two 8-bit channels, so both come to 2.
                case TextureFormat.R16:
                case TextureFormat.RG16:
                    return 2;
                case TextureFormat.RGB24:
                    return 3;
                case TextureFormat.RGBA32:
                case TextureFormat.ARGB32:
                case TextureFormat.BGRA32:
                case TextureFormat.RFloat:
                    return 4;
                // Four 16-bit halves give 8, and RGBAFloat's four 32-bit floats give 16.
                case TextureFormat.RGBAHalf:
                    return 8;
                case TextureFormat.RGBAFloat:
                    return 16;
                // Any format not named above lands here, compressed or not.
                default:
                    throw new ArgumentException("No fixed bytes per pixel for " + lFormat);
            }
        }
    }
}
