using GARRAREX;

/// <summary>
/// The texture formats the item's bundles are published in, for the avatar generators.
/// </summary>
public sealed partial class ShopItem
{
	/// <summary>
	/// Fills one accepted-format mask per texture map the item wants and returns how many it
	/// filled: 0 when the item names no formats (BundleFormats is 0), so any format will do. The
	/// item wants its colour map alone, or with shininess above zero every map formats can hold
	/// (its PBR maps too).
	/// </summary>
	public int GetTextureFormats(Configuration.TextureFormatMask[] formats, int shininess, out int pbrMapCount)
	{
		pbrMapCount = shininess > 0 ? formats.Length : System.Math.Min(1, formats.Length);
		if (BundleFormats == 0)
		{
			return 0;
		}

		for (int i = 0; i < pbrMapCount; ++i)
		{
			formats[i] = (Configuration.TextureFormatMask)BundleFormats;
		}

		return pbrMapCount;
	}
}
