/*
 * Grants the one-time sign-up reward: on entry it asks the web service to award the register
 * challenge. Only a 200 response that changes currency or items marks the challenge complete
 * locally and shows the reward panel. Any other response, a missing Reward, or a challenge already
 * complete pops the state at once. The panel closes through Continue, or through Back once its
 * show tween has finished.
 */
using System.Collections.Generic;
using GARRAREX;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Main = GARRAREX.Main;

// ReSharper disable once CheckNamespace

public class State_NewUserReward : GameState
{
	private const string IdKey = "State_NewUserReward";
	private Panel_NewUserReward Panel { get; set; }
	private Reward RewardData { get; set; }
	/// <summary>
	/// Set when the panel's show tween ends; back presses do nothing until then.
	/// </summary>
	private bool TweenFinished { get; set; }
	public State_NewUserReward()
	{
		Id = IdKey;
	}

	public override void AttachData(object obj)
	{
		if (obj is Reward reward)
		{
			RewardData = reward;
		}
	}

	protected override void OnEnter()
	{
		// Don't reward the new user if there is no data present or the challenge has been completed (otherwise if the user logs out/in, they will obtain more reward)
		if (ChallengeManager.IsChallengeComplete("avakin_new_user_register_coin") || RewardData == null)
		{
			// Popping here skips the award request entirely.
			m_OwningManager.Pop(null, true);
			return;
		}

		// The HUB stays locked and the top bar hidden while the reward runs; OnExit restores both.
		Services.Main.LockHUB(this, true);
		UIManager.TopBarManager.ToggleVisiblity(IdKey, false);
		
		new LoginNewWelcomeGift("enter").Send();
		WebServices.AwardReward("avakin_new_user_register_coin", true, false).OnFinished = CompleteSignUpRewardCallback;
	}

	protected override void OnExit()
	{
		Services.Main.UnLockHUB(this, false);
		UIManager.TopBarManager.ToggleVisiblity(IdKey, true);
		
		if (Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject, false);
			UIManager.Pop(Panel, showAnimation: false);
			Panel = null;
		}
	}

	private void PushUI()
	{
		Panel = UIManager.Push<Panel_NewUserReward>();
		Panel.OnContinuePressedEvent = OnContinuePressed;
		Panel.OnTweenShowFinished += OnTweenFinished;

		Panel.Init();

		// The reward rows come from the "SignUpReward" configuration, while the coin and gem
		// amounts come from the attached Reward.
		Services.Configuration.GetValue("SignUpReward", out SignUpReward signUpRewardData);
		foreach (SignUpReward.Reward reward in signUpRewardData.rewards)
		{
			Panel.AddRewardItem(reward.imageUri, textLabel: Localisation.GetText(reward.textKey));
		}
		Panel.CalculateRewardLayoutGroup();

		Panel.SetTitle(Localisation.GetText("UX_UpdatedGoodJobScreen_Version2_Title"));
		Panel.SetCoinsText(RewardData.m_Coins.ToString());
		Panel.SetGemsText(RewardData.m_Gems.ToString());

		Panel.StartTween();
		Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnBackPressed);
	}
	
	private void OnTweenFinished()
	{
		TweenFinished = true;
	}
	
	private void OnBackPressed()
	{
		if (TweenFinished)
		{
			OnContinuePressed();
		}
	}
	
	private void OnContinuePressed()
	{
		new LoginNewWelcomeGift("continue").Send();
		m_OwningManager.Pop(null, true);
	}

	#region WebRequests

	private void CompleteSignUpRewardCallback(IWebRequest request)
	{
		if (request.StatusCode == 200 && HandleRewardData(request.ResponseData))
		{
			LogService.Log("CompleteSignUpRewardCallback Successful");
			// Recorded locally so that a later entry in the same session is stopped by the check
			// in OnEnter.
			ChallengeManager.AddCompletedChallenge("avakin_new_user_register_coin");
			PushUI();
		}
		else
		{
			LogService.Log("CompleteSignUpRewardCallback Failed");
			new LoginNewWelcomeGift("failed").Send();
			m_OwningManager.Pop(null, true);
		}
	}

	/// <summary>
	/// Applies the award response to inventory and XP and returns true only if currency or items
	/// changed, so a 200 response that grants nothing counts as a failure.
	/// </summary>
	private static bool HandleRewardData(Dictionary<string, object> data)
	{
		if (data == null || data.Count == 0)
		{
			return false;
		}

		// Update Inventory & Avatar Items
		Brivator.User.InventoryChange iChange = Services.User.UpdateInventoryItems(data);

		// Update XP
		Services.XPManager.HandleXPResponse(data.GetValidEntry("xp", out Dictionary<string, object> xp) ? xp : data);

		return iChange.HasCurrencyChanged() || iChange.HasItems();
	}

	#endregion
}
