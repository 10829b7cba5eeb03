using System.Collections.Generic;
using GARRAREX.ConfigurationClasses;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The avatar-to-avatar interactions (gifts, paired animations): who the player has blocked,
	/// which interactions are locked, and whether interactions are still open.
	/// </summary>
	public partial class InteractionManager
	{
		/// <summary>PlayerPrefs key of the permanently blocked players, comma separated.</summary>
		private const string PermanentBlacklistKey = "Interaction_Blacklist";

		private readonly HashSet<string> m_Blacklist = new HashSet<string>();
		private readonly HashSet<string> m_PermanentBlacklist = new HashSet<string>();
		private readonly HashSet<string> m_OpenInteractions = new HashSet<string>();
		/// <summary>When (Time.realtimeSinceStartup) the last gift went to each player.</summary>
		private readonly Dictionary<string, float> m_LastGiftTimes = new Dictionary<string, float>();
		/// <summary>The interaction switches; until LoadConfig reads them, the processor's defaults.</summary>
		private Interactions m_Config = new Interactions
		{
			GiftitingEnabled = true,
			GitftingCoolDown = 60000,
			GiftingMaxConcurrent = 1,
			InteractionEnabled = true,
			InteractionTutorialEnabled = true,
		};

		/// <summary>Whether the paired-animation tutorial runs.</summary>
		public bool InterAnimTutorialEnabled => m_Config.InteractionTutorialEnabled;

		/// <summary>Whether an interaction sent or received is still waiting for its answer.</summary>
		public bool HasOpenInteractions => m_OpenInteractions.Count > 0 || m_ReceivedInteractions.Count > 0;

		/// <summary>Reads the permanent blacklist kept on the device.</summary>
		private void LoadBlacklist()
		{
			m_PermanentBlacklist.Clear();
			string saved = PlayerPrefs.GetString(PermanentBlacklistKey, string.Empty);
			foreach (string souqaId in saved.Split(','))
			{
				if (!string.IsNullOrEmpty(souqaId))
				{
					m_PermanentBlacklist.Add(souqaId);
				}
			}
		}

		public bool IsBlacklisted(string souqaId)
		{
			return !string.IsNullOrEmpty(souqaId) && (m_Blacklist.Contains(souqaId) || m_PermanentBlacklist.Contains(souqaId));
		}

		/// <summary>
		/// Blocks a player's interactions: for this session, or with permanent kept on the device.
		/// </summary>
		public void BlacklistSouqaId(string souqaId, bool permanent = false)
		{
			if (string.IsNullOrEmpty(souqaId))
			{
				return;
			}
			if (permanent)
			{
				m_PermanentBlacklist.Add(souqaId);
				SavePermanentBlacklist();
			}
			else
			{
				m_Blacklist.Add(souqaId);
			}
		}

		public void RemoveSouqaIdFromBlacklist(string souqaId)
		{
			m_Blacklist.Remove(souqaId);
			if (m_PermanentBlacklist.Remove(souqaId))
			{
				SavePermanentBlacklist();
			}
		}

		/// <summary>Interactions are offered while the configuration allows them, never with a blocked player or with nobody.</summary>
		public bool AllowedToInteract(string souqaId)
		{
			return m_Config.InteractionEnabled && !string.IsNullOrEmpty(souqaId) && !IsBlacklisted(souqaId);
		}

		/// <summary>
		/// A gift can be sent while gifting is on, to a player who is not blocked, with fewer gifts
		/// waiting than the configured maximum and the cool-down (milliseconds) passed since the last
		/// gift to that player.
		/// </summary>
		public bool AllowedToGift(string souqaId)
		{
			if (!m_Config.GiftitingEnabled || string.IsNullOrEmpty(souqaId) || IsBlacklisted(souqaId))
			{
				return false;
			}
			if (m_OpenInteractions.Count >= m_Config.GiftingMaxConcurrent || m_OpenInteractions.Contains(souqaId))
			{
				return false;
			}
			return !m_LastGiftTimes.TryGetValue(souqaId, out float sentAt)
				|| (Time.realtimeSinceStartup - sentAt) * 1000f >= m_Config.GitftingCoolDown;
		}

		/// <summary>Marks an interaction with a player as open until it is answered or revoked; a gift starts the cool-down.</summary>
		public void OpenInteraction(string souqaId, bool gift)
		{
			m_OpenInteractions.Add(souqaId);
			if (gift)
			{
				m_LastGiftTimes[souqaId] = Time.realtimeSinceStartup;
			}
		}

		public void CloseInteraction(string souqaId)
		{
			m_OpenInteractions.Remove(souqaId);
		}

		private void SavePermanentBlacklist()
		{
			PlayerPrefs.SetString(PermanentBlacklistKey, string.Join(",", m_PermanentBlacklist));
			PlayerPrefs.Save();
		}
	}
}
