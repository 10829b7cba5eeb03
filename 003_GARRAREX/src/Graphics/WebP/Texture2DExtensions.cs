/*
 * Encodes a Unity texture as lossy WebP bytes through the native libwebp encoder. The public
 * method reads the pixels and size on the calling thread and starts a worker task. The worker
 * flips the rows, packs them into a byte buffer in the requested channel order, pins it, calls the
 * matching native encode function and copies the native result into a managed array. Bad input, an
 * encoder failure or a missing native library yields (false, null).
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace GARRAREX.Graphics.WebP
{
    /// <summary>
    /// Encodes a texture as a WebP image with libwebp.
    /// </summary>
    public static class Texture2DExtensions
    {
        /// <summary>
        /// The texture's pixels as a lossy WebP of the quality (0–100), its channels laid out as
        /// the mode says (RGB, RGBA, BGR or BGRA); the encoding runs off the main thread. The
        /// result is (false, null) for another mode or when libwebp fails.
        /// </summary>
        public static UniTask<(bool, byte[])> EncodeToWebPAsync(this Texture2D lTexture, float lQuality, WEBP_CSP_MODE lMode)
        {
            // Pixels and size are read here, on the caller's thread, because Unity's texture API
            // cannot be used from the Task.Run worker; the lambda touches only these copies.
            Color32[] lPixels = lTexture.GetPixels32();
            int lWidth = lTexture.width;
            int lHeight = lTexture.height;
            return new UniTask<(bool, byte[])>(Task.Run(() => Encode(lPixels, lWidth, lHeight, lQuality, lMode)));
        }

        private static (bool, byte[]) Encode(Color32[] lPixels, int lWidth, int lHeight, float lQuality, WEBP_CSP_MODE lMode)
        {
            bool lAlpha = lMode == WEBP_CSP_MODE.MODE_RGBA || lMode == WEBP_CSP_MODE.MODE_BGRA;
            bool lBGR = lMode == WEBP_CSP_MODE.MODE_BGR || lMode == WEBP_CSP_MODE.MODE_BGRA;
            // Rejects unsupported modes, non-positive sizes and pixel arrays that are too short
            // before any buffer is made; for example, a 4×2 texture needs at least 8 pixels.
            if ((!lAlpha && lMode != WEBP_CSP_MODE.MODE_RGB && lMode != WEBP_CSP_MODE.MODE_BGR) || lWidth <= 0 || lHeight <= 0 || lPixels.Length < lWidth * lHeight)
            {
                return (false, null);
            }

            // The texture's rows start at the bottom, WebP's at the top.
            int lChannels = lAlpha ? 4 : 3;
            // Rows are packed with no padding, so the stride is width times channels: a 4×2 RGB
            // image has a stride of 12 and a 24-byte buffer.
            int lStride = lWidth * lChannels;
            byte[] lData = new byte[lStride * lHeight];
            for (int y = 0; y < lHeight; ++y)
            {
                // Output row y reads texture row height-1-y; in the 4×2 case, output row 0 reads
                // pixels 4 to 7 and row 1 reads pixels 0 to 3.
                int lRow = (lHeight - 1 - y) * lWidth;
                int lOut = y * lStride;
                for (int x = 0; x < lWidth; ++x)
                {
                    Color32 lPixel = lPixels[lRow + x];
                    lData[lOut++] = lBGR ? lPixel.b : lPixel.r;
                    lData[lOut++] = lPixel.g;
                    lData[lOut++] = lBGR ? lPixel.r : lPixel.b;
                    if (lAlpha)
                    {
                        lData[lOut++] = lPixel.a;
                    }
                }
            }

            // Pinned so the buffer keeps a fixed address while native code reads it; the handle is
            // freed in the finally block.
            GCHandle lHandle = GCHandle.Alloc(lData, GCHandleType.Pinned);
            IntPtr lOutput = IntPtr.Zero;
            try
            {
                IntPtr lInput = lHandle.AddrOfPinnedObject();
                // Out-of-range quality is clamped, so 150 becomes 100 and -5 becomes 0.
                float lFactor = Mathf.Clamp(lQuality, 0f, 100f);
                UIntPtr lSize;
                switch (lMode)
                {
                    case WEBP_CSP_MODE.MODE_RGBA: lSize = NativeBindings.WebPEncodeRGBA(lInput, lWidth, lHeight, lStride, lFactor, out lOutput); break;
                    case WEBP_CSP_MODE.MODE_BGRA: lSize = NativeBindings.WebPEncodeBGRA(lInput, lWidth, lHeight, lStride, lFactor, out lOutput); break;
                    case WEBP_CSP_MODE.MODE_BGR: lSize = NativeBindings.WebPEncodeBGR(lInput, lWidth, lHeight, lStride, lFactor, out lOutput); break;
                    default: lSize = NativeBindings.WebPEncodeRGB(lInput, lWidth, lHeight, lStride, lFactor, out lOutput); break;
                }
                if (lSize == UIntPtr.Zero || lOutput == IntPtr.Zero)
                {
                    return (false, null);
                }
                byte[] lResult = new byte[(int)lSize];
                Marshal.Copy(lOutput, lResult, 0, lResult.Length);
                return (true, lResult);
            }
            catch (Exception lException) when (lException is DllNotFoundException || lException is EntryPointNotFoundException)
            {
                LogService.LogError("WebP encoding is not available: " + lException.Message);
                return (false, null);
            }
            finally
            {
                // lOutput starts as IntPtr.Zero, so WebPFree runs only when an encode call
                // actually handed back a native buffer.
                if (lOutput != IntPtr.Zero)
                {
                    NativeBindings.WebPFree(lOutput);
                }
                lHandle.Free();
            }
        }
    }
}
