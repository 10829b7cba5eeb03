/*
 * Works out how many bytes a texture takes and fills textures with tinted pixels. GetSizeInBytes
 * counts the levels with GetMipmapCount, halves each side per level down to 1, and adds up
 * GetLevelSize for each level. GetLevelSize rounds block formats up to whole blocks, gives PVRTC
 * formats a 32-byte floor, and multiplies the area by the format's bytes per pixel for every other
 * format. MultiplyMaskColor builds a whole pixel array before it uploads it. The other members are
 * small helpers that share no state.
 */
using System;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using UnityEngine;

namespace GARRAREX.Utils.Extensions
{
    public static class Texture2DExtension
    {
        /// <summary>Width over height.</summary>
        public static float AspectRatio(this Texture2D texture)
        {
            // A height of 0 gives 0 instead of an infinite or NaN ratio.
            return texture.height == 0 ? 0f : (float)texture.width / texture.height;
        }

        /// <summary>True when both sides are powers of two (what compression and mipmaps want).</summary>
        public static bool IsPowerOfTwo(this Texture2D texture)
        {
            return Mathf.IsPowerOfTwo(texture.width) && Mathf.IsPowerOfTwo(texture.height);
        }

        /// <summary>
        /// Fills the texture with the mask stretched over it, each pixel tinted by the colour
        /// (mask times colour), and applies it.
        /// </summary>
        public static void MultiplyMaskColor(this Texture2D texture, Color color, Texture2D mask)
        {
            int width = texture.width;
            int height = texture.height;
            var pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Sampling at pixel centres stretches a mask of any size over the texture: in
                    // a 4-wide texture, pixel 0 reads u = 0.125 and pixel 3 reads u = 0.875. With
                    // no mask, each pixel is just the colour.
                    Color maskPixel = mask != null ? mask.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height) : Color.white;
                    pixels[y * width + x] = maskPixel * color;
                }
            }
            texture.SetPixels(pixels);
            // Passing true also rebuilds the lower mip levels from the new top level.
            texture.Apply(true);
        }

        /// <summary>
        /// Bytes of a texture of that size and format: block formats round up to whole blocks
        /// (4x4, or the ASTC block); with lMipChain every level down to 1x1 is added.
        /// </summary>
        public static int GetSizeInBytes(int lWidth, int lHeight, TextureFormat lFormat, bool lMipChain = false)
        {
            int lTotal = 0;
            // Example: 10x6 with a mip chain gives 4 levels, at 10x6, 5x3, 2x1 and 1x1. The
            // Math.Max calls stop a side from shifting down to 0.
            int lLevels = lMipChain ? GetMipmapCount(lWidth, lHeight) : 1;
            for (int i = 0; i < lLevels; i++)
            {
                lTotal += (int)GetLevelSize(Math.Max(1, lWidth >> i), Math.Max(1, lHeight >> i), lFormat);
            }
            return lTotal;
        }

        public static int GetSizeInBytes(this Texture2D lTexture)
        {
            // Any texture with more than one level is counted as a full chain down to 1x1,
            // whatever its real level count.
            return GetSizeInBytes(lTexture.width, lTexture.height, lTexture.format, lTexture.mipmapCount > 1);
        }

        /// <summary>
        /// Levels of a full mip chain: 1 + floor(log2(largest side)).
        /// </summary>
        public static int GetMipmapCount(int lWidth, int lHeight)
        {
            // Taking the max with 1 makes a zero or negative size count as a single level. For
            // side 10, the loop goes 10, 5, 2, 1, which gives 4.
            int lSide = Math.Max(1, Math.Max(lWidth, lHeight));
            int lCount = 1;
            while (lSide > 1)
            {
                lSide >>= 1;
                lCount++;
            }
            return lCount;
        }

        /// <summary>
        /// The pointer refers to the array's own buffer, so it is only usable while the NativeArray
        /// has not been disposed.
        /// </summary>
        public static unsafe IntPtr GetUnsafeIntPtr<T>(this NativeArray<T> lArray) where T : struct
        {
            return (IntPtr)lArray.GetUnsafePtr();
        }

        private static long GetLevelSize(int lWidth, int lHeight, TextureFormat lFormat)
        {
            int lBlock;
            int lBlockBytes;
            switch (lFormat)
            {
                case TextureFormat.DXT1:
                case TextureFormat.DXT1Crunched:
                case TextureFormat.BC4:
                case TextureFormat.ETC_RGB4:
                case TextureFormat.ETC_RGB4Crunched:
                case TextureFormat.ETC2_RGB:
                case TextureFormat.ETC2_RGBA1:
                case TextureFormat.EAC_R:
                case TextureFormat.EAC_R_SIGNED:
                    lBlock = 4;
                    lBlockBytes = 8;
                    break;
                case TextureFormat.DXT5:
                case TextureFormat.DXT5Crunched:
                case TextureFormat.BC5:
                case TextureFormat.BC6H:
                case TextureFormat.BC7:
                case TextureFormat.ETC2_RGBA8:
                case TextureFormat.ETC2_RGBA8Crunched:
                case TextureFormat.EAC_RG:
                case TextureFormat.EAC_RG_SIGNED:
                case TextureFormat.ASTC_4x4:
                case TextureFormat.ASTC_HDR_4x4:
                    lBlock = 4;
                    lBlockBytes = 16;
                    break;
                case TextureFormat.ASTC_5x5: lBlock = 5; lBlockBytes = 16; break;
                case TextureFormat.ASTC_6x6: lBlock = 6; lBlockBytes = 16; break;
                case TextureFormat.ASTC_8x8: lBlock = 8; lBlockBytes = 16; break;
                case TextureFormat.ASTC_10x10: lBlock = 10; lBlockBytes = 16; break;
                case TextureFormat.ASTC_12x12: lBlock = 12; lBlockBytes = 16; break;
                case TextureFormat.PVRTC_RGB2:
                case TextureFormat.PVRTC_RGBA2:
                    // These formats use a quarter byte per pixel, with at least 32 bytes: 8x8
                    // gives max(32, 16) = 32.
                    return Math.Max(32L, (long)lWidth * lHeight / 4);
                case TextureFormat.PVRTC_RGB4:
                case TextureFormat.PVRTC_RGBA4:
                    return Math.Max(32L, (long)lWidth * lHeight / 2);
                default:
                    return (long)lWidth * lHeight * lFormat.GetBytesPerPixel();
            }
            // Ceiling division counts partial blocks as whole ones. A 10x6 DXT1 level has 3x2
            // blocks of 8 bytes, which is 48 bytes. The same level in ASTC_6x6 has 2x1 blocks of
            // 16 bytes, which is 32 bytes.
            long lAcross = (lWidth + lBlock - 1) / lBlock;
            long lDown = (lHeight + lBlock - 1) / lBlock;
            return lAcross * lDown * lBlockBytes;
        }
    }
}
