/*
 * Shows the Helpshift web widget inside the game through HSWidgetLibrary, for the signed-in player
 * or for a banned player. Each public entry builds typed custom issue fields, re-initialises the
 * library with a fresh HelpshiftConfig and then calls Show. m_HelpshiftInitialised links the
 * steps: setup shuts down any earlier instance first, Update pumps the library only while the flag
 * is set, and Shutdown clears it. SetSDKLanguage must run before a setup for the locale to reach
 * the config.
 */
using System;
using System.Collections.Generic;
using HSWidgetLibrary;
using Brivator;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;

namespace Helpshift.Brivator
{
	using UnityEngine;

	public class HelpshiftHandler_Widget : MonoBehaviour
	{
		/// <summary>
		/// Set only after Initialize returns and cleared only when Hide and CleanUp both succeed;
		/// Update and Shutdown rely on it.
		/// </summary>
		bool m_HelpshiftInitialised;
		string m_SDKLocale;

		public void ShowHelp(HelpshiftHandler.EntryPoints entryPoint, string sectionID = null, string faqID = null)
		{
			// Without consent, nothing is initialised or shown.
			if (!States.Login.UsercentricsHelper.HasConsented(States.Login.UsercentricsHelper.ConsentedServiceEnum.helpshift))
			{
				GARRAREX.LogService.Log("User has not consented to use of helpshift - returning");
				return;
			}

			// These fields carry no user id, username or platform; identity reaches the library
			// through config.UserId and config.UserName instead.
			var customDataFields = GetStandardCustomIssueFields(GARRAREX.Services.User, GARRAREX.Services.UserStats, entryPoint);
			SetupAndInitialiseHelpshift(
				GARRAREX.Services.User.SouqaID,
				GARRAREX.Services.User.Nickname,
				"helpcenter_and_webchat",
				customDataFields,
				faqId: faqID, sectionId: sectionID);

			// Show comes after Initialize, which SetupAndInitialiseHelpshift has just run.
			HSWidgetLibrary.Helpshift.Show();
		}

		public void ShowBanConversation(Dictionary<string, object> lockElementData)
		{
			// A missing user_id gives -1, and "-1" is non-empty, so it is still set as
			// config.UserId.
			lockElementData.GetValidEntry<long>("user_id", out long userId, -1);
			lockElementData.GetValidEntry<string>("username", out string username);
			var customIssueFieldData = GetBannedUserCustomIssueFields(HelpshiftHandler.EntryPoints.BanPopup, lockElementData);

			SetupAndInitialiseHelpshift(userId.ToString(), username,
				widgetType: "helpcenter_and_webchat",
				customIssueFieldData,
				faqId: "", sectionId: "");

			HSWidgetLibrary.Helpshift.Show();
		}

		/// <summary>
		/// Each call replaces any live instance. Optional values are set only when non-empty, so
		/// the library's defaults apply otherwise, and faqId takes priority over sectionId.
		/// </summary>
		void SetupAndInitialiseHelpshift(string userId, string username, string widgetType, Dictionary<string, object> customIssueFieldData, string faqId = "", string sectionId = "")
		{
			if (m_HelpshiftInitialised)
			{
				Shutdown();
			}

			var config = new HelpshiftConfig
			{
				Domain = "garrarex",
				PlatformId = "YOUR_HELPSHIFT_PLATFORM_ID",
				AppId = "YOUR_HELPSHIFT_APP_ID",
				WidgetType = widgetType,
				Language = m_SDKLocale,
				Cifs = customIssueFieldData,
			};

			if (!string.IsNullOrEmpty(userId))
			{
				config.UserId = userId;
			}

			if (!string.IsNullOrEmpty(username))
			{
				config.UserName = username;
			}

			if (!string.IsNullOrEmpty(GARRAREX.WebService.WebServices.Session.HelpshiftHMAC))
			{
				config.UserAuthToken = GARRAREX.WebService.WebServices.Session.HelpshiftHMAC;
			}

			if (!string.IsNullOrEmpty(faqId))
			{
				config.FaqId = faqId;
			}
			else if (!string.IsNullOrEmpty(sectionId))
			{
				config.SectionId = sectionId;
			}

			HSWidgetLibrary.Helpshift.Initialize(Application.streamingAssetsPath, config);
			// If Initialize throws, the flag stays false, so Update does not pump a half-built
			// instance.
			m_HelpshiftInitialised = true;
		}

		public void SetSDKLanguage(string lang)
		{
			m_SDKLocale = lang;
		}

		/// <summary>
		/// Unity calls this every frame; the library is pumped only while an initialised instance
		/// exists.
		/// </summary>
		private void Update()
		{
			if (m_HelpshiftInitialised)
			{
				HSWidgetLibrary.Helpshift.Update();
			}
		}

