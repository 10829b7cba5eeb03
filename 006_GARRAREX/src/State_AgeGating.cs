using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using static State_LoginStart;

/// <summary>
/// The age gate: asks the player's age (date of birth or slider, as AgeGatingPanelConfig says)
/// against the "age" consent's required_age. A player old enough goes on (his answer in
/// GDPRDataHandler.ExtraData); a younger one is locked out of the gate for a day on this device.
/// The static helpers serve the login screens that ask the age themselves.
/// </summary>
public class State_AgeGating : GameState
{
	/// <summary>PlayerPrefs key: Unix seconds until which the gate stays locked.</summary>
	private const string k_LockedUntilKey = "AgeGateLockedUntil";
	private static readonly TimeSpan k_LockTime = TimeSpan.FromDays(1);

	private Data_Consent m_Data;
	private Panel_AgeGating m_Panel;
	private bool m_HasSentAgeMetric;

	public override void AttachData(object obj)
	{
		m_Data = obj as Data_Consent;
	}

	protected override void OnEnter()
	{
		AgeGatingPanelConfig config = AgeGatingPanelConfig.GetConfig() ?? new AgeGatingPanelConfig();
		DateTime dob = config.InitialDOB != 0 ? DateTimeOffset.FromUnixTimeSeconds(config.InitialDOB).UtcDateTime : WebServices.ServerTime.Date;

		m_Panel = Services.UIManager.Push<Panel_AgeGating>();
		m_Panel.Initialise(config, dob);
		m_Panel.OnContinuePressed = OnContinue;
		m_Panel.OnBackPressed = OnBack;
		m_Panel.OnTermsPressed = OnTerms;
		m_Panel.OnPrivacyPressed = OnPrivacy;
		m_Panel.OnAgeUpdated = OnAgeUpdated;
		m_Panel.SetBackButtonEnabled(m_Data.EnableBackButton && m_Data.BackAction != null);

		bool hasTerms = TryGetTerms(out Consent terms) && terms.data.ContainsKey("url");
		bool hasPolicy = terms != null && terms.data.ContainsKey("privacy_url");
		m_Panel.SetTermsButtonEnabled(hasTerms);
		m_Panel.SetPrivacyButtonEnabled(hasPolicy);
		m_Panel.SetTermsText(hasTerms, hasPolicy);
		m_Panel.SetLocked(GetIsAgeLocked());
	}

	/// <summary>The locked view counts down the time left on the lock.</summary>
	protected override void ActiveUpdate()
	{
		long secondsLeft = GetLockSecondsLeft();
		if (m_Panel != null && secondsLeft > 0)
		{
			m_Panel.SetTimerText(Brivator.Generic.GetTimeRemainingText(secondsLeft));
		}
	}

	protected override void OnExit()
	{
		Services.UIManager.Pop<Panel_AgeGating>();
		m_Panel = null;
	}

	private bool TryGetTerms(out Consent terms)
	{
		terms = null;
		return m_Data.ConsentTypes != null && m_Data.ConsentTypes.TryGetValue("terms", out terms) && terms?.data != null;
	}

	private void OnContinue(AgeData ageData)
	{
		if (GetIsAgeLocked())
		{
			DisplayAgeLockedPopUp();
			return;
		}
		Consent consent = m_Data.Consent.Value;
		consent.data.GetValidEntry("required_age", out int requiredAge, 0);
		int userAge = ageData.GetUsersAge();
		bool approved = userAge >= requiredAge;
		SendContinueMetric(m_Data.IsNewUser, userAge, approved);
		if (!approved)
		{
			DisplayAgeLockedPopUp();
			m_Panel.SetLocked(true);
			return;
		}
		ageData.SetGDPRExtraData();
		if (consent.uuid != null)
		{
			GDPRDataHandler.ConsentsAcceptedData[consent.uuid] = true;
		}
		m_Data.ContinueAction?.Invoke(true, new Dictionary<string, object>(GDPRDataHandler.ExtraData));
	}

