/// <summary>
/// The game's side of an area item's data message (ShopItem.g.cs): the features the area has, by name.
/// </summary>
public sealed partial class AreaData
{
	public bool HasFeature(string feature)
	{
		return Features.Contains(feature);
	}
}
