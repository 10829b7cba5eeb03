using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The step after the face capture: the captured photo, a retake, and continue, which goes on to
/// buy a verification when the player has no token left.
/// </summary>
public class AgeVerificationPurchaseSection : AgeVerificationSection
{
	[Header("Capture Components")]
	[SerializeField] private GARRAREXImage			m_CaptureImage;
	[SerializeField] private LayoutElement			m_CaptureLayout;
	[SerializeField] private GameObject				m_RetryButton;

	[Header("Purchase Components")]
	[SerializeField] private GameObject				m_PurchaseMessage;

	private Action OnContinueAction;
	private Action OnRetryAction;

	/// <summary>
	/// The photo and its retake only show once there is a capture; the purchase message only when
	/// payment is needed.
	/// </summary>
	public void Initialise(bool hasCapture, bool requiresPayment, Action onContinue, Action onRetry)
	{
		OnContinueAction = onContinue;
		OnRetryAction = onRetry;

		m_CaptureImage.gameObject.SetActive(hasCapture);
		m_RetryButton.SetActive(hasCapture);
		m_PurchaseMessage.SetActive(requiresPayment);
	}

	/// <summary>
	/// Shows the captured photo at the capture's aspect, fitted to the width laid out for it.
	/// </summary>
	public void SetCaptureImage(Sprite sprite, int width, int height)
	{
		m_CaptureImage.sprite = sprite;
		m_CaptureImage.gameObject.SetActive(sprite != null);

		if (m_CaptureLayout != null && width > 0 && m_CaptureLayout.preferredWidth > 0)
		{
			m_CaptureLayout.preferredHeight = m_CaptureLayout.preferredWidth * height / width;
		}
	}

	public void OnBtnContinuePressed()
	{
		OnContinueAction.AttemptInvoke();
	}

	public void OnBtnRetryPressed()
	{
		OnRetryAction.AttemptInvoke();
	}
}
