using System;
using System.Collections.Generic;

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

	public ItemPickerData(string id)
	{
		Id = id;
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
