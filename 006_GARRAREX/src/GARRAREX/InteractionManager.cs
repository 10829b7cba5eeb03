using System.Collections.Generic;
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
		private bool m_InterAnimTutorialEnabled;

		/// <summary>Whether the paired-animation tutorial runs (set from the configuration by LoadConfig).</summary>
		public bool InterAnimTutorialEnabled => m_InterAnimTutorialEnabled;

		/// <summary>Whether an interaction sent or received is still waiting for its answer.</summary>
		public bool HasOpenInteractions => m_OpenInteractions.Count > 0;

		/// <summary>Loads the permanent blacklist kept on the device.</summary>
		public void LoadConfig()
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

		/// <summary>Interactions with a blocked player, or with nobody, are not offered.</summary>
		public bool AllowedToInteract(string souqaId)
		{
			return !string.IsNullOrEmpty(souqaId) && !IsBlacklisted(souqaId);
		}

		/// <summary>A gift can be sent to a player the player may interact with, one at a time.</summary>
		public bool AllowedToGift(string souqaId)
		{
			return AllowedToInteract(souqaId) && !m_OpenInteractions.Contains(souqaId);
		}

		/// <summary>Marks an interaction with a player as open until it is answered or revoked.</summary>
		public void OpenInteraction(string souqaId)
		{
			m_OpenInteractions.Add(souqaId);
		}

		public void CloseInteraction(string souqaId)
		{
			m_OpenInteractions.Remove(souqaId);
		}

		public void CloseAllInteractions()
		{
			m_OpenInteractions.Clear();
		}

		private void SavePermanentBlacklist()
		{
			PlayerPrefs.SetString(PermanentBlacklistKey, string.Join(",", m_PermanentBlacklist));
			PlayerPrefs.Save();
		}
	}
}
