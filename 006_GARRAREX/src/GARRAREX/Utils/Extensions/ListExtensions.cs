using System;
using System.Collections.Generic;

namespace GARRAREX.Utils.Extensions
{
	public static class ListExtensions
	{
		/// <summary>
		/// Removes every element the predicate matches; returns how many went.
		/// </summary>
		public static int RemoveIf<T>(this List<T> list, Predicate<T> match)
		{
			return list.RemoveAll(match);
		}

		/// <summary>
		/// An array cannot shrink in place: this returns a copy without the matching elements and
		/// leaves the array itself as it is.
		/// </summary>
		public static T[] RemoveIf<T>(this T[] array, Predicate<T> match)
		{
			return Array.FindAll(array, x => !match(x));
		}

		/// <summary>
		/// Removes the last element; an empty list is left as it is.
		/// </summary>
		public static void RemoveLast<T>(this List<T> list)
		{
			if (list.Count > 0)
			{
				list.RemoveAt(list.Count - 1);
			}
		}
	}
}
