using UnityEngine;

namespace GARRAREX.Graphics
{
	/// <summary>The file formats an image download can be, told apart by their first bytes.</summary>
	public enum ImageFileFormat
	{
		UNKNOWN,
		PNG,
		JPEG,
		WEBP,
		GIF,
		JPG = JPEG,
	}

	public static class ImageUtils
	{
		/// <summary>The format the bytes' signature names; UNKNOWN for anything else (or too few bytes).</summary>
		public static ImageFileFormat GetImageFileFormat(byte[] data)
		{
			if (data == null || data.Length < 4)
			{
				return ImageFileFormat.UNKNOWN;
			}
			if (data.Length >= 8 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G'
				&& data[4] == 0x0D && data[5] == 0x0A && data[6] == 0x1A && data[7] == 0x0A)
			{
				return ImageFileFormat.PNG;
			}
			if (data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF)
			{
				return ImageFileFormat.JPEG;
			}
			if (data.Length >= 12 && data[0] == (byte)'R' && data[1] == (byte)'I' && data[2] == (byte)'F' && data[3] == (byte)'F'
				&& data[8] == (byte)'W' && data[9] == (byte)'E' && data[10] == (byte)'B' && data[11] == (byte)'P')
			{
				return ImageFileFormat.WEBP;
			}
			if (data[0] == (byte)'G' && data[1] == (byte)'I' && data[2] == (byte)'F' && data[3] == (byte)'8')
			{
				return ImageFileFormat.GIF;
			}
			return ImageFileFormat.UNKNOWN;
		}

		/// <summary>Whether the texture's pixels can be read and written one by one (an uncompressed format).</summary>
		public static bool IsEditableFormat(TextureFormat format)
		{
			switch (format)
			{
				case TextureFormat.Alpha8:
				case TextureFormat.ARGB4444:
				case TextureFormat.RGB24:
				case TextureFormat.RGBA32:
				case TextureFormat.ARGB32:
				case TextureFormat.RGB565:
				case TextureFormat.R16:
				case TextureFormat.RGBA4444:
				case TextureFormat.BGRA32:
				case TextureFormat.RHalf:
				case TextureFormat.RGHalf:
				case TextureFormat.RGBAHalf:
				case TextureFormat.RFloat:
				case TextureFormat.RGFloat:
				case TextureFormat.RGBAFloat:
					return true;
				default:
					return false;
			}
		}
	}
}
