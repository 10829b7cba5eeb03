/// <summary>
/// The game's side of an area item's data message (ShopItem.g.cs): the features the area has, by name.
/// </summary>
public sealed partial class AreaData
{
	/// <summary>
	/// The area's scene: its shop item's bundle path and name (e.g. "Areas/Apartment/apartment01"); the
	/// shop sets it when it reads the item.
	/// </summary>
	public string AreaPath { get; set; }

	public bool HasFeature(string feature)
	{
		return Features.Contains(feature);
	}
}