	private void OnBack()
	{
		m_Data.BackAction?.Invoke();
	}

	private void OnTerms()
	{
		if (TryGetTerms(out Consent terms))
		{
			terms.data.GetValidEntry("title_key", out string title, null);
			terms.data.GetValidEntry("url", out string url, null);
			PushLegalTextState(new Data_LegalText(title, GDPRUtilities.EvaluatePolicyURL(url)));
		}
		SendAgeVerifyMetric(m_Data.IsNewUser, "terms");
	}

	private void OnPrivacy()
	{
		if (TryGetTerms(out Consent terms))
		{
			terms.data.GetValidEntry("privacy_title_key", out string title, null);
			terms.data.GetValidEntry("privacy_url", out string url, null);
			PushLegalTextState(new Data_LegalText(title, GDPRUtilities.EvaluatePolicyURL(url)));
		}
		SendAgeVerifyMetric(m_Data.IsNewUser, "policy");
	}

	private void OnAgeUpdated(AgeData ageData)
	{
		// One metric per visit, for the first answer given.
		if (m_HasSentAgeMetric)
		{
			return;
		}
		m_HasSentAgeMetric = true;
		SendAgeVerifyMetric(m_Data.IsNewUser, ageData.Dob.HasValue ? "date_picker" : "age_slider");
	}

	/// <summary>Whole years from the date of birth to the server's today.</summary>
	public static int CalculateUserAge(DateTime dob)
	{
		DateTime today = WebServices.ServerTime.Date;
		int age = today.Year - dob.Year;
		if (dob.Date > today.AddYears(-age))
		{
			age--;
		}
		return age;
	}

	/// <summary>The gate stays locked on this device until the lock set by a failed answer runs out.</summary>
	public static bool GetIsAgeLocked()
	{
		return GetLockSecondsLeft() > 0;
	}

	/// <summary>Seconds until the lock set by a failed answer runs out (0 or less: not locked).</summary>
	private static long GetLockSecondsLeft()
	{
		long.TryParse(PlayerPrefManager.GetString(k_LockedUntilKey, string.Empty), out long until);
		return until - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>Locks the gate (when it is not locked already) and tells the player he can't go on.</summary>
	public static void DisplayAgeLockedPopUp()
	{
		if (!GetIsAgeLocked())
		{
			PlayerPrefManager.Set(k_LockedUntilKey, (DateTimeOffset.UtcNow + k_LockTime).ToUnixTimeSeconds().ToString(), true);
		}
		PopupController.ShowMessageNew(PopupDataFactory.eButtonType.Confirm, null, Brivator.Localisation.GetText("AgeGateLocked"), null, null, false, false);
	}

	/// <summary>Shows a legal text: the one given, or the one a consent's data names.</summary>
	public static void PushLegalTextState(Data_LegalText legalText = null, Dictionary<string, object> data = null)
	{
		legalText ??= data != null ? new Data_LegalText(data) : null;
		if (legalText == null)
		{
			return;
		}
		Services.GameStateManager.Push<State_LegalText>(legalText);
	}

	/// <summary>The age gate's button metric: the new-account one from the login, else the existing-account one.</summary>
	public static void SendAgeVerifyMetric(bool isFromLogin, string action)
	{
		if (isFromLogin)
		{
			new LoginNewAgeVerify(action).Send();
		}
		else
		{
			new LoginExistingAgeVerify(action).Send();
		}
	}

	public static void SendContinueMetric(bool isFromLogin, int age, bool approved)
	{
		if (isFromLogin)
		{
			new LoginNewAgeVerify("continue").SetCurrentAge(age).SetApproved(approved).Send();
		}
		else
		{
			new LoginExistingAgeVerify("continue").SetCurrentAge(age).SetApproved(approved).Send();
		}
	}
}
