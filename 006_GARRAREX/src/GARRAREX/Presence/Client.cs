using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using GARRAREX.WebService.Models.Pipeline;
using UnityEngine;

namespace GARRAREX.Presence
{
	/// <summary>What the presence connection tells the game to read again (mail, currency, groups, …).</summary>
	public enum eHint
	{
		Reconnected,
		Mail,
		GiftMail,
		AutoMail,
		CoinsReceived,
		GiftPurchased,
		GetCurrency,
		DailyTasks,
		Subscription,
		GroupData,
		GroupInvite,
		GroupJoinRequest,
		GroupMembers,
		GroupKicked,
	}

	public enum eUserState
	{
		Offline,
		Online,
	}

	/// <summary>Another player as presence knows him.</summary>
	public class User
	{
		public long m_UserID;
		public eUserState m_State;
	}

	/// <summary>
	/// The player's presence over the message socket (WebServices.WebSocket): whether he is
	/// connected, and the hints passed on to HintCallback (the socket's presence envelopes, each
	/// naming one eHint). PresenceConfig's "enabled" turns it on.
	/// The socket's presence messages about other players are not read yet, so GetUser knows nobody.
	/// </summary>
	[ServiceImplementation]
	public class Client
	{
		const string ClientVersionKey = "presence_client_version";

		readonly Dictionary<long, User> m_Users = new Dictionary<long, User>();
		bool m_Enabled;
		bool m_Debug;
		bool m_Paused;
		WebConnectionSubscriptionToken m_Subscription;

		public Action<eHint> HintCallback;

		/// <summary>Takes PresenceConfig ("enabled"); debug clients log what presence does.</summary>
		public void LoadConfig(Dictionary<string, object> config, bool debug)
		{
			config.GetValidEntry("enabled", out bool enabled, true);
			m_Enabled = enabled;
			m_Debug = debug;
			if (m_Enabled && m_Subscription == null)
			{
				m_Subscription = WebServices.WebSocket.Subscribe(Envelope.PayloadOneofCase.Presence, OnPresence);
			}
			if (m_Debug)
			{
				LogService.Log($"Presence: enabled={m_Enabled}");
			}
		}

		void OnPresence(Envelope envelope)
		{
			if (m_Enabled && Enum.TryParse(envelope.Presence.Hint, out eHint hint))
			{
				HintCallback?.Invoke(hint);
			}
		}

		public bool IsConnected()
		{
			if (!m_Enabled || m_Paused)
			{
				return false;
			}
			WebConnectionState state = WebServices.WebSocket.BaseConnection.CurrentState;
			return state == WebConnectionState.CONNECTED || state == WebConnectionState.CONNECTEDINACTIVE;
		}

		/// <summary>The presence of a user it has heard of; null otherwise.</summary>
		public User GetUser(long userId)
		{
			return m_Users.TryGetValue(userId, out User user) ? user : null;
		}

		public void Disconnect()
		{
			m_Users.Clear();
			if (m_Enabled)
			{
				WebServices.WebSocket.BaseConnection.Disconnect();
			}
		}

		/// <summary>While paused the player shows as away; on resume the game is told to read again.</summary>
		public void OnApplicationPause(bool pause)
		{
			bool resumed = m_Paused && !pause;
			m_Paused = pause;
			if (resumed && m_Enabled)
			{
				HintCallback?.Invoke(eHint.Reconnected);
			}
		}

		/// <summary>
		/// The client version this install ran last (empty on a new install), and from now on the
		/// running one.
		/// </summary>
		public string CurrentCachedClientVersion()
		{
			string cached = PlayerPrefs.GetString(ClientVersionKey, string.Empty);
			s_LaunchCachedVersion ??= cached;
			PlayerPrefs.SetString(ClientVersionKey, Application.version);
			return cached;
		}

		/// <summary>The client version the install ran before this launch, kept at the first read.</summary>
		static string s_LaunchCachedVersion;

		/// <summary>True when this launch runs another version than the install ran before (not on a new install).</summary>
		public bool HasUpdatedThisLaunch()
		{
			string previous = s_LaunchCachedVersion ?? PlayerPrefs.GetString(ClientVersionKey, string.Empty);
			return !string.IsNullOrEmpty(previous) && previous != Application.version;
		}

		/// <summary>Opens the settings on the terms of service.</summary>
		public static void ShowTermsOfService()
		{
			Services.GameStateManager.Push<State_Settings>(State_Settings.ePage.LegalText_TermsAndConditions);
		}

		/// <summary>Opens the settings on the privacy policy.</summary>
		public static void ShowPrivacyPolicy()
		{
			Services.GameStateManager.Push<State_Settings>(State_Settings.ePage.LegalText_PrivacyPolicy);
		}
	}
}
