// Stand-in for the Unity engine (UnityEngine.CoreModule): Texture, Texture2D and Font. A texture keeps its size,
// format and pixels in memory (RGBA32); nothing is drawn. LoadImage reads a PNG or JPEG's size (the pixels stay
// blank); EncodeToPNG writes a real PNG of the pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12,
        RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20,
        YUY2 = 21, RGB9e5Float = 22, BC6H = 24, BC7 = 25, BC4 = 26, BC5 = 27, DXT1Crunched = 28, DXT5Crunched = 29,
        PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, EAC_R = 41, EAC_R_SIGNED = 42,
        EAC_RG = 43, EAC_RG_SIGNED = 44, ETC2_RGB = 45, ETC2_RGBA1 = 46, ETC2_RGBA8 = 47, ASTC_4x4 = 48, ASTC_5x5 = 49,
        ASTC_6x6 = 50, ASTC_8x8 = 51, ASTC_10x10 = 52, ASTC_12x12 = 53, RG16 = 62, R8 = 63, ETC_RGB4Crunched = 64,
        ETC2_RGBA8Crunched = 65, ASTC_HDR_4x4 = 66, RG32 = 72, RGB48 = 73, RGBA64 = 74
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public partial class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public TextureWrapMode wrapMode { get; set; }
        public TextureWrapMode wrapModeU { get { return wrapMode; } set { wrapMode = value; } }
        public TextureWrapMode wrapModeV { get { return wrapMode; } set { wrapMode = value; } }
        public TextureWrapMode wrapModeW { get { return wrapMode; } set { wrapMode = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public virtual int mipmapCount => 1;
        public virtual bool isReadable => true;
        public Vector2 texelSize => new Vector2(m_Width == 0 ? 0f : 1f / m_Width, m_Height == 0 ? 0f : 1f / m_Height);
        public uint updateCount { get; protected set; }
        /// <summary>
        /// Always IntPtr.Zero here, as no GPU texture exists, where Unity returns the native
        /// graphics API handle.
        /// </summary>
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
        public void IncrementUpdateCount() { updateCount++; }
        public static int masterTextureLimit { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
    }

    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2
    }

    public sealed partial class Texture2D : Texture
    {
        Color32[] m_Pixels;
        TextureFormat m_Format = TextureFormat.RGBA32;
        bool m_MipChain;
        byte[] m_Raw;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Format = textureFormat;
            m_MipChain = mipChain;
            Allocate(width, height);
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, int mipCount, bool linear) : this(width, height, textureFormat, mipCount > 1, linear) { }

        void Allocate(int w, int h)
        {
            m_Width = Math.Max(0, w);
            m_Height = Math.Max(0, h);
            m_Pixels = new Color32[m_Width * m_Height];
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = new Color32(205, 205, 205, 205);
            m_Raw = null;
        }

        static Texture2D Solid(Color32 c)
        {
            var t = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = c;
            return t;
        }
        public static Texture2D whiteTexture => Solid(new Color32(255, 255, 255, 255));
        public static Texture2D blackTexture => Solid(new Color32(0, 0, 0, 255));
        public static Texture2D grayTexture => Solid(new Color32(128, 128, 128, 255));
        public static Texture2D redTexture => Solid(new Color32(255, 0, 0, 255));
        public static Texture2D normalTexture => Solid(new Color32(128, 128, 255, 255));
        public static Texture2D linearGrayTexture => grayTexture;

        public TextureFormat format => m_Format;
        public override int mipmapCount => m_MipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2)) : 1;
        public int requestedMipmapLevel { get; set; }
        public int desiredMipmapLevel => 0;
        public int loadedMipmapLevel => 0;
        public bool streamingMipmaps => false;
        public bool alphaIsTransparency { get; set; }

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return Color.clear;
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return m_Pixels[y * m_Width + x];
        }
        /// <summary>
        /// No filtering: the coordinates are truncated to one texel, so u 0.6 on a width of 4 gives
        /// x 2 (out-of-range texels are clamped by GetPixel). Unity blends the nearest texels.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * m_Width), (int)(v * m_Height));
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = color;
        }
        public Color[] GetPixels() => Array.ConvertAll(m_Pixels, c => (Color)c);
        /// <summary>
        /// The mip level is ignored: every level returns the full-size pixels, unlike Unity, which
        /// returns the smaller array of that level.
        /// </summary>
        public Color[] GetPixels(int miplevel) => GetPixels();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) => SetPixels(colors, 0);
        public void SetPixels(Color[] colors, int miplevel)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            for (int i = 0; i < colors.Length; i++) m_Pixels[i] = colors[i];
        }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
        public Color32[] GetPixels32(int miplevel) => GetPixels32();
        public void SetPixels32(Color32[] colors) => SetPixels32(colors, 0);
        public void SetPixels32(Color32[] colors, int miplevel)
        {
            if (colors == null || colors.Length != m_Pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, m_Pixels, colors.Length);
        }
        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public void Apply() { updateCount++; }
        public void Apply(bool updateMipmaps) { updateCount++; }
        /// <summary>
        /// Only counts the update: makeNoLongerReadable is ignored, so isReadable stays true and
        /// the pixels can still be read and written, unlike Unity, which drops the CPU copy.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { updateCount++; }

        public bool Reinitialize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }
        public bool Reinitialize(int width, int height, TextureFormat format, bool hasMipMap)
        {
            m_Format = format;
            m_MipChain = hasMipMap;
            return Reinitialize(width, height);
        }
        public bool Resize(int width, int height) => Reinitialize(width, height);
        public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) => Reinitialize(width, height, format, hasMipMap);

        static int BytesPerPixel(TextureFormat f)
        {
            switch (f)
            {
                case TextureFormat.Alpha8: case TextureFormat.R8: return 1;
                case TextureFormat.RGB24: return 3;
                case TextureFormat.RGB565: case TextureFormat.ARGB4444: case TextureFormat.RGBA4444: case TextureFormat.R16: case TextureFormat.RG16: case TextureFormat.RHalf: return 2;
                case TextureFormat.RGBAHalf: return 8;
                case TextureFormat.RGBAFloat: return 16;
                default: return 4;
            }
        }

        /// <summary>Raw data in the texture's format; RGB24, RGBA32, ARGB32, BGRA32, R8 and Alpha8 also set the pixels.</summary>
        public void LoadRawTextureData(byte[] data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            int bpp = BytesPerPixel(m_Format);
            if (data.Length < m_Width * m_Height * bpp) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            m_Raw = (byte[])data.Clone();
            // Formats other than the six below keep their raw bytes for GetRawTextureData but
            // leave the pixels unchanged, where Unity's GetPixel reads the pixels from the loaded
            // data.
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                int o = i * bpp;
                switch (m_Format)
                {
                    case TextureFormat.RGB24: m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
                    case TextureFormat.RGBA32: m_Pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
                    case TextureFormat.ARGB32: m_Pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
                    case TextureFormat.BGRA32: m_Pixels[i] = new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]); break;
                    case TextureFormat.R8: m_Pixels[i] = new Color32(data[o], 0, 0, 255); break;
                    case TextureFormat.Alpha8: m_Pixels[i] = new Color32(255, 255, 255, data[o]); break;
                }
            }
        }
        public void LoadRawTextureData(IntPtr data, int size)
        {
            var bytes = new byte[size];
            System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, size);
            LoadRawTextureData(bytes);
        }

        /// <summary>
        /// Returns a copy in a newly allocated array, so writes to it never reach the texture,
        /// where Unity's array points into the texture's own memory.
        /// </summary>
        public Unity.Collections.NativeArray<T> GetRawTextureData<T>() where T : struct
        {
            byte[] raw = GetRawTextureData();
            var bytes = new Unity.Collections.NativeArray<byte>(raw, Unity.Collections.Allocator.Persistent);
            return bytes.Reinterpret<T>(1);
        }

        public void LoadRawTextureData<T>(Unity.Collections.NativeArray<T> data) where T : struct
            => LoadRawTextureData(data.Reinterpret<byte>(System.Runtime.InteropServices.Marshal.SizeOf<T>()).ToArray());

        public void SetPixelData<T>(T[] data, int mipLevel, int sourceDataStartIndex = 0) where T : struct
        {
            var bytes = new byte[(data.Length - sourceDataStartIndex) * System.Runtime.InteropServices.Marshal.SizeOf<T>()];
            var handle = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(handle.AddrOfPinnedObject() + sourceDataStartIndex * System.Runtime.InteropServices.Marshal.SizeOf<T>(), bytes, 0, bytes.Length);
            }
            finally
            {
                handle.Free();
            }
            LoadRawTextureData(bytes);
        }

        public byte[] GetRawTextureData()
        {
            // Once raw data has been loaded, it is returned unchanged until the texture is
            // reallocated, so later SetPixel calls do not show up here. In Unity, SetPixel writes
            // into that same data.
            if (m_Raw != null) return (byte[])m_Raw.Clone();
            int bpp = BytesPerPixel(m_Format);
            var data = new byte[m_Pixels.Length * bpp];
            for (int i = 0; i < m_Pixels.Length; i++)
            {
                Color32 c = m_Pixels[i];
                int o = i * bpp;
                switch (m_Format)
                {
                    case TextureFormat.RGB24: data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; break;
                    case TextureFormat.ARGB32: data[o] = c.a; data[o + 1] = c.r; data[o + 2] = c.g; data[o + 3] = c.b; break;
                    case TextureFormat.BGRA32: data[o] = c.b; data[o + 1] = c.g; data[o + 2] = c.r; data[o + 3] = c.a; break;
                    case TextureFormat.R8: data[o] = c.r; break;
                    case TextureFormat.Alpha8: data[o] = c.a; break;
                    default:
                        // Two-byte formats such as RGB565 or RHalf come out as zero bytes here.
                        // RGBAHalf and RGBAFloat get only the four 8-bit channels at the start of
                        // each pixel, with the rest left as zero. Unity encodes the pixels in the
                        // texture's format.
                        if (bpp >= 4) { data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a; }
                        break;
                }
            }
            return data;
        }

        /// <summary>Reads the size of a PNG or JPEG; its pixels stay blank. False if the data is neither.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        /// <summary>
        /// markNonReadable is ignored, so the texture stays readable, unlike Unity.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                m_Format = TextureFormat.RGBA32;
                Allocate(w, h);
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        int h = (data[i + 5] << 8) | data[i + 6];
                        int w = (data[i + 7] << 8) | data[i + 8];
                        m_Format = TextureFormat.RGB24;
                        Allocate(w, h);
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        public byte[] EncodeToPNG() => Png.Encode(m_Width, m_Height, m_Pixels);
        /// <summary>
        /// Gives PNG bytes, not JPEG, and ignores the quality, unlike Unity's JPEG encoding.
        /// </summary>
        public byte[] EncodeToJPG() => EncodeToPNG();
        public byte[] EncodeToJPG(int quality) => EncodeToPNG();

        /// <summary>
        /// Empty: no pixels are copied from the active render target as Unity does, so the texture
        /// keeps its current pixels.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        /// <summary>
        /// Empty: the format and pixels stay as they are, where Unity compresses the texture to a
        /// block format.
        /// </summary>
        public void Compress(bool highQuality) { }
        public int GetSizeInBytes() => m_Pixels.Length * BytesPerPixel(m_Format);
    }

    /// <summary>Writes RGBA pixels (bottom row first, as textures keep them) as a PNG file.</summary>
    internal static class Png
    {
        static readonly uint[] s_Crc = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        static uint Crc(byte[] type, byte[] data)
        {
            uint c = 0xFFFFFFFFu;
            foreach (byte b in type) c = s_Crc[(c ^ b) & 0xFF] ^ (c >> 8);
            foreach (byte b in data) c = s_Crc[(c ^ b) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            WriteBE(s, (uint)data.Length);
            s.Write(t, 0, 4);
            s.Write(data, 0, data.Length);
            WriteBE(s, Crc(t, data));
        }

        static void WriteBE(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        internal static byte[] Encode(int w, int h, Color32[] pixels)
        {
            using (var ms = new MemoryStream())
            {
                ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
                var ihdr = new MemoryStream();
                WriteBE(ihdr, (uint)w);
                WriteBE(ihdr, (uint)h);
                ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
                Chunk(ms, "IHDR", ihdr.ToArray());
                var raw = new MemoryStream();
                for (int y = h - 1; y >= 0; y--)
                {
                    raw.WriteByte(0);
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = pixels[y * w + x];
                        raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                    }
                }
                byte[] rawBytes = raw.ToArray();
                var z = new MemoryStream();
                using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(rawBytes, 0, rawBytes.Length);
                Chunk(ms, "IDAT", z.ToArray());
                Chunk(ms, "IEND", new byte[0]);
                return ms.ToArray();
            }
        }
    }

    public partial class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        public int fontSize { get; set; } = 14;
        public bool dynamic => true;
        public int ascent => fontSize;
        public int lineHeight => (int)(fontSize * 1.2f);
        public string[] fontNames { get; set; } = new string[0];
        public Material material { get; set; }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) => new Font(fontnames.Length > 0 ? fontnames[0] : "") { fontSize = size, fontNames = fontnames };
        /// <summary>
        /// No OS fonts are listed here, where Unity returns the names or paths of the installed
        /// fonts.
        /// </summary>
        public static string[] GetOSInstalledFontNames() => new string[0];
        public static string[] GetPathsToOSFonts() => new string[0];
        /// <summary>
        /// Always true, and RequestCharactersInTexture below does nothing, where Unity checks the
        /// font for that glyph.
        /// </summary>
        public bool HasCharacter(char c) => true;
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }
}

namespace UnityEngine
{
    public enum TextAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    /// <summary>An array of same-size textures: keeps its size, depth and format.</summary>
    public sealed partial class Texture2DArray : Texture
    {
        public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain) : this(width, height, depth, textureFormat, mipChain, false) { }
        public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = width;
            m_Height = height;
            this.depth = depth;
            format = textureFormat;
        }

        public int depth { get; }
        public TextureFormat format { get; }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// Empty bodies: pixels given to a texture array are discarded, unlike Unity, which stores
        /// them in that slice.
        /// </summary>
        public void SetPixels32(Color32[] colors, int arrayElement) { }
        public void SetPixels32(Color32[] colors, int arrayElement, int miplevel) { }
        public void SetPixels(Color[] colors, int arrayElement) { }
    }
}
