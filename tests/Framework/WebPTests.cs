/*
 * Builds small lossless WebP images in memory with the native libwebp encoder and runs
 * WebPDecodeTask over them, checking the decoded format, size and pixel order. Encode fills each
 * pixel with its own coordinates, so a decoded byte shows where it came from. Decode wraps the
 * bytes in a native buffer, runs the task at once and frees the input. The facts cover the default
 * vertical flip, the opaque RGB24 case at half scale, and the rejection of oversized and corrupt
 * input.
 */
using System;
using System.Runtime.InteropServices;
using GARRAREX.Containers;
using GARRAREX.Graphics.Decoding;
using GARRAREX.Graphics.WebP;
using Unity.Collections;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// Job F5 of part 003: WebPDecodeTask over images that libwebp encodes here.
    /// </summary>
    public class WebPTests
    {
        /// <summary>
        /// Returns the encoded size and hands back a buffer allocated by libwebp, which must be
        /// released with WebPFree.
        /// </summary>
        [DllImport("libwebp.so.7")]
        private static extern UIntPtr WebPEncodeLosslessRGBA(byte[] rgba, int width, int height, int stride, out IntPtr output);

        [DllImport("libwebp.so.7")]
        private static extern void WebPFree(IntPtr pointer);

        /// <summary>
        /// A lossless WebP of the size; pixel (x, y) is (x, y, 7, alpha).
        /// </summary>
        private static byte[] Encode(int width, int height, byte alpha)
        {
            var rgba = new byte[width * height * 4];
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    int i = (y * width + x) * 4;
                    // Coordinates are stored as bytes, so they wrap above 255; the 1025-pixel-wide
                    // image below only needs to be valid, not readable.
                    rgba[i] = (byte)x;
                    rgba[i + 1] = (byte)y;
                    rgba[i + 2] = 7;
                    rgba[i + 3] = alpha;
                }
            }
            int size = (int)WebPEncodeLosslessRGBA(rgba, width, height, width * 4, out IntPtr output);
            var webp = new byte[size];
            // Copies the encoded bytes into managed memory before the native buffer is freed.
            Marshal.Copy(output, webp, 0, size);
            WebPFree(output);
            return webp;
        }

        private static WebPDecodeTask Decode(byte[] webp, WebPDecodeTask.Options options)
        {
            var input = new NativeBuffer(webp, Allocator.Persistent);
            var task = new WebPDecodeTask(input, options, "test");
            // Runs the decode synchronously on this thread, so the input is disposed right after
            // and the result is read from the task.
            task.Execute();
            input.Dispose();
            return task;
        }

        [Fact]
        public void F05_DecodesWithAlphaFlippedByDefault()
        {
            WebPDecodeTask task = Decode(Encode(4, 2, 128), WebPDecodeTask.Options.Default);
            Assert.True(task.IsSuccess);
            using (Image image = task.Get())
            {
                Assert.Equal(TextureFormat.RGBA32, image.m_Format);
                byte[] pixels = image.m_Data.ToArray();
                Assert.Equal(4 * 2 * 4, pixels.Length);
                // Row 0 of the buffer is the image's bottom row (y = 1).
                Assert.Equal(new byte[] { 3, 1, 7, 128 }, pixels[12..16]);
                Assert.Equal(new byte[] { 0, 0, 7, 128 }, pixels[16..20]);
            }
        }

        [Fact]
        public void F05_OpaqueImageGivesRgb24AndScalesToHalf()
        {
            var options = WebPDecodeTask.Options.Default;
            options.m_FlipVertical = false;
            options.m_ReducedScale = true;
            WebPDecodeTask task = Decode(Encode(8, 6, 255), options);
            Assert.True(task.IsSuccess);
            using (Image image = task.Get())
            {
                // With alpha 255 everywhere the decoder drops the alpha channel, and reduced scale
                // halves 8 by 6 to 4 by 3, so the buffer holds 4 * 3 * 3 = 36 bytes.
                Assert.Equal(TextureFormat.RGB24, image.m_Format);
                Assert.Equal(4, image.m_Width);
                Assert.Equal(3, image.m_Height);
                Assert.Equal(4 * 3 * 3, image.m_Data.GetCapcity());
            }
        }

        [Fact]
        public void F05_RejectsOversizedAndBrokenInput()
        {
            byte[] large = Encode(1025, 1, 255);
            // Default options reject this 1025-pixel-wide image, while options marked as user
            // generated accept it; the decoded image is then disposed to release its buffer.
            Assert.True(Decode(large, WebPDecodeTask.Options.Default).IsFailure);
            var userGenerated = WebPDecodeTask.Options.Default;
            userGenerated.m_UserGenerated = true;
            WebPDecodeTask allowed = Decode(large, userGenerated);
            Assert.True(allowed.IsSuccess);
            allowed.Get().Dispose();

            // Eight bytes that are no WebP stream make the task report failure instead of
            // throwing.
            Assert.True(Decode(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, WebPDecodeTask.Options.Default).IsFailure);
        }
    }
}
