using System;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.IAP;
using GARRAREX.Metrics;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator.Metrics;
using UnityEngine;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using Localisation = Brivator.Localisation;

/// <summary>
/// Age verification on Steam, where the desktop has no camera flow: the player buys a
/// verification when he has no token left, then scans a QR code to do the check on his phone.
/// Coming back to the game fetches the status again.
/// </summary>
public class State_AgeVerificationSteam : State
{
	public class AgeAttachData
	{
		public Action OnVerificationExit { get; }

		public AgeAttachData(Action onResult)
		{
			OnVerificationExit = onResult;
		}
	}

	/// <summary>Pixels on each side of the QR code; Panel_AgeVerificationSteam.SetQRTexture takes 256.</summary>
	private const int QRSize = 256;

	private Panel_AgeVerificationSteam m_Panel;

	private AgeAttachData Data { get; set; }

	/// <summary>Null while the player's profile has given no verification status.</summary>
	private AgeVerificationData VerificationData => Services.User.AgeVerificationData;

	private AgeVerificationData.eStatus CurrentStatus => VerificationData != null ? VerificationData.GetCurrentStatus() : AgeVerificationData.eStatus.Unknown;

	/// <summary>True while the QR code is up and the player may be verifying on his phone.</summary>
	private bool AwaitingPhone { get; set; }

	public State_AgeVerificationSteam()
	{
		Id = nameof(State_AgeVerificationSteam);
	}

	public override void AttachData(object obj)
	{
		if (obj is AgeAttachData data)
		{
			Data = data;
		}
	}

	protected override void OnEnter()
	{
		m_Panel = Services.UIManager.Push<Panel_AgeVerificationSteam>();
		m_Panel.OnExitAction = OnExitPressed;
		m_Panel.OnBackAction = OnBackPressed;
		m_Panel.OnContinueAction = OnStartPressed;
		m_Panel.OnStartAction = OnStartPressed;
		m_Panel.OnRetryAction = OnStartPressed;
		m_Panel.OnPurchaseAction = OnPurchasePressed;
		m_Panel.OnCompletedAction = OnCompletedPressed;
		m_Panel.OnPausedAction = OnApplicationPaused;

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnExitPressed, true);

