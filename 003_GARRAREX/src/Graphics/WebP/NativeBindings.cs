/*
 * Calls into the native WebP library through P/Invoke. A decode initialises a WebPDecoderConfig
 * with WebPInitDecoderConfig, reads size and alpha with WebPGetFeatures, sets the output
 * colorspace and options, then calls WebPDecode. The encoders take raw pixel rows and return a
 * buffer owned by the library. The structs mirror their C counterparts field for field, so field
 * order, types and padding must not change.
 */
using System;
using System.Runtime.InteropServices;

namespace GARRAREX.Graphics.WebP
{
    /// <summary>
    /// libwebp's decoder and simple encoders (Debian's libwebp7, libwebp.so.7), bound with
    /// P/Invoke. The structures follow decode.h of decoder ABI 0x0209.
    /// </summary>
    public static class NativeBindings
    {
        /// <summary>
        /// Resolved by the native loader on the first call; if the library cannot be found, that
        /// call throws DllNotFoundException.
        /// </summary>
        private const string LIBRARY = "libwebp.so.7";
        /// <summary>
        /// The library compares this against its own ABI version and refuses a mismatch, which is
        /// why the internal entry points are wrapped.
        /// </summary>
        private const int WEBP_DECODER_ABI_VERSION = 0x0209;

