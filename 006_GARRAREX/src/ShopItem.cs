using System.Collections.Generic;

/// <summary>
/// The game's side of the shop item message (the fields are in ShopItem.g.cs): the names behind its indices,
/// its tags and gender. ShopItem.Thumbnail.cs holds what needs the game's services.
/// </summary>
public sealed partial class ShopItem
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
		public List<string> TagMap = new List<string>();
	}

	/// <summary>
	/// The lookup table of the loaded database; null until the shop has read one.
	/// </summary>
	public static LookupTable DefaultLookupTable { get; set; }

	public string TypeAsString => NameAt(DefaultLookupTable?.TypeMap, Type);

	public string CategoryAsString => NameAt(DefaultLookupTable?.CategoryMap, Category);

	public string SubcategoryAsString => NameAt(DefaultLookupTable?.SubcategoryMap, Subcategory);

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
}
