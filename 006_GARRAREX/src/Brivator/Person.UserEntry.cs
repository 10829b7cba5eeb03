using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	public partial class Person
	{
		/// <summary>
		/// The person's user entries as his profile shows them: privacy ("privacy_settings"), the
		/// profile's choices ("profile_details": pose, background, hashtag, badge, petkin, what is
		/// shown), the public VIP status ("subscription_public"), the streams
		/// ("profile_stream_details") and favourites (one entry per list). A profile request reads
		/// the entries named by AddKeys from "user_entries"; setters mark their entry changed and
		/// ApplyChanges hands the changed ones to the user entry service (the caller pushes them).
		/// </summary>
		public class UserEntryData : ProfileWidget
		{
			const string k_Privacy = "privacy_settings";
			const string k_Details = "profile_details";
			const string k_Subscription = "subscription_public";
			const string k_Streams = "profile_stream_details";

			readonly HashSet<string> m_Keys = new HashSet<string> { k_Privacy, k_Details, k_Subscription, k_Streams };
			readonly Dictionary<string, Dictionary<string, object>> m_Entries = new Dictionary<string, Dictionary<string, object>>();
			readonly HashSet<string> m_Modified = new HashSet<string>();

			public override string WidgetName => "user_entries";

			public Dictionary<string, GARRAREX.UserEntryService.UserEntryFavourite> Favourites { get; } = new Dictionary<string, GARRAREX.UserEntryService.UserEntryFavourite>();

			public List<ProfileStreamDetails> StreamDetails { get; private set; } = new List<ProfileStreamDetails>();

			public bool HasFriendRequestFromSet => Entry(k_Privacy).ContainsKey("friend_request_from");

			public PrivacySettings.eOptions FriendRequestFrom
			{
				get { return Entry(k_Privacy).GetValidEntry("friend_request_from", out int value) ? (PrivacySettings.eOptions)value : PrivacySettings.eOptions.None; }
				set { SetValue(k_Privacy, "friend_request_from", (int)value); }
			}

			public bool HideOnlineStatus
			{
				get { return GetBool(k_Privacy, "hide_online_status"); }
				set { SetValue(k_Privacy, "hide_online_status", value); }
			}

			public bool VisibleSubscriptionInfo
			{
				get { return GetBool(k_Subscription, "Value"); }
				set { SetValue(k_Subscription, "Value", value); }
			}

			public bool VisibleAvakinName
			{
				get { return GetBool(k_Details, "visible_avakin_name"); }
				set { SetValue(k_Details, "visible_avakin_name", value); }
			}

			public bool VisibleCollectionStats
			{
				get { return GetBool(k_Details, "visible_collection_stats"); }
				set { SetValue(k_Details, "visible_collection_stats", value); }
			}

			public string CurrentPoseId
			{
				get { return GetString(k_Details, "pose_id"); }
				set { SetValue(k_Details, "pose_id", value); }
			}

			public string CurrentBackgroundId
			{
				get { return GetString(k_Details, "background_id"); }
				set { SetValue(k_Details, "background_id", value); }
			}

			public string CurrentHashtag
			{
				get { return GetString(k_Details, "hashtag"); }
				set { SetValue(k_Details, "hashtag", value); }
			}

			public string CurrentBadgeId
			{
				get { return GetString(k_Details, "badge_id"); }
				set { SetValue(k_Details, "badge_id", value); }
			}

			public string CurrentPetkin
			{
				get { return GetString(k_Details, "petkin_id"); }
				set { SetValue(k_Details, "petkin_id", value); }
			}

			/// <summary>Asks the next profile requests for these entries too.</summary>
			public void AddKeys(List<string> keys)
			{
				if (keys != null)
				{
					m_Keys.UnionWith(keys);
				}
			}

			public override void Load(Dictionary<string, object> data)
			{
				if (data == null || !data.GetValidEntry(WidgetName, out Dictionary<string, object> entries))
				{
					return;
				}
				foreach (string key in m_Keys)
				{
					if (entries.GetValidEntry(key, out Dictionary<string, object> entry) && !m_Modified.Contains(key))
					{
						m_Entries[key] = entry;
						if (entry.GetValidEntry("type", out string type) && entry.GetValidEntry("ids", out string[] ids))
						{
							Favourites[key] = new GARRAREX.UserEntryService.UserEntryFavourite(type, ids);
						}
					}
				}
				StreamDetails = new List<ProfileStreamDetails>();
				if (Entry(k_Streams).GetValidEntry("streams", out Dictionary<string, object>[] streams))
				{
					foreach (Dictionary<string, object> stream in streams)
					{
						stream.GetValidEntry("id", out string id);
						stream.GetValidEntry("priority", out int priority);
						StreamDetails.Add(new ProfileStreamDetails { Id = id, Priority = priority });
					}
				}
				Loaded = true;
			}

			/// <summary>Puts a favourites list in place of the one under its key.</summary>
			public void ReplaceFavourites(string key, GARRAREX.UserEntryService.UserEntryFavourite favourites)
			{
				Favourites[key] = favourites;
				m_Entries[key] = new Dictionary<string, object> { { "type", favourites.Type }, { "ids", favourites.Ids } };
				m_Modified.Add(key);
			}

			/// <summary>Marks the entry changed although no setter ran (e.g. after editing its lists in place).</summary>
			public void ForceAddModifiedKey(string key)
			{
				if (key == k_Streams)
				{
					var streams = new List<object>();
					foreach (ProfileStreamDetails details in StreamDetails)
					{
						streams.Add(new Dictionary<string, object> { { "id", details.Id }, { "priority", details.Priority } });
					}
					Entry(k_Streams)["streams"] = streams.ToArray();
				}
				m_Modified.Add(key);
			}

			/// <summary>Hands the changed entries to the user entry service; true when there were any.</summary>
			public bool ApplyChanges()
			{
				if (m_Modified.Count == 0)
				{
					return false;
				}
				foreach (string key in m_Modified)
				{
					Services.UserEntry.Set(key, GARRAREX.UserEntryService.Options.Default, new Dictionary<string, object>(Entry(key)));
				}
				m_Modified.Clear();
				return true;
			}

			Dictionary<string, object> Entry(string key)
			{
				if (!m_Entries.TryGetValue(key, out Dictionary<string, object> entry))
				{
					entry = new Dictionary<string, object>();
					m_Entries[key] = entry;
				}
				return entry;
			}

			bool GetBool(string key, string name) => Entry(key).GetValidEntry(name, out bool value) && value;

			string GetString(string key, string name) => Entry(key).GetValidEntry(name, out string value) ? value : null;

			void SetValue(string key, string name, object value)
			{
				Entry(key)[name] = value;
				m_Modified.Add(key);
			}
		}

		public UserEntryData UserEntry { get; } = new UserEntryData();
	}
}
