/*
 * Owns one native pixel buffer sized from the image's dimensions and format. Dispose releases it,
 * and nothing in this type frees it otherwise.
 */
using System;
using GARRAREX.Containers;
using GARRAREX.Utils.Extensions;
using Unity.Collections;
using UnityEngine;

namespace GARRAREX.Graphics.WebP
{
    /// <summary>
    /// Decoded pixels in a native buffer of width × height × bytes per pixel of the format, ready
    /// for Texture2D.LoadRawTextureData.
    /// </summary>
    public sealed class Image : IDisposable
    {
        public readonly string m_Name;
        public readonly int m_Width;
        public readonly int m_Height;
        public readonly TextureFormat m_Format;
        public readonly bool m_MipChain;
        public readonly NativeBuffer m_Data;

        public Image(int lWidth, int lHeight, TextureFormat lFormat, bool lMipChain, Allocator lAllocator)
            : this(string.Empty, lWidth, lHeight, lFormat, lMipChain, lAllocator)
        {
        }

        public Image(string lName, int lWidth, int lHeight, TextureFormat lFormat, bool lMipChain, Allocator lAllocator)
        {
            m_Name = lName;
            m_Width = lWidth;
            m_Height = lHeight;
            m_Format = lFormat;
            m_MipChain = lMipChain;
            // With a 256×256 format of 4 bytes per pixel, the buffer holds 262,144 bytes. The size
            // covers only the base level, whatever the mip-chain flag says.
            m_Data = new NativeBuffer(lWidth * lHeight * lFormat.GetBytesPerPixel(), lAllocator);
        }

        public void Dispose()
        {
            m_Data.Dispose();
        }
    }
}
