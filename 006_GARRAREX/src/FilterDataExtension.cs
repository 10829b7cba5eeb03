using System;
using System.Collections.Generic;

/// <summary>Copies of filter lists, so a screen can change its filters and still cancel.</summary>
public static class FilterDataExtension
{
	/// <summary>A new list of copies of the filters (each filter clones itself).</summary>
	public static List<FilterData> DeepClone(this List<FilterData> filters)
	{
		var result = new List<FilterData>(filters.Count);
		foreach (FilterData filter in filters)
		{
			result.Add(filter is ICloneable cloneable ? (FilterData)cloneable.Clone() : filter);
		}

		return result;
	}
}
