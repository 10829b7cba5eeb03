using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using Helpshift.Brivator;
using UnityEngine;

/// <summary>
/// The game's door to Helpshift support: Steam builds open the support site through
/// HelpshiftHandler_API, the others the embedded widget through HelpshiftHandler_Widget. It keeps the
/// support language and the count of support replies announced by push messages and not yet read;
/// m_PollNotification tells the login screens when that count changes.
/// </summary>
[ServiceImplementation]
public class HelpshiftHandler : MonoBehaviour
{
	/// <summary>Where in the game support was opened from (sent with the issue).</summary>
	public enum EntryPoints
	{
		BanPopup,
		UserReporting,
		Subscription,
		IAPStore,
		FriendCodes,
		Chat,
		AgeVerification
	}

	/// <summary>Called when the count of unread support replies changes.</summary>
	public Action m_PollNotification;

	[SerializeField] private HelpshiftHandler_Widget m_Widget;
	[SerializeField] private HelpshiftHandler_API m_API;

	private int m_NotificationCount;
	private string m_Language = "en";

	/// <summary>Picks the implementation this build uses, creating its component when the scene has none.</summary>
	public IEnumerator InitialiseHelpshift()
	{
		if (Brivator.Hub.SteamBuild)
		{
			if (m_API == null)
			{
				m_API = gameObject.AddComponent<HelpshiftHandler_API>();
			}
		}
		else if (m_Widget == null)
		{
			m_Widget = gameObject.AddComponent<HelpshiftHandler_Widget>();
		}
		yield break;
	}

	/// <summary>Records the logged-in user support is opened for.</summary>
	public void Login(string userId, string nickname, string hmac)
	{
		LogService.Log("Helpshift", "Login " + userId + " (" + nickname + ")" + (string.IsNullOrEmpty(hmac) ? " without an identity token" : string.Empty));
	}

	public void SetSDKLanguage(Brivator.Localisation.Language language)
	{
		string tag = Brivator.Localisation.m_LanguageType[(int)language];
		m_Language = string.IsNullOrEmpty(tag) ? "en" : tag;
		if (m_Widget != null)
		{
			m_Widget.SetSDKLanguage(m_Language);
		}
		if (m_API != null)
		{
			m_API.SetSDKLanguage(m_Language);
		}
	}

	public string GetLanguage()
	{
		return m_Language;
	}

	public int GetNotificationCount()
	{
		return m_NotificationCount;
	}

	/// <summary>Opens the help centre with web chat; the replies waiting there count as read.</summary>
	public void ShowHelp(EntryPoints entryPoint, bool openChat = false, string tag = null)
	{
		Show(entryPoint, null, null);
	}

	/// <summary>Opens the help centre from a banner (its URL is only logged).</summary>
	public void ShowHelp(EntryPoints entryPoint, string bannerUrl)
	{
		LogService.Log("Helpshift", "ShowHelp from banner " + bannerUrl);
		Show(entryPoint, null, null);
	}

	public void ShowConversation(string sectionID = null, string faqID = null, string tag = null)
	{
		Show(EntryPoints.Chat, sectionID, faqID);
	}

	/// <summary>Opens support for a banned user with the lock's details.</summary>
	public void ShowBanConversation(Dictionary<string, object> lockElementData)
	{
		if (m_API != null)
		{
			m_API.ShowBanConversation(lockElementData);
		}
		else if (m_Widget != null)
		{
			m_Widget.ShowBanConversation(lockElementData);
		}
		ClearNotifications();
	}

	/// <summary>A push message from Helpshift announces a support reply.</summary>
	public void HandlePushPayload(Dictionary<string, object> payload)
	{
		m_NotificationCount++;
		m_PollNotification?.Invoke();
	}

	private void Show(EntryPoints entryPoint, string sectionID, string faqID)
	{
		if (m_API != null)
		{
			m_API.ShowHelp(entryPoint, sectionID, faqID);
		}
		else if (m_Widget != null)
		{
			m_Widget.ShowHelp(entryPoint, sectionID, faqID);
		}
		else
		{
			LogService.LogWarning("Helpshift: not initialised, help not shown");
			return;
		}
		ClearNotifications();
	}

	private void ClearNotifications()
	{
		if (m_NotificationCount != 0)
		{
			m_NotificationCount = 0;
			m_PollNotification?.Invoke();
		}
	}
}
