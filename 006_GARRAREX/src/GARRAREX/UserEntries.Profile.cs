using System;
using System.Collections.Generic;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// A person's user entries as his profile shows them (Person.UserEntry): the profile's
	/// background, pose, petkin, hashtag and badge, what the profile shows, the stream's order,
	/// the privacy choices and the favourite lists. A profile request asks for the entries named by
	/// AddKeys; for the player, ApplyChanges writes the changed entries through the user entry
	/// service.
	/// </summary>
	public partial class UserEntries : Person.ProfileWidget
	{
		public const string KeyProfileItems = "profile_items";
		public const string KeyProfileVisibility = "profile_visibility";
		public const string KeySubscriptionPublic = "subscription_public";
		public const string KeyPrivacySettings = "privacy_settings";
		public const string KeyStreamDetails = "profile_stream_details";
		public const string KeyBadges = "badges";
		private const string FavouritePrefix = "favourite_";

		/// <summary>
		/// Starts with three entries and AddKeys only adds, so the set never shrinks.
		/// </summary>
		private readonly HashSet<string> m_Keys = new HashSet<string> { KeyProfileItems, KeyProfileVisibility, KeyStreamDetails };
		/// <summary>
		/// A set, so several setters touching one entry still give a single write.
		/// </summary>
		private readonly HashSet<string> m_Modified = new HashSet<string>();

		private string m_CurrentBackgroundId = string.Empty;
		private string m_CurrentPoseId = string.Empty;
		private string m_CurrentPetkin = string.Empty;
		private string m_CurrentHashtag = string.Empty;
		private bool m_VisibleCollectionStats = true;
		private bool m_VisibleAvakinName = true;
		private bool m_VisibleSubscriptionInfo = true;
		private PrivacySettings.eOptions m_FriendRequestFrom = PrivacySettings.eOptions.Everyone;
		private bool m_HideOnlineStatus;

		public override string WidgetName => "user_entries";

		/// <summary>The souqa id of the person the entries belong to.</summary>
		public string UserID { get; set; }

		/// <summary>
		/// All four profile item setters share one key, so changing only the pose still rewrites
		/// background, pose, petkin and hashtag together.
		/// </summary>
		public string CurrentBackgroundId { get => m_CurrentBackgroundId; set => Change(ref m_CurrentBackgroundId, value ?? string.Empty, KeyProfileItems); }
		public string CurrentPoseId { get => m_CurrentPoseId; set => Change(ref m_CurrentPoseId, value ?? string.Empty, KeyProfileItems); }
		public string CurrentPetkin { get => m_CurrentPetkin; set => Change(ref m_CurrentPetkin, value ?? string.Empty, KeyProfileItems); }
		public string CurrentHashtag { get => m_CurrentHashtag; set => Change(ref m_CurrentHashtag, value ?? string.Empty, KeyProfileItems); }
		public bool VisibleCollectionStats { get => m_VisibleCollectionStats; set => Change(ref m_VisibleCollectionStats, value, KeyProfileVisibility); }
		public bool VisibleAvakinName { get => m_VisibleAvakinName; set => Change(ref m_VisibleAvakinName, value, KeyProfileVisibility); }
		/// <summary>
		/// Subscription visibility is its own entry, unlike the two flags above, which share
		/// "profile_visibility".
		/// </summary>
		public bool VisibleSubscriptionInfo { get => m_VisibleSubscriptionInfo; set => Change(ref m_VisibleSubscriptionInfo, value, KeySubscriptionPublic); }
		public PrivacySettings.eOptions FriendRequestFrom { get => m_FriendRequestFrom; set => Change(ref m_FriendRequestFrom, value, KeyPrivacySettings); }
		public bool HideOnlineStatus { get => m_HideOnlineStatus; set => Change(ref m_HideOnlineStatus, value, KeyPrivacySettings); }

		/// <summary>True once the privacy entry was read and named who may send friend requests.</summary>
		public bool HasFriendRequestFromSet { get; private set; }

		/// <summary>The badge shown on the profile (the "badges" entry's selection).</summary>
		public string CurrentBadgeId { get; private set; } = string.Empty;

		private List<Person.ProfileStreamDetails> m_StreamDetails;

		/// <summary>The profile stream's widgets in their order; the configuration's defaults until read.</summary>
		public List<Person.ProfileStreamDetails> StreamDetails
		{
			get
			{
				if (m_StreamDetails == null)
				{
					// With no "Profile" configuration a fresh empty list is returned and not
					// cached, so changes to it are lost and the next read tries the configuration
					// again.
					if (!Services.Configuration.GetValue("Profile", out Profile config) || config == null)
					{
						return new List<Person.ProfileStreamDetails>();
					}
					// A copy of each default, as the editor changes the player's own.
					m_StreamDetails = new List<Person.ProfileStreamDetails>();
					foreach (Person.ProfileStreamDetails widget in config.DefaultStreamDetails)
					{
						m_StreamDetails.Add(new Person.ProfileStreamDetails { Id = widget.Id, Priority = widget.Priority, Visible = widget.Visible, CanBeToggled = widget.CanBeToggled });
					}
				}
				return m_StreamDetails;
			}
			private set => m_StreamDetails = value;
		}

		/// <summary>Asks the next profile request for these entries too.</summary>
		public void AddKeys(IEnumerable<string> keys)
		{
			// A null sequence is ignored, and null or empty names inside it are skipped.
			if (keys == null)
			{
				return;
			}
			foreach (string key in keys)
			{
				if (!string.IsNullOrEmpty(key))
				{
					m_Keys.Add(key);
				}
			}
		}

		/// <summary>The entries a profile request asks for.</summary>
		public IReadOnlyCollection<string> Keys => m_Keys;

		/// <summary>Marks an entry changed though no property changed (the stream was reordered in place).</summary>
		public void ForceAddModifiedKey(string key)
		{
			if (!string.IsNullOrEmpty(key))
			{
				m_Modified.Add(key);
			}
		}

		public void ReplaceFavourites(string key, UserEntryService.UserEntryFavourite favourite)
		{
			// Any favourite already under this key is replaced, and the key is marked changed
			// directly because no setter runs.
			Favourites[key] = favourite;
			m_Modified.Add(key);
		}

		/// <summary>
		/// Writes the changed entries through the user entry service and sends them; false when
		/// nothing changed.
		/// </summary>
		public bool ApplyChanges()
		{
			// Nothing is set and Push is not called when no entry changed.
			if (m_Modified.Count == 0)
			{
				return false;
			}
			foreach (string key in m_Modified)
			{
				Dictionary<string, object> document = ToDocument(key);
				if (document != null)
				{
					Services.UserEntry.Set(key, UserEntryService.Options.Default, document);
				}
			}
			m_Modified.Clear();
			// One Push after all the Set calls, so the changed entries go out together.
			Services.UserEntry.Push();
			return true;
		}

		/// <summary>Reads the "user_entries" of a profile answer (or the entries themselves).</summary>
		public override void Load(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return;
			}
			// When there is no "user_entries" entry, the data itself is read as the entry map.
			if (!data.GetValidEntry("user_entries", out Dictionary<string, object> entries) || entries == null)
			{
				entries = data;
			}
			// The current UserID is passed as the fallback for an answer without "souqa_id".
			data.GetValidEntry("souqa_id", out string souqaId, UserID);
			UserID = souqaId;

			foreach (KeyValuePair<string, object> entry in entries)
			{
				// Values that are not dictionaries are ignored, and keys still waiting in
				// m_Modified are skipped so unsent edits are not overwritten.
				if (entry.Value is Dictionary<string, object> document && !m_Modified.Contains(entry.Key))
				{
					Read(entry.Key, document);
				}
			}
			// Set even when the answer held no entries it could read.
			Loaded = true;
		}

		private void Read(string key, Dictionary<string, object> document)
		{
			switch (key)
			{
				case KeyProfileItems:
					// Fields are written directly, not through the setters, so reading marks
					// nothing changed; each current value is passed as the fallback for a missing
					// field.
					document.GetValidEntry("background", out m_CurrentBackgroundId, m_CurrentBackgroundId);
					document.GetValidEntry("pose", out m_CurrentPoseId, m_CurrentPoseId);
					document.GetValidEntry("petkin", out m_CurrentPetkin, m_CurrentPetkin);
					document.GetValidEntry("hashtag", out m_CurrentHashtag, m_CurrentHashtag);
					break;
				case KeyProfileVisibility:
					document.GetValidEntry("collection_stats", out m_VisibleCollectionStats, m_VisibleCollectionStats);
					document.GetValidEntry("avakin_name", out m_VisibleAvakinName, m_VisibleAvakinName);
					break;
				case KeySubscriptionPublic:
					document.GetValidEntry("visible", out m_VisibleSubscriptionInfo, m_VisibleSubscriptionInfo);
					break;
				case KeyPrivacySettings:
					// The flag is set only when the entry is present, which lets callers tell a
					// value that was read from the Everyone default.
					if (document.GetValidEntry("friend_request_from", out int from))
					{
						m_FriendRequestFrom = (PrivacySettings.eOptions)from;
						HasFriendRequestFromSet = true;
					}
					document.GetValidEntry("hide_online_status", out m_HideOnlineStatus, m_HideOnlineStatus);
					break;
				case KeyBadges:
					document.GetValidEntry("selected", out string badge, CurrentBadgeId);
					// A null badge becomes empty, matching the other string fields.
					CurrentBadgeId = badge ?? string.Empty;
					break;
				case KeyStreamDetails:
					var details = new List<Person.ProfileStreamDetails>();
					// Each key is a widget id and its value the widget's settings; a value that is
					// not a dictionary is passed on as null.
					foreach (KeyValuePair<string, object> widget in document)
					{
						var detail = new Person.ProfileStreamDetails();
						detail.Deserialise(widget.Key, widget.Value as Dictionary<string, object>);
						details.Add(detail);
					}
					// Ascending by Priority, so priorities 3, 1, 2 give the order 1, 2, 3;
					// List.Sort is not stable, so equal priorities may come in any order.
					details.Sort((x, y) => x.Priority.CompareTo(y.Priority));
					// Replaces the cached defaults, so the getter no longer copies from the
					// configuration.
					StreamDetails = details;
					break;
				default:
					if (key.StartsWith(FavouritePrefix, StringComparison.Ordinal))
					{
						// A missing type reads as "item"; missing ids read as null.
						document.GetValidEntry("type", out string type, "item");
						document.GetValidEntry("ids", out string[] ids, null);
						Favourites[key] = new UserEntryService.UserEntryFavourite(type, ids);
					}
					break;
			}
		}

		private Dictionary<string, object> ToDocument(string key)
		{
			switch (key)
			{
				case KeyProfileItems:
					return new Dictionary<string, object>
					{
						{ "background", m_CurrentBackgroundId },
						{ "pose", m_CurrentPoseId },
						{ "petkin", m_CurrentPetkin },
						{ "hashtag", m_CurrentHashtag },
					};
				case KeyProfileVisibility:
					return new Dictionary<string, object>
					{
						{ "collection_stats", m_VisibleCollectionStats },
						{ "avakin_name", m_VisibleAvakinName },
					};
				case KeySubscriptionPublic:
					return new Dictionary<string, object> { { "visible", m_VisibleSubscriptionInfo } };
				case KeyPrivacySettings:
					return new Dictionary<string, object>
					{
						{ "friend_request_from", (int)m_FriendRequestFrom },
						{ "hide_online_status", m_HideOnlineStatus },
					};
				case KeyBadges:
					return new Dictionary<string, object> { { "selected", CurrentBadgeId } };
				case KeyStreamDetails:
					var document = new Dictionary<string, object>();
					// Goes through the getter, so a stream never read is written as the
					// configuration defaults, or as an empty document without a configuration.
					foreach (Person.ProfileStreamDetails detail in StreamDetails)
					{
						// Keyed by widget id, so when two widgets share an id the last one wins.
						document[detail.Id] = new Dictionary<string, object>
						{
							{ "priority", detail.Priority },
							{ "visible", detail.Visible },
							{ "can_be_toggled", detail.CanBeToggled },
						};
					}
					return document;
				default:
					// Any other key is written only if it names a favourite; otherwise null tells
					// ApplyChanges to skip it.
					if (Favourites.TryGetValue(key, out UserEntryService.UserEntryFavourite favourite))
					{
						return new Dictionary<string, object> { { "type", favourite.Type }, { "ids", favourite.Ids } };
					}
					return null;
			}
		}

		private void Change<T>(ref T field, T value, string key)
		{
			// Default equality compares strings by value, so setting the same text again marks
			// nothing changed.
			if (!EqualityComparer<T>.Default.Equals(field, value))
			{
				field = value;
				m_Modified.Add(key);
			}
		}
	}
}
