using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Data;
using Assets.Scripts.UI.Data.SpaceInfoRequests;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Travel;

/// <summary>
/// The travel screen's first page: the kinds of places (Panel_TravelFront's buttons). A press
/// gathers that kind's list and opens the list screen on it; back leaves travel. Opened with an
/// eTravelType's name (text, or "type" in a dictionary) it goes straight to that kind.
/// </summary>
public class State_TravelFront : GameState
{
	public enum eTravelType
	{
		NONE,
		Social,
		Games,
		Friends,
		MyApartments,
		Open,
		UserSearch,
		ApartmentShop,
		Subscription
	}

	private Panel_TravelFront m_Panel;
	private eTravelType m_StartType = eTravelType.NONE;

	public State_TravelFront()
	{
		Id = "State_TravelFront";
	}

	public override void AttachData(object obj)
	{
		string name = obj as string;
		if (obj is Dictionary<string, object> data && data.TryGetValue("type", out object type))
		{
			name = type as string;
		}
		else if (obj is DeepLinkObject link)
		{
			name = link.Type;
		}
		// A travel link names some sections otherwise (TravelHandler).
		switch (name)
		{
			case "SocialSpot": name = "Social"; break;
			case "Search": name = "UserSearch"; break;
			case "OpenApartments": name = "Open"; break;
			case "FriendsApartments": name = "Friends"; break;
		}
		if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out eTravelType travelType))
		{
			m_StartType = travelType;
		}
	}

	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_TravelFront>();
		m_Panel.OnBackPressed = OnBackPressed;
		m_Panel.OnCategorySelected = item => Open(item.ItemType);
		m_Panel.Initialise();
		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
		if (m_StartType != eTravelType.NONE)
		{
			Open(m_StartType);
			m_StartType = eTravelType.NONE;
		}
	}

	protected override void OnExit()
	{
		Services.TravelManager.CancelCurrentRequest();
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
			Services.UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	private void OnBackPressed()
	{
		m_OwningManager.Pop(null);
	}

	/// <summary>Gathers the kind's list and opens its screen; an empty or failed look-up opens nothing.</summary>
	private void Open(eTravelType type)
	{
		switch (type)
		{
			case eTravelType.Social:
				Services.LifeClient.RequestSceneList(null, null, 0, 0, (areas, response, json, obj) =>
				{
					List<SpaceInfoDataObject> spaces = areas?.Where(a => string.IsNullOrEmpty(a.ownerId)).Select(a => new SpaceInfoDataObject(a)).ToList();
					OpenList(TravelStateData.eTravelState.Social, spaces, type);
				});
				break;
			case eTravelType.Games:
				Services.Configuration.GetValue("Travel", out GARRAREX.ConfigurationClasses.Travel travel);
				// The scene games get their areas as the zone has them (players, capacity), as the spots do.
				List<SceneTravelGameData> scenes = travel?.TravelGameInfo?.OfType<SceneTravelGameData>().ToList() ?? new List<SceneTravelGameData>();
				Services.TravelManager.GetPublicApartments(response =>
				{
					response.SpaceInfo.ForEach(space => scenes.Find(scene => scene.SceneData.AreaId == space.AreaId)?.SetArea(space.Area));
					OpenList(TravelStateData.eTravelState.Games, travel?.TravelGameInfo, type);
				}, scenes.Select(scene => scene.SceneData.AreaId).ToArray());
				break;
			case eTravelType.Friends:
				OpenList(TravelStateData.eTravelState.Friends, Brivator.FriendsManager.FriendsList, type);
				break;
			case eTravelType.MyApartments:
				long.TryParse(Services.User.SouqaID, out long userId);
				Services.TravelManager.GetFriendsApartmentByID(userId, response => OpenList(TravelStateData.eTravelState.MyApartments, response.SpaceInfo, type));
				break;
			case eTravelType.Open:
				Services.GameStateManager.Push<State_TravelOpen>(null);
				break;
			case eTravelType.UserSearch:
				Services.GameStateManager.Push<State_TravelUserSearch>(new TravelStateData(TravelStateData.eTravelState.UserSearch, null, Title(type), type.ToString(), () => Services.GameStateManager.Pop(null)));
				break;
			case eTravelType.ApartmentShop:
				// The shop on its Apartments storefront, as the shop's own link (avakinlife://shop/apartments, ShopHandler) opens it.
				Services.GameStateManager.Push<State_ShopMaster>(new State_ShopMaster.AttachmentData { EntranceType = ShopUtils.eShopEntranceType.Storefront, DeeplinkData = new State_ShopMaster.DeeplinkData { Category = "apartments" } });
				break;
			default:
				LogService.LogWarning($"State_TravelFront: {type} has no screen here");
				break;
		}
	}

	private void OpenList<T>(TravelStateData.eTravelState state, List<T> list, eTravelType type)
	{
		if (list == null || list.Count == 0 || m_Panel == null)
		{
			return;
		}
		Services.GameStateManager.Push<State_TravelSocialSpots>(new TravelStateData(state, list, Title(type), type.ToString(), () => Services.GameStateManager.Pop(null)));
	}

	private static string Title(eTravelType type)
	{
		return Brivator.Localisation.GetText(type.ToString());
	}
}
