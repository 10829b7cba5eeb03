using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Data.SpaceInfoRequests;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Smartfox;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.UI.Data
{
	/// <summary>
	/// Finds places to travel to for the travel screens. It runs one look-up at a time: a screen
	/// that leaves while one runs cancels it, and its answer is then dropped.
	/// </summary>
	public class TravelManager : MonoBehaviour
	{
		/// <summary>How a look-up of spaces ended.</summary>
		public enum eSpaceInfoRequestStatus
		{
			Unknown,
			Ok,
			NoAreasFound,
			NoFavourites,
			UserNotFound,
		}

		private IWebRequest m_CurrentRequest;
		private SpaceInfoDataRequest m_CurrentSpaceRequest;

		/// <summary>Whether a look-up is waiting for its answer.</summary>
		public bool WebRequestActive => (m_CurrentRequest != null && !m_CurrentRequest.IsDone) || (m_CurrentSpaceRequest != null && !m_CurrentSpaceRequest.IsDone);

		/// <summary>Drops the running look-up: its answer reaches no screen.</summary>
		public void CancelCurrentRequest()
		{
			m_CurrentRequest = null;
			if (m_CurrentSpaceRequest != null)
			{
				m_CurrentSpaceRequest.Cancelled = true;
				m_CurrentSpaceRequest = null;
			}
		}

		/// <summary>Leaves the travel screens: the running look-up is dropped and the travel states are popped.</summary>
		public void DismissTravel(bool animate)
		{
			CancelCurrentRequest();
			Services.GameStateManager.PopExact<State_Travel>();
		}

		/// <summary>The spaces with these ids, in the zone's order; none found is NoAreasFound.</summary>
		public void GetPublicApartments(UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse> callback, int[] areaIds)
		{
			RequestDetails(areaIds, callback, eSpaceInfoRequestStatus.NoAreasFound);
		}

		/// <summary>The player's favourite spaces; none is NoFavourites.</summary>
		public void GetFavouriteApartments(UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse> callback)
		{
			RequestDetails(FavouritesManager.FavouriteAreaIds.ToArray(), callback, eSpaceInfoRequestStatus.NoFavourites);
		}

		/// <summary>The spaces the player visited last, public ones and their own.</summary>
		public void GetHistoryApartments(UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse> callback)
		{
			var ids = TravelHistory.GetHistory(TravelHistory.SceneType.Public).Concat(TravelHistory.GetHistory(TravelHistory.SceneType.Mine)).Select(h => h.AreaId).Distinct().ToArray();
			RequestDetails(ids, callback, eSpaceInfoRequestStatus.NoAreasFound);
		}

		/// <summary>
		/// The best count players' apartments, by filter ("Recent": newest first; otherwise by
		/// rating); adultsOnly keeps only the age-gated ones.
		/// </summary>
		public void GetTop20Apartments(UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse> callback, string filter, int count, bool adultsOnly)
		{
			SpaceInfoDataRequest request = StartSpaceRequest(callback, eSpaceInfoRequestStatus.NoAreasFound);
			Services.LifeClient.RequestSceneList(null, null, 0, 0, (areas, response, json, obj) =>
			{
				List<Area> found = areas?.Where(a => !string.IsNullOrEmpty(a.ownerId) && (!adultsOnly || (a.header != null && a.header.Gating.HasAgeGating))).ToList();
				if (found != null)
				{
					found = ByFilter(found, filter).Take(count).ToList();
				}
				request.Complete(found, response != LifeClient.eSceneListResponse.Failure);
			});
		}

		/// <summary>The spaces by filter: "Recent" newest first; otherwise by rating.</summary>
		private static IEnumerable<Area> ByFilter(List<Area> areas, string filter)
		{
			return filter == "Recent" ? areas.OrderByDescending(a => a.lastUpdated) : areas.OrderByDescending(a => a.rating);
		}

		/// <summary>
		/// Instances of one kind of space (its area path), a page of count from offset, by filter
		/// ("Recent": newest first; otherwise by rating).
		/// </summary>
		public void GetCustomApartment(UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse> callback, string areaPath, string filter, int count, int offset)
		{
			SpaceInfoDataRequest request = StartSpaceRequest(callback, eSpaceInfoRequestStatus.NoAreasFound);
			Services.LifeClient.RequestSceneList(areaPath, null, count, offset, (areas, response, json, obj) =>
			{
				List<Area> found = areas;
				if (found != null)
				{
					found = ByFilter(found, filter).ToList();
				}
				request.Complete(found, response != LifeClient.eSceneListResponse.Failure);
			});
		}

		/// <summary>A player's apartments, from the web service.</summary>
		public void GetFriendsApartmentByID(long userId, UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse> callback)
		{
			SpaceInfoDataRequest request = StartSpaceRequest(callback, eSpaceInfoRequestStatus.NoAreasFound);
			IWebRequest webRequest = WebServices.AreaHeaderGet(null, userId);
			m_CurrentRequest = webRequest;
			webRequest.OnFinished += lRequest =>
			{
				bool success = lRequest.ResponseStatus == eResponseStatus.Successful;
				List<Area> areas = new List<Area>();
				if (success && lRequest.ResponseData.GetValidEntry("areas", out Dictionary<string, object>[] entries))
				{
					foreach (Dictionary<string, object> entry in entries)
					{
						areas.Add(Area.GenerateAreaFromSmartFox(entry));
					}
				}
				request.Complete(areas, success);
			};
		}

		/// <summary>The apartments of the friend with this name; no such friend is UserNotFound.</summary>
		public void GetFriendsApartmentByName(string name, UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse> callback)
		{
			Brivator.Friend friend = Brivator.FriendsManager.FriendsList.Find(f => string.Equals(f.Nickname, name, StringComparison.OrdinalIgnoreCase));
			if (friend == null)
			{
				CancelCurrentRequest();
				callback?.Invoke(new SpaceInfoDataRequest.SpaceInfoDataResponse { Status = eSpaceInfoRequestStatus.UserNotFound });
				return;
			}
			GetFriendsApartmentByID(friend.UserID, callback);
		}

		/// <summary>Joins a random instance of the scene at this path. False when there is no connection to ask.</summary>
		public static bool TravelToRandomInstanceOfType(string scenePath, LifeClient.AreaCallback callback)
		{
			return Enter(new JoinRandomSceneData { m_ScenePath = scenePath, m_Developer = WebServices.Session.Developer }, callback);
		}

		/// <summary>Joins the area an invite or deep link describes.</summary>
		public static bool TravelToSceneByData(LifeGamePlayData data, string requester, LifeClient.AreaCallback callback)
		{
			return Enter(new JoinByInviteData
			{
				m_AreaId = data.m_AreaId,
				m_RoomIndex = data.m_RoomIndex,
				m_RoomID = data.m_RoomID,
				m_OwnerDratavanID = data.m_OwnerSouqaID,
				m_DUpdate = data.m_DUpdate,
				m_Invite = data.m_Invite,
				m_Developer = data.m_Developer,
				m_Requester = requester ?? data.m_Requester,
			}, callback);
		}

		/// <summary>Joins the room a friend is in.</summary>
		public static bool TravelToSceneWithFriend(string sfsAddress, string friendId, LifeClient.AreaCallback callback)
		{
			return Enter(new JoinByFriendIdData { m_FriendID = friendId }, callback);
		}

		/// <summary>Joins an area that carries these tags.</summary>
		public static bool TravelToSceneByTag(string[] areaTags, int roomIndex, LifeClient.AreaCallback callback)
		{
			return Enter(new JoinByAreaTagData { AreaTags = areaTags, RoomIndex = roomIndex }, callback);
		}

		/// <summary>Joins the area with this id, in the room of this index.</summary>
		public static bool TravelToSceneByID(int areaId, int roomIndex, LifeClient.AreaCallback callback)
		{
			var friends = Brivator.FriendsManager.FriendsList.Select(f => f.SouqaID).ToArray();
			return Enter(new JoinByAreaIdData { AreaId = areaId, RoomIndex = roomIndex, FriendList = friends }, callback);
		}

		private static bool Enter(JoinData joinData, LifeClient.AreaCallback callback)
		{
			LifeClient client = Services.LifeClient;
			if (client == null || client.Connection == null)
			{
				return false;
			}
			client.EnterScene(joinData, callback);
			return true;
		}

		private SpaceInfoDataRequest StartSpaceRequest(UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse> callback, eSpaceInfoRequestStatus emptyStatus)
		{
			CancelCurrentRequest();
			m_CurrentSpaceRequest = new SpaceInfoDataRequest(callback, emptyStatus);
			return m_CurrentSpaceRequest;
		}

		private void RequestDetails(int[] areaIds, UnityAction<SpaceInfoDataRequest.SpaceInfoDataResponse> callback, eSpaceInfoRequestStatus emptyStatus)
		{
			SpaceInfoDataRequest request = StartSpaceRequest(callback, emptyStatus);
			if (areaIds == null || areaIds.Length == 0)
			{
				request.Complete(null, true);
				return;
			}
			Services.LifeClient.RequestSceneDetails(areaIds, (areas, response, json, obj) => request.Complete(areas, response != LifeClient.eSceneListResponse.Failure));
		}
	}
}
