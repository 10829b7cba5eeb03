using System.Collections.Generic;
using Assets.Scripts.UI.Data;
using GARRAREX.Utils.Extensions;

/// <summary>
/// Which social spots the travel list puts first, and in what order, and which are on for a
/// limited time: the configuration entry "SocialSpotOrdering" ({"order": [area ids],
/// "limited_time": [area ids]}). Without it nothing is put first and nothing is limited.
/// </summary>
public static class TravelSocialSpotOrdering
{
	private const string k_ConfigKey = "SocialSpotOrdering";

	/// <summary>The spaces the configuration orders, in its order; the others are left out.</summary>
	public static List<SpaceInfoDataObject> OrderList(List<SpaceInfoDataObject> spaces)
	{
		List<SpaceInfoDataObject> ordered = new List<SpaceInfoDataObject>();
		foreach (int areaId in GetIds("order"))
		{
			SpaceInfoDataObject space = spaces.Find(s => s.AreaId == areaId);
			if (space != null && !ordered.Contains(space))
			{
				ordered.Add(space);
			}
		}
		return ordered;
	}

	public static bool IsLimitedTime(int areaId)
	{
		return GetIds("limited_time").Contains(areaId);
	}

	private static List<int> GetIds(string key)
	{
		List<int> ids = new List<int>();
		if (GARRAREX.Services.Configuration.GetValue(k_ConfigKey, out Dictionary<string, object> config) && config != null && config.GetValidEntry(key, out int[] values))
		{
			ids.AddRange(values);
		}
		return ids;
	}
}
