using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The sort options a sorting panel offers, and the sprite each option shows. A screen's own sort
/// enum (such as ShopUtils.SortType) is turned to and from these options by name.
/// </summary>
public class SortingData
{
	public enum SortType
	{
		None,
		Default,
		HighToLow,
		LowToHigh,
		AToZ,
		ZToA,
		NewToOld,
		OldToNew
	}

	public List<SortType> SortTypes { get; private set; }

	public Func<SortType, Sprite> OnSortSprite;

	public SortingData(List<SortType> sortTypes)
	{
		SortTypes = sortTypes ?? new List<SortType>();
	}

	/// <summary>The option of the same name as the value, or None.</summary>
	public static SortType GetSortType(Enum value)
	{
		return value != null && Enum.TryParse(value.ToString(), out SortType type) ? type : SortType.None;
	}

	/// <summary>The value of T of the same name as the option, or T's default.</summary>
	public static T GetSortType<T>(SortType type) where T : struct, Enum
	{
		return Enum.TryParse(type.ToString(), out T value) ? value : default;
	}

	/// <summary>The option's name in the metrics' spelling: HighToLow gives "high_to_low".</summary>
	public static string GetSortMetricName(SortType type)
	{
		string name = type.ToString();
		var builder = new StringBuilder(name.Length + 4);
		for (int i = 0; i < name.Length; i++)
		{
			char c = name[i];
			if (char.IsUpper(c) && i > 0)
			{
				builder.Append('_');
			}
			builder.Append(char.ToLowerInvariant(c));
		}

		return builder.ToString();
	}
}
