using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

/// <summary>
/// The earn-coins screen: Panel_EarnCoins lists the offers EarnCoinsManager kept for this player
/// and platform, and a pressed offer opens what it stands for (the mystery box, an offer wall,
/// the reward wheel, email verification, or a deep link).
/// </summary>
public class State_EarnCoins : GameState
{
	private Panel_EarnCoins m_Panel;

	public State_EarnCoins()
	{
		Id = GetType().Name;
	}

	protected override void OnEnter()
	{
		Services.EarnCoinsManager.SetupDataList();

		m_Panel = Services.UIManager.Push<Panel_EarnCoins>();
		m_Panel.OnEntryPressedEvent = OnEntryPressed;
		m_Panel.OnBackPressedEvent = OnBackPressed;
		m_Panel.OnInfoPressedEvent = OnInfoPressed;
		m_Panel.OnPopupButtonPressedEvent = OnPopupButtonPressed;
		m_Panel.SetLocalisation();
		m_Panel.SetBtnInfo(true);
		m_Panel.Setup(new List<EarnCoinsCellData>(Services.EarnCoinsManager.DataList));

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
			Services.UIManager.Pop(m_Panel);
			m_Panel = null;
		}
	}

	protected override void OnResume()
	{
		// An offer taken meanwhile (an account linked, the email verified) drops out of the list.
		if (m_Panel != null)
		{
			m_Panel.Setup(new List<EarnCoinsCellData>(Services.EarnCoinsManager.DataList));
		}
	}

	private void OnBackPressed()
	{
		if (m_Panel != null && m_Panel.PopupShowing)
		{
			m_Panel.TogglePopup(false);
			return;
		}

		Services.GameStateManager.PopExact<State_EarnCoins>();
	}

	private void OnInfoPressed()
	{
		m_Panel.TogglePopup(!m_Panel.PopupShowing);
	}

	private void OnPopupButtonPressed()
	{
		m_Panel.TogglePopup(false);
	}

	private void OnEntryPressed(EarnCoinsCellData data)
	{
		if (data == null || !data.Interactable || m_Panel.AnimatingCells)
		{
			return;
		}

		switch (data.Type)
		{
			case EarnCoinsManager.EarnCoinsType.MysteryBox:
				Services.GameStateManager.Push<State_MysteryBox>();
				break;
			case EarnCoinsManager.EarnCoinsType.FyberOfferWall:
				Services.FyberHandler.LoadOfferWall(GetPlacement(data));
				break;
			case EarnCoinsManager.EarnCoinsType.TapJoyOfferWall:
				// The cell stays locked while the wall loads, so a second press does not load it twice.
				data.Interactable = false;
				Services.TapjoyHandler.LoadOfferWall(GetPlacement(data), loaded => data.Interactable = true);
				break;
			case EarnCoinsManager.EarnCoinsType.RewardSpinner:
				// The wheel of the scope the entry names (its extra data's "Scope").
				if (data.Config != null && data.Config.GetRewardWheelScope(out GARRAREX.Reward.Wheel.eScope scope))
				{
					Services.GameStateManager.Push<State_RewardWheel>(new State_RewardWheel.AttachSpinnerData(scope, GARRAREX.Reward.Wheel.RewardWheelMetrics.eLocation.EarnCoins));
				}
				break;
			case EarnCoinsManager.EarnCoinsType.VerifyEmail:
				Services.GameStateManager.Push<State_VerifyEmail>();
				break;
			case EarnCoinsManager.EarnCoinsType.Deeplink:
			case EarnCoinsManager.EarnCoinsType.ReferralInvite:
				if (!string.IsNullOrEmpty(data.DeepLinkURL))
				{
					Services.DeepLinkingService.ProcessDeepLinkAsync(data.DeepLinkURL);
				}
				break;
			case EarnCoinsManager.EarnCoinsType.LinkGP:
				// Linked as the settings' Account page links Google.
				Services.UIManager.PushSpinner("AttemptLinkExternal");
				m_Panel.StartCoroutine(GoogleAccess.LinkAccountCoroutine(OnLinkAccount));
				break;
			default:
				// Offers without their own screen here (account links, video offers) open through
				// their deep link when the configuration gives one.
				if (!string.IsNullOrEmpty(data.Config?.Urls?.Deeplink))
				{
					Services.DeepLinkingService.ProcessDeepLinkAsync(data.DeepLinkURL);
				}
				else
				{
					LogService.LogWarning("State_EarnCoins: nothing opens offer " + data.Type);
				}
				break;
		}
	}

	/// <summary>
	/// As the Account page: the sign-in's details are linked on the server, else the game says the account could not be
	/// linked.
	/// </summary>
	private void OnLinkAccount(bool success, LoginDetails loginDetails)
	{
		if (success)
		{
			Hub.LinkExternalAccount(loginDetails, null);
		}
		else
		{
			PopupController.ShowMessageNew(PopupDataFactory.eButtonType.Confirm, null, Localisation.GetText("FailedLinkExternalAccountMessage"), null, null, false, false);
		}
		Services.UIManager.PopSpinner("AttemptLinkExternal");
	}

	/// <summary>
	/// The offer wall placement the configuration gives in the entry's extra data.
	/// </summary>
	private static string GetPlacement(EarnCoinsCellData data)
	{
		string placement = string.Empty;
		data.Config?.ExtraData?.GetValidEntry("placement", out placement, string.Empty);
		return placement;
	}
}
