/*
 * Decodes a WebP image from a native buffer into a newly allocated Image. It runs as a task whose
 * Execute either resolves the future with the image or rejects it with an exception. Execute reads
 * the header, rejects images over 1024 pixels on either side unless they are marked
 * user-generated, picks a texture format and matching libwebp colourspace, then lets libwebp write
 * straight into the image memory. On success the image goes to the resolved value; on failure it
 * is disposed here.
 */
using Cysharp.Text;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using GARRAREX.Containers;
using GARRAREX.Graphics.WebP;
using GARRAREX.Utils.Extensions;
using System;
using Unity.Collections;
using UnityEngine;

namespace GARRAREX.Graphics.Decoding
{
    public sealed class WebPDecodeTask : Future<Image>, ITask
    {
        public struct Options
        {
            public bool m_ReducedColorRange;
            public bool m_ReducedScale;
            public bool m_FlipVertical;
            public bool m_UserGenerated;

            /// <summary>
            /// Only the flip is on in this preset; default(Options) or new Options() leaves
            /// m_FlipVertical false.
            /// </summary>
            public static readonly Options Default = new Options()
            {
                m_ReducedColorRange = false,
                m_ReducedScale = false,
                m_FlipVertical = true,
                m_UserGenerated = false
            };
        }

        public string OriginStackTrace => string.Empty;
        //------------------------------------------------------------------------
        private readonly string mName;
        private readonly NativeBuffer mInputData;
        private readonly Options mOptions;
        //------------------------------------------------------------------------
        private Image mOutputImage;

        public WebPDecodeTask(NativeBuffer lInputData, Options lOptions, string lName = "") : base(null)
        {
            mName = ZString.Format("WebPDecodeTask:{0}", lName);
            mInputData = lInputData;
            mOptions = lOptions;
        }
        //------------------------------------------------------------------------

        public string GetName()
        {
            return mName;
        }

        public void Execute()
        {
            // WebPGetFeatures reads only the header. Any status other than VP8_STATUS_OK (0)
            // rejects before any image is allocated.
            if(GetWebPBitstreamFeatures(mInputData, out WebPBitstreamFeatures features) != 0)
            {
                Reject(new System.Exception("WebP decode task failed"));
                return;
            }
        
        
            if((features.width > 1024 || features.height > 1024) && !mOptions.m_UserGenerated)
            {
                LogService.LogError(ZString.Format("WebPDecodeTask: Large Image 2 {0} : {1}x{2}", mName, features.width, features.height));

                Reject(new Exception(ZString.Format("Image Oversized: {0} - {1}x{2}", mName, features.width, features.height)));
                return;
            }

            // Alpha in the source picks RGBA32, otherwise RGB24; a reduced colour range swaps
            // these for the 16-bit RGBA4444 and RGB565. The switch below keeps libwebp's output
            // layout matched to that format.
            TextureFormat format = features.has_alpha > 0 ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            if (mOptions.m_ReducedColorRange)
            {
                format = features.has_alpha > 0 ? TextureFormat.RGBA4444 : TextureFormat.RGB565;
            }

            WEBP_CSP_MODE colorMode = WEBP_CSP_MODE.MODE_RGBA;
            switch (format)
            {
                case TextureFormat.RGBA32:
                    colorMode = WEBP_CSP_MODE.MODE_RGBA;
                    break;

                case TextureFormat.RGB24:
                    colorMode = WEBP_CSP_MODE.MODE_RGB;
                    break;

                case TextureFormat.RGBA4444:
                    colorMode = WEBP_CSP_MODE.MODE_RGBA_4444;
                    break;

                case TextureFormat.RGB565:
                    colorMode = WEBP_CSP_MODE.MODE_RGB_565;
                    break;
            }


            int   outputWidth       = features.width;
            int   outputHeight      = features.height;
            if(mOptions.m_ReducedScale)
            {
                // The shift halves each side and drops any remainder, so 1023x600 becomes 511x300.
                outputWidth  >>= 1;
                outputHeight >>= 1;
            }
            
            int   outputPixelBytes  = format.GetBytesPerPixel();
            // Allocated as Persistent because the image outlives this call; whoever receives it
            // must dispose it.
            mOutputImage      = new Image(outputWidth, outputHeight, format, false, Allocator.Persistent);

            Exception exception     = null;
            
            Status resultStatus = Status.SUCCESS;
            try
            {
                WebPDecoderConfig config = default(WebPDecoderConfig);
                // libwebp returns 0 here when its ABI version does not match the bindings.
                if (NativeBindings.WebPInitDecoderConfig(ref config) == 0)
                {
                    throw new System.Exception("WebPInitDecoderConfig failed. Wrong version?");
                }
                // Threading is off. When scaling, libwebp itself resizes to the halved dimensions.
                config.options.use_threads = 0;
                if(mOptions.m_ReducedScale)
                {
                    config.options.use_scaling   = 1;
                    config.options.scaled_width  = outputWidth;
                    config.options.scaled_height = outputHeight;
                }

                int   outputStride         = outputPixelBytes * outputWidth;
                IntPtr outputImagePtr       = mOutputImage.m_Data.GetPtr();
                int   outputImageByteLength = mOutputImage.m_Data.GetCapcity();
                IntPtr outputBuffer;

                if (!mOptions.m_FlipVertical)
                {
                    outputBuffer = new IntPtr(outputImagePtr.ToInt64());
                }
                else
                {
                    // For flipping, output starts at the last row, and the negative stride makes
                    // each following source row land one row higher, so the image's top ends up
                    // last, matching Unity's bottom-up rows. For 256x128 RGBA32 the stride is
                    // 1024; if capacity is exactly 131072 bytes, writing starts at offset 130048.
                    outputBuffer = new IntPtr(outputImagePtr.ToInt64() + ((outputImageByteLength) - outputStride));
                }

                config.output.colorspace        = colorMode;
                config.output.u.RGBA.rgba       = outputBuffer;
                config.output.u.RGBA.stride     = mOptions.m_FlipVertical ? -outputStride : outputStride;
                config.output.u.RGBA.size       = (UIntPtr)(ulong)outputImageByteLength;
                config.output.height            = outputHeight;
                config.output.width             = outputWidth;
                // With external memory set, libwebp writes into the buffer given above instead of
                // allocating its own, and size limits how far it may write.
                config.output.is_external_memory = 1;

                IntPtr webPInputData           = mInputData.GetPtr();
                // The input buffer's whole capacity is passed as the data length.
                int   webPInputLength          = mInputData.GetCapcity();
                
                VP8StatusCode webPResult = NativeBindings.WebPDecode(webPInputData, (UIntPtr)(ulong)webPInputLength, ref config);
                
                if (webPResult != VP8StatusCode.VP8_STATUS_OK)
                {
                    throw new Exception(ZString.Format("Failed WebPDecode with error {0}.", webPResult.ToString()));
                }
            }
            catch (Exception lException)
            {
                exception = lException;
            }
            
            if(resultStatus == Status.SUCCESS && exception == null)
            {
                Resolve(mOutputImage);
            }
            else
            {
                // The consumer never receives the image on failure, so it is released here.
                mOutputImage.Dispose();
                Reject(exception);
            }
        }

        private static VP8StatusCode GetWebPBitstreamFeatures(NativeBuffer lData, out WebPBitstreamFeatures lFeatures)
        {
            lFeatures = default(WebPBitstreamFeatures);
            return NativeBindings.WebPGetFeatures(lData.GetPtr(), (UIntPtr)(ulong)lData.GetCapcity(), ref lFeatures);
        }
    }
}
