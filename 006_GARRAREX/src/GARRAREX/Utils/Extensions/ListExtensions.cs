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
