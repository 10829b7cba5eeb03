using System;
using System.Collections.Generic;
using System.Linq;
using GARRAREX;
using GARRAREX.Async;

/// <summary>
/// The shop's queries by ownership (the signed-in user's inventory, through the game's services).
/// </summary>
public partial class Shop
{
	/// <summary>
	/// The owned and/or unowned items that pass the filter; hidden items only when asked for.
	/// </summary>
	public Future<List<ShopItem>> GetItemsAsync(bool owned, bool unowned, Predicate<ShopItem> filter, bool includeHidden, Action<Future<List<ShopItem>>> callback)
	{
		return WhenLoaded(() => m_Items.Values.Where(item => Matches(item, owned, unowned, includeHidden) && (filter == null || filter(item))).ToList(), callback);
	}

	/// <summary>
	/// The owned and/or unowned items of a type, category and subcategory (by name; null for any), of a brand,
	/// with a tag, a name or a bundle name, for a gender; sorted by name, cost or release date when asked.
	/// Prices are the database's: the stand-in server keeps no prices by country, so useCountryPrice changes none.
	/// </summary>
	public List<ShopItem> GetItemListSync(bool owned = true, bool unowned = true, string type = null, string category = null, string subcategory = null,
		string brandId = null, string tag = null, string name = null, string bundleName = null, string gender = null, string sortBy = null,
		bool includeHidden = false, bool useCountryPrice = false)
	{
		var items = m_Items.Values.Where(item => Matches(item, owned, unowned, includeHidden)
			&& (type == null || string.Equals(item.TypeAsString, type, StringComparison.OrdinalIgnoreCase))
			&& (category == null || string.Equals(item.CategoryAsString, category, StringComparison.OrdinalIgnoreCase))
			&& (subcategory == null || string.Equals(item.SubcategoryAsString, subcategory, StringComparison.OrdinalIgnoreCase))
			&& (brandId == null || item.BrandID == brandId)
			&& (tag == null || item.Tags.Contains(ShopItem.DefaultLookupTable?.TagMap?.IndexOf(tag) ?? -1))
			&& (name == null || (item.Name ?? string.Empty).IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
			&& (bundleName == null || item.BundleName == bundleName)
			&& (gender == null || string.Equals(item.Gender.ToString(), gender, StringComparison.OrdinalIgnoreCase)));

		switch (sortBy)
		{
			case "name":
				return items.OrderBy(item => item.Name, StringComparer.OrdinalIgnoreCase).ToList();
			case "cost":
				return items.OrderBy(item => item.Cost).ToList();
			case "release":
				return items.OrderByDescending(item => item.ReleaseDate).ToList();
			default:
				return items.ToList();
		}
	}

	public Future<List<ShopItem>> GetItemListAsync(bool owned = true, bool unowned = true, string type = null, string category = null, string subcategory = null,
		string brandId = null, string tag = null, string name = null, string bundleName = null, string gender = null, string sortBy = null,
		bool includeHidden = false, bool useCountryPrice = false)
	{
		return WhenLoaded(() => GetItemListSync(owned, unowned, type, category, subcategory, brandId, tag, name, bundleName, gender, sortBy, includeHidden, useCountryPrice), null);
	}

	private static bool Matches(ShopItem item, bool owned, bool unowned, bool includeHidden)
	{
		bool isOwned = item.IsOwned;
		return (includeHidden || !item.Hidden) && ((owned && isOwned) || (unowned && !isOwned));
	}

	/// <summary>
	/// The items with these ids that are owned and/or unowned and pass the filter, in the ids' order.
	/// </summary>
	public Future<List<ShopItem>> GetItemListByIDsAsync(IEnumerable<string> ids, bool owned, bool unowned, Predicate<ShopItem> filter, bool includeHidden, Action<Future<List<ShopItem>>> callback)
	{
		return WhenLoaded(() => ids.Select(GetItemSync).Where(item => item != null && Matches(item, owned, unowned, includeHidden) && (filter == null || filter(item))).ToList(), callback);
	}

	/// <summary>
	/// The bundle items that are owned and/or unowned.
	/// </summary>
	public Future<List<ShopItem>> GetBundleItemsAsync(bool owned, bool unowned, bool includeHidden)
	{
		return WhenLoaded(() => m_Items.Values.Where(item => item.IsBundle && Matches(item, owned, unowned, includeHidden)).ToList(), null);
	}

	/// <summary>The area items (apartments and other spaces) of the game's shop database.</summary>
	public static IEnumerable<ShopItem> GetAreaShopItemEnumerable()
	{
		int areaType = ShopItemIndex.AreaType.Index();
		return Services.Shop.m_Items.Values.Where(item => item.Type == areaType);
	}

	/// <summary>Counts the player's owned items by kind; clothes by the gender they are made for.</summary>
	public OwnedItemCounts CountOwnedItems()
	{
		var counts = new OwnedItemCounts();
		foreach (ShopItem item in m_Items.Values)
		{
			if (!Services.User.IsItemIdOwned(item.ID))
			{
				continue;
			}

			if (item.Type == ShopItemIndex.AreaType.Index())
			{
				counts.Apartments++;
			}
			else if (item.Category == ShopItemIndex.WallsCategory.Index() || item.Category == ShopItemIndex.FloorsCategory.Index())
			{
				counts.FloorWalls++;
			}
			else if (item.Type == ShopItemIndex.FurnitureType.Index())
			{
				counts.Furniture++;
			}
			else if (item.Category == ShopItemIndex.AnimationCategory.Index())
			{
				counts.Animations++;
			}
			else if (item.Category == ShopItemIndex.PetkinsCategory.Index())
			{
				counts.Petkins++;
			}
			else if (item.IsEquipment)
			{
				if (item.Gender == ShopItem.eGender.FEMALE)
				{
					counts.FemaleClothes++;
				}
				else if (item.Gender == ShopItem.eGender.MALE)
				{
					counts.MaleClothes++;
				}
			}
		}

		return counts;
	}

	/// <summary>
	/// For a subscriber, shows the subscription items (free to subscribers) that the database
	/// hides from everyone else: those hidden with no other reason than the subscription.
	/// </summary>
	public void ShowFreeSubscriptionItems()
	{
		if (!Services.User.IsSubscribed)
		{
			return;
		}

		foreach (ShopItem item in m_Items.Values)
		{
			if (item.Subscription && item.Hidden
			    && (string.IsNullOrEmpty(item.HiddenReason) || item.HiddenReason.Equals("subscription", StringComparison.OrdinalIgnoreCase)))
			{
				item.Hidden = false;
			}
		}
	}

	/// <summary>
	/// Rebuilds the list of the shop items of the furniture placed in the area (its layout's
	/// furniture ids, each once), once the database has them; the list's listeners hear of it.
	/// </summary>
	public System.Collections.IEnumerator RefreshApartmentFurnitureList(Area area)
	{
		List<string> ids = area?.furnitureList?.Distinct().ToList() ?? new List<string>();
		Future<List<ShopItem>> request = GetItemsAsync(ids);
		while (!request.IsDone)
		{
			yield return null;
		}

		ApartmentFurnitureList.Clear();
		if (request.IsSuccess)
		{
			ApartmentFurnitureList.AddRange(request.Get());
		}
		m_OnApartmentFurnitureListRefreshedEvent?.Invoke(ApartmentFurnitureList);
	}
}
