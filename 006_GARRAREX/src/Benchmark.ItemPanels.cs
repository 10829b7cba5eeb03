/*
 * Registers debug-panel actions that open item pickers, reward panels, minigame states and a shop
 * preview filled with fixed test data, and checks that apartment bundles exist on disk. Each setup
 * coroutine first fetches the shop items it needs one at a time, yielding on every Future before
 * reading it, and only then adds its actions, so the items are loaded before any action exists.
 * The actions build their settings each time they are pressed and push a game state or UI panel
 * through the shared Services. The disk check walks three platforms in turn and logs each bundle
 * with a missing file.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using Homebrew.Core;
using Inventory.Interfaces;
using Brivator;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using States;
using States.ItemPicker;
using UnityEngine;

namespace GARRAREX;

// A part of GARRAREX.Benchmark (its main file is GARRAREX/Benchmark.cs).
public partial class Benchmark : MonoBehaviour, IOnServiceRegistered
{
    private void TestDisableChat()
    {
        // The arguments go to EnableChat as a string-keyed dictionary, and the only entry sets the
        // "minimise_chat" flag to true.
        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add("minimise_chat", true);
        PanelActions.EnableChat(args);
    }

    /// <summary>
    /// Loads each id in SingleItems into a local list, then registers one debug action that opens
    /// the single-item picker with that list. The lambda captures the list, so every press reuses
    /// the items loaded here rather than fetching them again.
    /// </summary>
    private IEnumerator AddAASingleAsync()
    {
        List<ShopItem> shopItems = new List<ShopItem>(12);
        for (int i = 0, count = SingleItems.Count; i < count; ++i)
        {
            Future<ShopItem> itemFuture = Services.Shop.GetItemAsync(SingleItems[i]);
            // Yielding the Future suspends the coroutine until the shop lookup finishes, so the
            // Get call below reads a completed result. The ids are fetched one after another, not
            // in parallel.
            yield return itemFuture;

            shopItems.Add(itemFuture.Get());
        }

        //Add Debug panel option to check it
        BrunoMikoski.DebugTools.DebugPanel.AddAction("Shop Items/Show Single Item", () =>
        {
            StartCoroutine(AASingleCoroutine(shopItems));
        });
    }

    /// <summary>
    /// Opens the item picker in single mode over the given items, dressed on an editable copy of
    /// the current avatar. It hides the live HUD and the "GrantTest" top bar entry first, and the
    /// back and next callbacks pop the picker and show that top bar entry again.
    /// </summary>
    private IEnumerator AASingleCoroutine(List<ShopItem> shopItems)
    {
        Services.UILiveHUD.Display(false);
        Services.UIManager.TopBarManager.ToggleVisiblity("GrantTest", false);

        ConfigHolder holder = Services.User.CurrentConfig;
        // Uses the live avatar when one exists and is active and enabled, and otherwise falls back
        // to the front-end avatar.
        AvakinController controller = (Services.LifeClient.LiveAvatar != null && Services.LifeClient.LiveAvatar.isActiveAndEnabled) ? Services.LifeClient.LiveAvatar.Avakin : FrontendController.FrontEndAvatar.Avakin;
        
        UniTask<EditableAvakin> task = EditableAvakin.GenerateAsync(controller, controller.m_AvakinConfig);
        // The UniTask is turned into a coroutine and yielded, so GetResult on the next line runs
        // only after generation has finished.
        yield return task.ToCoroutine();
        EditableAvakin editableAvakin = task.GetAwaiter().GetResult();

        // The user's current config is given to the editable avatar as its original holder.
        editableAvakin.SetOriginalHolder(holder);
        
        ItemPickerData initialData = new ItemPickerData("Avakin");
        // Gender is chosen by a substring test on the config's gender string: "female" contains
        // "female" and gives FEMALE, while "male" does not and gives MALE, as does any string
        // without "female".
        initialData.ChangeGender((controller.m_AvakinConfig.Gender.Contains("female") ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE));
        // The fetched items are passed in as override items for the picker.
        initialData.AddOverrideItems(shopItems);
        initialData.AddRoute(ItemPickerCategoryData.GetCategory("TypeAvakin"));
        initialData.OverrideTitle = LocalisationKeys.ItemPickerTagAvakin.Localise();
        initialData.PriceDisplayType = ItemPickerData.PriceDisplay.Always;
        initialData.TitleState = State_ItemPicker.TitleState.None;
        // ALL with the RANDOM bit cleared hides every button type except RANDOM, which stays
        // visible.
        initialData.ButtonsToHide = ItemPickerData.ButtonTypes.ALL & ~ItemPickerData.ButtonTypes.RANDOM;
        initialData.ExitHasItemChecks = false;
        initialData.Snap = ItemPickerData.SnapType.SelectFirst;
        initialData.IsOneShot = true;
        // Next is controlled from outside the picker, and OnNextPressed below supplies the
        // handling.
        initialData.NextControlledExternally = true;
        initialData.NextButtonText = "Some Test Words";
        initialData.NextButtonIcon = "gift";
        initialData.NoItemsText = LocalisationKeys.ItemPickerNoItems.Localise();
        
        ItemPickerSetupData data = new ItemPickerSetupData
        {
            EditableAvakin = editableAvakin,
            ItemPickerState = ItemPickerState.Single,
            Sort = SortState.Id,
            Camera = Services.CameraManager.GetCamera(Services.CameraManager.GetActiveExclusiveCameraType()),
            RequiresDressingRoom = false,
            OnItemOverlayCheck = (item =>
            {
                // The tags are tested in the order bronze, silver, gold, and the first match wins,
                // so an item tagged both bronze and gold gets "LockedBronze".
                if (item.ContainsTag(ShopItemIndex.FashionBronzeTag.Index()))
                {
                    return "LockedBronze";
                }

                if (item.ContainsTag(ShopItemIndex.FashionSilverTag.Index()))
                {
                    return "LockedSilver";
                }

                if (item.ContainsTag(ShopItemIndex.FashionGoldTag.Index()))
                {
                    return "LockedGold";
                }
                
                // string.Empty is returned when none of the three tags is present.
                return string.Empty;
            }),
            InitialData = initialData,
            OnBackPressed = (a, b) =>
            {
                // Back pops the picker state and restores the top bar entry hidden at the start;
                // the live HUD hidden at the start is not shown again here.
                Services.GameStateManager.Pop(null);
                Services.UIManager.TopBarManager.ToggleVisiblity("GrantTest", true);
            },
            OnItemPressed = (a, b) =>
            {
                // Pressing any item reports a change to the external handler with true, whatever
                // item was pressed.
                ItemPickerExternalHandler.EnterChanged(true);
            },
            OnNextPressed = (a, b) =>
            {
                // Next does the same pop and top bar restore as back.
                Services.GameStateManager.Pop(null);
                Services.UIManager.TopBarManager.ToggleVisiblity("GrantTest", true);
            }
        };
        Services.GameStateManager.Push<State_ItemPicker>(data);
    }

    /// <summary>
    /// Fetches four fixed shop items, registers four reward-panel actions and a level-up action,
    /// then fetches one more item for a prize-box action. Registration happens partway through, so
    /// the earlier actions can appear in the debug panel before the last fetch completes.
    /// </summary>
    private IEnumerator PanelSetupAsync()
    {
        List<ShopItem> shopItems = new List<ShopItem>(4);
        Future<ShopItem> itemFuture = Services.Shop.GetItemAsync("RN5lULICJo9Q");
        yield return itemFuture;
        shopItems.Add(itemFuture.Get());
        
        itemFuture = Services.Shop.GetItemAsync("l3mBP9gVkjaS");
        yield return itemFuture;
        shopItems.Add(itemFuture.Get());
        
        itemFuture = Services.Shop.GetItemAsync("KXyjnIQogvmT");
        yield return itemFuture;
        shopItems.Add(itemFuture.Get());
        
        itemFuture = Services.Shop.GetItemAsync("GAuK6cBsGMQBmdcd");
        yield return itemFuture;
        shopItems.Add(itemFuture.Get());

        //Add Debug panel option to check it
        List<ShopItem> awardItemList = shopItems;
        // Fills one award panel with every claim type in a single list: currency claims with small
        // and very large amounts, a level-up claim, a shop claim and a badge claim.
        BrunoMikoski.DebugTools.DebugPanel.AddAction("Rewards/Panel Award Item", () =>
        {
            Panel_AwardItem panel = Services.UIManager.Push<Panel_AwardItem>();
            List<BaseClaimData> rewards = new List<BaseClaimData>();
            
            // The format placeholder in the image URL is filled with 10, so this badge image is
            // always the level-10 image whatever the player's level is.
            BaseClaimData.RewardUI levelUpImageData = new BaseClaimData.RewardUI
            {
                ImageURL = string.Format("cdn://content/levelup/badge-generic-lv{0}.webp", 10),
                BaseImageURL = "cdn://content/minigame_panels/badges/bagde_white.webp"
            };

            BaseClaimData.RewardUI badgeImageData = new BaseClaimData.RewardUI
            {
                MessageText = "You've earned a new badge for winning the Quiz Night jackpot!",
                ImageURL = "cdn://content/minigame_panels/badges/badge_quiz.webp",
                BaseImageURL = "cdn://content/minigame_panels/badges/bagde_white.webp",
                EffectColour = UIUtils.GetColourFromHTML(Color.white, "#7F52F2")
            };

            rewards.Add(new CurrencyClaimData("SolarCoins", 123456789));
            rewards.Add(new CurrencyClaimData("bucks", 50));
            rewards.Add(new CurrencyClaimData("FashionCoins", 2000));
            rewards.Add(new CurrencyClaimData("HalloweenCoins", 1010398));
            rewards.Add(new CurrencyClaimData("Christmas_20", 1414));
            rewards.Add(new CurrencyClaimData("BotiPoints_20", 23));
            rewards.Add(new CurrencyClaimData("CottageCore_Buttons", 14));
            rewards.Add(new CurrencyClaimData("CottageCore_RoseQuartz", 65));
            rewards.Add(new CurrencyClaimData("bmachine_normal", 3));
            rewards.Add(new CurrencyClaimData("coins", 100));
            // Services.XPManager.Level is read when the action is pressed, not when it is
            // registered, so the claim shows the level at that moment.
            rewards.Add(new LevelUpClaimData(Services.XPManager.Level, levelUpImageData));
            rewards.Add(new CurrencyClaimData("bmachine_super", 1));
            // The shop claim receives the whole four-item list through the alias.
            rewards.Add(new ShopClaimData(awardItemList));
            rewards.Add(new CurrencyClaimData("gems", 30));
            rewards.Add(new BadgeClaimData(badgeImageData));
            
            panel.Initialise("Gift", rewards);
        });

        List<ShopItem> items = shopItems;
        // Awards only the first of the four fetched items, using the title-and-list Initialise
        // overload.
        BrunoMikoski.DebugTools.DebugPanel.AddAction("Rewards/Panel Award Shop Items", () =>
        {
            // First() throws on an empty list, but the alias holds the four items added above.
            List<ShopItem> awardedItems = new List<ShopItem> {items.First()};
            List<BaseClaimData> rewards = new List<BaseClaimData>
            {
                new ShopClaimData(awardedItems)
            };

            Services.UIManager.Push<Panel_AwardItem>().Initialise("Shop Items", rewards);
        });
        
        // Adds two coin claims, and only the second carries a RewardUI whose AdvertRewardClaimData
        // holds a separate claim of 50 bucks, so both forms appear in the same panel.
        BrunoMikoski.DebugTools.DebugPanel.AddAction("Rewards/Panel Award AvaCoins", () =>
        {
            Panel_AwardItem panel = Services.UIManager.Push<Panel_AwardItem>();
            BaseClaimData.RewardUI awardUi = new BaseClaimData.RewardUI
            {
                AdvertRewardClaimData = new CurrencyClaimData("bucks", 50)
            };
            List<BaseClaimData> rewards = new List<BaseClaimData>
            {
                new CurrencyClaimData("coins", 50),
                new CurrencyClaimData("coins", 100, awardUi)
            };
            panel.Initialise("Gift", rewards);
        });

        // Uses the Settings overload of Initialise instead of a title and a claim list. The reward
        // is built from an empty Balance, six item ids and the count argument 1, and CustomData
        // supplies its own title, message and images.
        BrunoMikoski.DebugTools.DebugPanel.AddAction("Rewards/Panel Award Item C", () =>
        {
            Panel_AwardItem panel = Services.UIManager.Push<Panel_AwardItem>();
            var settings = new Panel_AwardItem.Settings
            {
                Title = "Title",
                Reward = new BaseReward(new Balance(), new List<string>{"qEmZsGUIbroM", "MeuGkMlj8pj0FWTj", "y1kPXz554JRb", "I9ZMAHJZHQ9J", "7igMaLyUQhGL", "0ajgG2nZPpOVWKqN"}, 1),
                ShopItemDataUI = new BaseClaimData.RewardUI { MessageText = "Message goes here"},
                CustomData = new Panel_AwardItem.CustomSettings
                {
                    Title = "CUSTOM TITLE",
                    Message = "Custom message goes here.",
                    TitleImageUrl = "cdn://content/seasonal_gifting/christmas_2018/gold_ribbon_01.webp",
                    TitleInnerImageUrl = "cdn://content/seasonal_gifting/christmas_2018/xmas_presents.webp",
                    BackgroundImageUrl = "cdn://content/seasonal_gifting/christmas_2018/background.webp"
                }
            };
            panel.Initialise(settings);
        });

        // From here shopItems points to a fresh one-item list, and the prize-box lambda below
        // captures that variable, so it uses this list while the earlier actions keep theirs
        // through their aliases.
        shopItems = new List<ShopItem>(1);
        itemFuture = Services.Shop.GetItemAsync("ofPStxYAjrD29wEq");
        yield return itemFuture;
        shopItems.Add(itemFuture.Get());
        BrunoMikoski.DebugTools.DebugPanel.AddAction("Rewards/Panel Prize Box", () =>
        {
            State_PrizeBox.StateData gemsData = new State_PrizeBox.StateData
            {
                m_Rewards = new List<BaseClaimData>
                {
                    new CurrencyClaimData("coins", 369),
                    new CurrencyClaimData("gems", 369),
                    new ShopClaimData(shopItems)
                }
            };
            // The prize box is pushed as a game state with its claims in StateData, not as a UI
            // panel.
            Services.GameStateManager.Push<State_PrizeBox>(gemsData);
        });

        BrunoMikoski.DebugTools.DebugPanel.AddAction("States/Level Up", () =>
        {
            // This action needs no fetched data and calls straight into the XP manager.
            Services.XPManager.ShowLevelUpPanel();
        });

    }

    /// <summary>
    /// Fetches one shop item, registers the community-goals action, fetches the same id again for
    /// the tutorial card, and registers the tutorial and on-demand actions.
    /// </summary>
    private IEnumerator MinigameSetupAsync()
    {
        Future<ShopItem> itemFuture = Services.Shop.GetItemAsync("FPwqabKFkEmCSf9J");
        yield return itemFuture;
        ShopItem item = itemFuture.Get();

        BrunoMikoski.DebugTools.DebugPanel.AddAction("Minigame/Community Goals", () =>
        {
            // stateData is built anew on every press, so the overrides made in the pop callback
            // below change only that press's settings.
            States.State_MiniGameCommunityGoals.Settings stateData = new States.State_MiniGameCommunityGoals.Settings()
            {
                CommunityGoalsPanelSettings = new Panel_CommunityGoals.Settings
                {
                    HasInfoButton = false,
                    BackgroundUrl = "cdn://content/minigame_panels/tutorialbackgrounds/Chicken_Game_Dark.webp",
                    TitleText = "Community Goals",
                    MessageText = "Collect Chickens with the Avakin Community to unlock rewards for everyone!",
                    CurrentValue = 150000,
                    TargetValue = 1000000,
                    TotalCountText = "Total we collected",
                    TotalCountIconUrl = "cdn://content/minigame_panels/turkeys/turkey_brown.webp",
                    NextGoalText = "Next Milestone:",
                    CommunityGoals = new List<CommunityGoalUI.Settings>(),
                    CardBackgroundColourCode = "#FFE297FF",
                    ProgressBarColourCode = "#FFCE00FF",
                    CardGlowColourCode = "#FFCE00FF",
                    TotalCountTextColourCode = "#FFCE00FF",
                    TimeRemaining = 250
                }
            };

            // Each goal pairs a display string with a numeric GoalValue and a shop item id. Text
            // and GoalValue are written separately, so changing one does not update the other.
            CommunityGoalUI.Settings communityGoalData = new CommunityGoalUI.Settings()
            {
                Text = "20,000",
                GoalValue = 20000,
                ShopItemId = "Cf30nUky14IZcnOx"
            };
            stateData.CommunityGoalsPanelSettings.CommunityGoals.Add(communityGoalData);

            communityGoalData = new CommunityGoalUI.Settings()
            {
                Text = "50,000",
                GoalValue = 50000,
                ShopItemId = "DB35ulweHJkvIvRJ"
            };
            stateData.CommunityGoalsPanelSettings.CommunityGoals.Add(communityGoalData);

            communityGoalData = new CommunityGoalUI.Settings()
            {
                Text = "100,000",
                GoalValue = 100000,
                ShopItemId = "vh1fdqaQgqzw4It4"
            };
            stateData.CommunityGoalsPanelSettings.CommunityGoals.Add(communityGoalData);

            communityGoalData = new CommunityGoalUI.Settings()
            {
                Text = "300,000",
                GoalValue = 300000,
                ShopItemId = "NM7aZluELtSLe7G4"
            };
            stateData.CommunityGoalsPanelSettings.CommunityGoals.Add(communityGoalData);

            communityGoalData = new CommunityGoalUI.Settings()
            {
                Text = "500,000",
                GoalValue = 500000,
                ShopItemId = "yFGJoZJsFmXFR4yi"
            };
            stateData.CommunityGoalsPanelSettings.CommunityGoals.Add(communityGoalData);

            communityGoalData = new CommunityGoalUI.Settings()
            {
                Text = "750,000",
                GoalValue = 750000,
                ShopItemId = "RlLuqQNWlYsbVTZb"
            };
            stateData.CommunityGoalsPanelSettings.CommunityGoals.Add(communityGoalData);

            communityGoalData = new CommunityGoalUI.Settings()
            {
                Text = "1,000,000",
                GoalValue = 1000000,
                ShopItemId = "J6CdcDH43K0SKkSH"
            };
            stateData.CommunityGoalsPanelSettings.CommunityGoals.Add(communityGoalData);

            //Try Out the game state integration too
            stateData.OnStatePopCallback += (action, state) =>
            {
                Panel_CommunityGoals loadedPanel = Services.UIManager.Push<Panel_CommunityGoals>();
                {
                    stateData.CommunityGoalsPanelSettings.BackgroundUrl = "cdn://content/seasonal_gifting/Halloween_2019/background.webp";
                    stateData.CommunityGoalsPanelSettings.TotalCountIconUrl = "cdn://content/seasonal_gifting/Halloween_2019/presents_bronze.webp";
                    stateData.CommunityGoalsPanelSettings.CardBackgroundColourCode = "#8370E0FF";
                    stateData.CommunityGoalsPanelSettings.ProgressBarColourCode = "#8370E0FF";
                    stateData.CommunityGoalsPanelSettings.CardGlowColourCode = "#50E3C2";
                    // The settings are changed before Initialise is called, so the panel starts
                    // with the overridden values.
                    loadedPanel.Initialise(stateData.CommunityGoalsPanelSettings);
                    
                    // The close button pops exactly this panel instance, because the callback
                    // captures loadedPanel.
                    loadedPanel.OnClosedButtonPressedCallback += () => Services.UIManager.Pop(loadedPanel, true);
                }
            };
            
            Services.GameStateManager.Push<State_MiniGameCommunityGoals>(stateData);
        });

        itemFuture = Services.Shop.GetItemAsync("FPwqabKFkEmCSf9J");
        yield return itemFuture;
        // item is reassigned here, and the tutorial lambda reads the variable when pressed, so it
        // gets this second fetch.
        item = itemFuture.Get();

        BrunoMikoski.DebugTools.DebugPanel.AddAction("Minigame/Tutorial", () =>
        {
            Panel_MiniGameTutorial.Settings panelData = new Panel_MiniGameTutorial.Settings()
            {
                Title = "Chicken Game",
                SubTitle = "Let's win some limited time prizes!",
                BackgroundUrl = "cdn://content/minigame_panels/tutorialbackgrounds/Chicken_Game_Dark.webp",
                ConfirmButtonText = "Let's Start",
                CancelButtonText = "Maybe Later",
                TutorialCardsData = new List<MiniGameTutorialCardUI.Settings>(),
                ModelConfigID = "ChickenGameTutor",
                ModelConfigType = ConfigData.eConfigType.Preset,
                ModelMood = eMood.Happy,
                ModelAnimationPath = "action_wave/wave_action"
            };

            // The card constructor takes a title, a message, a shop item, an icon URL and a flag.
            // The cards here pass either an item or an icon URL, never both.
            panelData.TutorialCardsData.Add(new MiniGameTutorialCardUI.Settings("Collect Chickens", "Colect as many Chickens as you can", null,"cdn://content/minigame_panels/chicken/Chicken_Brown_Icon.webp", false));
            panelData.TutorialCardsData.Add(new MiniGameTutorialCardUI.Settings("Take to the Coop", "Bring all the Chickens you collect to the Coop", null, "cdn://content/minigame_panels/chicken/Chicken_Coop_Icon.webp", false));
            // This is the only card built with a shop item, and the only one with the last flag
            // set to true.
            panelData.TutorialCardsData.Add(new MiniGameTutorialCardUI.Settings("Win Prizes", "Win and collect all the prizes!", item, null, true));
            panelData.TutorialCardsData.Add(new MiniGameTutorialCardUI.Settings("Another Tutorial Step", "Second page instructions goes here.", null, "cdn://content/minigame_panels/chicken/Chicken_Coop_Icon.webp", false));
            panelData.TutorialCardsData.Add(new MiniGameTutorialCardUI.Settings("Final Tutorial Step", "Second page instructions goes here.", null, "cdn://content/minigame_panels/chicken/Chicken_Brown_Icon.webp", false));

            State_MiniGameTutorial.Settings stateData = new State_MiniGameTutorial.Settings()
            {
                PanelSettings = panelData
            };

            // The panel settings reach the tutorial through the state's Settings rather than being
            // pushed directly.
            Services.GameStateManager.Push<State_MiniGameTutorial>(stateData);
        });

        BrunoMikoski.DebugTools.DebugPanel.AddAction("Minigame/On Demand", () =>
        {
            // ShowMinigameInfo may return null, and in that case no callbacks are attached and
            // nothing is logged.
            Panel_OnDemand panel = Services.Main.OnDemandManager.ShowMinigameInfo("Title", "cdn://content/store_images/Apartment_Store_Screenshots/Greek_Villa_Night_1024x512_4_noicon_512.webp", "cdn://content/thumbnails/Areas/Apartment/A_Alaska_WinterLodge/apartment_a_alaska_winterlodge_256.webp", null, false);
            if (panel != null)
            {
                // Each callback only logs, which shows which button or event fired.
                panel.m_OnInfoCallback += () =>
                {
                    LogService.Log("INFO BUTTON PRESSED");
                };
                    
                panel.m_OnCancelCallback += () =>
                {
                    LogService.Log("CANCEL BUTTON PRESSED");
                };

                panel.OnPanelDestroyedCallback += () =>
                {
                    LogService.Log("CLOSE PANEL");
                };
            }
        });
    }

    /// <summary>
    /// Fetches 29 fixed shop items in order into a list sized for 29, then fetches a bundle item,
    /// and registers a preview action over the whole list.
    /// </summary>
    private IEnumerator SetupAAAShopItemPreviewAsync()
    {
        List<ShopItem> items = new List<ShopItem>(29);
        Future<ShopItem> itemFuture = Services.Shop.GetItemAsync("11cfe3cea5dd");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("h5MfzamKmZ2z");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("XTmj9IXKh1bE");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("BGEB4VX7MOAK");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("78583ce85e84");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("e43sXtOpm7VA");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("HoRHQwSdre6e");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("vmkT94xzMkcH");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("1cb9fd58d3f2");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("20ea9a2c431c");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("dk4NV3AX6ohE");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("doQwBmqTWxRN");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("MVwMt29rBh3m");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("5c9FHO42rhIZ");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("LMt1V1UJqWpz");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("LOTcMdq7GnKVIEoi");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("FD5IVHfCB8AlHJbT");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("i671l2v0uwMy3dw4");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("VeDXgfJ26sQlnwtZ");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("81dac73e3403");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("SSpLmcRcG6ZJBWJK");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("Ity2gmmylx3ADoio");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("xmrc00EKMEKRSJbO");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("Sn3MLJd4BCeP8WsH");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("41aOQIOUehv0AICI");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("CfaNVLca1mPZ");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("WcB1Zua0fC41BZpE");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("H4ISNSMA7G9J");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        itemFuture = Services.Shop.GetItemAsync("HSHTFUPWDYLQ");
        yield return itemFuture;
        items.Add(itemFuture.Get());
        
        // This id is already the 19th entry in the list, fetched again here so it can be passed
        // separately as the bundle.
        itemFuture = Services.Shop.GetItemAsync("VeDXgfJ26sQlnwtZ");
        yield return itemFuture;
        ShopItem bundle = itemFuture.Get();

        BrunoMikoski.DebugTools.DebugPanel.AddAction("Shop Items/Shop Item Preview", () =>
        {
            // The preview state receives the start argument 0, the full item list and the bundle,
            // and its metric data is tagged "debug" for both category and source.
            State_ItemPreview.StateData stateData = new State_ItemPreview.StateData(0, items, bundle);
            stateData.MetricData.Add(ShopUtils.MetricKeys.Category, "debug");
            stateData.MetricSource = "debug";
            
            Services.GameStateManager.Push<State_ItemPreview>(stateData);
        });
    }
    
    private void CheckAssetBundlesAgainstDB()
    {
        // Starts the check as a coroutine, because it has to wait on asynchronous shop lookups.
        StartCoroutine(CheckAssetBundlesAgainstDBAsync());
    }

    private IEnumerator CheckAssetBundlesAgainstDBAsync()
    {
        // Yielding a nested IEnumerator makes Unity run it to completion before continuing, so the
        // platforms are checked strictly one after another, android first and ios last.
        yield return CheckScenes("android");
        yield return CheckScenes("pc");
        yield return CheckScenes("ios");
    }

    /// <summary>
    /// Checks every apartment area item against a fixed local folder for the given platform and
    /// logs the bundles with missing files. Each call fetches the full item list again.
    /// </summary>
    private IEnumerator CheckScenes(string platform)
    {
        string path = "G:/Unity/AvakinData2017.1/" + platform + "/Data/Areas/Apartment/";
        
        List<string> notFound = new List<string>();
        Future<List<ShopItem>> itemsListFuture = Services.Shop.GetAllItemsAsync();
        yield return itemsListFuture;
        List<ShopItem> items = itemsListFuture.Get();
        for (int i = 0, count = items.Count; i < count; i++)
        {
            ShopItem shopItem = items[i];
            // Only items whose type string is "Areas" and whose category string is "Apartment" are
            // checked, and every other item is skipped.
            if (shopItem.TypeAsString == "Areas" && shopItem.CategoryAsString == "Apartment")
            {
                // Four files are required in the bundle's folder: the item's FileName and three
                // render-settings files named after the bundle. For bundle "X" these are
                // X/FileName, X/X.rendersettings, X/X_daytimehi.rendersettings and
                // X/X_daytime.rendersettings. The || stops at the first missing file, so a bundle
                // is added only once.
                if (!File.Exists(path + shopItem.BundleName + "/" + shopItem.FileName) || 
                    !File.Exists(path + shopItem.BundleName + "/" + shopItem.BundleName + ".rendersettings") ||
                    !File.Exists(path + shopItem.BundleName + "/" + shopItem.BundleName + "_daytimehi.rendersettings") ||
                    !File.Exists(path + shopItem.BundleName + "/" + shopItem.BundleName + "_daytime.rendersettings"))
                {
                    notFound.Add(shopItem.BundleName);
                }
            }
        }
        
        // The summary line gives the missing count and the platform, and each missing bundle name
        // is then logged on its own line.
        Debug.Log(string.Format("{0} {1} bundles not found", notFound.Count, platform));
        foreach (string s in notFound)
        {
            Debug.Log(s);
        }
    }
}
