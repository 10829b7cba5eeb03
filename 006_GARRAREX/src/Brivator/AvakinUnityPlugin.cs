// The game's binding to its native avatar library (libAvakinUnityPlugin). The library itself is
// not here, so each entry point does its plain managed share of the work: the asset caches, the
// slot texture limits, the texture sizes and formats, the timers and the format choice are kept
// and answered here; the textures it fills are flat (no item is drawn).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GARRAREX;
using Ugc.Core;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// Static state shared by all callers and guarded by m_Lock, as generation tasks run off the
	/// main thread. The order is Initialize, then AvakinGenerator_BeginGenerate to set the texture
	/// sizes, then dimension queries and fills, then AvakinGenerator_FinishGenerate to record the
	/// elapsed time.
	/// </summary>
	public static class AvakinUnityPlugin
	{
		/// <summary>
		/// DYNAMIC_0 to DYNAMIC_3 must stay contiguous and in order. BeginGenerate counts them as
		/// DYNAMIC_3 - DYNAMIC_0 + 1 = 4 and indexes them as DYNAMIC_0 + i.
		/// </summary>
		public enum TextureType
		{
			SKIN,
			SKIN_NORMAL,
			SKIN_DETAIL,
			DYNAMIC_DRAWER_TEXTURE,
			DYNAMIC_0,
			DYNAMIC_1,
			DYNAMIC_2,
			DYNAMIC_3
		}

		/// <summary>
		/// These values travel as plain ints. Any value not listed is sized and mapped as
		/// uncompressed RGBA by GetLevelSizeInBytes and LockwoodTextureFormatToUnity.
		/// </summary>
		public enum LockwoodTextureFormat
		{
			LWTEX_RGBA_8888_WHOLE,
			LWTEX_RGBA_ETC2,
			LWTEX_RGBA_DXT5,
			LWTEX_RGBA_PVRTC4,
			LWTEX_COMPRESSED_PARTIAL
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct PluginVersion
		{
			public int Major;
			public int Minor;
			public int Revision;
			public int WebPDecoder;
			public int WebPEncoder;
			public int Snappy;
			public int Zlib;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct DataBlock
		{
			/// <summary>
			/// The caches store the block as handed in; nothing here reads or frees the memory it
			/// points at.
			/// </summary>
			public IntPtr DataPtr;
			public int DataSize;
		}

		/// <summary>Seconds spent in each step of the last generation.</summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct AvakinGenerator_ProfileData
		{
			public double bundleLoad;
			public double buildExpressions;
			public double buildExpressions_textureLoad;
			public double buildExpressions_manipulateTexture;
			public double generateSkin;
			public double generateSkin_cacheCharacterBase;
			public double generateSkin_cacheTexture;
			public double generateSkin_drawTexture;
			public double generateDynamic;
			public double generateDynamic_cacheTexture;
			public double generateDynamic_cacheModel;
			public double generateDynamic_atlasPlacement;
			public double fillDynamic;
			public double generateModel;
			public double cacheTexture;
			public double cacheTexture_cacheBundle;
			public double cacheTexture_textureLoad;
			public double avakinGeneration;
		}

		private const int BYTES_PER_PIXEL = 4;
		private const int DEFAULT_TEXTURE_SIZE = 512;

		private static readonly object m_Lock = new object();
		private static readonly Dictionary<string, DataBlock> m_AssetCache = new Dictionary<string, DataBlock>();
		private static readonly Dictionary<string, DataBlock> m_UgcAssetCache = new Dictionary<string, DataBlock>();
		private static readonly Dictionary<string, Vector2Int> m_SlotTextureSizes = new Dictionary<string, Vector2Int>();
		/// <summary>
		/// Filled by BeginGenerate; a type missing from it falls back to DEFAULT_TEXTURE_SIZE in
		/// GetTextureDimensions.
		/// </summary>
		private static readonly Dictionary<TextureType, Vector2Int> m_TextureSizes = new Dictionary<TextureType, Vector2Int>();
		private static int m_NumDynamicTextures;
		private static bool m_Initialised;
		/// <summary>
		/// Zero means no generation is being timed, which makes FinishGenerate record at most once
		/// per BeginGenerate.
		/// </summary>
		private static long m_GenerateStart;
		private static AvakinGenerator_ProfileData m_ProfileData;

		public static void GetVersion(out PluginVersion version)
		{
			// Only the version numbers are set; the codec fields stay 0.
			version = new PluginVersion { Major = 1, Minor = 0, Revision = 0 };
		}

		/// <summary>
		/// Required before BeginGenerate, which throws otherwise. It clears both asset caches and
		/// the texture sizes but keeps the slot texture sizes.
		/// </summary>
		public static void Initialize()
		{
			lock (m_Lock)
			{
				m_AssetCache.Clear();
				m_UgcAssetCache.Clear();
				m_TextureSizes.Clear();
				m_NumDynamicTextures = 0;
				m_Initialised = true;
			}
		}

		public static ulong LockwoodUtil_GetTimer()
		{
			// Raw Stopwatch ticks, meaningful only when paired through
			// LockwoodUtil_GetTimeBetween.
			return (ulong)Stopwatch.GetTimestamp();
		}

		/// <summary>Seconds from start to end, two LockwoodUtil_GetTimer values.</summary>
		public static double LockwoodUtil_GetTimeBetween(ulong start, ulong end)
		{
			// Guards the unsigned subtraction: an end before the start gives 0 instead of a huge
			// wrapped value. Example: 30,000 ticks at a frequency of 10,000,000 is 0.003 s.
			return end >= start ? (end - start) / (double)Stopwatch.Frequency : 0.0;
		}

		public static void LockwoodUtil_SimulateException()
		{
			throw new InvalidOperationException("AvakinUnityPlugin: simulated exception");
		}

		public static void AvakinAsset_SetCache(string name, DataBlock data)
		{
			lock (m_Lock)
			{
				// The indexer replaces any block already cached under the same name.
				m_AssetCache[name] = data;
			}
		}

		public static void AvakinAsset_RemoveCache(string name)
		{
			lock (m_Lock)
			{
				m_AssetCache.Remove(name);
			}
		}

		public static void AvakinAsset_SetUgcCache(string name, DataBlock data)
		{
			lock (m_Lock)
			{
				m_UgcAssetCache[name] = data;
			}
		}

		public static void AvakinAsset_RemoveUgcCache(string name)
		{
			lock (m_Lock)
			{
				m_UgcAssetCache.Remove(name);
			}
		}

		public static void AvakinGenerator_SetSlotTextureSize(string slot, int width, int height)
		{
			lock (m_Lock)
			{
				m_SlotTextureSizes[slot] = new Vector2Int(width, height);
			}
		}

		public static bool AvakinGenerator_GetSlotTextureSize(string slot, ref int width, ref int height)
		{
			lock (m_Lock)
			{
				// On a miss the method returns false and leaves width and height as the caller
				// passed them.
				if (!m_SlotTextureSizes.TryGetValue(slot, out Vector2Int size))
				{
					return false;
				}
				width = size.x;
				height = size.y;
				return true;
			}
		}

		/// <summary>An item's textures are compressed when its bundle was cached under its "_comp" name.</summary>
		public static bool AvakinGenerator_IsItemTextureCompressed(string itemId)
		{
			lock (m_Lock)
			{
				foreach (string name in m_AssetCache.Keys)
				{
					// Both tests are substring matches. For itemId "a1", the key "a1_comp.x"
					// contains "a1_" and "_comp.", so it counts.
					if (name.Contains(itemId + "_") && name.Contains("_comp."))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Starts one generation: the skin and expression textures take textureSize, and each
		/// dynamic texture one more.
		/// </summary>
		public static void AvakinGenerator_BeginGenerate(int textureSize, int numDynamicTextures)
		{
			lock (m_Lock)
			{
				if (!m_Initialised)
				{
					throw new InvalidOperationException("AvakinUnityPlugin is not initialised");
				}
				// A zero or negative size falls back to 512.
				int size = textureSize > 0 ? textureSize : DEFAULT_TEXTURE_SIZE;
				// Clearing first drops dynamic entries left by a previous generation that had more
				// dynamic textures.
				m_TextureSizes.Clear();
				m_TextureSizes[TextureType.SKIN] = new Vector2Int(size, size);
				m_TextureSizes[TextureType.SKIN_NORMAL] = new Vector2Int(size, size);
				m_TextureSizes[TextureType.SKIN_DETAIL] = new Vector2Int(size, size);
				m_TextureSizes[TextureType.DYNAMIC_DRAWER_TEXTURE] = new Vector2Int(size, size);
				// Clamps the count to 0..4. For example, 6 becomes 4 and -1 becomes 0, so only
				// DYNAMIC_0 to DYNAMIC_3 can ever get a size.
				m_NumDynamicTextures = Math.Max(0, Math.Min(numDynamicTextures, TextureType.DYNAMIC_3 - TextureType.DYNAMIC_0 + 1));
				for (int i = 0; i < m_NumDynamicTextures; ++i)
				{
					m_TextureSizes[TextureType.DYNAMIC_0 + i] = new Vector2Int(size, size);
				}
				// Resetting here makes GetProfileTimes report only the current generation.
				m_ProfileData = default;
				m_GenerateStart = Stopwatch.GetTimestamp();
			}
		}

		public static void AvakinGenerator_FinishGenerate()
		{
			lock (m_Lock)
			{
				// A FinishGenerate without a matching BeginGenerate, or a second call, keeps the
				// time already recorded.
				if (m_GenerateStart != 0)
				{
					m_ProfileData.avakinGeneration = LockwoodUtil_GetTimeBetween((ulong)m_GenerateStart, LockwoodUtil_GetTimer());
					m_GenerateStart = 0;
				}
			}
		}

		public static void AvakinGenerator_ClearInternalCache()
		{
			lock (m_Lock)
			{
				m_TextureSizes.Clear();
				m_NumDynamicTextures = 0;
			}
		}

		public static int AvakinGenerator_GetNumDynamicTextures()
		{
			lock (m_Lock)
			{
				return m_NumDynamicTextures;
			}
		}

		public static void AvakinGenerator_GetTextureDimensions(TextureType type, out int width, out int height, out int sidesPerPixel, out int format)
		{
			lock (m_Lock)
			{
				Vector2Int size = m_TextureSizes.TryGetValue(type, out Vector2Int found) ? found : new Vector2Int(DEFAULT_TEXTURE_SIZE, DEFAULT_TEXTURE_SIZE);
				width = size.x;
				height = size.y;
				sidesPerPixel = BYTES_PER_PIXEL;
				format = (int)LockwoodTextureFormat.LWTEX_RGBA_8888_WHOLE;
			}
		}

		/// <summary>The bytes of the texture with its whole mip chain, as the texture streams take it.</summary>
		public static int AvakinGenerator_GetTextureSizeInBytes(int width, int height, int sidesPerPixel, int format)
		{
			int total = 0;
			// Each level halves both sides and never goes below 1. For 256x128 at level 8, the
			// level is 1x1, because 128 >> 8 is 0 and is raised to 1.
			for (int level = 0; level < GARRAREX.Utils.Extensions.Texture2DExtension.GetMipmapCount(width, height); level++)
			{
				total += GetLevelSizeInBytes(Math.Max(1, width >> level), Math.Max(1, height >> level), sidesPerPixel, format);
			}
			return total;
		}

		static int GetLevelSizeInBytes(int width, int height, int sidesPerPixel, int format)
		{
			switch ((LockwoodTextureFormat)format)
			{
				case LockwoodTextureFormat.LWTEX_RGBA_ETC2:
				case LockwoodTextureFormat.LWTEX_RGBA_DXT5:
					// 16 bytes per 4x4 block.
					return Math.Max(1, (width + 3) / 4) * Math.Max(1, (height + 3) / 4) * 16;
				case LockwoodTextureFormat.LWTEX_RGBA_PVRTC4:
					// 4 bits per pixel, at least 8x8.
					return Math.Max(width, 8) * Math.Max(height, 8) / 2;
				default:
					return width * height * sidesPerPixel;
			}
		}

		/// <summary>
		/// An extension on int, so a format value from GetTextureDimensions converts directly.
		/// </summary>
		public static TextureFormat LockwoodTextureFormatToUnity(this int format)
		{
			switch ((LockwoodTextureFormat)format)
			{
				case LockwoodTextureFormat.LWTEX_RGBA_ETC2:
					return TextureFormat.ETC2_RGBA8;
				case LockwoodTextureFormat.LWTEX_RGBA_DXT5:
					return TextureFormat.DXT5;
				case LockwoodTextureFormat.LWTEX_RGBA_PVRTC4:
					return TextureFormat.PVRTC_RGBA4;
				default:
					return TextureFormat.RGBA32;
			}
		}

		/// <summary>
		/// Fills the texture of that type at output. A clear (first draw) paints it flat grey; an
		/// item or material leaves its pixels as they are, as no item art is drawn here.
		/// </summary>
		public static void AvakinGenerator_FillTexture(TextureType type, IntPtr output, bool clear, UgcItem item = null, bool drawAllItems = true)
		{
			// Only a clear with a real pointer writes. Every other call leaves the buffer
			// untouched.
			if (output == IntPtr.Zero || !clear)
			{
				return;
			}
			AvakinGenerator_GetTextureDimensions(type, out int width, out int height, out int sidesPerPixel, out int format);
			// The size covers the whole mip chain, so the grey runs straight through every level.
			int size = AvakinGenerator_GetTextureSizeInBytes(width, height, sidesPerPixel, format);
			// One grey row of pixels, capped at the total size for chains smaller than a row.
			byte[] row = new byte[Math.Min(size, width * BYTES_PER_PIXEL)];
			for (int i = 0; i < row.Length; i += BYTES_PER_PIXEL)
			{
				row[i] = 128;
				row[i + 1] = 128;
				row[i + 2] = 128;
				row[i + 3] = 255;
			}
			// Whole rows are copied while they still fit in size; any bytes after the last whole
			// row are left as they were.
			for (int offset = 0; offset + row.Length <= size; offset += row.Length)
			{
				Marshal.Copy(row, 0, output + offset, row.Length);
			}
		}

		public static void AvakinGenerator_FillTexture(TextureType type, IntPtr output, bool firstMaterial, UgcItem item, Ugc.Core.Material material, bool drawAllItems)
		{
			// Only the first material of a call that draws all items clears the texture. Later
			// materials add nothing.
			AvakinGenerator_FillTexture(type, output, firstMaterial && drawAllItems, item, drawAllItems);
		}

		/// <summary>
		/// Picks, for each of mapCount texture maps, the first format that the device supports, the
		/// settings allow and the map's own list accepts (preferred format first, uncompressed
		/// last). Writes numReqs entries per map into result; returns how many it wrote.
		/// </summary>
		public static int AvakinGenerator_GetPreferredBundleSpecs(int preferredFormat, Configuration.TextureFormatMask supported, Configuration.TextureFormatMask allowed, int mapCount, Configuration.TextureFormatMask[] mapFormats, int numReqs, int[] result)
		{
			// A format is a candidate only if the device supports it and the settings allow it.
			Configuration.TextureFormatMask usable = supported & allowed;
			int written = 0;
			for (int map = 0; map < mapCount; ++map)
			{
				Configuration.TextureFormatMask accepted = usable;
				// A missing entry, or None, means the map adds no restriction of its own.
				if (mapFormats != null && map < mapFormats.Length && mapFormats[map] != Configuration.TextureFormatMask.None)
				{
					accepted &= mapFormats[map];
				}
				List<int> choices = new List<int>();
				// The partial compressed format is offered only when both the preferred format and
				// the accepted mask include BASIS.
				if ((preferredFormat & (int)Configuration.TextureFormatMask.BASIS) != 0 && (accepted & Configuration.TextureFormatMask.BASIS) != 0)
				{
					choices.Add((int)LockwoodTextureFormat.LWTEX_COMPRESSED_PARTIAL);
				}
				if ((accepted & Configuration.TextureFormatMask.ETC2) != 0)
				{
					choices.Add((int)LockwoodTextureFormat.LWTEX_RGBA_ETC2);
				}
				if ((accepted & Configuration.TextureFormatMask.DXT5) != 0)
				{
					choices.Add((int)LockwoodTextureFormat.LWTEX_RGBA_DXT5);
				}
				if ((accepted & Configuration.TextureFormatMask.PVRTC) != 0)
				{
					choices.Add((int)LockwoodTextureFormat.LWTEX_RGBA_PVRTC4);
				}
				// Uncompressed is always the final choice, so the list is never empty.
				choices.Add((int)LockwoodTextureFormat.LWTEX_RGBA_8888_WHOLE);
				// Once the choices run out, later requests repeat the last one. With ETC2 alone
				// accepted and numReqs 3, a map gets ETC2, RGBA, RGBA, that is 1, 0, 0. Writing
				// stops when result is full, so the return can fall short of mapCount * numReqs.
				for (int req = 0; req < numReqs && written < result.Length; ++req)
				{
					result[written++] = choices[Math.Min(req, choices.Count - 1)];
				}
			}
			return written;
		}

		public static void AvakinGenerator_GetProfileTimes(out AvakinGenerator_ProfileData profileData, int arraySize)
		{
			lock (m_Lock)
			{
				// Copies the struct under the lock. Of its fields, only avakinGeneration is ever
				// set, by FinishGenerate.
				profileData = m_ProfileData;
			}
		}

		public static void AvakinGenerator_WriteDebugMarker(int marker)
		{
			UnityEngine.Debug.Log("AvakinUnityPlugin marker " + marker);
		}
	}
}
