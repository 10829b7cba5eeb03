/*
 * Runs the reward-wheel game state: it takes a wheel configuration through AttachData, and on
 * entry it validates it, records an open metric, subscribes to maintenance changes, starts loading
 * an advert for advert-type wheels and pushes the spinner panel, either at once or after a loading
 * transition completes. Panel buttons drive the flow: starting a free or coin wheel claims
 * straight away, while an advert wheel waits for the advert observer to report LOADED, plays the
 * video and claims on REWARD. The claim callback spins the panel to the server-chosen prize index,
 * and when the spin ends an award panel lists the bonus currencies. Closing the award decides
 * whether to re-push this state with a fresh configuration, merge in dummy data, or pop the state.
 * Setup.OnInternalRefreshAction is shared static state that points at this instance while a
 * refresh may re-push the wheel, and it is cleared once a claim or advert playback starts.
 */
using System;
using Adverts;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.LocalNotification;
using GARRAREX.Metrics;
using GARRAREX.Metrics.RewardSpin;
using GARRAREX.Reward.Wheel;
using static GARRAREX.Services;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using States.Login;
using UnityEngine;
using Object = UnityEngine.Object;
using AdvertManager_Proxy = Adverts.AdvertManager;
using UsercentricsHelper = States.Login.UsercentricsHelper;

public class State_RewardWheel : GameState
{
    /// <summary>
    /// Serves both as the state Id and as the key for the wait spinner that is pushed and popped
    /// while an advert loads.
    /// </summary>
    private const string IdKey = nameof(State_RewardWheel);
    private const ePlacementName AdvertName = ePlacementName.RewardSpin;

    /// <summary>
    /// Static, so every subscriber hears when any instance exits; it is invoked at the end of
    /// OnExit.
    /// </summary>
    public static Action OnStateClosed;


    private Panel_RewardSpinner _panel;
    private Setup _data;

    /// <summary>
    /// Set when the player presses start on an advert wheel; it makes LOADING show the cancellable
    /// wait spinner and makes LOADED play the advert immediately.
    /// </summary>
    private bool _advertShowAfterLoad;
    private bool _advertCallbacksInitialized;
    /// <summary>
    /// Last state reported by the advert observer, replayed to the panel when the panel is created
    /// after the advert has already moved on.
    /// </summary>
    private Advert.eAdState _adState;

    public State_RewardWheel()
    {
        Id = IdKey;
    }

    /// <summary>
    /// Accepts three payload kinds: a ready Setup, a scope looked up in the manager, or
    /// AttachSpinnerData, which also sets the metric location. Any other object leaves _data
    /// unchanged.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj is Setup setup)
        {
            _data = setup;
        }

        if (obj is eScope lScope)
        {
            _data = Services.RewardWheelManager.GetConfig(lScope);
        }

