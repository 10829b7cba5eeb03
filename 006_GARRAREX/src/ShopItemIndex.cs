/*
 * Pairs a lookup-table name with the kind of table it belongs to, and turns it into an item-field
 * index on demand against whatever ShopItem.DefaultLookupTable holds at the time of the call. The
 * static instances are built when the class initialises, possibly before any database has loaded.
 * Because Index() scans the table on every call, they still resolve once a database loads. Tag
 * kinds take a separate path: CacheTagTypes parses each tag name's prefix into an array that
 * IsTagType reads. IsTagType parses the name itself for indices the array doesn't cover.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A name of the item database's lookup tables (a type, category, subcategory or tag) whose index an item
/// field holds; the index is looked up in the loaded database, -1 when the database lacks the name.
/// </summary>
public sealed class ShopItemIndex
{
	/// <summary>
	/// Picks which of the lookup table's maps Index() searches.
	/// </summary>
	public enum eType
	{
		Tag,
		Type,
		Category,
		SubCategory,
	}

	/// <summary>
	/// These names come from ShopItem.eType's member names, so they must match the type table's
	/// entries, though case may differ.
	/// </summary>
	public static readonly ShopItemIndex AvakinType = Get(ShopItem.eType.Avakin.ToString(), eType.Type);
	public static readonly ShopItemIndex AreaType = Get(ShopItem.eType.Areas.ToString(), eType.Type);
	public static readonly ShopItemIndex VirtualType = Get(ShopItem.eType.Virtual.ToString(), eType.Type);
	public static readonly ShopItemIndex FurnitureType = Get(ShopItem.eType.Furniture.ToString(), eType.Type);

	public static readonly ShopItemIndex PetkinsCategory = Get("petkins", eType.Category);
	public static readonly ShopItemIndex BadgeCategory = Get("badge", eType.Category);
	public static readonly ShopItemIndex BackgroundCategory = Get("background", eType.Category);
	public static readonly ShopItemIndex ApartmentCategory = Get("apartment", eType.Category);
	public static readonly ShopItemIndex WallsCategory = Get("walls", eType.Category);
	public static readonly ShopItemIndex FloorsCategory = Get("floors", eType.Category);
	public static readonly ShopItemIndex WallHangingCategory = Get("wallhanging", eType.Category);
	public static readonly ShopItemIndex AnimationCategory = Get("animation", eType.Category);
	public static readonly ShopItemIndex FemaleCategory = Get("female01", eType.Category);
	public static readonly ShopItemIndex MaleCategory = Get("male01", eType.Category);

	public static readonly ShopItemIndex PoseSubcategory = Get("pose", eType.SubCategory);
	public static readonly ShopItemIndex DanceSubcategory = Get("dance", eType.SubCategory);
	public static readonly ShopItemIndex SetSubcategory = Get("set", eType.SubCategory);
	public static readonly ShopItemIndex InteractionSubcategory = Get("interaction", eType.SubCategory);
	public static readonly ShopItemIndex InterPoseSubcategory = Get("interpose", eType.SubCategory);
	public static readonly ShopItemIndex TattooSubcategory = Get("tattoos", eType.SubCategory);

	public static readonly ShopItemIndex FashionBronzeTag = Get("FASHION_bronze", eType.Tag);
	public static readonly ShopItemIndex FashionSilverTag = Get("FASHION_silver", eType.Tag);
	public static readonly ShopItemIndex FashionGoldTag = Get("FASHION_gold", eType.Tag);
	public static readonly ShopItemIndex VideoTag = Get("video", eType.Tag);
	public static readonly ShopItemIndex InteractiveTag = Get("interactive", eType.Tag);
	public static readonly ShopItemIndex AvaBeatsRadioTag = Get("avabeats_radio", eType.Tag);
	public static readonly ShopItemIndex AvaBeatsVisualiserTag = Get("avabeats_visualiser", eType.Tag);
	public static readonly ShopItemIndex PlanetPlayTag = Get("planetplay", eType.Tag);
	public static readonly ShopItemIndex ProfileHiddenIfOwned = Get("PROFILE_hidden_if_owned", eType.Tag);
	public static readonly ShopItemIndex ProfileHiddenIfNotOwned = Get("PROFILE_hidden_if_not_owned", eType.Tag);

	/// <summary>
	/// Holds the tag kind for each tag index as TagMap stood at the last CacheTagTypes call. It
	/// stays empty until then, so IsTagType falls back to parsing.
	/// </summary>
	private static ShopItem.eTagType[] s_TagTypes = Array.Empty<ShopItem.eTagType>();

	public string Name { get; }

	public eType Type { get; }

	private ShopItemIndex(string name, eType type)
	{
		Name = name;
		Type = type;
	}

	/// <summary>
	/// Builds a new instance on every call. Two instances with the same name and type are distinct
	/// objects, since the class doesn't override equality.
	/// </summary>
	public static ShopItemIndex Get(string name, eType type = eType.SubCategory)
	{
		return new ShopItemIndex(name, type);
	}

	/// <summary>
	/// The name's index in the loaded database's table of its kind (names compare without case); -1 when absent.
	/// </summary>
	public int Index()
	{
		var table = ShopItem.DefaultLookupTable;
		IList<string> map = null;
		switch (Type)
		{
			case eType.Tag:
				map = table?.TagMap;
				break;
			case eType.Type:
				map = table?.TypeMap;
				break;
			case eType.Category:
				map = table?.CategoryMap;
				break;
			case eType.SubCategory:
				map = table?.SubcategoryMap;
				break;
		}
		// With no database loaded the result is -1, the same as for a name the table lacks.
		if (map == null)
		{
			return -1;
		}
		// The first match wins, and OrdinalIgnoreCase lets "Avakin" match a table entry "avakin".
		for (int i = 0; i < map.Count; i++)
		{
			if (string.Equals(map[i], Name, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Reads each tag's kind from its name once, after the database has loaded.
	/// </summary>
	public static void CacheTagTypes()
	{
		// Without a loaded table the cache becomes an empty array rather than null, so IsTagType's
		// Length check still holds.
		IList<string> tags = (IList<string>)ShopItem.DefaultLookupTable?.TagMap ?? new List<string>();
		var types = new ShopItem.eTagType[tags.Count];
		for (int i = 0; i < tags.Count; i++)
		{
			types[i] = TagTypeOf(tags[i]);
		}
		s_TagTypes = types;
	}

	public static bool IsTagType(int tag, ShopItem.eTagType type)
	{
		if (tag >= 0 && tag < s_TagTypes.Length)
		{
			return s_TagTypes[tag] == type;
		}
		// Outside the cache, the kind is parsed from the current table, and an out-of-range index,
		// negative included, gives false.
		var tags = ShopItem.DefaultLookupTable?.TagMap;
		return tags != null && tag >= 0 && tag < tags.Count && TagTypeOf(tags[tag]) == type;
	}

	private static ShopItem.eTagType TagTypeOf(string tagName)
	{
		// For example, "SHOPSUBTYPE_hats" splits at 11 and parses to SHOPSUBTYPE, while
		// "FASHION_gold" has a prefix no member matches and gives NONE. A name with no underscore,
		// or one starting with it, is NONE, and the case-sensitive parse makes a lower-case prefix
		// NONE too.
		int split = tagName?.IndexOf('_') ?? -1;
		return split > 0 && Enum.TryParse(tagName.Substring(0, split), false, out ShopItem.eTagType type) ? type : ShopItem.eTagType.NONE;
	}
}
