using System;
using System.Collections.Generic;
using Adverts;
using GARRAREX;
using GARRAREX.DailyBonus;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Popup;
using GARRAREX.Utils;
using UnityEngine;
using static MetricsManager;
using GARRAREX.Metrics.DailyBonus;
using GARRAREX.Utils.Extensions;
using GARRAREX.Metrics;
using static PopupDataFactory;
using static Brivator.Localisation;
using GARRAREX.WebService;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Cysharp.Text;

public class State_DailyBonus : GameState
{
    GARRAREX.UI.Panels.Panel_DailyBonus m_Panel = null;
    GARRAREX.UI.Panels.Panel_AwardItem m_PanelAwardItem = null;

    DailyBonusSetup m_Setup = null;
    DailyBonusData m_Data = null;

    AdvertManager m_Adverts = null;
    bool m_AdvertLoading = false;

    Button_DailyBonus m_Selected = null;
    int m_Index = 0;
    string m_CurrentPlacementName = "";

    public State_DailyBonus()
    {
        Id = GetType().Name;
    }

    public override void AttachData(object obj)
    {
        DailyBonusSetup setup = obj as DailyBonusSetup;
        if(setup != null)
        {
            m_Setup = setup;
            m_Data = m_Setup.Data;
        }
    }

    protected override void OnEnter()
    {
        if(m_Data != null)
        {
            new ClientNavigation(ClientNavigation.eSource.daily_bonus, true).Send();
            m_Panel = Services.UIManager.Push<GARRAREX.UI.Panels.Panel_DailyBonus>();
            m_Panel.m_OnExitAction = OnExitAction;
            m_Panel.m_OnClaimAction = OnClaimAction;
            m_Panel.m_OnSwipeAction = OnSwipeAction;
            m_Panel.SetupData(m_Setup);
            m_Adverts = Services.AdvertManager;
            m_AdvertLoading = false;
            if (LoadAdvert())
            {
                m_Adverts.AddObserver(OnAdvertAction);
            }
            m_Index = m_Data.WeekIdx;
            m_Panel.Initialise(m_Data.GetData(m_Index), m_Index != 0, m_Index < m_Data.SetCount - 1);
            OnAutoFreeClaim();
            Services.UIManager.NotificationManager.Lock(this);
            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnExitAction, true);
        }
        else
        {
            DebugAssert.Message("State_DailyBonus launched with no data");
            m_OwningManager.Pop(null, true);
        }
    }

    protected override void OnExit()
    {
        if (m_Panel != null)
        {
            new ClientNavigation(ClientNavigation.eSource.daily_bonus, false).Send();
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            Services.UIManager.NotificationManager.Unlock(this);
        }

        m_Setup?.OnCloseAction.AttemptInvoke();

        m_Adverts?.RemoveObserver(OnAdvertAction);

        Services.UIManager.Pop<GARRAREX.UI.Panels.Panel_DailyBonus>();
    }

    protected override void OnReset()
    {
        if(m_Selected != null && m_Data.CurrentBonus.Status == BonusData.eStatus.Video)
        {
#if !PROD_BUILD
            LogService.LogError("Error : attempted to refresh data when in video state");
#endif
            return;
        }

        m_Selected = null;
        if (m_Panel != null)
        {
            m_Panel.Initialise(m_Data.GetData(m_Index), m_Index != 0, m_Index < m_Data.SetCount - 1);
        }
    }

    protected override void OnSuspend()
    {
        if(m_Panel != null)
        {
            m_Panel.Hide(false, false);
        }
    }

    protected override void OnResume()
    {
        if(m_Panel != null)
        {
            m_Panel.Show(false);
            OnReset();
        }
    }

    void OnExitAction()
    {
        bool isVideoRunning = m_Selected != null ? m_Selected.Data != null ? m_Selected.Data.Status == BonusData.eStatus.Video ? m_AdvertLoading : false : false : false;

        // GARRAREX - 7748 - Adding a check on whether the player's Advert is running but contained in the Free BonusData.
        if (m_Selected == null || isVideoRunning)
        {
            m_OwningManager.Pop(null, true);
        }
    }

    void OnAutoFreeClaim()
    {
        if(m_Index != m_Data.WeekIdx)
        {
            m_Index = m_Data.WeekIdx;
            m_Panel.AutoCollectFreeClaim(m_Data.GetData(m_Index));
            return;
        }

        m_Panel.AutoCollectFreeClaim(null);
    }

    void OnClaimAction(Button_DailyBonus data)
    {
        if (m_Selected != null)
        {
            return;
        }

        m_Selected = data;
        if (m_Selected != null)
        {
            BonusData bonus = m_Selected.Data;
            if(bonus != null && bonus.IsAvailable)
            {
                switch (m_Selected.Data.Status)
                {
                    case BonusData.eStatus.Free:
                        m_Selected.LockButton(true);
                        m_CurrentPlacementName = m_Data.CurrentBonus.PlacementName ?? "";
                        m_Data.ClaimReward(OnDisplayClaimPanel, null);
                        break;
                    case BonusData.eStatus.Expired:
                    case BonusData.eStatus.Video:
                        m_Selected = null;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    void OnSwipeAction(bool swipeLeft, bool userSwipe)
    {
        if(m_Selected == null)
        {
            int newIndex = swipeLeft ? m_Index + 1 : m_Index - 1;
            newIndex = Mathf.Min(newIndex, m_Data.SetCount - 1);
            newIndex = Mathf.Max(newIndex, 0);
            if(newIndex != m_Index)
            {
                m_Index = newIndex;
                m_Panel.Transition(swipeLeft, m_Data.GetData(newIndex), m_Index != 0, m_Index < m_Data.SetCount - 1);
            }
        }
    }

    bool LoadAdvert()
    {
        if(!AdvertManager.IsAdvertAvailable())
        {
            return false;
        }

        return m_Adverts.IsAdLoaded() || m_Adverts.Load();
    }

    void OnAdvertAction(Advert.eAdState state)
    {
        LogService.Log(ZString.Format("State_DailyBonus : Advert State Changed: {0}", state));

        if (m_Panel == null)
        {
            return;
        }

        switch (state)
        {
            case Advert.eAdState.LOADING:
                break;
            case Advert.eAdState.PLAYING:
                Create<DailyBonusAdsVideoStarted>().Send();
                break;
            case Advert.eAdState.LOADED:
                Create<DailyBonusAdsVideoAvailable>().Send();
                break;
            case Advert.eAdState.REWARD:
                // Obtain the Player's Balance again after they've received the reward from their Advert of their Daily Bonus. Want to automatically claim the reward that they earned from the Advert.
                GetAdvertRewardFromServer();
                break;
            case Advert.eAdState.FINISHED:
                Create<DailyBonusAdsVideoFinished>().Send();
                LoadAdvert();
                break;
            case Advert.eAdState.FAILED:
                LogService.LogError($"Error: State_DailyBonus : Advert Failed to Load");
                break;
            case Advert.eAdState.EXPIRED:
                // GARRAREX - 7748 - Show feedback to the player if the Advert expires.
                m_Selected?.LockButton(true);

                LoadAdvert();
                break;
            case Advert.eAdState.PAID:
                Create<DailyBonusAdsVideoRewarded>().Send();
                break;
            default:
                break;
        }
    }

    async void GetAdvertRewardFromServer()
    {
        int attemptNumber = 1;

        int oldCoinAmount = Services.User.Currency.Coins;
        // Retry Balance checking, whilst the old balance is the same as the new balance. This gives the server time if it has bunched up offline balances that need to be sent.
        do
        {
            // Adding a delay, effectively counting how many times the download has been attempted.
            await Task.Delay(1000 * attemptNumber);

            IWebRequest req = await WebServices.GetBalance().ToUniTask();

            Services.User.UpdateBalance(req.ResponseData);
            attemptNumber++;
        }
        while (attemptNumber < 3 && /*IF the Coin Amount hasn't Changed*/Services.User.Currency.Coins == oldCoinAmount);

        // Award the player their reward, whether or not they have been successfully granted the right Balance of Advert Coins from their Daily Bonus.
        m_PanelAwardItem.AwardAdvertReward();
    }

    void ShowAwardItemPanel(DailyBonusReward reward, string placementName)
    {
        LogService.Log("ShowAwardItemPanel");

        List<BaseClaimData> claimData = new List<BaseClaimData>();
        if (reward.Balance != null)
        {
            if (reward.Balance.Coins > 0)
            {
                BaseClaimData.RewardUI displayData = new BaseClaimData.RewardUI();

                if(!placementName.IsNullOrWhiteSpace() && Services.AdvertManager.IsAdLoaded())
                {
                    int rewardAmount;
                    if (int.TryParse(placementName.TrimStart(ePlacementName.DailyBonus.ToString().ToCharArray()), out rewardAmount) && rewardAmount > 0)
                    {
                        BaseClaimData.RewardUI advertRewardUI = new BaseClaimData.RewardUI()
                        {
                            // The advert reward's panel on the Daily Bonus screen looks like the other rewards'.
                            // We want the Title to say "Advert Reward" now, as we need the button to show the 'Open Advert' CTA now to the player.
                            TitleText = GetText("Bonus_Advert_Reward_Title")
                        };


                        CurrencyClaimData advertCurrency = new CurrencyClaimData("coins", rewardAmount, advertRewardUI);
                        displayData.AdvertRewardClaimData = advertCurrency;
                    }
                }

                claimData.Add(new CurrencyClaimData("coins", reward.Balance.Coins, displayData));
            }

            if (reward.Balance.Gems > 0)
            {
                claimData.Add(new CurrencyClaimData("gems", reward.Balance.Gems));
            }

            if(reward.Balance.BuildMachineNormal > 0)
            {
                claimData.Add(new CurrencyClaimData("bmachine_normal", reward.Balance.BuildMachineNormal));
            }

            if(reward.Balance.BuildMachineSuper > 0)
            {
                claimData.Add(new CurrencyClaimData("bmachine_super", reward.Balance.BuildMachineSuper));
            }
        }

        if(reward.HasItemList)
        {
            List<ShopItem> itemToAddToInventory = new List<ShopItem>();
            for (int i = 0; i < reward.ItemList.Count; i++)
            {
                ShopItem item = Services.Shop.GetItemSync(reward.ItemList[i]);
                if(item != null)
                {
                    itemToAddToInventory.Add(item);
                }
            }

            if (itemToAddToInventory.Count > 0)
            {
                ShopClaimData shopData = new ShopClaimData(itemToAddToInventory);
                shopData.BackgroundURL = string.Empty;
                shopData.BackgroundColor = Color.black;
                claimData.Add(shopData);
            }
        }

        if(claimData.Count > 0)
        {
            m_PanelAwardItem = Services.UIManager.Push<GARRAREX.UI.Panels.Panel_AwardItem>();
            m_PanelAwardItem.Initialise(GetText("DailyRewardTitle"), claimData, OnDailyBonusComplete, DidPressShowAdButton);
        }
        else
        {
            OnDailyBonusComplete();
        }
    }

    /// <summary>
    /// The Show Advert button on the Award Item panel plays the advert.
    /// </summary>
    void DidPressShowAdButton()
    {
        if (!m_CurrentPlacementName.IsNullOrWhiteSpace())
        {
            Services.AdvertManager.Play(m_CurrentPlacementName, null);
        }
    }

    void DismissAwardItemPanel()
    {
        Services.UIManager.Pop<GARRAREX.UI.Panels.Panel_AwardItem>();
    }

    void OnDisplayClaimPanel(DailyBonusReward reward, bool refreshPanel)
    {
        if(reward != null)
        {
            if(m_Selected != null)
            {
                ShowAwardItemPanel(reward, m_CurrentPlacementName);
                m_Selected = null;
            }
#if !PROD_BUILD
            else
            {
                LogService.LogError("Error: m_Selected == null");
            }
#endif
        }
        else
        {
            System.Action action = () =>
            {
                m_Selected = null;
                if (refreshPanel)
                {
                    Services.UIManager.PushSpinner("LoadDailyBonus");
                    Services.Main.LoadDailyBonus();
                }
                else
                {
                    m_OwningManager.Pop(null, true);
                }
            };

            // GARRAREX - 6321 - Display a message to let the player know their Reward Error of the Daily Bonus.
            PopupController.ShowMessage(eButtonType.Confirm, string.Empty, GetText("DailyBonus_Reward_Error"), action, null);
        }
    }

    void OnDailyBonusComplete()
    {
        DismissAwardItemPanel();

        // Update the Daily Bonus Panel only if on the current Week.
        if (m_Panel != null)
        {
            if(m_Index == m_Data.WeekIdx)
            {
                m_Panel.Initialise(m_Data.GetData(m_Index), m_Index != 0, m_Index < m_Data.SetCount - 1);
            }
            else
            {
                OnSwipeAction(true, false);
            }

            if(m_Data.IsCompleted())
            {
                m_Panel.HideSubtitle();
            }
        }
    }
}
