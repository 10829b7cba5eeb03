/*
 * Popup for linking an email account. It exposes its email, password, rewards and toggle sections,
 * and forwards the Close and Link button presses as actions. Initialise makes the email and
 * password error hints hide together. SetLinkEmailAccount recolours the Link button using the
 * colour values from Panel_VerifyEmail.
 */
using System;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UI.Overhaul.Panel;
using UnityEngine;

public class Panel_LinkEmail : Panel_AnimatedPopInBase
{
	/// <summary>
	/// Each section is a serialized field behind a read-only property, so callers cannot replace
	/// it.
	/// </summary>
	[SerializeField] private EmailSection _EmailSection;
	public EmailSection EmailSection
	{
		get { return _EmailSection; }
	}

	[SerializeField] private PasswordSection _PasswordSection;
	public PasswordSection PasswordSection
	{
		get { return _PasswordSection; }
	}

	[SerializeField] private RewardsSection _RewardsSection;
	public RewardsSection RewardsSection
	{
		get { return _RewardsSection; }
	}

	[SerializeField] private ToggleSwitchSection _ToggleSwitchSection;
	public ToggleSwitchSection ToggleSwitchSection
	{
		get { return _ToggleSwitchSection; }
	}


	[Header("Link Email Button")]
	[SerializeField] private GARRAREXImage _ButtonImage;
	[SerializeField] private GARRAREXTextMeshProUGUI _ButtonText;

	public Action OnCloseButtonPressed;
	public Action OnLinkEmailButtonPressed;

	/// <summary>
	/// Shows a black backdrop behind this popup.
	/// </summary>
	public override eBackgroundFaderType BackgroundFaderType
	{
		get { return eBackgroundFaderType.Black; }
	}

	public void Initialise()
	{
		// One shared handler is set on both sections' hints. It stays unset until Initialise runs.
		Action sectionOnShowHint = OnHintShown;

		EmailSection.HintError.OnShowHint = sectionOnShowHint;
		PasswordSection.HintError.OnShowHint = sectionOnShowHint;
	}

	public void DidPressCloseButton()
	{
		OnCloseButtonPressed.AttemptInvoke();
	}

	public void DidPressLinkEmailButton()
	{
		OnLinkEmailButtonPressed.AttemptInvoke();
	}

	/// <summary>
	/// Hides both error hints whenever either section reports that a hint is being shown.
	/// </summary>
	private void OnHintShown()
	{
		EmailSection.HintError.Hide();
		PasswordSection.HintError.Hide();
	}

	/// <summary>
	/// Changes only the button and text colours. It does not change whether the button reacts to
	/// presses.
	/// </summary>
	public void SetLinkEmailAccount(bool enable)
	{
		_ButtonImage.color = enable ? Panel_VerifyEmail.ButtonEnabled : Panel_VerifyEmail.ButtonDisabled;
		_ButtonText.color = enable ? Panel_VerifyEmail.TextEnabled : Panel_VerifyEmail.TextDisabled;
	}
}
