using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.WebService.WebServices;
using UnityEngine;

/// <summary>
/// The tutorial's username step: the username component with the step's info text ("info_text",
/// with "step_count" after it), forwarding Confirm, Back and username-changed events as actions.
/// </summary>
public class Panel_FTUEUsername : Panel
{
	private const string MissingText = "MISSING TEXT";
	private const string InfoKey = "info_text";
	private const string StepCountKey = "step_count";

	[SerializeField] private UsernameComponent m_Username;
	[SerializeField] private GARRAREXTextMeshProUGUI m_InfoText;
	[SerializeField] private GARRAREXButton m_BtnBack = null;
	[SerializeField] private GARRAREXButton m_BtnConfirm = null;

	public Action OnConfirmAction;
	public Action OnBackAction;
	public Action OnUsernameAction;

	public UsernameComponent UsernameComponent => m_Username;
	public UsernameData LastProcessedUsernameData => m_Username.LastProcessedUsernameData;

	public void Initialise(UsernameData usernameData, UsernameComponent.DisplayType displayNameType)
	{
		m_Username.Initialise(usernameData, displayNameType, true, true);
		m_Username.OnStateChanged = OnUsernameStateChange;
		m_Username.OnUsernameChanged = OnUsernameSet;
	}

	public void SetLocalisation(Dictionary<string, object> localisation)
	{
		// A null or empty dictionary leaves the current info text unchanged.
		if (localisation is null || localisation.Count == 0)
		{
			return;
		}

		localisation.GetValidEntry(InfoKey, out string infoText, MissingText);
		m_InfoText.text = localisation.GetValidEntry(StepCountKey, out string stepCount)
			? ZString.Concat(infoText, " ", stepCount)
			: infoText;
	}

	/// <summary>
	/// disableNext forces Confirm off; otherwise Confirm depends on whether the last processed
	/// username validates.
	/// </summary>
	private void OnUsernameStateChange(bool enable, bool disableNext)
	{
		m_BtnBack.gameObject.SetActive(enable);
		m_BtnConfirm.interactable = disableNext == false && LastProcessedUsernameData != null && LastProcessedUsernameData.Validate();
	}

	private void OnUsernameSet()
	{
		OnUsernameAction.AttemptInvoke();
	}

	public void OnConfirmPressed()
	{
		OnConfirmAction.AttemptInvoke();
	}

	public void OnBackPressed()
	{
		OnBackAction.AttemptInvoke();
	}
}
