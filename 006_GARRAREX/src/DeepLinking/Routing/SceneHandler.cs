using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace DeepLinking.Routing
{
	/// <summary>
	/// Links to where someone plays: avakinlife://scene?extra_data=&lt;JSON&gt;, as DeepLinkMessage makes them. The
	/// JSON is either a friend to join (FriendShared.JoinFriend: {"Section": "Area", "Friend": his id, "SFSAddr": the
	/// address of his game room}), travelled to by the friend (TravelToSceneWithFriend), or the place an invite names
	/// (MessageManager's invite: the inviter's LifeGamePlayData), travelled to by that data (TravelToSceneByData).
	/// </summary>
	public class SceneHandler : IRouteHandler
	{
		public const string SceneRoute = "scene";
		private const string ExtraDataKey = "extra_data";
		private const string SectionArea = "Area";

		private State_BeginTraveling.SceneJoinData m_JoinData;

		public string Route => SceneRoute;

		public bool LoadParametersofURL(string[] lPathSegments, string url)
		{
			m_JoinData = FromDeeplink(url);
			return m_JoinData != null;
		}

		/// <summary>Travels to the linked place; while the game is still loading the link is dropped.</summary>
		public IEnumerator EnterCoroutine()
		{
			return AreaHandler.Travel(m_JoinData);
		}

		public void Reset()
		{
			m_JoinData = null;
		}

		/// <summary>The travel data of a scene link, or null when url is not one or names no friend and no area.</summary>
		public static State_BeginTraveling.SceneJoinData FromDeeplink(string url)
		{
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
				|| !string.Equals(uri.Host, SceneRoute, StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			string extraData = null;
			foreach (string pair in uri.Query.TrimStart('?').Split('&'))
			{
				int equals = pair.IndexOf('=');
				if (equals > 0 && Uri.UnescapeDataString(pair.Substring(0, equals)) == ExtraDataKey)
				{
					extraData = Uri.UnescapeDataString(pair.Substring(equals + 1));
				}
			}
			Dictionary<string, object> data = string.IsNullOrEmpty(extraData) ? null : extraData.GetJsonData();
			if (data == null)
			{
				return null;
			}
			if (data.GetValidEntry("Section", out string section) && section == SectionArea)
			{
				data.GetValidEntry("Friend", out string friend);
				data.GetValidEntry("SFSAddr", out string address);
				return string.IsNullOrEmpty(friend) || string.IsNullOrEmpty(address)
					? null
					: new State_BeginTraveling.SceneJoinData { SFSAddress = address, OwnerId = friend };
			}
			LifeGamePlayData place = new LifeGamePlayData(data);
			return place.m_AreaId < 0 && string.IsNullOrEmpty(place.m_RoomID) && string.IsNullOrEmpty(place.m_OwnerSouqaID)
				? null
				: new State_BeginTraveling.SceneJoinData { AreaData = place };
		}
	}
}
