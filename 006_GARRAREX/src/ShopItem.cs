using System.Collections.Generic;
using Inventory.Interfaces;
using UnityEngine;

/// <summary>
/// The game's side of the shop item message (the fields are in ShopItem.g.cs): the names behind its indices,
/// its tags and gender. ShopItem.Thumbnail.cs holds what needs the game's services.
/// </summary>
public sealed partial class ShopItem : IInventoryItem, IBundleItem, IColourItem
{
	/// <summary>
	/// Thumbnail sizes the CDN keeps for an item; the name is the folder the thumbnail is read from.
	/// </summary>
	public enum ThumbnailSize
	{
		REGULAR,
		LARGE,
	}

	/// <summary>
	/// The avatar gender an item is made for. The lower-case and capitalised names are other spellings of the same values.
	/// </summary>
	public enum eGender
	{
		NONE,
		MALE,
		FEMALE,
		ANY,
		Male = MALE,
		Female = FEMALE,
		male = MALE,
		female = FEMALE,
	}

	/// <summary>
	/// An item that can't be bought: hidden from sale or barred from purchase.
	/// </summary>
	public bool IsExclusive => DisallowPurchase || Exclude;

	/// <summary>
	/// The gender read from the item's tags (a "male" or "female" tag), NONE when it has neither.
	/// </summary>
	public eGender Gender
	{
		get
		{
			bool male = ContainsTagName("male");
			bool female = ContainsTagName("female");
			if (male && female)
			{
				return eGender.ANY;
			}
			return male ? eGender.MALE : female ? eGender.FEMALE : eGender.NONE;
		}
	}

	/// <summary>
	/// The item types of the database's type table, by name.
	/// </summary>
	public enum eType
	{
		Avakin,
		Areas,
		Virtual,
		Furniture,
	}

	/// <summary>
	/// What a furniture item can be placed as or on, as its furniture data's flags say.
	/// </summary>
	public enum eFurnitureFeature
	{
		SurfaceObj,
		WallItem,
		FloorItem,
	}

	/// <summary>
	/// The kind of a tag, read from the upper-case prefix of its name ("SHOPSUBTYPE_…"); NONE for plain tags.
	/// </summary>
	public enum eTagType
	{
		NONE,
		SHOPSUBTYPE,
	}

	/// <summary>
	/// The names behind the database's indices: an item's Type, Category, Subcategory and Tags are indices into these.
	/// </summary>
	public sealed class LookupTable
	{
		public List<string> TypeMap = new List<string>();
		public List<string> CategoryMap = new List<string>();
		public List<string> SubcategoryMap = new List<string>();
		/// <summary>A repeated field, as the database message holds it.</summary>
		public Google.Protobuf.Collections.RepeatedField<string> TagMap = new Google.Protobuf.Collections.RepeatedField<string>();
		public List<string> BundlePathMap = new List<string>();
		public List<string> BundleExtensionMap = new List<string>();
	}

	/// <summary>
	/// The lookup table of the loaded database; null until the shop has read one.
	/// </summary>
	public static LookupTable DefaultLookupTable { get; set; }

	public string TypeAsString => NameAt(DefaultLookupTable?.TypeMap, Type);

	public string CategoryAsString => NameAt(DefaultLookupTable?.CategoryMap, Category);

	public string SubcategoryAsString => NameAt(DefaultLookupTable?.SubcategoryMap, Subcategory);

	/// <summary>
	/// The folder of the item's bundle under the data address, ending in '/'.
	/// </summary>
	public string BundlePathAsString => NameAt(DefaultLookupTable?.BundlePathMap, BundlePath);

	/// <summary>
	/// The extension of the item's bundle file, with its dot.
	/// </summary>
	public string BundleExtensionAsString => NameAt(DefaultLookupTable?.BundleExtensionMap, BundleExtension);

	/// <summary>
	/// Whether the avatar wears the item (an item of the Avakin type).
	/// </summary>
	public bool IsEquipment => TypeAsString == eType.Avakin.ToString();

	/// <summary>
	/// The avatar slot a worn item goes in: its subcategory.
	/// </summary>
	public string SlotName => GetActualSubcategory();

	/// <summary>
	/// Set where a shop front recommends the item, with its place among the recommended.
	/// </summary>
	public bool Recommended { get; set; }

	public int RecommendedIndex { get; set; }

	public string GetActualSubcategory()
	{
		return SubcategoryAsString;
	}

	private static string NameAt(List<string> map, int index)
	{
		return map != null && index >= 0 && index < map.Count ? map[index] : string.Empty;
	}

	public bool ContainsTag(int tagIdx)
	{
		return Tags.Contains(tagIdx);
	}

	private bool ContainsTagName(string tagName)
	{
		int index = DefaultLookupTable?.TagMap?.IndexOf(tagName) ?? -1;
		return index >= 0 && ContainsTag(index);
	}

	/// <summary>
	/// Whether this client supports every feature version the item requires.
	/// </summary>
	public bool AreFeatureRequirementsMet()
	{
		return Requirements == null || Shop.AreFeaturesSupported(Requirements);
	}

	/// <summary>
	/// The colour the item shows before the player picks one (white when it has no colour settings).
	/// </summary>
	public Color32 DefaultColor => ColorParams != null ? ColorParams.DefaultColorAsColor32 : new Color32(255, 255, 255, 255);

	/// <summary>
	/// Whether the player can choose between colours for this item.
	/// </summary>
	public bool HasColorSets => Shop.GetColourList(ColorParams).Count > 1;

	public bool HasFeature(eFurnitureFeature lFurnitureFeature)
	{
		if (FurnitureParams == null)
		{
			return false;
		}
		switch (lFurnitureFeature)
		{
			case eFurnitureFeature.SurfaceObj:
				return FurnitureParams.SurfaceObj;
			case eFurnitureFeature.WallItem:
				return FurnitureParams.WallItem;
			case eFurnitureFeature.FloorItem:
				return FurnitureParams.FloorItem;
			default:
				return false;
		}
	}
}
