using Brivator;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Streaming
{
	/// <summary>
	/// One streamed avatar texture: the full-size source it was made from (size, format, mip count,
	/// priority), the Unity texture holding its current mip level, and the level the streaming
	/// system wants (DesiredMipLevel) or is forced to (ForceMipLevel, -1 when free). CacheKey names
	/// the file that keeps its full mip chain on disk.
	/// </summary>
	public sealed class TextureStream
	{
		public TextureStream(in AvakinTextureStreamSystem.TextureDescription lDescription, string lCacheKey, int lCurrentMipLevel, Texture2D lTexture)
		{
			Name = lDescription.Name;
			SourceWidth = lDescription.Width;
			SourceHeight = lDescription.Height;
			SourceFormat = lDescription.Format;
			SourceMipCount = Texture2DExtension.GetMipmapCount(lDescription.Width, lDescription.Height);
			Priority = lDescription.Priority;
			CacheKey = lCacheKey;
			CurrentMipLevel = lCurrentMipLevel;
			UnityTexture = lTexture;
		}

		public string Name { get; }

		public int SourceWidth { get; }

		public int SourceHeight { get; }

		public TextureFormat SourceFormat { get; }

		public int SourceMipCount { get; }

		public AvakinTextureStreamSystem.TexturePriority Priority { get; }

		public string CacheKey { get; }

		public Texture2D UnityTexture { get; }

		public int CurrentMipLevel { get; set; }

		/// <summary>
		/// The level the texture should be at; 0 (full size) unless set lower.
		/// </summary>
		public int DesiredMipLevel { get; set; }

		/// <summary>
		/// A level the texture is held at whatever the memory budget; -1 leaves it to the system.
		/// </summary>
		public int ForceMipLevel { get; set; } = -1;

		/// <summary>
		/// Set once reading the disk copy failed; the texture is then never raised from disk again.
		/// </summary>
		public bool DiskCopyCorrupted { get; set; }
	}
}
