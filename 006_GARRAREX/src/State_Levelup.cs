/*
 * Shows the level-up reward popup, holding it back while a loading screen panel is active and
 * creating it on the first ActiveUpdate after that panel goes away. The popup lists a badge entry
 * for the new level, followed by coin, gem and shop item entries that are added only when the
 * current level reward from XPManager has them. Pressing the main button pushes the post-level-up
 * flow and pops this state. On exit the LevelUp on-demand placement is hidden, the level reward is
 * cleared and the panel is force-popped.
 */
using System.Collections.Generic;
using Brivator;
using GARRAREX;
using GARRAREX.UI.Panels;
using UnityEngine;

public class State_Levelup : GameState
{
	private const string IdKey = "State_Levelup";

	private Panel_AwardItem m_Panel;

	/// <summary>
	/// Set in OnEnter only when a loading screen is up; ActiveUpdate clears it before spawning, so
	/// the popup is created once.
	/// </summary>
	private bool m_DelayedSpawn;

	public State_Levelup()
	{
		base.Id = IdKey;
	}

	protected override void OnEnter()
	{
		LogService.Log("OnEnter", null, "C:\\Users\\FentaVel\\Perforce\\LifeClient_2_23_0\\Assets\\Scripts\\States\\State_Levelup.cs");
		if (Services.UIManager.IsActive<Panel_LoadingScreen>())
		{
			m_DelayedSpawn = true;
		}
		else
		{
			SpawnPopup();
		}
	}

	protected override void OnExit()
	{
		Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.LevelUp, display: false);
		Services.XPManager.ClearLevelReward();
		// Uses Unity's object truth test, so a panel that was already destroyed counts as absent
		// and is not popped again.
		if ((bool)m_Panel)
		{
			Services.UIManager.Pop(m_Panel, forceCancel: true);
			m_Panel = null;
		}
	}

	protected override void ActiveUpdate()
	{
		if (m_DelayedSpawn && !Services.UIManager.IsActive<Panel_LoadingScreen>())
		{
			m_DelayedSpawn = false;
			SpawnPopup();
		}
	}

	private void SpawnPopup()
	{
		// Groups levels in tens for the badge image, e.g. level 27 gives 27 / 10 = 2.7, floored to
		// tier 2, and levels 0 to 9 give tier 0.
		int badgeTier = (int)Mathf.Floor(Services.XPManager.Level / 10f);
		List<BaseClaimData> list = new List<BaseClaimData>();
		BaseClaimData.RewardUI baseDataUI = new BaseClaimData.RewardUI
		{
			ImageURL = Cysharp.Text.ZString.Format("cdn://content/thumbnails/virtual/badge/badge_default_new_{0}_256.webp", badgeTier),
			BaseImageURL = "cdn://content/minigame_panels/badges/bagde_white.webp"
		};
		list.Add(new LevelUpClaimData(Services.XPManager.Level, baseDataUI));
		if (Services.XPManager.LevelReward.Coins > 0)
		{
			list.Add(new CurrencyClaimData("coins", Services.XPManager.LevelReward.Coins));
		}
		if (Services.XPManager.LevelReward.Gems > 0)
		{
			list.Add(new CurrencyClaimData("gems", Services.XPManager.LevelReward.Gems));
		}
		// An item id that the shop lookup cannot resolve is skipped, so the popup still shows
		// without it.
		if (!string.IsNullOrEmpty(Services.XPManager.LevelReward.Item))
		{
			ShopItem itemSync = Services.Shop.GetItemSync(Services.XPManager.LevelReward.Item);
			if (itemSync != null)
			{
				list.Add(new ShopClaimData(new List<ShopItem> { itemSync }));
			}
		}
		m_Panel = Services.UIManager.Push<Panel_AwardItem>(null, eShowType.SHOW, eLetterboxStyle.NONE);
		m_Panel.Initialise(Localisation.GetText("LevelUp"), list, OnLevelupPressed, OnShowAddButtonPressed);
	}

	private void OnLevelupPressed()
	{
		PostLevelUpPanelController.PushState();
		m_OwningManager.PopExact<State_Levelup>();
	}

	private void OnShowAddButtonPressed()
	{
		LogService.Log("OnShowAdButtonPressed");
		Services.AdvertManager.Play(Adverts.ePlacementName.LevelUp);
	}
}
