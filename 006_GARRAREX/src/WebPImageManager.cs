using GARRAREX.Data.Resources;

/// <summary>
/// Size caps for WebP images loaded by URL, given as the decoder's scale hint.
/// </summary>
public static class WebPImageManager
{
	public enum MaxWebPSize
	{
		/// <summary>Decoded at reduced scale, for small icons.</summary>
		SMALL,
		/// <summary>Decoded at full size.</summary>
		FULL
	}

	public static ImageOptions.Scale GetScaleHint(MaxWebPSize lMaxSize)
	{
		return lMaxSize == MaxWebPSize.SMALL ? ImageOptions.Scale.HALF : ImageOptions.Scale.FULL;
	}
}