        if (obj is AttachSpinnerData attachSpinnerData)
        {
            _data = Services.RewardWheelManager.GetConfig(attachSpinnerData.Scope);
            Services.RewardWheelManager.Metrics.Location = attachSpinnerData.Location;
        }
    }

    protected override void OnEnter()
    {
        // A missing config shows the setup error and pops straight away, before any subscription
        // or panel exists, so OnExit skips the panel teardown and the closed metric.
        if (_data == null)
        {
            ShowErrorMessage(eErrorType.WheelSetup);

            m_OwningManager.Pop();
            return;
        }

        LogService.Log("Call UsercentricsHelper::ResurfaceTest() from State_RewardWheel Enter");
        UsercentricsHelper.ResurfaceTest();

        LogService.Log("[SPIN] - OnEnter State");

        new ClientNavigation(ClientNavigation.eSource.reward_wheel, true).Send();

        // Routes configuration refreshes to OnRefreshAction; while this handler is cleared during
        // claiming and advert playback, refreshes are not routed here.
        Setup.OnInternalRefreshAction = OnRefreshAction;

        // A missing metrics object or a Closed location means the state was opened without a
        // location being set; a new metrics object with Unknown location takes its place, so later
        // PushMetric calls have a target.
        if (Services.RewardWheelManager.Metrics == null ||
            Services.RewardWheelManager.Metrics.Location == RewardWheelMetrics.eLocation.Closed)
        {
            Services.RewardWheelManager.Metrics = new RewardWheelMetrics(RewardWheelMetrics.eLocation.Unknown);
            LogService.LogError("Error: State_RewardWheel Opened without correct location");
        }

        // The open event is pushed here only when TrackOnEnter is false.
        if (!Services.RewardWheelManager.Metrics.TrackOnEnter)
        {
            Services.RewardWheelManager.Metrics.PushMetric(RewardWheelMetrics.eEvent.open, _data);
        }

        // Removing before adding keeps a single subscription when OnEnter runs again through
        // OnReset or OnResume.
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceChanged;
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceChanged;

        _advertCallbacksInitialized = false;

        InitialiseAdvert();
        InitialisePanel().Forget();
    }

    private void OnAdConsentComplete()
    {
        InitialiseAdvert();
        InitialisePanel().Forget();
    }

    /// <summary>
    /// Undoes what OnEnter and InitialisePanel set up: the shared refresh handler, the maintenance
    /// subscription, the panel's back delegate, top-bar hiding and notification lock, and then the
    /// advert observer.
    /// </summary>
    protected override void OnExit()
    {
        Setup.OnInternalRefreshAction = null;

        MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceChanged;

        if (_data != null)
        {
            // Clears the config's change flag on every exit, including error pops.
            _data.HasChanged = false;
        }

        if (_panel != null)
        {
            new ClientNavigation(ClientNavigation.eSource.reward_wheel, false).Send();

            Services.ApplicationBackHandler.DeregisterBackDelegate(_panel.gameObject);

            UIManager.TopBarManager.ToggleVisiblity(Id, true);
            UIManager.NotificationManager.Unlock(_panel.gameObject);

            UIManager.Pop(_panel);

            // The closed metric is pushed before the location becomes Closed, which OnEnter treats
            // as opened without a location on the next entry.
            Services.RewardWheelManager.Metrics.PushMetric(RewardWheelMetrics.eEvent.closed, _data);
            Services.RewardWheelManager.Metrics.Location = RewardWheelMetrics.eLocation.Closed;
        }

        Services.AdvertManager.RemoveObserver(OnAdvertState);

        OnStateClosed.AttemptInvoke();
    }

    /// <summary>
    /// Reset and resume rerun the full entry path; because _panel is kept, InitialisePanel calls
    /// Reset on the existing panel instead of pushing another one.
    /// </summary>
    protected override void OnReset()
    {
        OnEnter();
    }

    protected override void OnResume()
    {
        if (_panel != null)
        {
            _panel.Show();
        }

        OnEnter();
    }

    protected override void OnSuspend()
    {
        if (_panel != null)
        {
            _panel.Hide();
        }
    }

    /// <summary>
    /// Only advert wheels subscribe to advert state and start loading, and only when adverts are
    /// available and the manager is initialised; otherwise _adState keeps its previous value.
    /// </summary>
    private void InitialiseAdvert()
    {
        if (_data.Type == Setup.eWheelType.Advert &&
            AdvertManager_Proxy.IsAdvertAvailable() &&
            Services.AdvertManager.IsInitialised)
        {
            _advertCallbacksInitialized = true;

            Services.AdvertManager.AddObserver(OnAdvertState);
            Services.AdvertManager.Load();
        }
    }

    /// <summary>
    /// Pushes the spinner panel on first entry and wires its button callbacks; when a loading
    /// transition panel exists, the push waits for that panel's OnCompleted callback, so the
    /// spinner appears after the transition.
    /// </summary>
    private async UniTaskVoid InitialisePanel()
    {
        if (_data == null)
        {
            ShowErrorMessage(eErrorType.WheelSetup);

            m_OwningManager.Pop();
            return;
        }

        if (_panel == null)
        {
            var lLoadingTransition = UIManager.Get<Panel_LoadingTransition>();
            if (lLoadingTransition != null)
            {
                lLoadingTransition.OnCompleted = () =>
                {
                    _panel = UIManager.Push<Panel_RewardSpinner>(showType: eShowType.SHOW,
                                                                 letterboxStyle: eLetterboxStyle.NONE);
                    _panel.Initialise(_data);
                    _panel.onStartAction = OnStartAction;
                    _panel.onCompleteAction = OnCompleteAction;
                    _panel.onExitAction = OnCloseAction;
                    _panel.onInfoAction = OnInfoAction;

                    if (_data.Type == Setup.eWheelType.Advert)
                    {
                        // Replays the advert state already received, since observer callbacks may
                        // arrive before the panel exists.
                        _panel.SetAdvertState(_adState);
                    }

                    UIManager.TopBarManager.ToggleVisiblity(Id, false);
                    UIManager.NotificationManager.Lock(_panel.gameObject);

                    Services.ApplicationBackHandler.RegisterBackDelegate(_panel.gameObject, OnBackPressed);
                };
            }
            else
            {
                _panel = UIManager.Push<Panel_RewardSpinner>(showType: eShowType.SHOW,
                                                             letterboxStyle: eLetterboxStyle.NONE);
                _panel.Initialise(_data);
                _panel.onStartAction = OnStartAction;
                _panel.onCompleteAction = OnCompleteAction;
                _panel.onExitAction = OnCloseAction;
                _panel.onInfoAction = OnInfoAction;

                if (_data.Type == Setup.eWheelType.Advert)
                {
                    _panel.SetAdvertState(_adState);
                }

                UIManager.TopBarManager.ToggleVisiblity(Id, false);
                UIManager.NotificationManager.Lock(_panel.gameObject);

                Services.ApplicationBackHandler.RegisterBackDelegate(_panel.gameObject, OnBackPressed);
            }
        }
        else
        {
            // Later entries reuse the panel and pass it the current config.
            _panel.Reset(_data);
        }
    }

    /// <summary>
    /// Entering maintenance pops the state; leaving maintenance is ignored.
    /// </summary>
    private void OnMaintenanceChanged(bool state)
    {
        if (state)
        {
            m_OwningManager.Pop();
        }
    }

    /// <summary>
    /// Ignores refreshes for other scopes; for its own scope it pushes a new instance of this state
    /// with that scope, which AttachData resolves to the manager's current config.
    /// </summary>
    private void OnRefreshAction(eScope scope)
    {
        if (_data == null || _data.Scope != scope)
        {
            return;
        }

        LogService.Log("[SPIN] - REFRESH WHEEL STATE");

        Services.GameStateManager.Push<State_RewardWheel>(scope);
    }

    /// <summary>
    /// Shared by the free, coin and rewarded-advert paths: it puts the panel into spin mode, then
    /// asks the config to claim, with OnClaimReward as the callback. A false return shows the claim
    /// error, drops the config and pops the state.
    /// </summary>
    private void ClaimReward()
    {
        _panel.InitialiseSpin();

        if (!_data.ClaimReward(OnClaimReward))
        {
            ShowErrorMessage(eErrorType.ClaimReward);
            Services.RewardWheelManager.RemoveConfig(_data.Scope);

            m_OwningManager.Pop();
            return;
        }

        Services.RewardWheelManager.Metrics.PushMetric(RewardWheelMetrics.eEvent.claimed, _data);

        // Clearing the refresh handler after a successful request keeps a refresh from re-pushing
        // the state while the wheel spins.
        Setup.OnInternalRefreshAction = null;
    }

    /// <summary>
    /// A bonus that has a reward and a prize index takes precedence over the response state: the
    /// wheel spins to that index and the flow continues in OnCompleteAction. Otherwise FAILED drops
    /// the config and pops, REFRESH re-pushes the wheel, and any other state does nothing.
    /// </summary>
    private void OnClaimReward(Setup.eConfigResponseState lResponseState)
    {
        if (_data.HasBonus && _data.Bonus.HasReward)
        {
            if (_data.Bonus.PrizeIndex != null)
            {
                Services.RewardWheelManager.Metrics.TrackClaimed = true;
                _panel.SpinWheel((int)_data.Bonus.PrizeIndex);
                return;
            }
        }
        
        switch (lResponseState)
        {
            case Setup.eConfigResponseState.FAILED:
                ShowErrorMessage(eErrorType.ClaimReward);
                Services.RewardWheelManager.RemoveConfig(_data.Scope);

                m_OwningManager.Pop();
                break;
            case Setup.eConfigResponseState.REFRESH:
                OnRefreshAction(_data.Scope);
                break;
        }
        
    }

    /// <summary>
    /// Schedules a reminder for when a free wheel's expiration arrives, at most once for each
    /// expiration value.
    /// </summary>
    private void PushLocalNotification()
    {
        if (!_data.Expiration.HasValue || _data.Type != Setup.eWheelType.Free)
        {
            return;
        }

        // Seconds until expiry by server time; for example, expiration 10:05:00 with server time
        // 10:00:00 gives 300, which is truncated to an int when scheduling.
        double lWaitTime = (_data.Expiration.Value - WebServices.ServerTime).TotalSeconds;
        // The key is built from the expiration's short date and time strings; if it matches the
        // stored key, this expiration has already been scheduled.
        string lKeyTest = ZString.Format("{0}_{1}",
            _data.Expiration.Value.ToShortDateString(),
            _data.Expiration.Value.ToShortTimeString());
        if (PlayerPrefs.HasKey(PlayerPrefKeys.SpinnerNotificationId) &&
            PlayerPrefs.GetString(PlayerPrefKeys.SpinnerNotificationId) == lKeyTest)
        {
            return;
        }

        // Expirations that are now or in the past schedule nothing and leave the stored key
        // unchanged.
        if (lWaitTime <= 0)
        {
            return;
        }

        LogService.Log(ZString.Format("[SPIN] - PushLocalNotification in {0} seconds", lWaitTime));

        var lNotification = LocalNotification.CreateNotification(
            LocalisationKeys.Avakinlife.Localise(),
            Brivator.Localisation.GetText("RewardSpin_Notification"),
            (int)lWaitTime,
            ZString.Format("avakinlife://spinner/{0}", _data.Scope));

        LocalNotification.ScheduleNotification(lNotification);
        // Stored and saved immediately, so the duplicate check holds across sessions.
        PlayerPrefs.SetString(PlayerPrefKeys.SpinnerNotificationId, lKeyTest);
        PlayerPrefs.Save();
    }

    private static void ShowErrorMessage(eErrorType errorType)
    {
        // Every error type other than WheelSetup uses the reward message.
        string lMsg = errorType == eErrorType.WheelSetup ? "RewardSpin_ErrorSetup" : "RewardSpin_ErrorReward";

        PopupController.Show(PopupDataFactory.GetMessage(
            PopupDataFactory.eButtonType.Continue,
            Brivator.Localisation.GetText("RewardSpin_ErrorTitle"),
            Brivator.Localisation.GetText(lMsg)));
    }

    #region Button Responses

    /// <summary>
    /// Free and coin wheels claim directly; advert wheels set the show-after-load flag and request
    /// a load, and the claim happens later when the observer reports REWARD. Unknown types throw.
    /// </summary>
    private void OnStartAction()
    {
        switch (_data.Type)
        {
            case Setup.eWheelType.Free:
                ClaimReward();
                break;
            case Setup.eWheelType.Advert:
                _advertShowAfterLoad = true;
                Services.AdvertManager.Load();
                break;
            case Setup.eWheelType.Coins:
                ClaimReward();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Runs when the spin animation ends. It builds one claim entry for each positive currency in
    /// the bonus balance, all sharing the reward message and the spin's audio clip, and shows them
    /// in an award panel whose hide callback is OnAwardClosed. Without a bonus nothing is shown and
    /// OnAwardClosed is not reached from here.
    /// </summary>
    private void OnCompleteAction(AudioClip audioClip)
    {
        if (!_data.HasBonus)
        {
            return;
        }

        var lAwardPanel = UIManager.Push<Panel_AwardItem>(showType: eShowType.SHOW,
                                                          letterboxStyle: eLetterboxStyle.NONE);

        BaseClaimData.RewardUI lMessageUI = new BaseClaimData.RewardUI
            { MessageText = _data.LocaRewardMessage };
        var lBonusBalance = _data.Bonus.BalanceUpdate;
        var lClaimData = new System.Collections.Generic.List<BaseClaimData>();

        if (lBonusBalance.Coins > 0)
        {
            lClaimData.Add(new CurrencyClaimData("coins", lBonusBalance.Coins, lMessageUI)
            {
                AudioClip = audioClip,
                AudioClipDestroyOnFinished = true,
            });
        }

        if (lBonusBalance.Gems > 0)
        {
            lClaimData.Add(new CurrencyClaimData("gems", lBonusBalance.Gems, lMessageUI)
            {
                AudioClip = audioClip,
                AudioClipDestroyOnFinished = true,
            });
        }

        if (lBonusBalance.BuildMachineSuper > 0)
        {
            lClaimData.Add(new CurrencyClaimData("bmachine_super", lBonusBalance.BuildMachineSuper, lMessageUI)
            {
                AudioClip = audioClip,
                AudioClipDestroyOnFinished = true,
            });
        }

        if (lBonusBalance.BuildMachineNormal > 0)
        {
            lClaimData.Add(new CurrencyClaimData("bmachine_normal", lBonusBalance.BuildMachineNormal, lMessageUI)
            {
                AudioClip = audioClip,
                AudioClipDestroyOnFinished = true,
            });
        }

        lAwardPanel.Initialise(_data.LocaRewardTitle, lClaimData);
        lAwardPanel.OnPanelHideCallback = OnAwardClosed;
    }

    /// <summary>
    /// Chooses the next step after the award is dismissed, in this order: a manager config with
    /// setup or refresh data re-pushes the wheel. Otherwise a reminder is scheduled, and a bonus
    /// config replaces the stored one, re-pushing when it reports HasConfig and otherwise becoming
    /// _data. A config without refresh is then removed and the state popped; one with refresh is
    /// merged with dummy data and the wheel re-pushed.
    /// </summary>
    private void OnAwardClosed()
    {
        _panel.UpdateBalance();
        
        var lConfig = Services.RewardWheelManager.GetConfig(_data.Scope);
        if (lConfig != null)
        {
            if (lConfig.HasSetup || lConfig.HasRefresh)
            {
                Services.GameStateManager.Push<State_RewardWheel>(_data.Scope);
                return;
            }
        }

        PushLocalNotification();

        if (_data.Bonus.Config != null)
        {
            Services.RewardWheelManager.SetConfig(_data.Scope, _data.Bonus.Config);

            if (_data.Bonus.HasConfig)
            {
                Services.GameStateManager.Push<State_RewardWheel>(_data.Scope);
                return;
            }

            _data = _data.Bonus.Config;
        }

        if (!_data.HasRefresh)
        {
            Services.RewardWheelManager.RemoveConfig(_data.Scope);

            m_OwningManager.Pop();
            return;
        }

        var lDummyData = GARRAREX.Reward.Wheel.RewardWheelManager.LoadDummyData();
        _data.MergeConfigs(lDummyData);
        Services.GameStateManager.Push<State_RewardWheel>(_data.Scope);
    }

    /// <summary>
    /// Closing is refused while the wheel spins; when no panel exists yet, it pops at once.
    /// </summary>
    private void OnCloseAction()
    {
        if (_panel == null || !_panel.IsSpinning)
        {
            m_OwningManager.Pop();
        }
    }

    private void OnInfoAction()
    {
        if (_panel.IsSpinning)
        {
            return;
        }

        Services.NUXManager.OpenNUX(new[] { Brivator.Localisation.GetText("RewardSpin_NUX") });
    }

    /// <summary>
    /// Goes through OnCloseAction, so the back key follows the same path as the exit button.
    /// </summary>
    private void OnBackPressed()
    {
        if (!_panel.IsSpinning)
        {
            OnCloseAction();
        }
    }

    #endregion

    #region Advert Response

    /// <summary>
    /// Observer for advert lifecycle changes: it records each state and forwards it to the panel,
    /// sends per-state metrics, and manages the wait spinner keyed by IdKey.
    /// </summary>
    private void OnAdvertState(Advert.eAdState state)
    {
        LogService.Log(ZString.Format("[SPIN] - advert status - from:{0} to:{1}", _adState, state));

        _adState = state;
        if (_panel)
        {
            _panel.SetAdvertState(_adState);
        }

        switch (_adState)
        {
            case Advert.eAdState.LOADING:
                //Only show the wait screen on when we try and play the video
                if (_advertShowAfterLoad)
                {
                    UIManager.PushSpinnerWithCancel(IdKey, OnCancelAutoPlay,
                        Brivator.Localisation.GetText("WaitingAdPopup"));
                }

                break;
            case Advert.eAdState.LOADED:
                MetricsManager.Create<RewardSpinAdsVideoAvailable>().Send();

                // A load requested by the start button plays at once; the refresh handler is
                // cleared first, so it stays off during playback.
                if (_advertShowAfterLoad)
                {
                    _advertShowAfterLoad = false;
                    Setup.OnInternalRefreshAction = null;
                    Services.AdvertManager.Play(ePlacementName.RewardSpin);
                }
                else
                {
                    // After a load that the player did not request, any spinner under IdKey is
                    // popped.
                    UIManager.PopSpinner(IdKey);
                }

                break;
            case Advert.eAdState.FAILED:
            case Advert.eAdState.PLACEMENT_NOT_AVAILABLE:
                UIManager.PopSpinner(IdKey);

                // Failure restores the refresh handler; if the manager now holds a non-advert
                // config, the wheel is refreshed into it instead of showing the unavailable
                // message.
                Setup.OnInternalRefreshAction = OnRefreshAction;

                var lConfig = Services.RewardWheelManager.GetConfig(_data.Scope);
                if (lConfig.Type != Setup.eWheelType.Advert)
                {
                    OnRefreshAction(_data.Scope);
                    return;
                }

                // The unavailable message appears only when the player has pressed start.
                if (_advertShowAfterLoad)
                {
                    _panel.ShowVideoUnavailable();
                }

                break;
            case Advert.eAdState.PLAYING:
                MetricsManager.Create<RewardSpinAdsVideoStarted>().Send();
                break;
            case Advert.eAdState.FINISHED:
                MetricsManager.Create<RewardSpinAdsVideoFinished>().Send();
                UIManager.PopSpinner(IdKey);
                break;
            // For advert wheels this event triggers the claim, through the same ClaimReward that
            // free and coin wheels use.
            case Advert.eAdState.REWARD:
                UIManager.PopSpinner(IdKey);
                ClaimReward();
                break;
            case Advert.eAdState.PAID:
                MetricsManager.Create<RewardSpinAdsVideoRewarded>().Send();
                break;
        }
    }

    /// <summary>
    /// Cancelling the wait spinner only clears the show-after-load flag, so a later LOADED does not
    /// auto-play; the load itself is not stopped here.
    /// </summary>
    private void OnCancelAutoPlay()
    {
        _advertShowAfterLoad = false;
        Services.RewardWheelManager.Metrics.PushMetric(RewardWheelMetrics.eEvent.advert_cancelled, _data);
    }

    #endregion

    /// <summary>
    /// Payload for AttachData that carries the metrics location together with the scope to look up.
    /// </summary>
    public class AttachSpinnerData
    {
        public RewardWheelMetrics.eLocation Location { get; }
        public eScope Scope { get; }

        public AttachSpinnerData(eScope scope, RewardWheelMetrics.eLocation location)
        {
            Scope = scope;
            Location = location;
        }
    }

    /// <summary>
    /// Selects the error message key in ShowErrorMessage.
    /// </summary>
    private enum eErrorType
    {
        WheelSetup = 0,
        ClaimReward = 1,
    }
}
