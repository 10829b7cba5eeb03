using System;
using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// The data of one item picker page: its id, the route of categories down to the one shown,
/// and how the page shows itself (prices, buttons, snapping, texts).
/// </summary>
public class ItemPickerData : BaseItemPickerData
{
	public enum PriceDisplay
	{
		None,
		Default,
		Always,
		Never,
		Shop
	}

	[Flags]
	public enum ButtonTypes
	{
		None = 0,
		Exit = 1 << 0,
		Back = 1 << 1,
		Close = 1 << 2,
		Next = 1 << 3,
		Confirm = 1 << 4,
		Purchase = 1 << 5,
		BuyItems = 1 << 6,
		Cart = 1 << 7,
		ShowCart = 1 << 8,
		ShowMarket = 1 << 9,
		AddToOutfit = 1 << 10,
		Share = 1 << 11,
		Info = 1 << 12,
		Detail = 1 << 13,
		Sort = 1 << 14,
		Undo = 1 << 15,
		Zoom = 1 << 16,
		Left = 1 << 17,
		Right = 1 << 18,
		RANDOM = 1 << 19,
		Colour1 = 1 << 20,
		Colour2 = 1 << 21,
		Make_Up = 1 << 22,
		ToggleUnderwear = 1 << 23,
		Equipped = 1 << 24,
		Dressuponly = 1 << 25,
		Feature_Banner = 1 << 26,
		CloseSearchBar = 1 << 27,
		Search = 1 << 28,
		ALL = ~0
	}

	public enum SnapType
	{
		None,
		SnapToFirst,
		SelectFirst,
		EquipFirst
	}

	public string Id { get; private set; }

	/// <summary>The categories from the root down to the one shown, in that order.</summary>
	public List<ItemPickerCategory> Route { get; private set; } = new List<ItemPickerCategory>();

	public PriceDisplay PriceDisplayType = PriceDisplay.Default;

	public ButtonTypes ButtonsToHide = ButtonTypes.None;

	public SnapType Snap = SnapType.None;

	public bool ExitHasItemChecks = true;

	public bool NextActionHasItemChecks = true;

	public bool NextControlledExternally;

	public bool IgnoreEmptyCategories = true;

	/// <summary>When the only child category is the "all" one, no child categories are listed.</summary>
	public bool RemoveAllIfOnlyChild = true;

	public string NextButtonText;

	public string NoItemsText;

	public State_ItemPicker.TitleState TitleState = State_ItemPicker.TitleState.Back;

	/// <summary>Shown as the title instead of the category's text when set.</summary>
	public string OverrideTitle;

	public bool HasOverrideTitle => !string.IsNullOrEmpty(OverrideTitle);

	/// <summary>A one-shot data is dropped from the holder when the picker backs out of it.</summary>
	public bool IsOneShot;

	public string NextButtonIcon;

	/// <summary>Categories with these ids are not listed.</summary>
	public List<string> DisabledCategoryIds;

	/// <summary>When not empty, only items of these brands are shown.</summary>
	public List<string> BrandIDs = new List<string>();

	/// <summary>Set when the selection was made from outside the picker, so the picker keeps it.</summary>
	public bool SelectedSetExternally;

	/// <summary>With this, pressing an equipped item equips it again rather than taking it off.</summary>
	public bool AlwaysTryAndSelect;

	public States.Marketplace.MarketplaceState.VideoState VideoState = States.Marketplace.MarketplaceState.VideoState.Disabled;

	/// <summary>The equipped item of each slot, by the item's actual subcategory.</summary>
	public Dictionary<string, IItemPickerItem> Equipped { get; private set; } = new Dictionary<string, IItemPickerItem>();

	/// <summary>The items picked most recently, newest first.</summary>
	public List<IItemPickerItem> RecentItems { get; private set; } = new List<IItemPickerItem>();

	/// <summary>What the route's categories are handed (the avatar's gender string, e.g. "female01").</summary>
	public object ExtraInfo { get; private set; }

	public ItemPickerData(string id)
	{
		Id = id;
	}