        /// <summary>
        /// Private so callers go through the wrapper, which always supplies the ABI version.
        /// </summary>
        [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
        private static extern int WebPInitDecoderConfigInternal(ref WebPDecoderConfig config, int version);

        /// <summary>
        /// Fills features from the bitstream header without decoding pixels.
        /// </summary>
        [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
        private static extern VP8StatusCode WebPGetFeaturesInternal(IntPtr data, UIntPtr dataSize, ref WebPBitstreamFeatures features, int version);

        /// <summary>
        /// Needs a config prepared by WebPInitDecoderConfig. When output.is_external_memory is
        /// nonzero, pixels go into the caller's buffer described by output.u.
        /// </summary>
        [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
        public static extern VP8StatusCode WebPDecode(IntPtr data, UIntPtr dataSize, ref WebPDecoderConfig config);

        /// <summary>
        /// Packs the version as (major &lt;&lt; 16) | (minor &lt;&lt; 8) | revision, so 1.2.4 reads
        /// as 0x010204.
        /// </summary>
        [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
        public static extern int WebPGetDecoderVersion();

        /// <summary>
        /// libwebp's simple lossy encoders (encode.h): rows top first, stride in bytes, quality
        /// 0–100. The output is allocated by the library (free it with WebPFree); 0 on failure.
        /// </summary>
        [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr WebPEncodeRGB(IntPtr rgb, int width, int height, int stride, float qualityFactor, out IntPtr output);

        /// <summary>
        /// As WebPEncodeRGB, but each pixel's bytes are stored blue, green, red.
        /// </summary>
        [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr WebPEncodeBGR(IntPtr bgr, int width, int height, int stride, float qualityFactor, out IntPtr output);

        /// <summary>
        /// Four bytes per pixel, so the stride must be at least width × 4.
        /// </summary>
        [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr WebPEncodeRGBA(IntPtr rgba, int width, int height, int stride, float qualityFactor, out IntPtr output);

        [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr WebPEncodeBGRA(IntPtr bgra, int width, int height, int stride, float qualityFactor, out IntPtr output);

        /// <summary>
        /// Encoder output comes from the library's allocator, so it has to be released here rather
        /// than with Marshal.FreeHGlobal.
        /// </summary>
        [DllImport(LIBRARY, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WebPFree(IntPtr ptr);

        /// <summary>
        /// Fills the config with defaults; 0 means the library's ABI does not match.
        /// </summary>
        public static int WebPInitDecoderConfig(ref WebPDecoderConfig config)
        {
            return WebPInitDecoderConfigInternal(ref config, WEBP_DECODER_ABI_VERSION);
        }

        public static VP8StatusCode WebPGetFeatures(IntPtr data, UIntPtr dataSize, ref WebPBitstreamFeatures features)
        {
            return WebPGetFeaturesInternal(data, dataSize, ref features, WEBP_DECODER_ABI_VERSION);
        }
    }

    public enum VP8StatusCode
    {
        /// <summary>
        /// Zero is the only success value; the rest follow the order of the C enum.
        /// </summary>
        VP8_STATUS_OK = 0,
        VP8_STATUS_OUT_OF_MEMORY,
        VP8_STATUS_INVALID_PARAM,
        VP8_STATUS_BITSTREAM_ERROR,
        VP8_STATUS_UNSUPPORTED_FEATURE,
        VP8_STATUS_SUSPENDED,
        VP8_STATUS_USER_ABORT,
        VP8_STATUS_NOT_ENOUGH_DATA
    }

    public enum WEBP_CSP_MODE
    {
        MODE_RGB = 0,
        MODE_RGBA = 1,
        MODE_BGR = 2,
        MODE_BGRA = 3,
        MODE_ARGB = 4,
        MODE_RGBA_4444 = 5,
        MODE_RGB_565 = 6,
        /// <summary>
        /// Lower-case letters mark premultiplied alpha: MODE_rgbA is RGBA whose colour channels are
        /// already multiplied by alpha.
        /// </summary>
        MODE_rgbA = 7,
        MODE_bgrA = 8,
        MODE_Argb = 9,
        MODE_rgbA_4444 = 10,
        MODE_YUV = 11,
        MODE_YUVA = 12,
        /// <summary>
        /// A count sentinel, not a usable output mode.
        /// </summary>
        MODE_LAST = 13
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WebPBitstreamFeatures
    {
        public int width;
        public int height;
        /// <summary>
        /// C booleans held as int: zero is false, nonzero is true.
        /// </summary>
        public int has_alpha;
        public int has_animation;
        /// <summary>
        /// In the library, 0 means undefined or mixed, 1 means lossy and 2 means lossless.
        /// </summary>
        public int format;
        /// <summary>
        /// Reserved space so the struct's size matches the native one.
        /// </summary>
        private uint pad0, pad1, pad2, pad3, pad4;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WebPRGBABuffer
    {
        public IntPtr rgba;
        public int stride;
        /// <summary>
        /// UIntPtr has the width of size_t on both 32-bit and 64-bit platforms.
        /// </summary>
        public UIntPtr size;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WebPYUVABuffer
    {
        public IntPtr y, u, v, a;
        public int y_stride;
        public int u_stride, v_stride;
        public int a_stride;
        public UIntPtr y_size;
        public UIntPtr u_size, v_size;
        public UIntPtr a_size;
    }

    /// <summary>
    /// Both members start at offset 0, like the C union. The colorspace decides which one is valid:
    /// RGB modes use RGBA and the YUV modes use YUVA.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct WebPDecBufferUnion
    {
        [FieldOffset(0)] public WebPRGBABuffer RGBA;
        [FieldOffset(0)] public WebPYUVABuffer YUVA;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WebPDecBuffer
    {
        public WEBP_CSP_MODE colorspace;
        public int width, height;
        /// <summary>
        /// Nonzero makes the decoder write into memory the caller supplies in u instead of
        /// allocating its own.
        /// </summary>
        public int is_external_memory;
        public WebPDecBufferUnion u;
        private uint pad0, pad1, pad2, pad3;
        public IntPtr private_memory;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WebPDecoderOptions
    {
        public int bypass_filtering;
        public int no_fancy_upsampling;
        public int use_cropping;
        public int crop_left, crop_top;
        public int crop_width, crop_height;
        public int use_scaling;
        public int scaled_width, scaled_height;
        public int use_threads;
        public int dithering_strength;
        /// <summary>
        /// Nonzero makes the decoder write rows bottom first, the order Texture2D raw data expects.
        /// </summary>
        public int flip;
        public int alpha_dithering_strength;
        private uint pad0, pad1, pad2, pad3, pad4;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WebPDecoderConfig
    {
        /// <summary>
        /// Input, output, options: the same order as the C struct, which the library reads by
        /// offset.
        /// </summary>
        public WebPBitstreamFeatures input;
        public WebPDecBuffer output;
        public WebPDecoderOptions options;
    }

    public enum Status
    {
        SUCCESS,
        FAILURE
    }
}
