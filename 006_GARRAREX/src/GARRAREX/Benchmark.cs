/*
 * Builds the in-game developer debug panel and keeps its actions in step with the game's app
 * state. When the service locator registers this component, it starts a background wait until the
 * Main service exists, subscribes to its app state event and then runs the handler once for the
 * current state. The handler adds a common set of actions, starts the shop-preview coroutine, and
 * then adds either a large Frontend set or a smaller Live set; any other state gets only the
 * common set. The public m_CurrentLOD field is the state the debug panel shares with other code.
 */
using System;
using System.Collections.Generic;
using BrunoMikoski.DebugTools;
using Cysharp.Threading.Tasks;
using GARRAREX.Containers;
using GARRAREX.UI.Demo;
using GARRAREX.UI.Settings;
using Brivator;
using UnityEngine;
using UnityEngine.SceneManagement;


#pragma warning disable 618
namespace GARRAREX
{
    public partial class Benchmark : MonoBehaviour, IOnServiceRegistered
    {
        /// <summary>The LOD the debug panel forces on shop models (LKWDUIModel reads it).</summary>
        public int m_CurrentLOD;

        /// <summary>The debug actions follow the app state once the game's Main is there (it comes with the Main scene, after this service).</summary>
        public void OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
        {
            // The returned UniTaskVoid is discarded with Forget, so registration returns at once
            // and the wait for Main continues without blocking the service locator.
            FollowAppStateAsync().Forget();
        }

        /// <summary>
        /// Waits for Main, subscribes to its state changes and then builds the panel once for the
        /// current state, so actions also exist for the state Main is already in.
        /// </summary>
        private async UniTaskVoid FollowAppStateAsync()
        {
            // Suspends until the Main service is available; nothing below can touch Services.Main
            // before this completes.
            await Services.Ref.Main.WaitForServiceBeAvailableAsync();
            // Subscribing first and calling the handler second means a state change that happens
            // after this line also reaches OnAppStateChanged.
            Services.Main.OnAppStateChanged += OnAppStateChanged;
            // An event handler only fires on later changes, so the current state is passed in by
            // hand here to fill the panel right away.
            OnAppStateChanged(Services.Main.AppState);
        }

