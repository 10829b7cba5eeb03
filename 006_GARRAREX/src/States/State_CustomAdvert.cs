/*
 * Drives a modal offer screen where the player earns a reward by watching a video advert or by
 * paying with gems, coins or a store purchase, all configured by a CustomAdvertData read from a
 * dictionary. On entry the state pushes Panel_CustomAdvert, subscribes to advert, notification,
 * maintenance and back-button callbacks, and calls InitState, which builds the option models and
 * hands them to ResetCustomAdvert to display and start loading. Advert manager callbacks arrive in
 * AdvertStateCallback, which updates the video box and, on reward or finish, leaves through
 * OnBackPressed so that OnRewardEvent or OnBackEvent fires. Purchases end in OnPurchaseEvent, and
 * a store purchase that buys nothing ends in OnReloadEvent. OnExit undoes the subscriptions made
 * in OnEnter and pops the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brivator;
using Cysharp.Text;
using DeepLinking;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.UI.CustomAdvert;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Cysharp.Threading.Tasks;
using static ShopItem.Types;
using UnityEngine;
using GARRAREX.IAP;
using Adverts;

namespace States
{
    /// <summary>
    /// A GameState identified by IdKey, driven through its OnEnter, OnSuspend, OnResume and OnExit
    /// hooks and removed through m_OwningManager.
    /// </summary>
    public class State_CustomAdvert : GameState
    {
        private const string IdKey = "State_CustomAdvert";
        /// <summary>
        /// Id that addresses the purchase option view on the panel; it must match the id given to
        /// _purchaseBoxData in InitState.
        /// </summary>
        private const string OPTION_DATA_ID_PURCHASE_BOX = "PurchaseBox";
        /// <summary>
        /// Id that addresses the video option view on the panel; it must match the id given to
        /// _videoBoxData in InitState.
        /// </summary>
        private const string OPTION_DATA_ID_VIDEO_BOX = "VideoBox";

        /// <summary>
        /// Configuration for one screen: texts and image URLs for both boxes, the advert token and
        /// placement, purchase settings, reference strings, and the callbacks the state fires on
        /// exit, reward, purchase or reload.
        /// </summary>
        public class CustomAdvertData
        {
            public string TitleText;
            public string DescriptionText;
            public string FooterText;

            public string AdvertRewardText;
            public string AdvertButtonText;
            public string AdvertDisabledButtonText;
            public string AdvertCornerText;
            public string AdvertTokenJWT;
            public bool AdvertLocked;

            public string PurchaseRewardText;
            public string PurchaseCornerText;
            public string PurchaseCurrency;
            public int    PurchasePrice;
            public string PurchaseButtonText;
            public string PurchaseDisabledButtonText;
            public string PurchaseIAP;
            public string[] PurchaseIAPList;
            public bool PurchaseLocked;

            public string CloseRef;
            public string RewardRef;
            public string PurchaseRef;
            public string ReloadRef;

            /// <summary>
            /// Initialised to the GameFramework placement name before Deserialize reads
            /// advert_placement_name.
            /// </summary>
            public string AdvertPlacementName = Adverts.ePlacementName.GameFramework.ToString();
            public string BackgroundImageURL;
            public string LeftImageURL;
            public string FooterImageURL;
            public string AdvertImageURL;
            public string AdvertCornerImageURL;
            public string PurchaseImageURL;
            public string PurchaseCornerImageURL;

            /// <summary>
            /// Fired through AttemptInvoke: OnBackEvent on a plain exit, OnRewardEvent after a
            /// rewarded video, OnPurchaseEvent after a successful purchase, and OnReloadEvent when
            /// a store purchase ends without buying.
            /// </summary>
            public Action OnBackEvent;
            public Action OnRewardEvent;
            public Action OnPurchaseEvent;
            public Action OnReloadEvent;

            /// <summary>
            /// Builds a fresh instance by reading each known key with GetValidEntry; the two lock
            /// flags pass false as their default.
            /// </summary>
            public static CustomAdvertData Deserialize(IDictionary<string, object> dict)
            {
                CustomAdvertData data = new CustomAdvertData();

                dict.GetValidEntry("title",             out data.TitleText          );
                dict.GetValidEntry("description",       out data.DescriptionText    );
                dict.GetValidEntry("footer",            out data.FooterText         );
                dict.GetValidEntry("image_url",         out data.BackgroundImageURL );
                dict.GetValidEntry("footer_image_url",  out data.FooterImageURL     );
                dict.GetValidEntry("left_image_url",    out data.LeftImageURL       );

                dict.GetValidEntry("advert_reward_text",            out data.AdvertRewardText              );
                dict.GetValidEntry("advert_button_text",            out data.AdvertButtonText              );
                dict.GetValidEntry("advert_disabled_button_text",   out data.AdvertDisabledButtonText      );
                dict.GetValidEntry("advert_locked",                 out data.AdvertLocked,         false   );
                dict.GetValidEntry("advert_token",                  out data.AdvertTokenJWT                );
                dict.GetValidEntry("advert_placement_name",         out data.AdvertPlacementName           );
                dict.GetValidEntry("advert_image_url",              out data.AdvertImageURL                );
                dict.GetValidEntry("advert_corner_image_url",       out data.AdvertCornerImageURL          );
                dict.GetValidEntry("advert_corner_text",            out data.AdvertCornerText              );

                if (!data.AdvertLocked)
                {
                    data.AdvertLocked = true;
                    LogService.LogWarning("CustomAdvert", "Cannot show adverts in Unity Editor.");
                }

                dict.GetValidEntry("purchase_reward_text",          out data.PurchaseRewardText             );
                dict.GetValidEntry("purchase_currency",             out data.PurchaseCurrency               );
                dict.GetValidEntry("purchase_price",                out data.PurchasePrice                  );
                dict.GetValidEntry("purchase_button_text",          out data.PurchaseButtonText             );
                dict.GetValidEntry("purchase_disabled_button_text", out data.PurchaseDisabledButtonText     );
                dict.GetValidEntry("purchase_iap",                  out data.PurchaseIAP                    );
                dict.GetValidEntry("purchase_iap_list",             out data.PurchaseIAPList                );
                dict.GetValidEntry("purchase_locked",               out data.PurchaseLocked,       false    );
                dict.GetValidEntry("purchase_image_url",            out data.PurchaseImageURL               );
                dict.GetValidEntry("purchase_corner_image_url",     out data.PurchaseCornerImageURL         );
                dict.GetValidEntry("purchase_corner_text",          out data.PurchaseCornerText             );

                dict.GetValidEntry("close_ref",       out data.CloseRef     );
                dict.GetValidEntry("reward_ref",      out data.RewardRef    );
                dict.GetValidEntry("purchase_ref",    out data.PurchaseRef  );
                dict.GetValidEntry("reload_ref",      out data.ReloadRef    );

                return data;
            }
        }

        /// <summary>
        /// Screen phases. OnVideoBoxPressed and the gem and coin handlers act only in SHOW_OPTIONS,
        /// EXIT_AND_REWARD is what makes OnBackPressed grant the reward, and only SHOW_OPTIONS and
        /// WAITING_VIDEO_TO_PLAY change locks in OnCustomAdvertStateChanged.
        /// </summary>
        private enum eCustomAdvertState
        {
            LOADING_OPTIONS,
            SHOW_OPTIONS,
            WAITING_VIDEO_TO_PLAY,
            EXIT_AND_REWARD,
            EXIT_AND_NO_REWARD,
            DISABLED,
        }

        private Panel_CustomAdvert _panel;
        /// <summary>
        /// Store offer found by GetIAPData for PurchaseIAP; it stays null until the store answers,
        /// and OnIAPBoxPressed falls back to the IAP list while it is null.
        /// </summary>
        private IAPOffer           _iapData;

        /// <summary>
        /// Cancellation flag for the polling loop in GetIAPData; set when a fetch starts, cleared
        /// when the loop ends or the state exits.
        /// </summary>
        private bool _continueFetchingIap;

        private CustomAdvertData    _customAdvertData;
        /// <summary>
        /// Option models for the two boxes, built in InitState; either can stay null when the data
        /// gives no token, lock flag, IAP or known currency, which is why the helpers null-check
        /// them.
        /// </summary>
        private CustomAdvertOptionData _videoBoxData;
        private CustomAdvertOptionData _purchaseBoxData;

        /// <summary>
        /// Tint for the video option on the left.
        /// </summary>
        private readonly Color _leftOptionColor =
            new Color(0.59f, 0.59f, 0.67f);


        /// <summary>
        /// Tint for the purchase option on the right.
        /// </summary>
        private readonly Color _rightOptionColor =
            new Color(0f, 1f, 0.64f);


        /// <summary>
        /// Latched once the advert manager reports FAILED or PLACEMENT_NOT_AVAILABLE; after that
        /// ResetAds no longer tries to load a video.
        /// </summary>
        private bool               _failedToGetAds;
        /// <summary>
        /// Stopped and cleared by StopVideoTimeOutTimer when a video rewards, finishes or fails.
        /// </summary>
        private Timer              _videoTimeOut;
        private eCustomAdvertState _customAdvertState;

        /// <summary>
        /// Every assignment, even of the current value, runs OnCustomAdvertStateChanged, so button
        /// and hub locks follow the state.
        /// </summary>
        private eCustomAdvertState CustomAdvertState
        {
            get => _customAdvertState;
            set
            {
                _customAdvertState = value;
                OnCustomAdvertStateChanged(value);
            }
        }
        
        /// <summary>
        /// Accepts only CustomAdvertData; anything else is ignored and the previous data kept.
        /// InitState builds no options while the data is null.
        /// </summary>
        public override void AttachData(object obj)
        {
            if (obj is CustomAdvertData customAdvertData)
            {
                _customAdvertData = customAdvertData;
            }
        }

        public State_CustomAdvert()
        {
            Id = IdKey;
        }

        /// <summary>
        /// The panel is pushed and configured before InitState, because ResetCustomAdvert runs only
        /// when _panel is set and the button helpers write to it.
        /// </summary>
        protected override void OnEnter()
        {
            _panel = Services.UIManager.Push<Panel_CustomAdvert>();
            _panel.PushCustomAdvertPanelConfig(_customAdvertData);
            _panel.Show(true);
            _panel.OnBackPressedEvent = OnBackPressed;

            LogService.Log("CustomAdvert", "Push Initial State");

            // Registered before InitState starts loading, so state changes from that load reach
            // AdvertStateCallback.
            Services.AdvertManager.AddObserver(AdvertStateCallback);
            
            InitState();
            Services.UIManager.NotificationManager.OnNotificationPressedEvent += OnNotificationPressed;
            // Hides the top bar under the custom_advert key; OnExit shows it again with the same
            // key.
            Services.UIManager.TopBarManager.ToggleVisiblity("custom_advert", false);
            Services.ApplicationBackHandler.RegisterBackDelegate(_panel.gameObject, OnBackPressed);
            MusicManager.RegisterSceneMenuMusicObject(this);
            // Runs after InitState, so when no advert is available at all the disabled text
            // replaces whatever ResetCustomAdvert left on the video box.
            if (!AdvertManager.IsAdvertAvailable())
                DisableVideoButton();

            _panel.StartCoroutine(TweenIn());
            MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
        }

        /// <summary>
        /// Hides the panel while another state covers this one; OnResume shows it again with
        /// Show(false) rather than the Show(true) used on entry.
        /// </summary>
        protected override void OnSuspend()
        {
            base.OnSuspend();
            if (_panel != null)
                _panel.Hide();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_panel != null)
                _panel.Show(false);
        }

        /// <summary>
        /// Clears _continueFetchingIap so a pending GetIAPData poll returns at its next check
        /// instead of writing to a popped panel, then removes every registration OnEnter made.
        /// </summary>
        protected override void OnExit()
        {
            MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceStatusChanged;
            _continueFetchingIap = false;

            Services.UIManager.TopBarManager.ToggleVisiblity("custom_advert", true);
            Hub.GetCoins();

            Services.AdvertManager.RemoveObserver(AdvertStateCallback);
            MusicManager.DeregisterSceneMenuMusicObject(this);
            Services.UIManager.NotificationManager.OnNotificationPressedEvent -= OnNotificationPressed;

            // The back delegate is keyed by the panel's game object, so it is deregistered before
            // the panel is popped and the reference cleared.
            if (_panel != null)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(_panel.gameObject);
                Services.UIManager.Pop(_panel);
                _panel = null;
            }
        }

        /// <summary>
        /// Pressing any notification closes this screen, removing this state type specifically.
        /// </summary>
        private void OnNotificationPressed(Brivator.NotificationData data)
        {
            m_OwningManager.PopExact<State_CustomAdvert>();
        }

        /// <summary>
        /// Waits, checking each frame, until no Panel_OnDemand is active before playing the title
        /// tween.
        /// </summary>
        private IEnumerator TweenIn()
        {
            yield return new WaitUntil(() => !Services.UIManager.IsActive<Panel_OnDemand>());
            _panel.TweenTiltle();
        }

        /// <summary>
        /// Handles the back action and the exits triggered from AdvertStateCallback. The state is
        /// popped before the callback fires. Example: on REWARD the state becomes EXIT_AND_REWARD
        /// and this pops and fires OnRewardEvent; on FINISHED it is EXIT_AND_NO_REWARD and the
        /// default branch fires OnBackEvent.
        /// </summary>
        private void OnBackPressed()
        {
            switch (CustomAdvertState)
            {
                // Back is ignored here, so the screen stays until the advert reports its outcome.
                case eCustomAdvertState.WAITING_VIDEO_TO_PLAY:
                    LogService.Log("CustomAdvert", "Exit suppressed during video playback");
                    break;
                case eCustomAdvertState.EXIT_AND_REWARD:
                    LogService.Log("CustomAdvert", "Exit and Grant reward in GFW callback");
                    m_OwningManager.Pop();
                    _customAdvertData.OnRewardEvent.AttemptInvoke();
                    break;
                default:
                    LogService.Log("CustomAdvert", "Exit but do not grant reward in GFW callback");
                    m_OwningManager.Pop();
                    _customAdvertData.OnBackEvent.AttemptInvoke();
                    break;
            }
        }

        /// <summary>
        /// Starts playback only in SHOW_OPTIONS with an initialised manager; the outcome comes back
        /// through AdvertStateCallback, not from this call.
        /// </summary>
        private void OnVideoBoxPressed()
        {
            LogService.Log("CustomAdvert", "Advert box pressed");

            if ((CustomAdvertState == eCustomAdvertState.SHOW_OPTIONS) && Services.AdvertManager.IsInitialised)
            {
                Services.AdvertManager.Play(_customAdvertData.AdvertPlacementName, _customAdvertData.AdvertTokenJWT);
            }
        }
        
        /// <summary>
        /// Compares the gem balance with PurchasePrice; when short it shows the insufficient funds
        /// prompt and stops, otherwise OnPurchaseEvent handles the purchase.
        /// </summary>
        private void OnGemBoxPressed()
        {
            LogService.Log("CustomAdvert", "Gem box pressed");

            if ((CustomAdvertState == eCustomAdvertState.SHOW_OPTIONS) && (_customAdvertData != null))
            {
                bool isAbleToAfford = InsufficientFunds.CheckBalance(_customAdvertData.PurchasePrice, eCostType.Gems);
                if (isAbleToAfford == false)
                {
                    InsufficientFunds.Show(_customAdvertData.PurchasePrice, eCostType.Gems);
                    return;
                }
                _customAdvertData.OnPurchaseEvent.AttemptInvoke();
            }
        }

        /// <summary>
        /// Same flow as the gem handler, but checks the coin balance.
        /// </summary>
        private void OnCoinBoxPressed()
        {
            LogService.Log("CustomAdvert", "Coin box pressed");

            if (CustomAdvertState == eCustomAdvertState.SHOW_OPTIONS)
            {
                bool isAbleToAfford = InsufficientFunds.CheckBalance(_customAdvertData.PurchasePrice, eCostType.Coins);
                if (isAbleToAfford == false)
                {
                    InsufficientFunds.Show(_customAdvertData.PurchasePrice, eCostType.Coins);
                    return;
                }
                _customAdvertData.OnPurchaseEvent.AttemptInvoke();
            }
        }
        
        /// <summary>
        /// Polls every 500 ms, up to 60 times (about 30 seconds), until the store front reports
        /// coin packs initialised, then looks up the offer. The counter only grows after a delay,
        /// so a lookup that succeeds leaves it below 60 and only an exhausted loop reaches exactly
        /// 60. A localized price unlocks the purchase box and shows that price; otherwise the box
        /// is disabled with a logged reason.
        /// </summary>
        private async UniTask GetIAPData(string uniqueID)
        {
            LogService.Log("CustomAdvert", ZString.Concat("Fetching IAP: ", uniqueID));
            int waitForStoreCount = 0;
            // Set here and checked each pass; OnExit clears it to abandon the loop.
            _continueFetchingIap = true;
            
            while (waitForStoreCount < 60)
            {
                if (_continueFetchingIap && Services.StoreFront.IsCoinPacksInitialised())
                {
                    _iapData = Services.StoreFront.FindViaUniqueID(uniqueID);
                    break;
                }
                
                // Cancellation returns without touching the panel, so DisablePurchaseButton is
                // skipped as well.
                if (!_continueFetchingIap)
                {
                    LogService.LogWarning("CustomAdvert", ZString.Concat("Cancelling IAP fetch: ", uniqueID));
                    return;
                }
                
                await UniTask.Delay(TimeSpan.FromMilliseconds(500));
                waitForStoreCount++;
            }
            _continueFetchingIap = false;
            
            // Example: the store never becomes ready, 60 delays pass, the counter equals 60 and
            // the error is logged; _iapData is still null, so the box is disabled below.
            if (waitForStoreCount == 60)
            {
                LogService.LogError("CustomAdvert", "IAP loading reached maximum tries");
            }
            
            // Null when no offer was found; an empty price string also counts as missing.
            string iapPrice = _iapData?.ItemProduct.metadata.localizedPriceString;
            
            if (!string.IsNullOrEmpty(iapPrice))
            {
                LogService.LogWarning("CustomAdvert", "IAP loaded");
                _panel.SetOptionViewPrice(OPTION_DATA_ID_PURCHASE_BOX, iapPrice);
                LockPurchaseButtons(false);
                return;
            }
            
            // The order of these checks separates a missing offer, a store that is not ready, and
            // an offer without a localized price, only for the log; each ends in
            // DisablePurchaseButton.
            if (_iapData == null)
            {
                LogService.LogWarning("CustomAdvert", "IAP not found, disabling purchase button");
            }
            else if (!Services.StoreFront.IsCoinPacksInitialised())
            {
                LogService.LogWarning("CustomAdvert", "Store front is not initialised for IAP, disabling purchase button");
            }
            else
            {
                LogService.LogWarning("CustomAdvert", "IAP localised pricing missing, disabling purchase button");
            }

            DisablePurchaseButton();
        }

        /// <summary>
        /// Prefers a direct purchase of the offer GetIAPData found; otherwise, with an IAP list
        /// present and IAP not disabled for the user, it opens State_Store on that list. With
        /// neither, or when coin packs are not initialised, nothing is bought.
        /// </summary>
        private void OnIAPBoxPressed()
        {
            if (Services.StoreFront.IsCoinPacksInitialised())
            {
                LogService.Log("CustomAdvert", "Purchasing IAP");

                if (_iapData != null)
                {
                    // Subscribed just before purchasing; OnIAPDone removes the handler so it
                    // reacts to this purchase result only.
                    Services.StoreFront.PurchaseEventHandler += OnIAPDone;
                    Services.StoreFront.PurchaseProduct(_iapData, StoreFront.eMetricScope.Store);

                    return;
                }

                if ((_customAdvertData.PurchaseIAPList != null) && !Services.User.IAPIsDisabled())
                {
                    // State_Store reports back through OnIAPListDone with whether an item from the
                    // list was bought.
                    Services.GameStateManager.Push<State_Store>
                    (
                        new State_Store.AttachStoreData("golden_apron_panel", OnIAPListDone, _customAdvertData.PurchaseIAPList.ToList())
                    );
                    return;
                }
            }
            else
            {
                LogService.LogError("CustomAdvert", "IAP not purchased as coin packs are not initialised");
            }
        }

        /// <summary>
        /// Unsubscribes first, then fires OnPurchaseEvent on success or OnReloadEvent when the
        /// purchase did not complete.
        /// </summary>
        private void OnIAPDone(bool successful, IAPOffer iapOffer)
        {
            Services.StoreFront.PurchaseEventHandler -= OnIAPDone;

            if (successful)
            {
                LogService.Log("CustomAdvert", "IAP purchased");
                _customAdvertData.OnPurchaseEvent.AttemptInvoke();
            }
            else
            {
                LogService.Log("CustomAdvert", "IAP exit with no purchase");
                _customAdvertData.OnReloadEvent.AttemptInvoke();
            }
        }

        /// <summary>
        /// Result of the State_Store list flow, mapped to the same purchase and reload callbacks as
        /// a direct IAP.
        /// </summary>
        private void OnIAPListDone(bool result)
        {
            if (result)
            {
                LogService.Log("CustomAdvert", "Item in IAP List purchased");
                _customAdvertData.OnPurchaseEvent.AttemptInvoke();
            }
            else
            {
                LogService.Log("CustomAdvert", "IAP List exit with no purchase");
                _customAdvertData.OnReloadEvent.AttemptInvoke();
            }
        }

        /// <summary>
        /// Builds the option models from the attached data and, when the panel exists, shows them
        /// through ResetCustomAdvert. The purchase box takes the IAP path whenever PurchaseIAP,
        /// PurchaseIAPList or PurchaseLocked is set, even if a currency is also given; otherwise
        /// PurchaseCurrency must be exactly gem or coin. Example: currency gold with no IAP leaves
        /// _purchaseBoxData null.
        /// </summary>
        private void InitState()
        {
            // Initialise Options
            if (_customAdvertData != null)
            {
                // Init purchase box data
                if ((_customAdvertData.PurchaseIAP != null) || (_customAdvertData.PurchaseIAPList != null) || _customAdvertData.PurchaseLocked)
                {
                    // No currency or price text for the store box; GetIAPData writes the localized
                    // price later.
                    _purchaseBoxData = new CustomAdvertOptionData(OPTION_DATA_ID_PURCHASE_BOX,
                                                                  null,
                                                                  null,
                                                                  _customAdvertData.PurchaseButtonText,
                                                                  _customAdvertData.PurchaseRewardText,
                                                                  _customAdvertData.PurchaseImageURL,
                                                                  _customAdvertData.PurchaseCornerImageURL,
                                                                  _customAdvertData.PurchaseCornerText,
                                                                  _rightOptionColor,
                                                                  OnIAPBoxPressed
                                                                 );
                }
                else if (_customAdvertData.PurchaseCurrency != null)
                {
                    if (_customAdvertData.PurchaseCurrency == "gem")
                    {
                        _purchaseBoxData = new CustomAdvertOptionData(OPTION_DATA_ID_PURCHASE_BOX,
                                                                      _customAdvertData.PurchaseCurrency,
                                                                      _customAdvertData.PurchasePrice.ToString(),
                                                                      _customAdvertData.PurchaseButtonText,
                                                                      _customAdvertData.PurchaseRewardText,
                                                                      _customAdvertData.PurchaseImageURL,
                                                                      _customAdvertData.PurchaseCornerImageURL,
                                                                      _customAdvertData.PurchaseCornerText,
                                                                      _rightOptionColor,
                                                                      OnGemBoxPressed
                                                                     );
                    }
                    else if (_customAdvertData.PurchaseCurrency == "coin")
                    {
                        _purchaseBoxData = new CustomAdvertOptionData(OPTION_DATA_ID_PURCHASE_BOX,
                                                                      _customAdvertData.PurchaseCurrency,
                                                                      _customAdvertData.PurchasePrice.ToString(),
                                                                      _customAdvertData.PurchaseButtonText,
                                                                      _customAdvertData.PurchaseRewardText,
                                                                      _customAdvertData.PurchaseImageURL,
                                                                      _customAdvertData.PurchaseCornerImageURL,
                                                                      _customAdvertData.PurchaseCornerText,
                                                                      _rightOptionColor,
                                                                      OnCoinBoxPressed
                                                                     );
                    }
                }

                // Init video box data
                if ((_customAdvertData.AdvertTokenJWT != null) || _customAdvertData.AdvertLocked)
                {
                    // The video box shows the localised ShopFree text in the price slot, with an
                    // empty currency.
                    _videoBoxData = new CustomAdvertOptionData(OPTION_DATA_ID_VIDEO_BOX,
                                                               String.Empty,
                                                               Localisation.GetText("ShopFree"),
                                                               _customAdvertData.AdvertButtonText,
                                                               _customAdvertData.AdvertRewardText,
                                                               _customAdvertData.AdvertImageURL,
                                                               _customAdvertData.AdvertCornerImageURL,
                                                               _customAdvertData.AdvertCornerText,
                                                               _leftOptionColor,
                                                               OnVideoBoxPressed,
                                                               true
                                                              );
                }
            }

            // Reset current panel
            if (_panel != null)
                ResetCustomAdvert();
        }

        /// <summary>
        /// Mirrors each advert manager state onto the video box model and the panel, then forwards
        /// the state to Advert.GlobalAdvertStateEventHandler. It returns early, without forwarding,
        /// when there is no video box or panel.
        /// </summary>
        private void AdvertStateCallback(Advert.eAdState state)
        {
            LogService.Log("CustomAdvert", ZString.Concat("Advert state changed: ", state));

            if ((_videoBoxData == null) || (_panel == null))
                return;

            switch (state)
            {
                case Advert.eAdState.UNLOADED:
                {
                    _videoBoxData.Locked = true;
                    _videoBoxData.Loading = false;
                    _panel.SetOptionViewLocked(OPTION_DATA_ID_VIDEO_BOX, true);
                    _panel.SetOptionViewLoading(OPTION_DATA_ID_VIDEO_BOX, false);
                    break;
                }
                case Advert.eAdState.LOADING:
                {
                    LoadingVideoButton();
                    break;
                }
                case Advert.eAdState.LOADED:
                {
                    // The model unlocks on LOADED, but the panel unlocks only while options are
                    // shown, so a video that loads in another phase stays visibly locked.
                    _videoBoxData.Locked = false;
                    _videoBoxData.Loading = false;

                    if (CustomAdvertState == eCustomAdvertState.SHOW_OPTIONS)
                    {
                        _panel.SetOptionViewLocked(OPTION_DATA_ID_VIDEO_BOX, false);
                    }

                    _panel.SetOptionViewLoading(OPTION_DATA_ID_VIDEO_BOX, false);

                    GARRAREX.Metrics.CustomAdvert.CustomAdvertVideoAvailable.Send(_customAdvertData.AdvertPlacementName, _customAdvertData.AdvertPlacementName);
                    break;
                }
                case Advert.eAdState.PLAYING:
                {
                    _videoBoxData.Locked = true;
                    _videoBoxData.Loading = false;
                    _panel.SetOptionViewLocked(OPTION_DATA_ID_VIDEO_BOX, true);
                    _panel.SetOptionViewLoading(OPTION_DATA_ID_VIDEO_BOX, false);

                    GARRAREX.Metrics.CustomAdvert.CustomAdvertVideoStarted.Send(_customAdvertData.AdvertPlacementName, _customAdvertData.AdvertPlacementName);
                    break;
                }
                case Advert.eAdState.REWARD:
                {
                    _videoBoxData.Locked = true;
                    _videoBoxData.Loading = false;
                    _panel.SetOptionViewLocked(OPTION_DATA_ID_VIDEO_BOX, true);
                    _panel.SetOptionViewLoading(OPTION_DATA_ID_VIDEO_BOX, false);

                    StopVideoTimeOutTimer();

                    // A reward leaves the screen at once: EXIT_AND_REWARD makes OnBackPressed pop
                    // the state and fire OnRewardEvent. The metric is sent afterwards from the
                    // data this state still holds.
                    CustomAdvertState = eCustomAdvertState.EXIT_AND_REWARD;
                    OnBackPressed();

                    GARRAREX.Metrics.CustomAdvert.CustomAdvertVideoRewarded.Send(_customAdvertData.AdvertPlacementName, _customAdvertData.AdvertPlacementName, 1);

                    break;
                }
                case Advert.eAdState.FINISHED:
                {
                    GARRAREX.Metrics.CustomAdvert.CustomAdvertVideoFinished.Send(_customAdvertData.AdvertPlacementName, _customAdvertData.AdvertPlacementName);
                    // A video that finished without a reward exits through the default branch of
                    // OnBackPressed, firing OnBackEvent.
                    CustomAdvertState = eCustomAdvertState.EXIT_AND_NO_REWARD;
                    StopVideoTimeOutTimer();
                    OnBackPressed();
                    break;
                }
                case Advert.eAdState.FAILED:
                case Advert.eAdState.PLACEMENT_NOT_AVAILABLE:
                {
                    StopVideoTimeOutTimer();

                    // Latches the failure so ResetAds will not load again; DisableVideoButton
                    // locks the box with its unavailable text.
                    _failedToGetAds = true;
                    DisableVideoButton();

                    // Example: a failure while waiting for a video re-pushes the options through
                    // ResetCustomAdvert, which returns to SHOW_OPTIONS; with the failure latched,
                    // ResetAds only logs. A failure in any other phase only disables the button.
                    if (_customAdvertState == eCustomAdvertState.WAITING_VIDEO_TO_PLAY)
                        ResetCustomAdvert();
                    break;
                }
                case Advert.eAdState.EXPIRED:
                {
                    _videoBoxData.Locked = true;
                    _videoBoxData.Loading = false;
                    _panel.SetOptionViewLocked(OPTION_DATA_ID_VIDEO_BOX, true);
                    _panel.SetOptionViewLoading(OPTION_DATA_ID_VIDEO_BOX, false);
                    // An expired video locks the box and asks ResetAds for a fresh load.
                    ResetAds();
                    break;
                }
                default:
                {
                    LogService.LogError("CustomAdvert", ZString.Concat("State not handled: ", state));
                    break;
                }
            }

            Advert.GlobalAdvertStateEventHandler.Invoke(state);
        }

        /// <summary>
        /// Pushes both option models to the panel, then applies the purchase and advert locks.
        /// Locked purchase data disables the box, and a PurchaseIAP keeps it locked while
        /// GetIAPData runs unawaited. Locked advert data moves to DISABLED and simulates a FAILED
        /// callback so the video box gets its disabled text; otherwise SHOW_OPTIONS unlocks the box
        /// and ResetAds starts loading.
        /// </summary>
        private void ResetCustomAdvert()
        {
            LogService.Log("CustomAdvert", "Reset Custom Advert");

            _panel.PushCustomAdvertOptions(_videoBoxData, _purchaseBoxData);

            if (_customAdvertData.PurchaseLocked)
            {
                LogService.Log("CustomAdvert", "Purchase locked");
                DisablePurchaseButton();
            }
            else if (_customAdvertData.PurchaseIAP != null)
            {
                LogService.Log("CustomAdvert", "Purchase IAP loading");
                LockPurchaseButtons(true);
                // Forget runs the fetch without awaiting; its result reaches the panel later, or
                // the fetch is cancelled on exit.
                GetIAPData(_customAdvertData.PurchaseIAP).Forget();
            }

            if (_customAdvertData.AdvertLocked)
            {
                LogService.Log("CustomAdvert", "Advert locked");
                CustomAdvertState = eCustomAdvertState.DISABLED;
                // DISABLED is set first so the FAILED branch does not call back into
                // ResetCustomAdvert.
                AdvertStateCallback(Advert.eAdState.FAILED);
            }
            else
            {
                LogService.Log("CustomAdvert", "Adverts loading");
                // Order matters: SHOW_OPTIONS unlocks the video box, then ResetAds at once sets it
                // to loading or disabled.
                CustomAdvertState = eCustomAdvertState.SHOW_OPTIONS;
                ResetAds();
            }
        }

        /// <summary>
        /// Loads a video only when the manager is initialised, no failure is latched, adverts are
        /// available, the data is not locked and an advert token is present. A false Load result or
        /// any other missing condition disables the video button; an uninitialised manager or a
        /// latched failure only logs an error.
        /// </summary>
        private void ResetAds()
        {
            if (Services.AdvertManager.IsInitialised && !_failedToGetAds)
            {
                LogService.Log("CustomAdvert", "Reset Advert");

                if (AdvertManager.IsAdvertAvailable() && !_customAdvertData.AdvertLocked &&
                    (_customAdvertData.AdvertTokenJWT != null))
                {
                    LoadingVideoButton();

                    if (!Services.AdvertManager.Load())
                        DisableVideoButton();
                }
                else
                    DisableVideoButton();
            }
            else
            {
                LogService.LogError("CustomAdvert", "Advert provider has no Advert manager");
            }
        }

        /// <summary>
        /// Only two states change locks: showing options unlocks the video box and the hub, and
        /// waiting for a video locks every box, the back button and the hub. Other states leave
        /// buttons and hub as they are.
        /// </summary>
        private void OnCustomAdvertStateChanged(eCustomAdvertState state)
        {
            LogService.Log("CustomAdvert", ZString.Concat("Advert state changed: ", state));

            switch (state)
            {
                case eCustomAdvertState.SHOW_OPTIONS:
                {
                    LockAdvertButton(false);
                    Services.Main.UnLockHUB(this, false);
                    break;
                }
                case eCustomAdvertState.WAITING_VIDEO_TO_PLAY:
                {
                    LockAllButtons(true, true);
                    Services.Main.LockHUB(this, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Used while the advert manager loads; the box stays locked until a LOADED callback
        /// arrives.
        /// </summary>
        private void LoadingVideoButton()
        {
            _videoBoxData.Locked = true;
            _videoBoxData.Loading = true;
            _panel.SetOptionViewLocked(OPTION_DATA_ID_VIDEO_BOX, true);
            _panel.SetOptionViewLoading(OPTION_DATA_ID_VIDEO_BOX, true);
            LogService.Log("CustomAdvert", "Advert button set to loading");
        }

        /// <summary>
        /// Text priority is the data's disabled text, then the AdsNotAvailable string; when adverts
        /// are not available at all, the NotAvailable string overrides both. Example:
        /// AdvertDisabledButtonText is set but IsAdvertAvailable is false, so NotAvailable is
        /// shown. The panel is updated even without a video box model.
        /// </summary>
        private void DisableVideoButton()
        {
            var buttonText = _customAdvertData.AdvertDisabledButtonText ?? LocalisationKeys.AdsNotAvailable.Localise();

            if (!AdvertManager.IsAdvertAvailable())
                buttonText = LocalisationKeys.NotAvailable.Localise();
            
            if (_videoBoxData != null)
            {
                _videoBoxData.Locked = true;
                _videoBoxData.Loading = false;
                _videoBoxData.SetButtonText(buttonText);
            }

            _panel.SetOptionViewLocked(OPTION_DATA_ID_VIDEO_BOX, true);
            _panel.SetOptionViewLoading(OPTION_DATA_ID_VIDEO_BOX, false);
            _panel.SetOptionViewText(OPTION_DATA_ID_VIDEO_BOX, buttonText);
            LogService.LogWarning("CustomAdvert", "Video button disabled");
        }

        /// <summary>
        /// Works without data or panel: the fallback text is IAP_ItemUnavailable_Title, and with no
        /// panel only an error is logged.
        /// </summary>
        private void DisablePurchaseButton()
        {
            string buttonText = _customAdvertData?.PurchaseDisabledButtonText ??  Localisation.GetText("IAP_ItemUnavailable_Title");

            if (_purchaseBoxData != null)
            {
                _purchaseBoxData.Locked = true;
                _purchaseBoxData.Loading = false;
                _purchaseBoxData.SetButtonText(buttonText);
            }

            if (_panel != null)
            {
                _panel.SetOptionViewLocked(OPTION_DATA_ID_PURCHASE_BOX, true);
                _panel.SetOptionViewLoading(OPTION_DATA_ID_PURCHASE_BOX, false);
                _panel.SetOptionViewText(OPTION_DATA_ID_PURCHASE_BOX, buttonText);
                LogService.LogWarning("CustomAdvert", "Purchase button disabled");
            }
            else
            {
                LogService.LogError("CustomAdvert", "Panel not available to disable purchase button");
            }
        }

        /// <summary>
        /// Locks or unlocks the purchase box and the back button, and the video box only when
        /// setVideoBoxAsWell is true.
        /// </summary>
        private void LockAllButtons(bool lockButtons, bool setVideoBoxAsWell = false)
        {
            LogService.Log("CustomAdvert", "Locking all buttons");

            if ((_videoBoxData != null) & setVideoBoxAsWell)
            {
                _videoBoxData.Locked = lockButtons;
                _panel.SetOptionViewLocked(OPTION_DATA_ID_VIDEO_BOX, lockButtons);
            }

            if (_purchaseBoxData != null)
            {
                _purchaseBoxData.Locked = lockButtons;
                _panel.SetOptionViewLocked(OPTION_DATA_ID_PURCHASE_BOX, lockButtons);
            }

            _panel.LockBackButton(lockButtons);
        }

        /// <summary>
        /// Touches only the purchase box; GetIAPData unlocks it once a price is known.
        /// </summary>
        private void LockPurchaseButtons(bool lockButtons)
        {
            LogService.Log("CustomAdvert", ZString.Concat("Locking Purchase button: ", lockButtons));

            if (_purchaseBoxData != null)
            {
                _purchaseBoxData.Locked = lockButtons;
                _panel.SetOptionViewLocked(OPTION_DATA_ID_PURCHASE_BOX, lockButtons);
            }
        }

        /// <summary>
        /// Called with false when options are shown; the loading and advert state handlers lock the
        /// video box again as needed.
        /// </summary>
        private void LockAdvertButton(bool lockButtons)
        {
            LogService.Log("CustomAdvert", ZString.Concat("Locking Advert button", lockButtons));

            if (_videoBoxData != null)
            {
                _videoBoxData.Locked = lockButtons;
                _panel.SetOptionViewLocked(OPTION_DATA_ID_VIDEO_BOX, lockButtons);
            }
        }

        /// <summary>
        /// Does nothing when no timer is held; clearing the reference means later calls from other
        /// advert states find nothing to stop.
        /// </summary>
        private void StopVideoTimeOutTimer()
        {
            if (_videoTimeOut != null)
            {
                LogService.Log("CustomAdvert", "Stopping video timeout timer");

                _videoTimeOut.Stop();
                _videoTimeOut = null;
            }
        }

        /// <summary>
        /// Entering maintenance closes this screen; leaving maintenance does nothing.
        /// </summary>
        private void OnMaintenanceStatusChanged(bool inMaintenance)
        {
            if (inMaintenance)
            {
                m_OwningManager.PopExact<State_CustomAdvert>();
            }
        }
    }
}
