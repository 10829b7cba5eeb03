using System.IO;
using UnityEngine;

/// <summary>
/// Reads the textures of Lockwood bundles: PVR version 3 files (a 52-byte header, the
/// meta data, then the pixel data of the top mip level first).
/// </summary>
public static class LockwoodTexture
{
	private const uint k_PVRVersion = 0x03525650;
	// Pixel format 'r','g','b','a' with 8 bits per channel.
	private const ulong k_RGBA8888 = 0x0808080861626772UL;
	private const ulong k_PVRTC_4BPP_RGBA = 3;
	private const ulong k_ETC2_RGBA = 23;

	/// <summary>The texture in lStream, or null when it is not a PVR v3 file.</summary>
	public static Texture2D LoadPVR(Stream lStream)
	{
		using (BinaryReader lReader = new BinaryReader(lStream, System.Text.Encoding.UTF8, true))
		{
			if (lStream.Length - lStream.Position < 52 || lReader.ReadUInt32() != k_PVRVersion)
			{
				return null;
			}
			lReader.ReadUInt32(); // flags
			ulong lPixelFormat = lReader.ReadUInt64();
			lReader.ReadUInt32(); // colour space
			lReader.ReadUInt32(); // channel type
			int lHeight = (int)lReader.ReadUInt32();
			int lWidth = (int)lReader.ReadUInt32();
			lReader.ReadUInt32(); // depth
			lReader.ReadUInt32(); // surfaces
			lReader.ReadUInt32(); // faces
			int lMipCount = (int)lReader.ReadUInt32();
			int lMetaSize = (int)lReader.ReadUInt32();
			lReader.ReadBytes(lMetaSize);

			TextureFormat lFormat = lPixelFormat == k_RGBA8888 ? TextureFormat.RGBA32
				: lPixelFormat == k_PVRTC_4BPP_RGBA ? TextureFormat.PVRTC_RGBA4
				: lPixelFormat == k_ETC2_RGBA ? TextureFormat.ETC2_RGBA8
				: TextureFormat.RGBA32;
			Texture2D lTexture = new Texture2D(lWidth, lHeight, lFormat, lMipCount > 1);
			lTexture.LoadRawTextureData(lReader.ReadBytes((int)(lStream.Length - lStream.Position)));
			lTexture.Apply(false);
			return lTexture;
		}
	}
}
