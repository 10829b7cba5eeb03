using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The spaces the player travelled to, newest first, kept apart for public spaces and the
	/// player's own (owned by them), a few of each, and saved on the device per user. A space
	/// visited again moves to the front.
	/// </summary>
	[ServiceImplementation]
	public class TravelHistory
	{
		public enum SceneType
		{
			Public,
			Mine
		}

		/// <summary>One visit: the space and when.</summary>
		public class JoinData
		{
			public int AreaId;
			public long VisitedAt;
		}

		private const int k_MaxPerType = 20;
		private const string k_PrefsKey = "TravelHistory.{0}";

		private static readonly Dictionary<SceneType, List<JoinData>> s_History = new Dictionary<SceneType, List<JoinData>>
		{
			{ SceneType.Public, new List<JoinData>() },
			{ SceneType.Mine, new List<JoinData>() },
		};

		public static bool HasHistory(SceneType type)
		{
			return s_History[type].Count > 0;
		}

		/// <summary>Newest first.</summary>
		public static List<JoinData> GetHistory(SceneType type)
		{
			return new List<JoinData>(s_History[type]);
		}

		/// <summary>Loads the logged-in user's history.</summary>
		public void Initialise()
		{
			foreach (List<JoinData> list in s_History.Values)
			{
				list.Clear();
			}

			string saved = PlayerPrefs.GetString(PrefsKey(), string.Empty);
			if (string.IsNullOrEmpty(saved))
			{
				return;
			}
			var data = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(saved);
			foreach (SceneType type in s_History.Keys)
			{
				if (data != null && data.GetValidEntry(type.ToString(), out Dictionary<string, object>[] entries))
				{
					foreach (Dictionary<string, object> entry in entries)
					{
						entry.GetValidEntry("area_id", out int areaId);
						entry.GetValidEntry("visited_at", out long visitedAt);
						s_History[type].Add(new JoinData { AreaId = areaId, VisitedAt = visitedAt });
					}
				}
			}
		}

		public bool HasNoHistory()
		{
			return !HasHistory(SceneType.Public) && !HasHistory(SceneType.Mine);
		}

		/// <summary>
		/// Records a travel to the space; the second call, once the space is joined, records the
		/// area given (a join by friend has no area id before it) or moves it to the front again.
		/// </summary>
		public void AddHistory(State_BeginTraveling.SceneJoinData joinData, Area area = null)
		{
			int areaId = area?.areaId ?? joinData?.AreaId ?? 0;
			if (joinData == null || areaId <= 0)
			{
				return;
			}

			bool mine = !string.IsNullOrEmpty(joinData.OwnerId) && Services.Ref.User.Exists
				&& (joinData.OwnerId == Services.User.SouqaID || joinData.OwnerId == Services.User.UserID.ToString());
			List<JoinData> list = s_History[mine ? SceneType.Mine : SceneType.Public];
			list.RemoveAll(j => j.AreaId == areaId);
			list.Insert(0, new JoinData { AreaId = areaId, VisitedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
			if (list.Count > k_MaxPerType)
			{
				list.RemoveRange(k_MaxPerType, list.Count - k_MaxPerType);
			}
			Save();
		}

		private void Save()
		{
			var data = new Dictionary<string, object>();
			foreach (KeyValuePair<SceneType, List<JoinData>> pair in s_History)
			{
				var entries = new List<Dictionary<string, object>>();
				foreach (JoinData join in pair.Value)
				{
					entries.Add(new Dictionary<string, object> { { "area_id", join.AreaId }, { "visited_at", join.VisitedAt } });
				}
				data[pair.Key.ToString()] = entries.ToArray();
			}
			PlayerPrefs.SetString(PrefsKey(), JsonFx.Json.JsonWriter.Serialize(data));
			PlayerPrefs.Save();
		}

		private static string PrefsKey()
		{
			return string.Format(k_PrefsKey, Services.Ref.User.Exists ? Services.User.UserID : 0);
		}
	}
}