	/// <summary>A page of exactly these items, for an avatar of that gender.</summary>
	public ItemPickerData(string id, bool isFemale, IEnumerable<ShopItem> items) : this(id)
	{
		ChangeGender(isFemale ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE);
		if (items != null)
		{
			AddOverrideItems(items);
		}
	}

	/// <summary>
	/// A new data of this id with this one's filters and settings, an empty route and no override
	/// items; the equipped and recent items are shared.
	/// </summary>
	public ItemPickerData Clone(string id)
	{
		var clone = (ItemPickerData)MemberwiseClone();
		clone.Id = id;
		clone.Route = new List<ItemPickerCategory>();
		clone.ResetOverrideItems();
		clone.BrandIDs = new List<string>(BrandIDs);
		clone.FilterHash = null;
		return clone;
	}

	/// <summary>The last category of the route, or null when the route is empty.</summary>
	public ItemPickerCategory GetLast()
	{
		return Route.Count > 0 ? Route[Route.Count - 1] : null;
	}

	/// <summary>Goes one category back up the route; an empty route stays empty.</summary>
	public void PopLast()
	{
		if (Route.Count > 0)
		{
			Route.RemoveAt(Route.Count - 1);
		}
	}

	public bool IsInRoute(ItemPickerCategory category)
	{
		return Route.Contains(category);
	}

	/// <summary>Takes a copy of another route, so popping one leaves the other as it is.</summary>
	public void CloneRoute(List<ItemPickerCategory> route)
	{
		Route = new List<ItemPickerCategory>(route);
	}

	/// <summary>Hands the extra info to every category of the route and to their children.</summary>
	public void UpdateExtraInfo(object extraInfo)
	{
		ExtraInfo = extraInfo;
		foreach (ItemPickerCategory category in Route)
		{
			category.SetExtraData(extraInfo);
			if (category.ChildrenCategories != null)
			{
				foreach (ItemPickerCategory child in category.ChildrenCategories)
				{
					child.SetExtraData(extraInfo);
				}
			}
		}
	}

	/// <summary>Equips the item in its slot (a hand item in the hand the picker targets), taking off what was there.</summary>
	public void Equip(IItemPickerItem item)
	{
		Equipped[Valmetix.HandSlots.Map(item.GetActualSubcategory())] = item;
	}

	/// <summary>Takes the item off when it is the one in its slot.</summary>
	public void Unequip(IItemPickerItem item)
	{
		string key = Valmetix.HandSlots.Map(item.GetActualSubcategory());
		if (Equipped.TryGetValue(key, out IItemPickerItem equipped) && equipped != null && equipped.ID == item.ID)
		{
			Equipped.Remove(key);
		}
	}

	public void UnequipAll()
	{
		Equipped.Clear();
	}

	/// <summary>Puts the item first among the recent ones, once.</summary>
	public void AddRecent(IItemPickerItem item)
	{
		RecentItems.Remove(item);
		RecentItems.Insert(0, item);
	}

	/// <summary>Adds the brand to the filter, or takes it out when it is there.</summary>
	public void ToggleBrand(string brand)
	{
		if (!BrandIDs.Remove(brand))
		{
			BrandIDs.Add(brand);
		}
	}

	public void ClearBrands()
	{
		BrandIDs.Clear();
	}

	/// <summary>Takes over the equipped and recent items of the data shown before this one.</summary>
	public void PassItemData(ItemPickerData previous)
	{
		if (previous == null || previous == this)
		{
			return;
		}

		Equipped = new Dictionary<string, IItemPickerItem>(previous.Equipped);
		RecentItems = new List<IItemPickerItem>(previous.RecentItems);
	}

	/// <summary>Goes one category further down the route.</summary>
	public void AddRoute(ItemPickerCategory category)
	{
		Route.Add(category);
	}

	/// <summary>The first category of the route, or null when the route is empty.</summary>
	public ItemPickerCategory GetFirst()
	{
		return Route.Count > 0 ? Route[0] : null;
	}
}