        /// <summary>
        /// Runs on every app state change, and once at startup. It adds the state-independent
        /// actions first, then switches on lAppState to add the Frontend or Live groups. Each
        /// action is a delegate that DebugPanel runs when the entry is picked. Paths use '/' to
        /// form the menu grouping, for example "UI/Achievements/Achievement Popup".
        /// </summary>
        private void OnAppStateChanged(Main.eAppState lAppState)
        {
            DebugPanel.AddAction("Spinner/PRINT Spinner Stack", PrintSpinnerStack);
            DebugPanel.AddAction("MusicManager/PRINT Scene Music LockList", MusicManager.PrintSceneMusicLockList);
            DebugPanel.AddAction("Panel_ScreenBlend/Blend Screen", ForceScreenBlend);
            DebugPanel.AddAction("UI/Achievements/Achievement Popup", ShowAchievementPopup);
            // The allocated byte count is read when the action is pressed, not when it is
            // registered, because the lambda reads NativeBuffer.AllocatedBytes each time it runs.
            DebugPanel.AddAction("Developer/NativeBuffer",
                                 () => LogService.LogError("NativeBuffer.AllocatedBytes="
                                                         + NativeBuffer.AllocatedBytes));
            DebugPanel.AddAction("UI/TMP InputField",
                                 () => Services.UIManager.Push<Panel_TMPInputField>());

            DebugPanel.AddAction("UI/Test - Pangram Text",
                                 () => Services.GameStateManager.Push<State_UITestPangrams>());
            DebugPanel.AddAction("UI/TemplatesDemo",
                                 () => Services.UIManager.Push<Panel_UITemplatesDemo>());

            DebugPanel.AddAction("UI/Text Date Carousel",
                                 () => Services.GameStateManager.Push<State_UIDateCarousel>());

            // The four promote actions call the same async method and differ only in the tag index
            // they pass. Each call is fire-and-forget through Forget, so the panel returns before
            // the promotion finishes.
            DebugPanel.AddAction("Shop Items/Promote Items (Front Row)",
                                 () => EnablePromoteFrontRowBrand(FrontRowBrand.Index()).Forget());
            DebugPanel.AddAction("Shop Items/Promote Items (Crowns)", () => EnablePromoteFrontRowBrand(CrownTag.Index()).Forget());
            DebugPanel.AddAction("Shop Items/Promote Items (Coins)", () => EnablePromoteFrontRowBrand(CoinsTag.Index()).Forget());
            DebugPanel.AddAction("Shop Items/Promote Items (Gems)", () => EnablePromoteFrontRowBrand(GemsTag.Index()).Forget());
            // Undoes any of the four promote actions above through one reset path.
            DebugPanel.AddAction("Shop Items/Promote Items (RESET)", () => DisablePromoteFrontRowBrand().Forget());

            DebugPanel.AddAction("Shop Items/Sale items", () => FetchSales().Forget());
            // Pairs with "Sale items" above; both run asynchronously and are not awaited.
            DebugPanel.AddAction("Shop Items/Sale items (RESET)", () => DisableSales().Forget());

            // The bool tells ShowMusicPlayer whether to open the player as owner (true) or as
            // viewer (false).
            DebugPanel.AddAction("Music/Show Music Player (Owner)", () => ShowMusicPlayer(true));
            DebugPanel.AddAction("Music/Show Music Player (Viewer)", () => ShowMusicPlayer(false));
            
            // The three FTUE actions share ResetFTUE and differ only in the DebugType they pass.
            DebugPanel.AddAction("FTUE/Reset", () => State_FTUETodoList.ResetFTUE(State_FTUETodoList.DebugType.Reset));
            DebugPanel.AddAction("FTUE/Close - Completed", () => State_FTUETodoList.ResetFTUE(State_FTUETodoList.DebugType.Complete));
            DebugPanel.AddAction("FTUE/Close - Expire", () => State_FTUETodoList.ResetFTUE(State_FTUETodoList.DebugType.Expire));
            DebugPanel.AddAction("FTUE/Password Reset", SetPasswordReset);

            DebugPanel.AddAction("Quality Settings/Reset as old player",
                                 () => Services.QualitySettingsController.ResetStateToOldUser());

            DebugPanel.AddAction("Frontend/Spawn Avatars", SpawnFrontendAvatars);
            DebugPanel.AddAction("Frontend/Clear Avatars", ClearFrontendAvatars);

            // Flips Debug.unityLogger.logEnabled, so pressing it twice returns logging to its
            // first setting.
            DebugPanel.AddAction("Developer/Toggle Logs", () => Debug.unityLogger.logEnabled = !Debug.unityLogger.logEnabled);
            DebugPanel.AddAction("Developer/GC Collect",
                                 () =>
                                 {
                                     // Asks Unity to unload unused assets, then forces a full
                                     // managed garbage collection.
                                     Resources.UnloadUnusedAssets();
                                     System.GC.Collect();
                                 });
            // Started on every state change, before the switch, so the shop-preview setup runs
            // whatever the state is.
            StartCoroutine(SetupAAAShopItemPreviewAsync());

            // Only Frontend and Live add extra actions; any other state keeps just the common set
            // above.
            switch(lAppState)
            {
                case Main.eAppState.Frontend:
                    DebugPanel.AddAction("Snapshot/Filters Available", DeviceFilterAvailable);

                    DebugPanel.AddAction("Sales/Flash Sale (Local:Small)", () => FlashSaleLocal(true));
                    DebugPanel.AddAction("Sales/Flash Sale (Local:Large)", () => FlashSaleLocal(false));
                    DebugPanel.AddAction("Sales/Flash Sale (Web)", FlashSaleWeb);

                    DebugPanel.AddAction("Sales/Sales Data (Expire)", ExpireSalesData);
                    DebugPanel.AddAction("Sales/Sales Data (Mock)", MockSalesData);
                    DebugPanel.AddAction("Sales/Sales Data (Refresh Banners)", RefreshSalesBanners);

                    // The availability check runs as a coroutine on this MonoBehaviour, so it
                    // spreads over frames and stops if this object is destroyed.
                    DebugPanel.AddAction("Shop Items/Availability Times", () => StartCoroutine(AvailabilityCoroutine()));

                    DebugPanel.AddAction("Shop/ShopV2/Reset Local Data", ConfigurationClasses.ShopFrontendLayout.ClearData);
                    DebugPanel.AddAction("Shop/ShopV2/Disable Shop", ConfigurationClasses.ShopFrontendLayout.DisableV2ShopFronted);
                    DebugPanel.AddAction("Shop/ShopV2/Request Restricted Entry", ConfigurationClasses.ShopFrontendLayout.RequestRestrictedEntry);

                    // These six developer actions are also registered in the Live case, in some
                    // cases under a different path, for example "Radio/StreamingRadio" here and
                    // "Developer/StreamingRadio" there.
                    DebugPanel.AddAction("Developer/UnityCleanup", UnityCleanup);
                    DebugPanel.AddAction("Developer/Benchmark", ActivateBenchmark);
                    DebugPanel.AddAction("Developer/TextureChecker", TextureChecker);
                    DebugPanel.AddAction("Radio/StreamingRadio", StreamingRadio);
                    DebugPanel.AddAction("Video/VideoRecErrors", DebugVideoRecErrors);
                    DebugPanel.AddAction("Shop/Shop LOD0", ShopLOD);

                    DebugPanel.AddAction("UI/Force Review", ForceReviewPanel);
                    DebugPanel.AddAction("UI/Store App Review", StoreAppReviewHandler);
                    DebugPanel.AddAction("UI/Show Alert", ShowAlert);
                    DebugPanel.AddAction("UI/Show Toast", ShowToast);
                    // Sets the flag only; no action here sets it back to false.
                    DebugPanel.AddAction("UI/Force App Updated", () => Generic.ForceAppVersionOutOfData = true);
                    DebugPanel.AddAction("UI/Blur Background/Show Panel",
                                         () => Services.UIManager.Push<Panel_BlurBackground>());
                    // The On and Off entries write the same ForceBlurBackground property, so the
                    // last one pressed wins.
                    DebugPanel.AddAction("UI/Blur Background/Force Blur (On)",
                                         () => Services.UIManager.ForceBlurBackground = true);
                    DebugPanel.AddAction("UI/Blur Background/Force Blur (Off)",
                                         () => Services.UIManager.ForceBlurBackground = false);
                    DebugPanel.AddAction("UI/Post Level Up Panel", PostLevelUpPanelController.PushState);

                    // Register and Deregister are paired static calls on WebServices.
                    DebugPanel.AddAction("MysteryBox/Register Mock API", GARRAREX.WebService.WebServices.RegisterMysteryBoxMockAPI);
                    DebugPanel.AddAction("MysteryBox/Deregister Mock API", GARRAREX.WebService.WebServices.DeregisterMysteryBoxMockAPI);

                    DebugPanel.AddAction("Age Verification/Id/Flow Started", AgeVerificationData.DeeplinkIdentificationStarted);
                    DebugPanel.AddAction("Age Verification/Id/Flow Cancelled", AgeVerificationData.DeeplinkIdentificationCancelled);

                    // The bool selects the success (true) or failure (false) notification.
                    DebugPanel.AddAction("Age Verification/Notification/Success", () => AgeVerificationData.DebugNotification(true));
                    DebugPanel.AddAction("Age Verification/Notification/Failed", () => AgeVerificationData.DebugNotification(false));

                    DebugPanel.AddAction("Age Verification/Camera/Debug", AgeVerificationData.PrintCameraInfo);

                    // The numbered paths keep the two face capture steps in the order they are
                    // meant to be used: enable first, then reprocess.
                    DebugPanel.AddAction("Age Verification/Face Capture/1. Enable Age Verification", State_AgeVerification.StartAgeVerification);
	                DebugPanel.AddAction("Age Verification/Face Capture/2. Reprocess Flow", AgeVerificationData.ReprocessAgeVerificationFlow);

	                DebugPanel.AddAction("AssetValidator/Furniture", GARRAREX.AssetValidator.TestSuite.FurnitureTestRun);
                    DebugPanel.AddAction("AssetValidator/Apartments", GARRAREX.AssetValidator.TestSuite.ApartmentTestRun);

	                DebugPanel.AddAction("AssetValidator/DiffFurnitureAssetSet", GARRAREX.AssetValidator.TestSuite.DiffFurnitureAssetSet);
	                DebugPanel.AddAction("AssetValidator/DiffApartmentAssetSet", GARRAREX.AssetValidator.TestSuite.DiffApartmentAssetSet);

                    DebugPanel.AddAction("Developer/CheckAssetBundles", () => Services.UIManager.Push<Panel_ScrollerTestMenu>());

                    DebugPanel.AddAction("UI/Test Horiz scroll",
		                                 () => Services.UIManager.Push<Panel_TabScrollTest>());
                    DebugPanel.AddAction("Developer/AppiumTest", GetPanelList);

                    // Starts Delete on every config holder in Services.User.Configs without
                    // awaiting, so all deletions run at the same time and the action returns
                    // before any of them finishes.
                    DebugPanel.AddAction("Avakin Config/Delete All Configs", ()=>
                    {
	                    foreach(var lConfigHolder in Services.User.Configs)
	                    {
		                    lConfigHolder.Delete().Forget();
	                    }
                    });

	                // The check runs when the actions are built, not when pressed. If DebugClient
	                // or DeveloperAccount changes later, these two entries only appear or
	                // disappear at the next app state change.
	                if(Services.User.DebugClient || Services.User.DeveloperAccount)
	                {
		                DebugPanel.AddAction("Avakin Config/Validate Current Config",
		                                     ()=>Services.User.ValidateCurrentConfig().Forget());
		                DebugPanel.AddAction("Avakin Config/Invalidate Current Config",
		                                     ()=>Services.User.InvalidateCurrentConfig().Forget());
	                }

                    // If a Login-scope wheel setup already exists with HasSetup, the wheel state
                    // is pushed at once. If not, this press only requests the config and gives the
                    // result to Setup.ProcessWebRequest; no wheel is shown from this press.
                    DebugPanel.AddAction("Rewards/Reward Spin (Refresh)", () =>
                    {
	                    Reward.Wheel.Setup lSetup = Services.RewardWheelManager.GetConfig(Reward.Wheel.eScope.Login);
	                    if(lSetup != null && lSetup.HasSetup)
	                    {
		                    Services.GameStateManager.Push<State_RewardWheel>(new State_RewardWheel.AttachSpinnerData(Reward.Wheel.eScope.Login, Reward.Wheel.RewardWheelMetrics.eLocation.Benchmark));
	                    }
	                    else
	                    {
		                    WebService.IWebRequest lRequest = WebService.WebServices.RewardSpinnerConfig(Reward.Wheel.eScope.Login);
		                    // RewardSpinnerConfig can return null, and then this press does
		                    // nothing.
		                    if(lRequest != null)
		                    {
			                    lRequest.OnFinished = Reward.Wheel.Setup.ProcessWebRequest;
		                    }
	                    }
                    });

                    // Acts only when a Login setup exists, HasSetup is true and its type is Free;
                    // in any other case the press does nothing.
                    DebugPanel.AddAction("Rewards/Reward Spin (Advert)", () =>
                    {
	                    Reward.Wheel.Setup lSetup = Services.RewardWheelManager.GetConfig(Reward.Wheel.eScope.Login);
	                    if(lSetup != null                         &&
	                       lSetup.HasSetup                        &&
	                       lSetup.Type == Reward.Wheel.Setup.eWheelType.Free)
	                    {
		                    // Changes the setup object returned by GetConfig into an advert wheel
		                    // before the wheel state is pushed with it.
		                    lSetup.SetAsAdvert();
		                    Services.GameStateManager.Push<State_RewardWheel>(new State_RewardWheel.AttachSpinnerData(Reward.Wheel.eScope.Login, Reward.Wheel.RewardWheelMetrics.eLocation.Benchmark));
	                    }
                    });

                    DebugPanel.AddAction("UI/ARABIC", () => Services.UIManager.Push<Panel_Arabic>());

                    // A and B build the same ConvertData with the same item ID and the same amount
                    // (600); only OverrideStyle differs. ProcessTest runs on the object made by
                    // the initializer.
                    DebugPanel.AddAction("Currency/Convert Currency A",
                                         () => new State_CurrencyConvert.ConvertData(Services.Shop.GetItemSync("5XBRg87WfBytxaF6"), 600, null, null,
                                                                                     new PurchaseManager.MetricData(PurchaseManager.eScope.Shop, null))
                                               {
	                                               OverrideStyle = UI.Panels.Panel_CurrencyConvert.ConvertStyle.StyleA,
                                               }.ProcessTest());
                    DebugPanel.AddAction("Currency/Convert Currency B",
                                         () => new State_CurrencyConvert.ConvertData(Services.Shop.GetItemSync("5XBRg87WfBytxaF6"), 600, null, null,
                                                                                     new PurchaseManager.MetricData(PurchaseManager.eScope.Shop, null))
                                               {
	                                               OverrideStyle = UI.Panels.Panel_CurrencyConvert.ConvertStyle.StyleB,
                                               }.ProcessTest());

	                DebugPanel.AddAction("UI/apar InfoPanel", () => Services.GameStateManager.Push<State_ProfileInfoApartments>());

                    // GameObject.Find only returns an active object named "Main", so the null
                    // check covers the case where none is found or it is inactive. SendMessage
                    // then calls RefreshFonts on that object's components.
                    DebugPanel.AddAction("Developer/Refresh Font", () =>
                    {
                        // Force Refresh Font
                        GameObject lMainGameObject = GameObject.Find("Main");
                        if(lMainGameObject != null)
                        {
                            lMainGameObject.SendMessage("RefreshFonts");
                        }
                    });
                    DebugPanel.AddAction("OnDemand/FREE COINS DEEP LINK", ()=>
                    {
                        // A fixed popup payload shaped like server on-demand data. Numbers and
                        // flags are given as strings, and the nested "custom" dictionary holds the
                        // display fields.
                        Dictionary<string, object> lJSONData = new Dictionary<string, object>
                                                               {
                                                                       {"category", "Info"},
                                                                       {"in_game_deep_link", "avakinlife://earncoins"},
                                                                       {"contentful_id", "3BOKMNf1TV3vDbb1gRd0kU"},
                                                                       {"placement", "dsdsadsa"},
                                                                       {"forever", "false"},
                                                                       {"priority", "999999"},
                                                                       {"session_frequency", "50000"},
                                                                       {"lifetime_frequency", "50000"},
                                                                       {"start_date", "2017-08-23T00:00:00+01:00"},
                                                                       {"end_date", "2020-08-23T00:00:00+01:00"},
                                                                       {
                                                                               "custom", new Dictionary<string, object>
                                                                                         {
                                                                                                 {
                                                                                                         "background_url",
                                                                                                         "cdn://content/popups/Live/Nov2017/Black_Friday_BG_3.webp"
                                                                                                 },
                                                                                                 {
                                                                                                         "thumbnail_url",
                                                                                                         "cdn://content/popups/Live/TJ/TapjoyFyber_BlackFriday_1024x512.webp"
                                                                                                 },
                                                                                                 {"title", "Boosted Offer Wall event! Get DOUBLE Avacoins"},
                                                                                                 {"button", "OK"}
                                                                                         }
                                                                       }
                                                               };

                        // Builds the data object from the dictionary, and then the panel returned
                        // by Push is set up with it.
                        OnDemandData lData     = new OnDemandData(lJSONData);

	                    Services.UIManager.Push<UI.Panels.Panel_OnDemand>().Setup(lData);
                    });
                    // Finds a placement whose data is a Link entry and shows it, or logs an error
                    // if there is none.
                    DebugPanel.AddAction("OnDemand/Link Account OnDemand", ()=>
                    {
	                    Dictionary<string, List<OnDemandData>> lDataDictionary = Services.Main.OnDemandManager.GetData;

	                    string lPlacementKey = string.Empty;
	                    // Only the first entry of each list is checked, and the loop does not stop
	                    // at a match. For example, given "a" -> [Link], "b" -> [Info] and "c" ->
	                    // [Link], each of "a" and "c" matches in turn and the last one reached is
	                    // kept. Dictionary order is not specified, so which one that is depends on
	                    // iteration order.
	                    foreach(KeyValuePair<string, List<OnDemandData>> lData in lDataDictionary)
	                    {
		                    if(lData.Value != null && lData.Value.Count > 0 &&
		                       lData.Value[0].Category == OnDemandData.eCategory.Link)
		                    {
			                    lPlacementKey = lData.Key;
		                    }
	                    }
	                    // An empty key means no list had a Link entry first, either because all
	                    // lists were null or empty or because no category matched.
	                    if(!string.IsNullOrEmpty(lPlacementKey))
	                    {
		                    Services.Main.OnDemandManager.ShowPlacement(lPlacementKey);
	                    }
	                    else
	                    {
		                    LogService.LogError("[ERROR] - No Link Placement Found");
	                    }
                    });
                    // These two setup coroutines are only started in the Frontend state.
                    StartCoroutine(MinigameSetupAsync());
                    StartCoroutine(PanelSetupAsync());
                    // Opens the equip-badge panel for a fixed badge ID, with localised texts and
                    // hex colour strings. ApplyLaterButtonBackgroundColour is given as an empty
                    // string.
                    DebugPanel.AddAction("Badges/EQUIP BADGE", () =>
                    {
                        UI.Panels.Panel_EquipBadge.Settings lSettings = new UI.Panels.Panel_EquipBadge.Settings
                        {
                            Badge = Services.BadgesManager.GetBadgeWithID("fLLFrDs8rR6yvpYr"),
                            ApplyBadgeText = LocalisationKeys.BadgeScreen2Question.Localise(),
                            ApplyBadgeButtonText = LocalisationKeys.Yes.Localise(),
                            ApplyBadgeButtonBackgroundColour = "#00FF96",
                            ApplyLaterButtonText = LocalisationKeys.BadgeScreen2Later.Localise(),
                            ApplyLaterButtonBackgroundColour = string.Empty,
                            BadgeAppliedMessage = LocalisationKeys.BadgeScreen3Congratulations.Localise(),
                            ContinueButtonText = LocalisationKeys.ContinueButton.Localise(),
                            ContinueButtonBackgroundColour = "#00FF96",
                            AvatarMood = Person.eMood.Happy,
                            AvatarEffectColour = "#FFE05FFF"
                        };

                        // Push returns the panel instance, and SetupPanel is called on it right
                        // away with an empty string, 0 and the settings.
                        Services.UIManager.Push<UI.Panels.Panel_EquipBadge>().SetupPanel(string.Empty, 0, lSettings);
                    });
                    // Same panel as "EQUIP BADGE" with a different badge ID. This version sets
                    // BackgroundURL and a colour for the later button, and leaves the two other
                    // button background colours unset.
                    DebugPanel.AddAction("Badges/VIP Badge (Gold)", () =>
                    {
                        UI.Panels.Panel_EquipBadge.Settings lSettings = new UI.Panels.Panel_EquipBadge.Settings
                                                                        {
                                                                                Badge = Services.BadgesManager.GetBadgeWithID("r61eT4u7g2FbbDGu"),
                                                                                ApplyBadgeText = LocalisationKeys.BadgeScreen2Question.Localise(),
                                                                                ApplyBadgeButtonText = LocalisationKeys.Yes.Localise(),
                                                                                ApplyLaterButtonText = LocalisationKeys.BadgeScreen2Later.Localise(),
                                                                                ApplyLaterButtonBackgroundColour = "#232323",
                                                                                BadgeAppliedMessage = LocalisationKeys.BadgeScreen3Congratulations.Localise(),
                                                                                ContinueButtonText = LocalisationKeys.ContinueButton.Localise(),
                                                                                AvatarMood = Person.eMood.Happy,
                                                                                AvatarEffectColour = "#FFE05FFF",
                                                                                BackgroundURL = "cdn://content/subscriptions/rewards_bg.webp"
                                                                        };
                        Services.UIManager.Push<UI.Panels.Panel_EquipBadge>().SetupPanel(string.Empty, 0, lSettings);
                    });
                    DebugPanel.AddAction("UI/Item Picker Editor",
                                         () => Services.GameStateManager.Push<State_ItemPickerEditor>());
                    DebugPanel.AddAction("Developer/Login", () =>
                    {
                        // Hides the top bar under the "Bootup" key and pops the Frontend2 panel
                        // before the bootup state is pushed, so the login flow starts from a
                        // cleared frontend.
                        Services.UIManager.TopBarManager.ToggleVisiblity("Bootup", false);
                        Services.UIManager.Pop<UI.Panels.Panel_Frontend2>(true);
                        Services.GameStateManager.Push<State_Bootup>();
                    });
                    StartCoroutine(AddAASingleAsync());
                    DebugPanel.AddAction("Ads/Ads Age Gate",()=>Services.GameStateManager.Push<State_AdsAgeGate>());

                    // One StoreGoody instance receives three Setup calls in a row: monetary
                    // amounts, an item list with type ItemBought, then xp with type
                    // BonusInventory. What the object keeps from each call is decided by Setup.
                    DebugPanel.AddAction("IAP/Store Purchase",()=>
                    {
	                    IAP.StoreGoody lGoodyData = new IAP.StoreGoody();
	                    lGoodyData.Setup(new Dictionary<string, object>()
	                                     {
		                                     {"value", new Dictionary<string, object>()
		                                               {
			                                               {"monetary", new Dictionary<string, object>()
			                                                            {
				                                                            {"crowns", 200},
				                                                            {"coins", 25000},
				                                                            {"gems", 250},
				                                                            {"bmachine_normal", 5},
				                                                            {"bmachine_super", 2},
			                                                            }}
		                                               }}
	                                     });
	                    lGoodyData.Setup(new Dictionary<string, object>()
	                                     {
		                                     {"value", new Dictionary<string, object>()
		                                               {
			                                               {"items_list", new string[]
			                                                              {
				                                                              "HDzmvSYBCs9NKEJs",
				                                                              "RN5lULICJo9Q",
				                                                              "l3mBP9gVkjaS",
				                                                              "KXyjnIQogvmT",
				                                                              "GAuK6cBsGMQBmdcd",
				                                                              "QMZbN6OLs8NuH9o5",
				                                                              "fLLFrDs8rR6yvpYr",
				                                                              "TCz8aJW0B9mZ",
				                                                              "6RfcjnMFfNyf",
				                                                              "pFebiOw3Sid6iBO1"
			                                                              }
			                                               },
			                                               {"modificator", 1}
		                                               }},
		                                     {"type", IAP.StoreGoody.eType.ItemBought}
	                                     });
	                    lGoodyData.Setup(new Dictionary<string, object>()
	                                     {
		                                     {"value", new Dictionary<string, object>()
		                                               {
			                                               {"xp", new Dictionary<string, object>()
			                                                      {
				                                                      {"avakinlife", 200},
			                                                      }}
		                                               }},
		                                     {"type", IAP.StoreGoody.eType.BonusInventory}
	                                     });

		                // Shows the purchase-complete display for the goody built above, passing
		                // false as the second argument.
		                Services.StoreFront.DisplayPurchaseComplete(lGoodyData, false);
                    });
                    

                    // The exception is not caught here, so it propagates out of the action to
                    // whatever code runs DebugPanel actions.
                    DebugPanel.AddAction("Developer/Crash/Trigger Exception Crash Event", ()=>
                    {
	                    LogService.Log("Triggering Exception Crash Event! - Recoverable");
	                    throw new DivideByZeroException();
                    });
                    DebugPanel.AddAction("Developer/Crash/Crashlytics Log Exception", ()=>
                    {
	                    // Unlike the action above, the exception is caught inside the action and
	                    // handed to FirebaseHandler.LogException, so it does not leave the lambda.
	                    try
	                    {
		                    LogService.Log("Triggering Exception Crash Event! - Recoverable");
		                    throw new DivideByZeroException();
	                    }
	                    catch(Exception e)
	                    {
		                    LogService.Log("Logging to Crashlytics");
		                    Services.FirebaseHandler.LogException(e);
	                    }
                    });

                    DebugPanel.AddAction("Developer/Crash/Trigger Native Client Fatal Error Crash Event", ()=>
                    {
	                    LogService.Log("Triggering Native Client Crash Event! - Game Over!");
	                    // ForceCrash with FatalError ends the process, so nothing after this call
	                    // in the action runs.
	                    UnityEngine.Diagnostics.Utils.ForceCrash(UnityEngine.Diagnostics.ForcedCrashCategory.FatalError);
                    });

                    AddAudioMobDebugFunctions();

                    DebugPanel.AddAction("Apartment/Toggle overlap furn debug mode", () =>
                    {
	                    // Flips a static flag on PlacementSystem and then logs its new value as ON
	                    // or OFF.
	                    PlacementSystem.ShowOverlappingFurniture = !PlacementSystem.ShowOverlappingFurniture;
	                    LogService.Log("PlacementSystem Overlapping furniture debug mode: " + (PlacementSystem.ShowOverlappingFurniture ? "ON" : "OFF"));
                    });

                    DebugPanel.AddAction("Developer/Device Model", () => LogService.Log("Device Model: " + SystemInfo.deviceModel));

                    // Loading in Additive mode keeps the current scenes loaded and adds the demo
                    // scene on top of them.
                    DebugPanel.AddAction("Integrations/UserCentrics/Show Debug Scene",
                                         ()=>SceneManager.LoadScene("Usercentrics/Demo/DemoScene", LoadSceneMode.Additive));

                    DebugPanel.AddAction("Integrations/TikTok/Share To TikTok", () =>
                    {
	                    LogService.Log("Share To TikTok Permission Granted");
	                    // Two callbacks run in a chain. The picker returns the latest media's
	                    // asset identifier, which is passed to ShareMedia, and its result picks
	                    // the popup. On success the early return skips the failure popup; on
	                    // failure the popup receives responseCode.
	                    TikTokMediaPicker.PickLatestMedia(assetIdentifier =>
	                    {
		                    LogService.Log($"TikTokMediaPicker PickLatestVideo returned with asset identifier: {assetIdentifier}");
		                    TikTokSharer.ShareMedia(assetIdentifier, (success, responseCode) =>
		                    {
			                    if (success)
			                    {
				                    TikTokPopups.DidShareSuccessfully.Show();
                                    return;
			                    }

			                    TikTokPopups.DidFailToShare.Show(responseCode);
		                    });
	                    });
                    });

                    DebugPanel.AddAction("Integrations/TikTok/Video Media Is Available On Device", () =>
                    {
                        LogService.Log("Calling TikTokMediaPicker.VideoMediaIsAvailable() ");
                        // VideoMediaIsAvailable is called inside the interpolated string, so the
                        // logged result comes from a fresh call each time the action is pressed.
                        LogService.Log($"Result TikTokMediaPicker.VideoMediaIsAvailable() = {TikTokMediaPicker.VideoMediaIsAvailable()}");
                    });

                    // DebugUseNewTravelScreens works as a three-way switch: true forces the new
                    // screens, false forces the old ones, and null (see "Use Config") leaves the
                    // choice to the configuration.
                    DebugPanel.AddAction("Travel/Screens/Force New", () =>
                                                                     {
	                                                                     State_Travel.DebugUseNewTravelScreens = true;
	                                                                     LogService.Log($"Travel State - Debug User New Travel Screen: {State_Travel.DebugUseNewTravelScreens}");
                                                                     });

                    DebugPanel.AddAction("Travel/Screens/Force Old", () =>
                                                                     {
	                                                                     State_Travel.DebugUseNewTravelScreens = false;
	                                                                     LogService.Log(
		                                                                     $"Travel State - Debug User New Travel Screen: {State_Travel.DebugUseNewTravelScreens}");
                                                                     });

                    DebugPanel.AddAction("Travel/Screens/Use Config", () =>
                                                                     {
	                                                                     State_Travel.DebugUseNewTravelScreens = null;
	                                                                     LogService.Log(
		                                                                     $"Travel State - Debug User New Travel Screen: use config setup");
                                                                     });

                    // Without this break the switch would not compile, because C# cases cannot
                    // fall through into Live.
                    break;
                case Main.eAppState.Live:
                    // The Live state gets its own helper group first, then developer actions for
                    // simulators, stress tests and the connection.
                    AddLockDebugVUFunctions();

                    // The same methods as in the Frontend block, so these actions stay reachable
                    // after moving from Frontend to Live.
                    DebugPanel.AddAction("Developer/UnityCleanup", UnityCleanup);
                    DebugPanel.AddAction("Developer/Benchmark", ActivateBenchmark);
                    DebugPanel.AddAction("Developer/TextureChecker", TextureChecker);
                    DebugPanel.AddAction("Developer/StreamingRadio", StreamingRadio);
                    DebugPanel.AddAction("Developer/VideoRecErrors", DebugVideoRecErrors);

                    DebugPanel.AddAction("Developer/Show Welcome Message", ShowWelcomeMessage);
                    // Start and stop are separate entries; the stress test keeps running until
                    // "Stop Stress Test" is pressed.
                    DebugPanel.AddAction("Developer/Generate Stress Test", GenerationStressTest);
                    DebugPanel.AddAction("Developer/Stop Stress Test", StopGenerationStressTest);
                    DebugPanel.AddAction("Developer/SFS Disconnect", SFSDisconnect);

                    // The three create variants and the two delete variants add and remove
                    // simulators. "Delete Last" and "Delete Rand" differ only in which simulator
                    // they pick.
                    DebugPanel.AddAction("Developer/Create Simulator", CreateRandomSimulator);
                    DebugPanel.AddAction("Developer/Create Simulator w/ Custom Anim", CreateRandomSimulatorWithAnimSet);
                    DebugPanel.AddAction("Developer/Create Sim w/ Accessories", CreateRandomSimulatorWithAccessories);
                    DebugPanel.AddAction("Developer/Delete Rand Simulator", DeleteRandomSimulator);
                    DebugPanel.AddAction("Developer/Delete Last Simulator", DeleteLastSimulator);

                    // Both path actions move a simulator: one towards the main player, the other
                    // towards a random target.
                    DebugPanel.AddAction("Developer/Path to MainPlayer", PathSimulatorToMainPlayer);
                    DebugPanel.AddAction("Developer/Path to Random", PathSimulatorToRandom);
                    DebugPanel.AddAction("Developer/Test DisableChat", TestDisableChat);
                    DebugPanel.AddAction("Developer/CheckAssetBundles", CheckAssetBundlesAgainstDB);
                    // ResetAvatarPosition is async and not awaited, so the action returns before
                    // the reset finishes.
                    DebugPanel.AddAction("Developer/Reset Avatar Position", () => ResetAvatarPosition().Forget());
                    break;
            }
        }
    }
}
#pragma warning restore 618
