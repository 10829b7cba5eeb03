using System;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The e-mail page of the settings: link an e-mail to the account, verify or change the linked
/// one, what verifying gives, and the security information that can be opened over it.
/// </summary>
public class Panel_EmailVerificationSettings : Panel
{
	[SerializeField] private RewardsSection _RewardsSection;
	public RewardsSection RewardsSection => _RewardsSection;

	[Header("Buttons")]
	[SerializeField] private RectTransform _LinkEmailRectT;
	public RectTransform LinkEmailRectT => _LinkEmailRectT;

	[SerializeField] private RectTransform _VerifyChangeEmailRectT;
	public RectTransform VerifyChangeEmailRectT => _VerifyChangeEmailRectT;

	[Header("Security Information")]
	[SerializeField] private GameObject _SecurityInfo;

	public Action OnLinkEmailAccountButtonPressed;
	public Action OnVerifyOrChangeEmailAccountButtonPressed;
	public Action OnCloseButtonPressed;

	public bool IsSecurityInfoActive => _SecurityInfo.activeSelf;

	protected override void Awake()
	{
		base.Awake();

		_SecurityInfo.SetActive(false);
	}

	public void ShowSecurityInformation()
	{
		_SecurityInfo.SetActive(true);
	}

	public void HideSecurityInformation()
	{
		_SecurityInfo.SetActive(false);
	}

	public void DidPressLinkEmailAccountButton()
	{
		OnLinkEmailAccountButtonPressed.AttemptInvoke();
	}

	public void DidPressVerifyOrChangeEmailAccountButton()
	{
		OnVerifyOrChangeEmailAccountButtonPressed.AttemptInvoke();
	}

	public void DidPressSecurityInfoButton()
	{
		ShowSecurityInformation();
	}

	public void DidPressCloseButton()
	{
		OnCloseButtonPressed.AttemptInvoke();
	}
}
