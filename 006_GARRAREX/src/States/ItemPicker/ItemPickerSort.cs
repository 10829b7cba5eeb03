using System;
using System.Collections.Generic;
using GARRAREX;
using Inventory.Interfaces;

/// <summary>
/// The item picker's orders: by tier tags (items carrying the first tier tag come first, untiered
/// items last), by id, and owned items first.
/// </summary>
public class ItemPickerSort : IComparer<IItemPickerItem>
{
	private readonly List<int> m_TagOrder;

	/// <summary>Tag indices (of ShopItem.DefaultLookupTable.TagMap), first tier first.</summary>
	public ItemPickerSort(List<int> tagOrder)
	{
		m_TagOrder = tagOrder ?? new List<int>();
	}

	public int Compare(IItemPickerItem x, IItemPickerItem y)
	{
		int result = GetTier(x).CompareTo(GetTier(y));
		return result != 0 ? result : CompareId(x, y);
	}

	/// <summary>The position of the first tier tag the item carries, or past the last tier.</summary>
	private int GetTier(IItemPickerItem item)
	{
		for (int i = 0; i < m_TagOrder.Count; i++)
		{
			if (m_TagOrder[i] >= 0 && item.ContainsTag(m_TagOrder[i]))
			{
				return i;
			}
		}

		return m_TagOrder.Count;
	}

	public static int CompareId(IItemPickerItem x, IItemPickerItem y)
	{
		return string.CompareOrdinal(x?.ID, y?.ID);
	}

	/// <summary>Owned items before unowned ones; each group keeps the id order.</summary>
	public static int CompareOwned(IItemPickerItem x, IItemPickerItem y)
	{
		bool ownedX = x != null && Services.User.IsItemIdOwned(x.ID);
		bool ownedY = y != null && Services.User.IsItemIdOwned(y.ID);
		if (ownedX != ownedY)
		{
			return ownedX ? -1 : 1;
		}

		return CompareId(x, y);
	}
}
