using System;
using System.Collections.Generic;
using UnityEngine;
using static GARRAREX.Services;

/// <summary>
/// Sizes and sort orders the profile screens share.
/// </summary>
public static class ProfileShared
{
	/// <summary>
	/// A cell that spans the whole row of the three-column grid.
	/// </summary>
	public static readonly Vector2 FullSize = new Vector2(720f, 96f);

	/// <summary>
	/// A square cell of the three-column grid.
	/// </summary>
	public static readonly Vector2 GridSize = new Vector2(240f, 240f);

	/// <summary>
	/// A row of the editable stream list.
	/// </summary>
	public static readonly Vector2 StreamSize = new Vector2(720f, 128f);

	/// <summary>
	/// The "none" value first, then the others by name.
	/// </summary>
	public static int SortEnumByName<T>(T x, T y, T none) where T : Enum
	{
		bool xNone = x.Equals(none);
		bool yNone = y.Equals(none);
		if (xNone || yNone)
		{
			return yNone.CompareTo(xNone);
		}
		return string.Compare(x.ToString(), y.ToString(), StringComparison.Ordinal);
	}

	public static int SortBackgrounds(ShopItem x, ShopItem y)
	{
		return CompareNames(x, y);
	}

	/// <summary>
	/// Owned items first, then by name.
	/// </summary>
	public static int SortItemsByOwned(ShopItem x, ShopItem y)
	{
		int owned = User.IsItemOwned(y).CompareTo(User.IsItemOwned(x));
		return owned != 0 ? owned : CompareNames(x, y);
	}

	/// <summary>
	/// Favourites first, then owned items, then by name.
	/// </summary>
	public static int SortFaveItemsByOwned(ItemOwnedStatus x, ItemOwnedStatus y, List<string> favourites)
	{
		if (favourites != null)
		{
			int fave = favourites.Contains(y.Id).CompareTo(favourites.Contains(x.Id));
			if (fave != 0)
			{
				return fave;
			}
		}
		int owned = y.Owned.CompareTo(x.Owned);
		return owned != 0 ? owned : CompareNames(x.GetItem(), y.GetItem());
	}

	private static int CompareNames(ShopItem x, ShopItem y)
	{
		return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
	}
}
