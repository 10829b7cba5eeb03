using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.Utils.Extensions;
using Inventory.Interfaces;

/// <summary>
/// One category of the item picker, of the kind it was made as: its Id, the Key it filters by, the
/// Ids of its children ("Keys"), the children themselves once joined, and the items the picker last
/// filtered into it.
/// </summary>
public class ItemPickerCategory : ItemPickerCategoryData
{
	private const string LocaKey = "ItemPicker_Tag_";

	public CategoryType CategoryType { get; private set; }

	public string Id { get; set; }

	public string Key { get; set; }

	/// <summary>A localisation key, or a text, shown instead of the one made from Key.</summary>
	public string LocalisationOverride { get; set; }

	/// <summary>When set, gives the shown text from Key; it comes before LocalisationOverride.</summary>
	public Func<string, string> LocalisationOverrideDelegate { get; set; }

	/// <summary>The Ids of the children, as the "Keys" entry names them.</summary>
	public string[] ChildrenKeys { get; private set; }

	/// <summary>Null until the first child is added.</summary>
	public List<ItemPickerCategory> ChildrenCategories { get; private set; }

	public ItemPickerCategory Parent { get; private set; }

	public bool HasChildren => ChildrenCategories != null && ChildrenCategories.Count > 0;

	/// <summary>The items the picker filtered into this category, set by the data holder.</summary>
	public List<IItemPickerItem> Items { get; set; }

	/// <summary>The category's items keep their own order rather than the picker's sort.</summary>
	public bool OverrideSort { get; set; }

	/// <summary>Whatever the picker hands the category, such as the avatar's gender.</summary>
	public object ExtraData { get; private set; }

	public ItemPickerCategory(CategoryType categoryType)
	{
		CategoryType = categoryType;
	}

	public virtual void Deserialise(Dictionary<string, object> data)
	{
		data.GetValidEntry("Id", out string id);
		Id = id;

		data.GetValidEntry("Key", out string key);
		Key = key;

		data.GetValidEntry("Keys", out string[] keys);
		ChildrenKeys = keys;
	}

	/// <summary>Copies from the argument into this instance; the children are shared, not copied.</summary>
	public void Clone(ItemPickerCategory clone)
	{
		CategoryType = clone.CategoryType;
		Id = clone.Id;
		Key = clone.Key;
		LocalisationOverride = clone.LocalisationOverride;
		LocalisationOverrideDelegate = clone.LocalisationOverrideDelegate;
		ChildrenKeys = clone.ChildrenKeys;
		ChildrenCategories = clone.ChildrenCategories;
		Parent = clone.Parent;
		ExtraData = clone.ExtraData;
	}

	/// <summary>
	/// Adds a child at the end and makes this its parent. With addToCategories the child is also
	/// registered, so GetCategory finds it by Id.
	/// </summary>
	public void AddChild(ItemPickerCategory child, bool addToCategories = true)
	{
		InsertChild(child, ChildrenCategories?.Count ?? 0, addToCategories);
	}

	public void InsertChild(ItemPickerCategory child, int index, bool addToCategories = true)
	{
		if (child == null)
		{
			return;
		}

		ChildrenCategories ??= new List<ItemPickerCategory>();
		ChildrenCategories.Insert(Math.Min(index, ChildrenCategories.Count), child);
		child.Parent = this;

		if (addToCategories && GetCategory(child.Id) == null)
		{
			GetCategories().Add(child);
		}
	}

	public void SortChildren(Comparison<ItemPickerCategory> comparison)
	{
		ChildrenCategories?.Sort(comparison);
	}

	public void SetExtraData(object extraData)
	{
		ExtraData = extraData;
	}

	/// <summary>
	/// The items of this kind of category out of the given ones, in a new list. Item keeps those of
	/// the item category Key, DataItem those of the subcategory Key, Type and Multi those of the item
	/// type Key; any other kind keeps them all.
	/// </summary>
	public virtual List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
	{
		var result = new List<IItemPickerItem>(items?.Count ?? 0);
		if (items == null)
		{
			return result;
		}

		foreach (IItemPickerItem item in items)
		{
			bool keep;
			switch (CategoryType)
			{
				case CategoryType.Item:
					keep = string.Equals(item.CategoryAsString, Key, StringComparison.Ordinal);
					break;
				case CategoryType.DataItem:
					keep = string.Equals(item.SubcategoryAsString, Key, StringComparison.Ordinal);
					break;
				case CategoryType.Type:
				case CategoryType.Multi:
					keep = string.Equals(item.TypeAsString, Key, StringComparison.Ordinal);
					break;
				default:
					keep = true;
					break;
			}

			if (keep)
			{
				result.Add(item);
			}
		}

		return result;
	}

	/// <summary>FilterItems, handing the result to the callback once done: on a later frame, as a filter run off the main thread comes back (callers finish their setup first).</summary>
	public void ThreadedFilter(List<IItemPickerItem> items, Action<List<IItemPickerItem>> onComplete)
	{
		List<IItemPickerItem> filtered = FilterItems(items);
		UniTask.Yield().ContinueWith(() => onComplete.AttemptInvoke(filtered)).Forget();
	}

	/// <summary>The children, or null when there are none.</summary>
	public virtual List<ItemPickerCategory> GetChildrenCategories(ItemPickerData data)
	{
		return ChildrenCategories;
	}

	/// <summary>
	/// True when a child is left to show: one not disabled by the data and, where the data ignores
	/// empty categories, one holding items or folding others.
	/// </summary>
	public bool HasVisibleChildren(ItemPickerData data)
	{
		List<ItemPickerCategory> children = CheckForDisabledChildren(data, GetChildrenCategories(data));
		if (children == null)
		{
			return false;
		}

		foreach (ItemPickerCategory child in children)
		{
			if (data == null || !data.IgnoreEmptyCategories || child is FolderItemPickerCategory || (child.Items != null && child.Items.Count > 0))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The categories whose Id the data does not disable, in a new list; null stays null.
	/// </summary>
	public static List<ItemPickerCategory> CheckForDisabledChildren(ItemPickerData data, List<ItemPickerCategory> categories)
	{
		if (categories == null)
		{
			return null;
		}

		var result = new List<ItemPickerCategory>(categories.Count);
		foreach (ItemPickerCategory category in categories)
		{
			if (data?.DisabledCategoryIds != null && data.DisabledCategoryIds.Contains(category.Id))
			{
				continue;
			}
			result.Add(category);
		}

		return result;
	}

	/// <summary>
	/// The delegate's text, else LocalisationOverride localised, else "ItemPicker_Tag_" and Key
	/// localised (a key with no text gives itself back).
	/// </summary>
	public virtual string GetLocalisedText()
	{
		if (LocalisationOverrideDelegate != null)
		{
			return LocalisationOverrideDelegate(Key);
		}

		if (!string.IsNullOrEmpty(LocalisationOverride))
		{
			return Brivator.Localisation.GetText(LocalisationOverride);
		}

		return Brivator.Localisation.GetText(ZString.Format("{0}{1}", LocaKey, Key));
	}

	/// <summary>The icon's file name without extension: the Key.</summary>
	public virtual string GetIconPath()
	{
		return Key;
	}
}