		RefreshStatus().Forget();
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			m_Panel.OnPausedAction = null;
		}

		Services.StoreFront.PurchaseEventHandler -= OnIAPCompleted;
		Services.UIManager.PopSpinner(Id);
		// The caller's exit callback runs on every exit, whatever the result.
		Data?.OnVerificationExit.AttemptInvoke();

		Services.UIManager.Pop<Panel_AgeVerificationSteam>();
	}

	/// <summary>
	/// Fetches the player's verification status and shows the sections for it.
	/// </summary>
	private async UniTask RefreshStatus()
	{
		if (VerificationData != null)
		{
			Services.UIManager.PushSpinner(Id);
			await VerificationData.ProcessData();
			Services.UIManager.PopSpinner(Id);
		}

		if (m_Panel == null)
		{
			return;
		}

		ShowStatus(CurrentStatus);
	}

	private void ShowStatus(AgeVerificationData.eStatus status)
	{
		LogService.Log(ZString.Format("State_AgeVerificationSteam: status - {0}", status));

		AwaitingPhone = false;
		m_Panel.ShowRightSection(Panel_AgeVerificationSteam.PanelSectionType.Benefits);

		switch (status)
		{
			case AgeVerificationData.eStatus.NotVerified:
			{
				bool requiresPayment = VerificationData.RequiresPayment();
				m_Panel.ShowLeftSection(Panel_AgeVerificationSteam.PanelSectionType.AgeEstimation);
				m_Panel.ShowPurchaseButton = requiresPayment;
				m_Panel.ShowStartButton = !requiresPayment;
			}
			break;

			case AgeVerificationData.eStatus.InProgress:
			{
				m_Panel.ShowLeftSection(Panel_AgeVerificationSteam.PanelSectionType.AgeEstimationReady);
			}
			break;

			case AgeVerificationData.eStatus.Completed:
			{
				m_Panel.ShowLeftSection(Panel_AgeVerificationSteam.PanelSectionType.Complete);
			}
			break;

			case AgeVerificationData.eStatus.NotStartedIDVerification:
			case AgeVerificationData.eStatus.IDFailed:
			case AgeVerificationData.eStatus.Blocked:
			{
				m_Panel.ShowLeftSection(Panel_AgeVerificationSteam.PanelSectionType.Failed);
			}
			break;

			case AgeVerificationData.eStatus.Banned:
			{
				PopupData popup = PopupDataFactory.GetMessage(string.Empty, Localisation.GetText("Moderation_AccountSuspended"), Localisation.GetText("AccountLockedDisputeSuspension"), AgeVerificationData.DisputeSuspension);
				popup.AutoDismiss = false;
				PopupController.Show(popup);
			}
			break;

			default:
			{
				PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Error.Localise(), Localisation.GetText("GenericErrorShort"), OnExitPressed));
			}
			break;
		}
	}

	/// <summary>
	/// Asks the server for the verification page and shows it as a QR code to scan with a phone.
	/// </summary>
	private async UniTask ShowVerificationCode()
	{
		if (VerificationData == null)
		{
			return;
		}

		if (!VerificationData.HasIdentificationURL)
		{
			Services.UIManager.PushSpinner(Id);
			IWebRequest request = WebServices.AgeVerificationStartFlow();
			await request.ToUniTask();
			Services.UIManager.PopSpinner(Id);

			if (m_Panel == null)
			{
				return;
			}

			if (!VerificationData.ProcessGeneratedVerificationURL(request))
			{
				PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Error.Localise(), LocalisationKeys.ModerationIdFailedUrl.Localise(), null));
				return;
			}
		}

		new AgeVerificationStarted("id_verification").Send();
		m_Panel.SetQRTexture = EncodeQR(VerificationData.IdentificationURL);
		m_Panel.ShowLeftSection(Panel_AgeVerificationSteam.PanelSectionType.AgeEstimationReady);
		m_Panel.ShowRightSection(Panel_AgeVerificationSteam.PanelSectionType.QR);
		AwaitingPhone = true;
	}

	private static Color32[] EncodeQR(string text)
	{
		BarcodeWriter encoder = new BarcodeWriter();
		encoder.Format = BarcodeFormat.QR_CODE;
		encoder.Options = new QrCodeEncodingOptions
		{
			Height = QRSize,
			Width = QRSize,
			ErrorCorrection = ErrorCorrectionLevel.L
		};

		return encoder.Write(text);
	}

	/// <summary>
	/// The cheapest valid offer that gives an age verification, or null when there is none.
	/// </summary>
	private static IAPOffer GetAgeVoucherPack()
	{
		IAPOffer cheapest = null;

		foreach (BaseOffer offer in Services.StoreFront.StoreList)
		{
			if (offer is IAPOffer iapOffer && iapOffer.IsValid && iapOffer.Goody != null && iapOffer.Goody.AgeVerification > 0)
			{
				if (cheapest == null || iapOffer.ItemProduct.metadata.localizedPrice < cheapest.ItemProduct.metadata.localizedPrice)
				{
					cheapest = iapOffer;
				}
			}
		}

		return cheapest;
	}

	private void OnStartPressed()
	{
		ShowVerificationCode().Forget();
	}

	private void OnBackPressed()
	{
		ShowStatus(CurrentStatus);
	}

	private void OnPurchasePressed()
	{
		IAPOffer offer = GetAgeVoucherPack();
		if (offer == null)
		{
			PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Error.Localise(), Localisation.GetText("GenericErrorShort"), null));
			return;
		}

		Services.StoreFront.PurchaseEventHandler += OnIAPCompleted;
		if (!Services.StoreFront.PurchaseProduct(offer, StoreFront.eMetricScope.AgeVerification))
		{
			Services.StoreFront.PurchaseEventHandler -= OnIAPCompleted;
		}
	}

	private void OnIAPCompleted(bool success, IAPOffer offer)
	{
		// One purchase attempt gets one callback; the status (and so the tokens) is fetched again
		// whatever the result.
		Services.StoreFront.PurchaseEventHandler -= OnIAPCompleted;
		RefreshStatus().Forget();
	}

	private void OnCompletedPressed()
	{
		Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("age_verification");
		m_OwningManager.PopExact<State_AgeVerificationSteam>();
	}

	private void OnExitPressed()
	{
		m_OwningManager.PopExact<State_AgeVerificationSteam>();
	}

	/// <summary>
	/// Coming back to the game while the QR code is up fetches the status again.
	/// </summary>
	private void OnApplicationPaused(bool paused)
	{
		if (!paused && AwaitingPhone)
		{
			RefreshStatus().Forget();
		}
	}
}
