/*
 * Exposes its two email sections, rewards and opt-in toggle for a controller to fill, and forwards
 * the close, change and verify presses as actions. Initialise must run before the hints are used,
 * since it links both sections' hints so that only one shows at a time. The change button's state
 * and colours are set together through SetChangeEmailButtonInteractable. The popup fades its
 * background to black.
 */
using System;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UI.Overhaul.Panel;
using UnityEngine;

/// <summary>
/// Popup to verify or change the account email: the current address (read only), a new address,
/// the marketing opt-in and the rewards for verifying. Its button colours are shared with
/// Panel_LinkEmail so the two popups match.
/// </summary>
public class Panel_VerifyEmail : Panel_AnimatedPopInBase
{
	/// <summary>
	/// These are public and static so another panel can use the same values; each state takes one
	/// button colour and one text colour from these pairs.
	/// </summary>
	public static readonly Color ButtonEnabled = new Color32(0x7F, 0x52, 0xF2, 0xFF);
	public static readonly Color ButtonDisabled = new Color32(0xE0, 0xE0, 0xE0, 0xFF);
	public static readonly Color TextEnabled = Color.white;
	public static readonly Color TextDisabled = new Color32(0x9E, 0x9E, 0x9E, 0xFF);

	[SerializeField] private EmailSection _CurrentEmailSection;
	public EmailSection CurrentEmailSection => _CurrentEmailSection;

	[SerializeField] private EmailSection _NewEmailSection;
	public EmailSection NewEmailSection => _NewEmailSection;

	[SerializeField] private RewardsSection _RewardsSection;
	public RewardsSection RewardsSection => _RewardsSection;

	[SerializeField] private ToggleSwitchSection _ToggleSwitchSection;
	public ToggleSwitchSection ToggleSwitchSection => _ToggleSwitchSection;

	[Header("Change Email Button")]
	[SerializeField] private GARRAREXButton _ChangeEmailButton;
	[SerializeField] private GARRAREXImage _ChangeEmailButtonImage;
	[SerializeField] private GARRAREXTextMeshProUGUI _ChangeEmailButtonText;

	public Action OnCloseButtonPressed;
	public Action OnChangeEmailButtonPressed;
	public Action OnVerifyEmailButtonPressed;

	public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;

	public void Initialise()
	{
		// Only one hint shows at a time.
		Action sectionOnShowHint = OnHintShown;
		// Both sections share one handler, so a hint raised in either one runs OnHintShown.
		CurrentEmailSection.HintError.OnShowHint = sectionOnShowHint;
		NewEmailSection.HintError.OnShowHint = sectionOnShowHint;
	}

	public void SetChangeEmailButtonInteractable(bool interactable)
	{
		_ChangeEmailButton.interactable = interactable;
		// The colours follow the interactable flag, so the button looks disabled exactly when it
		// cannot be pressed.
		_ChangeEmailButtonImage.color = interactable ? ButtonEnabled : ButtonDisabled;
		_ChangeEmailButtonText.color = interactable ? TextEnabled : TextDisabled;
	}

	public void DidPressCloseButton()
	{
		OnCloseButtonPressed.AttemptInvoke();
	}

	public void DidPressChangeEmailButton()
	{
		OnChangeEmailButtonPressed.AttemptInvoke();
	}

	public void DidPressVerifyEmailButton()
	{
		OnVerifyEmailButtonPressed.AttemptInvoke();
	}

	private void OnHintShown()
	{
		// Hides the hints of both sections each time either one calls OnShowHint.
		CurrentEmailSection.HintError.Hide();
		NewEmailSection.HintError.Hide();
	}
}
