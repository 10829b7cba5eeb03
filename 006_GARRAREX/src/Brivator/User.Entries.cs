using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	/// <summary>
	/// What the player's user entries and the session tell about him: the to-do list tutorial, the
	/// adverts' age gate, the IDFA prompt, the game room he is in and his account's state.
	/// </summary>
	public partial class User
	{
		public enum eAccountStatus
		{
			NONE,
			ACTIVE,
		}

		const string k_FTUETodoListEntry = "ftue_todo_list";
		const string k_AdsAgeGateEntry = "ads_age_gate";
		const string k_IDFAPopUpEntry = "IDFA_PopUP";

		/// <summary>NONE until the profile is read, ACTIVE after.</summary>
		public eAccountStatus AccountStatus => ProfileLoaded ? eAccountStatus.ACTIVE : eAccountStatus.NONE;

		/// <summary>How many invited players accepted (the referral challenges count them).</summary>
		public int m_ReferralAccepted;
		/// <summary>The complete-your-profile challenges done.</summary>
		public List<string> m_ChallengeCompleteProfile = new List<string>();
		/// <summary>When to ask for an app rating ("AppRate" of the configuration).</summary>
		public Dictionary<string, object> AppRatingsEntries { get; set; }

		/// <summary>The session count when the to-do list tutorial was last answered.</summary>
		public int FTUETodoLastAccessSession { get; set; }

		/// <summary>Sessions in which adverts were shown (the adverts' age gate counts them).</summary>
		int m_AdsSessionCount;

		/// <summary>The address of the game room (SmartFox zone) the player is in.</summary>
		public string SFSAddr { get; private set; }

		public void SetRoom(string sfsAddr)
		{
			SFSAddr = sfsAddr;
		}

		public bool IsOwner(string ownerId) => ownerId == UserID.ToString();

		/// <summary>True when the account was made at least this many days ago.</summary>
		public bool CheckUserAccountAge(int days)
		{
			return CreatedDT > 0 && DateTimeOffset.UtcNow - DateTimeOffset.FromUnixTimeSeconds(CreatedDT) >= TimeSpan.FromDays(days);
		}

		public int GetPastAdsSessionCount() => m_AdsSessionCount;

		/// <summary>Reads what the player's entries say about him (taken at the end of the profile load).</summary>
		public void LoadUserEntry(Dictionary<string, object> entries)
		{
			if (entries == null)
			{
				return;
			}
			if (entries.GetValidEntry(k_FTUETodoListEntry, out Dictionary<string, object> todo))
			{
				todo.GetValidEntry("stage", out int stage);
				FTUETodoListTutorialStage = (State_FTUETodoList.TutorialStage)stage;
				todo.GetValidEntry("last_access_session", out int lastAccess);
				FTUETodoLastAccessSession = lastAccess;
			}
			if (entries.GetValidEntry(k_IDFAPopUpEntry, out Dictionary<string, object> idfa))
			{
				idfa.GetValidEntry("ShowPopUp", out bool neverShow);
				Nevershow_IDFA_PopUP = neverShow;
			}
		}

		/// <summary>Sends the to-do list tutorial's answer and the session it was given in.</summary>
		public void UpdateFTUETodoListWebCall()
		{
			Services.UserEntry.Set(k_FTUETodoListEntry, UserEntryService.Options.Default, new Dictionary<string, object>
			{
				{ "stage", (int)FTUETodoListTutorialStage },
				{ "last_access_session", FTUETodoLastAccessSession },
			});
			Services.UserEntry.Push();
		}

		/// <summary>Reads the adverts' age gate answer ("ads_age_gate": checked, passed, ads_sessions).</summary>
		public void LoadAdsAgeGateEntry()
		{
			if (!Services.UserEntry.TryGetCache(k_AdsAgeGateEntry, out UserEntryService.UserEntry entry) || entry.ValueAsDocument == null)
			{
				return;
			}
			entry.ValueAsDocument.GetValidEntry("checked", out bool gateChecked);
			entry.ValueAsDocument.GetValidEntry("passed", out bool passed);
			entry.ValueAsDocument.GetValidEntry("ads_sessions", out int adsSessions);
			AdsAgeGateChecked = gateChecked;
			AdsAgeGatePassed = passed;
			m_AdsSessionCount = adsSessions;
		}
	}
}
