using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using Localisation = Brivator.Localisation;

/// <summary>
/// Where the player's verification stands once it left his hands: in progress (checked again
/// later), failed (with a retry of the ID check) or blocked (only support can help).
/// </summary>
public class AgeVerificationProgressSection : AgeVerificationSection
{
	[Header("Message Components")]
	[SerializeField] private GARRAREXTextMeshProUGUI	m_MessageText;

	[Header("Button Components")]
	[SerializeField] private GameObject				m_RetryButton;
	[SerializeField] private GameObject				m_SupportButton;

	public Action OnExitAction;
	public Action OnSupportAction;
	public Action OnRetryAction;

	/// <summary>
	/// Shows the message and buttons for the data's current status.
	/// </summary>
	public void Init(AgeVerificationData data)
	{
		AgeVerificationData.eStatus status = data != null ? data.GetCurrentStatus() : AgeVerificationData.eStatus.Unknown;

		bool retry = status == AgeVerificationData.eStatus.IDFailed && data.RetryIDVerification;
		bool support = status == AgeVerificationData.eStatus.IDFailed || status == AgeVerificationData.eStatus.Blocked;

		m_RetryButton.SetActive(retry);
		m_SupportButton.SetActive(support);

		switch (status)
		{
			case AgeVerificationData.eStatus.InProgress:
			{
				m_MessageText.text = Localisation.GetText("Moderation_InProgress");
			}
			break;

			case AgeVerificationData.eStatus.Blocked:
			{
				m_MessageText.text = Localisation.GetText("Moderation_Blocked");
			}
			break;

			default:
			{
				m_MessageText.text = Localisation.GetText("Moderation_IDFailed");
			}
			break;
		}
	}

	public void OnBtnExitPressed()
	{
		OnExitAction.AttemptInvoke();
	}

	public void OnBtnSupportPressed()
	{
		OnSupportAction.AttemptInvoke();
	}

	public void OnBtnRetryPressed()
	{
		OnRetryAction.AttemptInvoke();
	}
}
