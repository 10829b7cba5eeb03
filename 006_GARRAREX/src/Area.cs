using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Newtonsoft.Json;

/// <summary>
/// One area (a scene or an apartment) as the SmartFox zone describes it: its id, owner, header,
/// layout and furniture, and its rating as the web service last gave it.
/// </summary>
public class Area
{
	public int areaId = -1;
	public string ownerId;
	public string title;
	public HeaderData header;
	/// <summary>How long ago the area was created, in milliseconds, as the zone last said.</summary>
	public long age;
	public DateTime lastUpdated;
	public float rating;
	public int userCount;
	public Dictionary<string, object> layoutDict;
	public List<string> furnitureList = new List<string>();

	/// <summary>
	/// Reads an area from the zone's JSON: "id", "n" (name), "o" (owner), "c" (users),
	/// "age_ms", "ra" (the mean rating), "header" and "layout" (its "f" entry lists the furniture ids).
	/// </summary>
	public static Area GenerateAreaFromSmartFox(Dictionary<string, object> json)
	{
		Area area = new Area();
		if (json == null)
		{
			return area;
		}
		json.GetValidEntry("id", out area.areaId, -1);
		json.GetValidEntry("n", out area.title, string.Empty);
		json.GetValidEntry("o", out area.ownerId, null);
		json.GetValidEntry("c", out area.userCount, 0);
		json.GetValidEntry("age_ms", out area.age, 0L);
		json.GetValidEntry("ra", out area.rating, 0f);
		area.lastUpdated = DateTime.UtcNow.AddMilliseconds(-area.age);
		area.header = HeaderData.CreateHeaderData(json);
		if (string.IsNullOrEmpty(area.ownerId) && area.header != null)
		{
			area.ownerId = area.header.ownerId;
		}
		json.GetValidEntry("layout", out area.layoutDict, null);
		if (area.layoutDict != null && area.layoutDict.GetValidEntry("f", out List<object> furniture, null))
		{
			foreach (object item in furniture)
			{
				area.furnitureList.Add(Convert.ToString(item));
			}
		}
		return area;
	}

	/// <summary>Whether the signed-in player owns this area.</summary>
	public bool IsOwned()
	{
		return !string.IsNullOrEmpty(ownerId) && ownerId == Services.User.SouqaID;
	}

	/// <summary>The layout as JSON text; "{}" when the area has none.</summary>
	public string GetLayoutDataAsJsonString()
	{
		return layoutDict == null ? "{}" : JsonConvert.SerializeObject(layoutDict);
	}

	/// <summary>
	/// Asks the web service for the area's mean rating, stores it in rating and then calls back;
	/// on failure the rating stays as it was and no call back is made.
	/// </summary>
	public void LoadWebServiceRating(Action onLoaded)
	{
		IWebRequest request = WebServices.AreaRatingLookUp(areaId.ToString());
		request.OnFinished += lRequest =>
		{
			if (lRequest.ResponseStatus != eResponseStatus.Successful)
			{
				return;
			}
			lRequest.ResponseData.GetValidEntry("rating", out double value, 0d);
			rating = (float)value;
			onLoaded?.Invoke();
		};
	}
}