		/// <summary>
		/// Typed counterpart of the API handler's string fields. Each key is added once, because
		/// the helpers use Dictionary.Add.
		/// </summary>
		Dictionary<string, object> GetStandardCustomIssueFields(global::Brivator.User user, UserStats stats, HelpshiftHandler.EntryPoints entryPoint)
		{
			Dictionary<string, object> cifs = new();

			cifs.AddIssueFieldSingleLineString("entry_point", entryPoint.ToString());
			cifs.AddIssueFieldNumber("support_index", user.SupportIndex);
			cifs.AddIssueFieldBool("subscription", user.IsSubscribed);
			if (user.IsSubscribed)
			{
				cifs.AddIssueFieldSingleLineString("subscription_tier", user.SubscriptionTier.ToString());
			}
			cifs.AddIssueFieldNumber("level", user.XPLevel);
			cifs.AddIssueFieldBool("paid", stats.IAPBought);
			cifs.AddIssueFieldNumber("coins", user.Currency.Coins);
			cifs.AddIssueFieldNumber("gems", user.Currency.Gems);
			cifs.AddIssueFieldNumber("crowns", user.Currency.Crowns);
			cifs.AddIssueFieldNumber("packs_bought",stats.CoinPacksBought);
			cifs.AddIssueFieldNumber("pack_coins_earnt",stats.CoinPacksCoinsEarned);
			if (user.RegisteredDT != null)
			{
				cifs.AddIssueFieldDate("registration", user.RegisteredDT.Value);
			}
			return cifs;
		}

		private Dictionary<string, object> GetBannedUserCustomIssueFields(HelpshiftHandler.EntryPoints entryPoint, Dictionary<string, object> lockElementData)
		{
			Dictionary<string, object> customDataFields = new Dictionary<string, object>();
			customDataFields.AddIssueFieldSingleLineString("entry_point", entryPoint.ToString());
			// The Unix-second value becomes a UTC DateTime, which AddIssueFieldDate then stores as
			// Unix milliseconds.
			if (lockElementData.GetValidEntry<int>("db_lock", out int timestamp))
			{
				customDataFields.AddIssueFieldDate("ban_start", UnixTime.SecondsToDateTimeUTC(timestamp));
			}

			if (lockElementData.GetValidEntry<int>("expiry", out timestamp))
			{
				customDataFields.AddIssueFieldDate("ban_end", UnixTime.SecondsToDateTimeUTC(timestamp));
			}

			if (lockElementData.GetValidEntry<string>("reason", out string reason))
			{
				customDataFields.AddIssueFieldDropDown("ban_reason", reason);
			}

			if (lockElementData.GetValidEntry<Dictionary<string, object>>("extra", out Dictionary<string, object> userProfileData))
			{
				if (userProfileData.GetValidEntry<float>("support_index", out float rSupportIndex))
				{
					customDataFields.AddIssueFieldNumber("support_index", rSupportIndex);
				}

				if (userProfileData.GetValidEntry<Dictionary<string, object>>("xp", out Dictionary<string, object> xpData))
				{
					if (xpData.GetValidEntry<int>("level", out int rLevel))
					{
						customDataFields.AddIssueFieldNumber("level", rLevel);
					}
				}

				if (userProfileData.GetValidEntry<Dictionary<string, object>>("stats", out Dictionary<string, object> statsData))
				{
					if (statsData.GetValidEntry<int>("prof_coinspacks", out int rCoinPacksBought))
					{
						// Same rule as the API handler: a pack count above 0 marks paid as true.
						customDataFields.AddIssueFieldBool("paid", rCoinPacksBought > 0);
						customDataFields.AddIssueFieldNumber("packs_bought", rCoinPacksBought);
					}
					if (statsData.GetValidEntry<int>("prof_coinspacks_coins", out int rCoinPacksCoinsEarned))
					{
						customDataFields.AddIssueFieldNumber("pack_coins_earnt", rCoinPacksCoinsEarned);
					}
				}

				if (userProfileData.GetValidEntry<Dictionary<string, object>>("balance", out Dictionary<string, object> balanceData))
				{
					if (balanceData.GetValidEntry<int>("coins", out int coins))
					{
						customDataFields.AddIssueFieldNumber("coins", coins);
					}

					if (balanceData.GetValidEntry<int>("gems", out int gems))
					{
						customDataFields.AddIssueFieldNumber("gems", gems);
					}

					if (balanceData.GetValidEntry<int>("crowns", out int crowns))
					{
						customDataFields.AddIssueFieldNumber("crowns", crowns);
					}
				}

				if (userProfileData.GetValidEntry<int>("subscription_tier", out int rSubscriptionTierInt))
				{
					var rSubscriptionTier = (eSubscriptionTier) rSubscriptionTierInt;
					// Tier 0 adds subscription false and no tier field; a positive tier adds true
					// plus the enum name.
					var rSubscribed = rSubscriptionTier > 0;
					customDataFields.AddIssueFieldBool("subscription", rSubscribed);
					if (rSubscribed)
					{
						customDataFields.AddIssueFieldSingleLineString("subscription_tier", rSubscriptionTier.ToString());
					}
				}
			}

			return customDataFields;
		}

		public void Shutdown()
		{

			// Calling this without an initialised instance does nothing.
			if(false == m_HelpshiftInitialised) {
				return;
			}

			// If Hide or CleanUp throws, the error is logged and the flag stays set, so the next
			// setup calls Shutdown again.
			try
			{
				HSWidgetLibrary.Helpshift.Hide();
				HSWidgetLibrary.Helpshift.CleanUp();
				m_HelpshiftInitialised = false;
			}
			catch (Exception e)
			{
				GARRAREX.LogService.LogError("HelpshiftHandler - ShutdownHelpshift - Exception: " + e.Message);
			}
		}

	}
}
