using System;
using GARRAREX.UI.DynamicAtlas;
using Unity.SharpZipLib.Zip;
using UnityEngine;

namespace GARRAREX.UI.Emoji
{
	/// <summary>
	/// The emoji atlases: each emoji's image is read from the emoji package (a zip of
	/// pre-compressed images, one package per texture format) into fixed-size places on shared
	/// atlas textures the emoji sprite asset draws from.
	/// </summary>
	public class EmojiAtlasHandler : DynamicAtlasHandler<EmojiSegment>
	{
		private const string AtlasName = "Emoji";

		private readonly ZipFile m_ZipFile;

		public EmojiAtlasHandler(ZipFile zipFile, int[] atlasSizes, Vector2 emojiSize)
			: base(AtlasName, atlasSizes, emojiSize, 0, GetTextureFormat())
		{
			m_ZipFile = zipFile;
		}

		/// <summary>
		/// The format the emoji images are decoded to, which also names the package folder. The
		/// images are held as decoded pixels, so this is uncompressed RGBA32.
		/// </summary>
		public static TextureFormat GetTextureFormat()
		{
			return TextureFormat.RGBA32;
		}

		/// <summary>
		/// Starts loading the emoji's image from the package; a second request for the same emoji
		/// joins the running load. The callback gets the task once the image is in an atlas.
		/// </summary>
		public ImageLoadTask AddEmoji(EmojiData emoji, Action<ImageLoadTask> callback)
		{
			return LoadPVR(m_ZipFile, emoji.FileName, callback, emoji.FileName);
		}

		/// <summary>
		/// Stops a load nothing waits for any more.
		/// </summary>
		public void AbortLoad(EmojiData emoji)
		{
			if (emoji != null && TryGetImageLoadTask(m_ZipFile, emoji.FileName, out ImageLoadTask task))
			{
				task.Dispose();
			}
		}

		public Texture2D GetTexture(int atlasIndex)
		{
			return GetAtlas(atlasIndex)?.Texture;
		}
	}
}
