using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

/// <summary>
/// What every item picker category shares: the kinds of category that the category data's "Type"
/// entry names, and the registry of every category built from that data, found by Id.
/// </summary>
public class ItemPickerCategoryData
{
	/// <summary>
	/// The numbers are those of the "Type" entry: the marketplace's fallback tree gives 0 to its root
	/// (keyed by an item type, "Avakin"), 2 to "all" and 3 to its tag categories.
	/// </summary>
	public enum CategoryType
	{
		Type,
		Multi,
		AllTag,
		Tag,
		Item,
		DataItem,
		UGCAvacraft
	}

	private const string CategoriesKey = "Categories";

	private static readonly List<ItemPickerCategory> s_Categories = new List<ItemPickerCategory>();

	/// <summary>The registry itself; callers may add to it.</summary>
	public static List<ItemPickerCategory> GetCategories()
	{
		return s_Categories;
	}

	/// <summary>The category with this Id, or null.</summary>
	public static ItemPickerCategory GetCategory(string id)
	{
		return s_Categories.Find(x => string.Equals(x.Id, id, StringComparison.Ordinal));
	}

	/// <summary>The first category with this Key, or null.</summary>
	public static ItemPickerCategory GetCategoryByKey(string key)
	{
		return s_Categories.Find(x => string.Equals(x.Key, key, StringComparison.Ordinal));
	}

	/// <summary>Reads the "Categories" array of a hierarchy; null data is ignored.</summary>
	public static void Deserialise(Dictionary<string, object> data)
	{
		if (data == null)
		{
			return;
		}

		if (data.GetValidEntry(CategoriesKey, out Dictionary<string, object>[] categories))
		{
			DeserialiseCategories(categories);
		}
		else if (data.GetValidEntry(CategoriesKey, out object[] entries) && entries != null)
		{
			var list = new List<Dictionary<string, object>>(entries.Length);
			foreach (object entry in entries)
			{
				if (entry is Dictionary<string, object> dictionary)
				{
					list.Add(dictionary);
				}
			}
			DeserialiseCategories(list.ToArray());
		}
	}

	/// <summary>
	/// Builds one category per entry, replacing a registered one with the same Id, then joins each new
	/// category to the children its "Keys" name by Id. A child named but not found is skipped.
	/// </summary>
	public static void DeserialiseCategories(Dictionary<string, object>[] categories)
	{
		if (categories == null)
		{
			return;
		}

		var built = new List<ItemPickerCategory>(categories.Length);
		foreach (Dictionary<string, object> entry in categories)
		{
			if (entry == null)
			{
				continue;
			}

			entry.GetValidEntry("Type", out object typeValue);
			var type = (CategoryType) Convert.ToInt32(typeValue ?? 0);
			ItemPickerCategory category = Create(type);
			category.Deserialise(entry);

			int index = s_Categories.FindIndex(x => string.Equals(x.Id, category.Id, StringComparison.Ordinal));
			if (index >= 0)
			{
				s_Categories[index] = category;
			}
			else
			{
				s_Categories.Add(category);
			}
			built.Add(category);
		}

		foreach (ItemPickerCategory category in built)
		{
			if (category.ChildrenKeys == null)
			{
				continue;
			}

			foreach (string childId in category.ChildrenKeys)
			{
				ItemPickerCategory child = GetCategory(childId);
				if (child != null)
				{
					category.AddChild(child, false);
				}
			}
		}
	}

	private static ItemPickerCategory Create(CategoryType type)
	{
		switch (type)
		{
			case CategoryType.Tag:
				return new TagItemPickerCategory(type);
			case CategoryType.AllTag:
				return new AllTagItemPickerCategory();
			case CategoryType.UGCAvacraft:
				return new UgcAvacraftItemPickerCategory();
			default:
				return new ItemPickerCategory(type);
		}
	}

	/// <summary>The dance picker's tree, from the "DanceItemPicker" configuration value.</summary>
	public static void InitialiseDanceItemPickerData()
	{
		InitialiseFromConfiguration("DanceItemPicker");
	}

	/// <summary>The shop picker's tree, from the "ShopItemPicker" configuration value.</summary>
	public static void InitialiseShopItemPickerData()
	{
		InitialiseFromConfiguration("ShopItemPicker");
	}

	/// <summary>The debug picker's tree, from the "DebugItemPicker" configuration value.</summary>
	public static void InitialiseDebugItemPickerData()
	{
		InitialiseFromConfiguration("DebugItemPicker");
	}

	private static void InitialiseFromConfiguration(string key)
	{
		if (GARRAREX.Services.Configuration.GetValue(key, out Dictionary<string, object> data))
		{
			Deserialise(data);
		}
	}
}
