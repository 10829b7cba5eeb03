using Cysharp.Text;
using GARRAREX.Data.Resources;

/// <summary>
/// A brand of the shop's items, as the item database lists it: its id, its name and its logo on the CDN.
/// </summary>
public partial class BrandItem
{
	public string ID { get; }

	public string Name { get; }

	public BrandItem(string id, string name)
	{
		ID = id;
		Name = name;
	}

	public string GetThumbnailURL()
	{
		return Globals.ContentDataURL(ZString.Format("brands/{0}.webp", ID));
	}

	public ImageOptions GetImageOptions()
	{
		return ImageOptions.Default();
	}
}
