namespace GARRAREX.Data.Resources
{
	/// <summary>
	/// Resource options of an image: hints for the WebP decoder (half or quarter scale, reduced
	/// colour range), whether the image is user-made, and mipmaps for its texture.
	/// </summary>
	public class ImageOptions : ResourceOptions
	{
		public enum Scale
		{
			FULL,
			HALF,
			QUARTER,
			HALF_SIZE = HALF,
			FULL_SIZE = FULL,
			QUARTER_SIZE = QUARTER,
		}

		public enum ColorRange
		{
			FULL,
			REDUCED
		}

		public Scale ScaleHint { get; protected set; } = Scale.FULL;

		public ColorRange ColorRangeHint { get; protected set; } = ColorRange.FULL;

		public bool UserGenerated { get; protected set; }

		public bool GenerateMipmaps { get; protected set; }

		protected ImageOptions()
		{
		}

		public static new ImageOptions Default()
		{
			return Create(ResourceOptions.Default());
		}

		/// <summary>
		/// Image options with the settings of lOptions (the defaults when it is null); an
		/// ImageOptions keeps its image hints too.
		/// </summary>
		public static ImageOptions Create(ResourceOptions lOptions)
		{
			var lImage = new ImageOptions();
			if (lOptions == null)
			{
				lOptions = ResourceOptions.Default();
			}
#pragma warning disable CS0618
			lImage.CustomHandler = lOptions.CustomHandler;
#pragma warning restore CS0618
			lImage.Version = lOptions.Version;
			lImage.CRC32 = lOptions.CRC32;
			lImage.ETag = lOptions.ETag;
			lImage.PreCache = lOptions.PreCache;
			lImage.ResourceReadMode = lOptions.ResourceReadMode;
			lImage.ResourceWriteMode = lOptions.ResourceWriteMode;
			lImage.ResourcePriority = lOptions.ResourcePriority;
			lImage.ChannelMask = lOptions.ChannelMask;
			lImage.Cache = lOptions.Cache;
			lImage.CustomCacheKey = lOptions.CustomCacheKey;
			lImage.CustomExpiration = lOptions.CustomExpiration;
			lImage.EnableFallbackImage = lOptions.EnableFallbackImage;
			lImage.EnableLogging = lOptions.EnableLogging;
			lImage.ResourceBehaviour = lOptions.ResourceBehaviour;
			if (lOptions is ImageOptions lOther)
			{
				lImage.ScaleHint = lOther.ScaleHint;
				lImage.ColorRangeHint = lOther.ColorRangeHint;
				lImage.UserGenerated = lOther.UserGenerated;
				lImage.GenerateMipmaps = lOther.GenerateMipmaps;
			}
			return lImage;
		}

		public ImageOptions SetScaleHint(Scale lScale)
		{
			ScaleHint = lScale;
			return this;
		}

		public ImageOptions SetColorRangeHint(ColorRange lRange)
		{
			ColorRangeHint = lRange;
			return this;
		}

		public ImageOptions SetUserGenerated(bool lUserGenerated)
		{
			UserGenerated = lUserGenerated;
			return this;
		}

		public ImageOptions SetGenerateMipmaps(bool lGenerateMipmaps)
		{
			GenerateMipmaps = lGenerateMipmaps;
			return this;
		}
	}
}
