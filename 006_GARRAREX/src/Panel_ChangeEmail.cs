/*
 * A popup offering to change or keep the account email, over a black background; its three buttons
 * forward to public Actions.
 */
using System;
using static GARRAREX.LocalisationKeys;

using UnityEngine;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

public class Panel_ChangeEmail : Panel
{ 
    [SerializeField] private ToggleSwitchSection _toggleSwitchSection;

    [SerializeField] private GARRAREXTextMeshProUGUI ChangeEmailBodyTMP;

	public ToggleSwitchSection ToggleSwitchSection => _toggleSwitchSection;
	
    public string ChanegEmailBodyText => ChangeEmailBodyTMP.text;

	public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;
	
    public Action OnChangeEmailButtonPressed;
	public Action OnCloseButtonPressed;
	public Action OnKeepEmailButtonPressed;

	/// <summary>
	/// Write-only. It replaces the &lt;EMAIL&gt; token in the localised body with the given
	/// address, and ChanegEmailBodyText then reads that text back.
	/// </summary>
	public string CurrentEmail
	{
		set => ChangeEmailBodyTMP.text = ChangeEmailPopupBody.LocaliseWithReplacement("<EMAIL>", value);
	}
	
	public void DidPressChangeEmailButton()
	{
		OnChangeEmailButtonPressed.AttemptInvoke();
	}
	
	public void DidPressCloseButton()
	{
		OnCloseButtonPressed.AttemptInvoke();
	}
	
	public void DidPressKeepEmailButton()
	{
		OnKeepEmailButtonPressed.AttemptInvoke();
	}
}
