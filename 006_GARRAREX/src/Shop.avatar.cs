using System.Collections.Generic;
using GARRAREX.Async;

public partial class Shop
{
	/// <summary>
	/// The items of a type, category and subcategory (by name; null for any) and the other filters of
	/// GetItemListSync: only the owned ones with exclusiveOwned, else owned and unowned; in the sortBy
	/// order, or its reverse when ascending is false.
	/// </summary>
	public Future<List<ShopItem>> GetItemListAsync(bool ascending, bool exclusiveOwned, string type, string category, string subcategory,
		string brandId, string tag, string name, string bundleName, string gender, string sortBy)
	{
		return WhenLoaded(() =>
		{
			List<ShopItem> items = GetItemListSync(true, !exclusiveOwned, type, category, subcategory, brandId, tag, name, bundleName, gender, sortBy);
			if (!ascending)
				items.Reverse();
			return items;
		}, null);
	}
}
