using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

/// <summary>
/// Where the player is playing, as friends need it to follow: the area, its room, its owner and
/// region, what the room sells, and who asked. LifeClient fills it on entering a room and hands
/// ToWebServicesJSON to the web services; an invite read back (the same keys) travels with
/// State_BeginTraveling's join data.
/// </summary>
public class LifeGamePlayData
{
	public int m_AreaId = -1;
	public int m_RoomIndex;
	public string m_RoomID;
	public string m_OwnerSouqaID;
	public string m_Region;
	public string m_ShopItemId;
	public string m_Requester;
	public string m_ScenePath;
	public string m_Invite;
	public long m_DUpdate;
	public bool m_Developer;

	public LifeGamePlayData()
	{
	}

	/// <summary>Reads what ToWebServicesJSON wrote.</summary>
	public LifeGamePlayData(Dictionary<string, object> lJson)
	{
		if (lJson == null)
			return;
		lJson.GetValidEntry("area_id", out m_AreaId, -1);
		lJson.GetValidEntry("room_index", out m_RoomIndex, 0);
		lJson.GetValidEntry("room_id", out m_RoomID);
		lJson.GetValidEntry("owner", out m_OwnerSouqaID);
		lJson.GetValidEntry("region", out m_Region);
		lJson.GetValidEntry("shop_item", out m_ShopItemId);
		lJson.GetValidEntry("requester", out m_Requester);
		lJson.GetValidEntry("scene", out m_ScenePath);
		lJson.GetValidEntry("invite", out m_Invite);
		lJson.GetValidEntry("dupdate", out m_DUpdate, 0L);
		lJson.GetValidEntry("developer", out m_Developer, false);
	}

	/// <summary>Takes the owner and scene of the area's header.</summary>
	public void SetInviteData(HeaderData lHeader)
	{
		if (lHeader == null)
			return;
		m_OwnerSouqaID = lHeader.ownerId;
		m_ScenePath = lHeader.scenePath;
	}

	public Dictionary<string, object> ToWebServicesJSON()
	{
		var json = new Dictionary<string, object>
		{
			{ "area_id", m_AreaId },
			{ "room_index", m_RoomIndex },
		};
		Add(json, "room_id", m_RoomID);
		Add(json, "owner", m_OwnerSouqaID);
		Add(json, "region", m_Region);
		Add(json, "shop_item", m_ShopItemId);
		Add(json, "requester", m_Requester);
		Add(json, "scene", m_ScenePath);
		Add(json, "invite", m_Invite);
		if (m_DUpdate > 0)
			json.Add("dupdate", m_DUpdate);
		if (m_Developer)
			json.Add("developer", true);
		return json;
	}

	private static void Add(Dictionary<string, object> lJson, string lKey, string lValue)
	{
		if (!string.IsNullOrEmpty(lValue))
			lJson.Add(lKey, lValue);
	}
}
