using System;
using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// What an item picker shows: which kind of item, which ownership, which tags an item must,
/// may or must not carry. BaseItemPickerDataHolder filters the item list by these.
/// </summary>
public class BaseItemPickerData
{
	public enum PickerType
	{
		None,
		Unknown,
		Avakin,
		Animation,
		AnimationGroup,
		AnimationSet,
		Area,
		Background,
		Badge,
		Bundle,
		Furniture,
		Golem,
		Petkin
	}

	public enum OwnedState
	{
		All,
		Owned,
		Unowned,
		WishList
	}

	/// <summary>
	/// A list of tag names. Callers set a filter to null rather than to an empty TagList.
	/// </summary>
	public class TagList
	{
		public List<string> Tags { get; private set; }

		public TagList(List<string> tags)
		{
			Tags = tags ?? new List<string>();
		}

		public int Count => Tags.Count;

		public bool Contains(string tag)
		{
			return Tags.Contains(tag);
		}

		/// <summary>True when the item carries at least one of the tags.</summary>
		public bool Any(IItemPickerItem item)
		{
			return Tags.Exists(tag => item.ContainsTag(ShopItem.DefaultLookupTable.TagMap.IndexOf(tag)));
		}

		/// <summary>True when the item carries every one of the tags.</summary>
		public bool All(IItemPickerItem item)
		{
			return Tags.TrueForAll(tag => item.ContainsTag(ShopItem.DefaultLookupTable.TagMap.IndexOf(tag)));
		}

		public override string ToString()
		{
			return string.Join(",", Tags);
		}
	}

	public OwnedState OwnershipCheck;

	public bool AllowLevelLockedItems = true;

	public bool AllowHiddenItems;

	public bool IgnoreHiddenForOwnershipCheck = true;

	/// <summary>An item must carry every one of these tags.</summary>
	public TagList RequiredTags;

	/// <summary>Like RequiredTags, for the tab the picker was opened on.</summary>
	public TagList TabRequiredTags;

	/// <summary>An item carrying one of these is shown whatever the other tag filters say.</summary>
	public TagList AlwaysIncludeTags;

	/// <summary>An item must carry at least one of these tags.</summary>
	public TagList RestrictedTags;

	/// <summary>An item carrying one of these tags is left out.</summary>
	public TagList ExcludeTags;

	/// <summary>Only the items of this gender are shown; ANY (until ChangeGender) shows all.</summary>
	public ShopItem.eGender CurrentGender { get; private set; } = ShopItem.eGender.ANY;

	/// <summary>When not null, only the items with these ids are shown (an empty list shows none).</summary>
	public List<string> SpecificItems;

	/// <summary>Native e-commerce items are shown whatever the ownership filter says.</summary>
	public bool AlwaysShowNativeEComItems;

	public bool IncludeUgcItems;

	/// <summary>Set when the filter changed in a way the hash can't see, so the items are filtered again.</summary>
	public bool IsDirty;

	/// <summary>The hash of the filter the items were last filtered with (8 hex digits), or null.</summary>
	public string FilterHash;

	/// <summary>When not empty, these are shown instead of the route's items.</summary>
	public List<IItemPickerItem> OverrideItems { get; private set; } = new List<IItemPickerItem>();

	public bool HasOverrideItems => OverrideItems.Count > 0;

	public void ChangeGender(ShopItem.eGender gender)
	{
		CurrentGender = gender;
	}

	/// <summary>A list of its own, empty, for a copy of this data.</summary>
	protected void ResetOverrideItems()
	{
		OverrideItems = new List<IItemPickerItem>();
	}

	public void AddOverrideItem(IItemPickerItem item)
	{
		OverrideItems.Add(item);
	}

	public void AddOverrideItems(IEnumerable<IItemPickerItem> items)
	{
		OverrideItems.AddRange(items);
	}

	/// <summary>A hash of every setting the item list is filtered by, as 8 hex digits.</summary>
	public string GenerateHash()
	{
		var hash = new HashCode();
		hash.Add(CurrentGender);
		hash.Add(OwnershipCheck);
		hash.Add(AllowLevelLockedItems);
		hash.Add(AllowHiddenItems);
		hash.Add(IgnoreHiddenForOwnershipCheck);
		hash.Add(AlwaysShowNativeEComItems);
		hash.Add(IncludeUgcItems);
		hash.Add(RequiredTags?.ToString());
		hash.Add(TabRequiredTags?.ToString());
		hash.Add(AlwaysIncludeTags?.ToString());
		hash.Add(RestrictedTags?.ToString());
		hash.Add(ExcludeTags?.ToString());
		hash.Add(SpecificItems == null ? null : string.Join(",", SpecificItems));
		return hash.ToHashCode().ToString("x8");
	}
}
