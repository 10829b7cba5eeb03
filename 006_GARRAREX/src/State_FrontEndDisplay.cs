/*
 * Runs the home-screen state. It pushes the main frontend panel and its news feed, wires every
 * panel button to a handler that pushes another game state or forwards to the top bar, and decides
 * from configuration which side cells to show. It also keeps daily bonus, reward spinner, daily
 * tasks, build alerts and online-user spawning current through static events. Entering builds
 * everything through OnEnteredStateFully. Suspending unhooks the refresh events and hides the
 * panels. Resuming either rebuilds or refreshes and re-hooks them, and exiting also unhooks the
 * news-feed event and pops both panels.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.UI.Settings;

using Brivator;
using Brivator.Metrics;
using GARRAREX.Fashion;
using static GARRAREX.StateMachine;
using GARRAREX.Utils.Extensions;

using Cysharp.Text;

public class State_FrontEndDisplay : State
{
    /// <summary>
    /// Created by OnEnteredStateFully and used by nearly every method, so most code here expects it
    /// to be non-null once the state has entered.
    /// </summary>
    Panel_Frontend2 m_Panel = null;
    /// <summary>
    /// Null whenever no feed panel is on screen; EnableNewsFeed, DisplayNewsFeed and OnResume use
    /// that null check to choose between showing an existing feed and requesting posts.
    /// </summary>
    Panel_Feed m_Feed = null;

    // NEWSFEED
    private bool m_NewsfeedDirty = false;

    ///// LIVE OPS /////
    public static string m_AvacraftDeeplink = null;

    ///// Buttons /////
    public enum ButtonTypes
    {
        /// <summary>
        /// Each member's name is matched as a string by AttemptToToggleCell against the configured
        /// side-panel button list, so renaming a member changes which configuration entry enables
        /// its cell.
        /// </summary>
        None = 0,
        Fashion = 1,
        MarketFeed = 2,
        MysteryBox = 3,
        Achievement = 4,
        Shop = 5,
        MyApartments = 6,
        Travel = 7,
        BuildMachine = 8,
        AgeVerificationToken = 9,
        Avacraft = 10,
        Test = 11
    }

    ///////////////////////////////////////// CONFIGURATION /////////////////////////////////////////

    GARRAREX.ConfigurationClasses.Frontend m_Config = null;

    /// <summary>
    /// Loads the configuration lazily on first read and caches it; if the lookup leaves the field
    /// null, the lookup is tried again on the next access.
    /// </summary>
    GARRAREX.ConfigurationClasses.Frontend Config
    {
        get
        {
            if (m_Config == null)
            {
                Services.Configuration.GetValue("Frontend", out m_Config);
            }

            return m_Config;
        }
    }

    public State_FrontEndDisplay()
    {
        // Uses the runtime class name as the state identifier.
        Id = GetType().Name;
    }

    //////////////////////////////////////////////////////

    protected override void OnEnter()
    { 
        // Builds the panel before subscribing to fashion events, because OnFashionContestChanged
        // writes to m_Panel.
        OnEnteredStateFully();

        Services.FashionManager.OnContestAvailabilityChanged += OnFashionContestChanged;

        // Navigation Metric
        new GARRAREX.Metrics.ClientNavigation(GARRAREX.Metrics.ClientNavigation.eSource.home_screen, true).Send();
    }

    protected override void OnExit()
    {
        // Drops the refresh subscriptions and back delegate first, while m_Panel still exists,
        // because Cleanup reads m_Panel.gameObject.
        Cleanup();
        // Only removed here, not in Cleanup, so the dirty flag keeps tracking feed changes during
        // suspension and is dropped only when the state leaves for good.
        PageState_General.OnNewsFeedChanged -= OnNewsfeedChanged;

        // The fashion manager may no longer exist during exit, so the handler is only removed when
        // it does.
        if (Services.Ref.FashionManager.Exists)
        {
            Services.FashionManager.OnContestAvailabilityChanged -= OnFashionContestChanged;
        }

        if (m_Panel != null)
        {
            Services.UIManager.Pop(m_Panel, true);
            m_Panel = null;
        }

        if (m_Feed != null)
        {
            Services.UIManager.Pop(m_Feed, true);
            m_Feed = null;
        }

        // Navigation Metric
        new GARRAREX.Metrics.ClientNavigation(GARRAREX.Metrics.ClientNavigation.eSource.home_screen, false).Send();
    }

    protected override void OnSuspend()
    {
        // Hides rather than pops the panels so OnResume can show the same instances again.
        Cleanup();

        if (m_Panel != null)
        {
            m_Panel.Hide(false, false);
        }

        if (m_Feed != null)
        {
            m_Feed.Hide(false, false);
        }
    }

    protected override void OnReset()
    {
        // Rebuilds only when no panel exists yet; a reset with a live panel keeps its current
        // setup.
        if (m_Panel == null)
        {
            OnEnteredStateFully();
        }
    }

    protected override void OnResume()
    {
        if (m_Panel == null)
        {
            OnEnteredStateFully();
        }
        else
        {
            // Refreshes the values that may have changed while another state was on top.
            m_Panel.UpdateAgeVerificationTokenState();
            m_Panel.ShowFashionAlert(Services.FashionManager.ContestRewardWaiting() && FashionManager.IsEnabled().Enabled);

            // Re-hooks the events that Cleanup removed on suspend; each handler is removed before
            // being added again, so repeated resumes do not stack subscriptions.
            Initialise();
            if (m_Panel != null)
            {
                m_Panel.Show(false);
            }

            // A feed change during suspension means the feed setting may have flipped. If it is
            // on, the existing feed is shown or a new one requested. If it is off, the feed is
            // popped and the camera offset removed.
            if (m_NewsfeedDirty)
            {
                m_NewsfeedDirty = false;

                if (LifeSettings.NewsFeedOn)
                {
                    if (m_Feed != null)
                    {
                        m_Feed.Show(false);
                        SetCameraOffset(true);
                    }
                    else
                    {
                        EnableNewsFeed();
                    }
                }
                else
                {
                    if (m_Feed != null)
                    {
                        Services.UIManager.Pop(m_Feed, false);
                    }

                    m_Feed = null;
                    SetCameraOffset(false);
                }
            }
            else
            {
                // With no pending change, the feed panel is looked up again from the UI manager,
                // since OnSuspend only hid it, and the camera offset follows whether one was
                // found.
                m_Feed = Services.UIManager.Get<Panel_Feed>();
                if (m_Feed != null)
                {
                    m_Feed.Show(false);
                }

                SetCameraOffset(m_Feed != null);
            }
        }
    }

    //////////////////////////////////////////////////////
    void OnFashionContestChanged()
    {
        // Toggles the fashion cell with contest availability. The alert badge shows only when a
        // reward is waiting and the feature is enabled.
        if (Services.FashionManager.IsAvailable)
        {
            AttemptToToggleCell(ButtonTypes.Fashion, true);

            FashionManager.Availability availability = FashionManager.IsEnabled();
            m_Panel.ShowFashionAlert(Services.FashionManager.ContestRewardWaiting() && availability.Enabled);
        }
        else
        {
            AttemptToToggleCell(ButtonTypes.Fashion, false);
        }
    }

    //////////////////////////////////////////////////////
    private void OnEnteredStateFully()
    {
        // Must run first: every following step writes to or reads from this panel.
        m_Panel = Services.UIManager.Push<Panel_Frontend2>();

        m_Panel.OnAvacraftPressed = OnAvacraftPressed;

        m_Panel.OnTodoPressed = OnTodoPressed;
        m_Panel.OnDailyPressed = OnDailyPressed;
        m_Panel.OnSpinnerPressed = OnRewardSpinnerPressed;
        m_Panel.OnEmailVerificationSettingsPressed = OnEmailVerificationSettingsPressed;
        m_Panel.OnDailyTaskPressed = OnDailyTaskPressed;

        m_Panel.OnFashionPressed = OnFashionPressed;
        m_Panel.OnMarketFeedPressed = OnMarketFeedPressed;
        m_Panel.OnMysteryBoxPressed = OnMysteryBoxPressed;
        m_Panel.OnChallengePressed = OnChallengePressed;

        m_Panel.OnShopPressed = OnShopPressed;
        m_Panel.OnApartmentsPressed = OnApartmentsPressed;
        m_Panel.OnTravelPressed = OnTravelPressed;

        m_Panel.OnBuildPressed = OnBuildMachinePressed;
        m_Panel.OnInvitePressed = OnInvitePressed;
        m_Panel.OnUpdatePressed = OnUpdatePressed;
        m_Panel.OnUpdateInfoPressed = OnUpdateInfoPressed;
        m_Panel.OnGroupsPressed = OnGroupsPressed;
        
        // Refreshes the pet display on the frontend.
        FrontendController.RefreshPetkin();
        
        EnableNewsFeed();

        GARRAREX.ConfigurationClasses.MysteryBox mysteryBoxConfig;
        Services.Configuration.GetValue("MysteryBox", out mysteryBoxConfig);
        // The mystery-box cell follows the configuration's enabled flag, and AttemptToToggleCell
        // still requires the type to be listed as a side-panel button.
        AttemptToToggleCell(ButtonTypes.MysteryBox, mysteryBoxConfig.enabled);

        // Rotating Cells
        AttemptToToggleCell(ButtonTypes.BuildMachine, true);
        AttemptToToggleCell(ButtonTypes.MyApartments, true);
        AttemptToToggleCell(ButtonTypes.Shop, true);
        AttemptToToggleCell(ButtonTypes.Travel, true);

        SetupChallengeCell(); // > Achievements

        m_Panel.ShowAppUpdate();
        m_Panel.StartInviteTween();

        // Called directly so the fashion cell and alert start in the right state before any
        // availability event fires.
        OnFashionContestChanged();

        SetupAvacraftButton();

        // AFTER BUTTON CELLS
        Initialise();
    }

    //////////////////////////////////////////////////////
    private void Initialise()
    {
        // Each static event is unsubscribed before subscribing, so Initialise can run on every
        // resume without adding the same handler twice; the direct calls after some subscriptions
        // set the current state immediately.
        PageState_General.OnNewsFeedChanged -= OnNewsfeedChanged;
        PageState_General.OnNewsFeedChanged += OnNewsfeedChanged;

        Services.BuildMachineManager.MachineChanged -= OnBuildChanged;
        Services.BuildMachineManager.MachineChanged += OnBuildChanged;
        Services.BuildMachineManager.CheckForMachineChange();

        m_Panel.ShowFTUEButton(State_FTUETodoList.ShowFrontendButton);
        // Task features are hidden exactly while the first-time-user to-do button is shown.
        TaskManager.FeatureHidden = State_FTUETodoList.ShowFrontendButton;

        GARRAREX.DailyBonus.DailyBonusData.OnRefreshAction -= EnableDailyBonus;
        GARRAREX.DailyBonus.DailyBonusData.OnRefreshAction += EnableDailyBonus;
        EnableDailyBonus();

        GARRAREX.Reward.Wheel.Setup.OnRefreshAction -= EnableRewardSpinner;
        GARRAREX.Reward.Wheel.Setup.OnRefreshAction += EnableRewardSpinner;
        // Only the Login scope is drawn on this screen; EnableRewardSpinner ignores every other
        // scope the refresh event reports.
        EnableRewardSpinner(GARRAREX.Reward.Wheel.eScope.Login);

        TaskManager.OnDailyTasksChanged -= EnableDailyTasks;
        TaskManager.OnDailyTasksChanged += EnableDailyTasks;
        TaskManager.GetDailyTasks(false, EnableDailyTasks);

        // Spawns users with a count of zero before hooking the online-count event, which then
        // passes updated counts to the same method.
        FrontendController.SpawnUsers(0);
        FriendsManager.OnOnlineCountChanged -= FrontendController.SpawnUsers;
        FriendsManager.OnOnlineCountChanged += FrontendController.SpawnUsers;

        m_Panel.ShowReconversionButton();

        // Removes any earlier back delegate for the panel before registering the exit dialogue, so
        // back presses on the home screen show one exit prompt.
        Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Main.ShowExitApplicationDialogue, true);
    }

    void SetupAvacraftButton()
    {
        Dictionary<string, object> liveOpsData;
        // Without an Avacraft configuration entry, neither the button nor the deeplink is touched.
        if (!Services.Configuration.GetValue("Avacraft", out liveOpsData))
        {
            return;
        }

        // Debug clients always see the button; otherwise it depends on the configured show flag.
        if (Services.User.DebugClient)
        {
            m_Panel.ShowAvacraftButton(true);
        }
        else if (liveOpsData.TryGetValue("show_frontend_button", out object visible))
        {
            // Only an actual boolean true shows the button; a missing flag skips the call, and a
            // non-boolean value hides it.
            bool showAvacraft = visible is bool ? (bool)visible && true : false;
            m_Panel.ShowAvacraftButton(showAvacraft);
        }

        if (liveOpsData.TryGetValue("scene_deeplink", out object deeplink))
        {
            // Stored for OnAvacraftPressed; debug clients still need this entry for the button to
            // lead anywhere.
            m_AvacraftDeeplink = deeplink.ToString();
        }
    }

    /// <summary>
    /// Undoes the subscriptions and back delegate that Initialise sets up. It is shared by suspend
    /// and exit, and it leaves the news-feed event alone on purpose.
    /// </summary>
    private void Cleanup()
    {
        Services.BuildMachineManager.MachineChanged -= OnBuildChanged;
        GARRAREX.DailyBonus.DailyBonusData.OnRefreshAction -= EnableDailyBonus;
        GARRAREX.Reward.Wheel.Setup.OnRefreshAction -= EnableRewardSpinner;
        TaskManager.OnDailyTasksChanged -= EnableDailyTasks;
        FriendsManager.OnOnlineCountChanged -= FrontendController.SpawnUsers;
        Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
    }

    private void OnBuildChanged(bool active)
    {
        if (m_Panel != null)
        {
            m_Panel.ShowBuildAlert(active);
        }
    }

    /// <summary>
    /// Shows the first incomplete challenge whose title key is localised, scanning projects, tiers
    /// and challenges in list order, then returns. Incomplete challenges with a missing title are
    /// logged and skipped. If none qualifies, the achievement cell is hidden.
    /// </summary>
    private void SetupChallengeCell()
    {
        string challengeText;

        // I've assumed that there is only ever one challenge tier up at a time
        foreach (ChallengeData data in ChallengeManager.ChallengeList)
        {
            if (data.ProjectName.ToLower() == "avakinlife")
            {
                foreach (ChallengeTier tier in data.ChallengeTierList)
                {
                    foreach (Challenge challenge in tier.Challenges)
                    {
                        if (!challenge.Completed)
                        {
                            challengeText = ZString.Format("{0}_Title", challenge.Name);

                            if (Localisation.IsKeyLocalised(challengeText))
                            {
                                // Progress is the tracked stat divided by the challenge's target
                                // value; the float cast makes it a fraction, so 3 out of 10 gives
                                // 0.3.
                                m_Panel.SetupAchievement(
                                    Localisation.GetText(challengeText),
                                    Localisation.GetText(ZString.Format("{0}_Description", challenge.Name)),
                                    (float)Services.Stats.Get(Services.Stats.getChallengeKey(challenge.Name)) / Services.Stats.getChallengeValue(Services.Stats.getChallengeKey(challenge.Name), challenge.Name)
                                );

                                AttemptToToggleCell(ButtonTypes.Achievement, true);
                                return;
                            }
                            else
                            {
                                LogService.LogError(ZString.Format("UIFrontend : SetUpChallenge : Missing Challenge Text == ID: {0}", challengeText));
                            }
                        }
                    }
                }
            }
        }

        AttemptToToggleCell(ButtonTypes.Achievement, false);
    }

    //////////////////////////////////////////////////////
    IEnumerator ShowNewsFeedCoroutine()
    {
        // Waits for the feed manager's automatic display to finish, then waits another 0.2 seconds
        // before enabling the feed.
        while (FeedManager.AutoDisplay)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);
        EnableNewsFeed();
    }

    /// <summary>
    /// Keeps the daily rect position and the camera offset in step with whether the feed is
    /// visible.
    /// </summary>
    void SetCameraOffset(bool state)
    {
        m_Panel.MoveDailyRect(state);
        Services.Main.SetAvakinCameraOffset(state);
    }

    //////////////////////////////////////////////////////////////////
    void OnNewsfeedChanged()
    {
        m_NewsfeedDirty = true;
    }

    void EnableNewsFeed()
    {
        // A feed is set up only when the setting is on and a panel exists; otherwise the offset is
        // cleared.
        if (LifeSettings.NewsFeedOn && m_Panel != null)
        {
            FeedController.FeedOwner = m_Panel;

            if (m_Feed == null)
            {
                SetCameraOffset(false);
                // The offset stays off until DisplayNewsFeed actually shows a feed, so the layout
                // never shifts for a feed that may not appear.
                FeedController.GetAndShowPosts(DisplayNewsFeed);
            }
            else
            {
                m_Feed.Show(true);
                SetCameraOffset(true);
            }
        }
        else
        {
            SetCameraOffset(false);
        }
    }

    void EnableDailyBonus()
    {
        // A null bonus object counts as no bonus available.
        if (Services.Main.BonusData != null && Services.Main.BonusData.BonusAvailable)
        {
            m_Panel.ShowDailyBonus(true);
            // Re-lays out the daily rect around the current feed after the bonus appears.
            m_Panel.ResetDailyRect(m_Feed);
        }
        else
        {
            m_Panel.ShowDailyBonus(false);
        }
    }

    void EnableRewardSpinner(GARRAREX.Reward.Wheel.eScope scope)
    {
        if (scope != GARRAREX.Reward.Wheel.eScope.Login)
        {
            return;
        }

        GARRAREX.ConfigurationClasses.RewardSpinner liveOps;
        Services.Configuration.GetValue("RewardSpinner", out liveOps);
        GARRAREX.Reward.Wheel.Setup config = Services.RewardWheelManager.GetConfig(scope);

        // Shows the spinner when a Login wheel config exists and is either set up or carries an
        // expiration, and the configured frontend flag is on. An already active spinner is reset
        // instead of shown again.
        if (config != null && (config.HasSetup || config.Expiration != null) && liveOps.frontend)
        {
            if (!m_Panel.IsSpinnerActive())
            {
                m_Panel.ShowRewardSpinner(true);
                m_Panel.ResetDailyRect(m_Feed);
            }
            else
            {
                m_Panel.ResetRewardSpinner();
            }
        }
        else
        {
            m_Panel.ShowRewardSpinner(false);
        }
    }

    void EnableDailyTasks()
    {
        // The daily task button is hidden while the first-time-user button is shown, even when
        // tasks are available.
        m_Panel.ShowDailyTaskButton(TaskManager.AreDailyTasksAvailable && TaskManager.IsFeatureActive && !State_FTUETodoList.ShowFrontendButton);
    }

    //////////////////////////////////////////////////////////////////
    void AttemptToToggleCell(ButtonTypes type, bool state)
    {
        bool result = false;

        // A cell is shown only when requested and its enum name appears in the configured
        // side-panel list; a null configuration or list hides it. For example, a request for Shop
        // with a list containing "Shop" shows it, and the same request with no list hides it.
        if (state && (Config?.SidePanelButtons?.Contains(type.ToString()) ?? false))
        {
            result = true;
        }

        m_Panel.ShowCell(type, result);
    }

    //////////////////////////////////////////////////////////////////
    void DisplayNewsFeed()
    {
        // Callback for GetAndShowPosts; gives up if the panel is gone or inactive, or if there are
        // no posts.
        if (m_Panel == null || !Services.NewsFeedManager.HasPosts() || !m_Panel.isActiveAndEnabled)
        {
            return;
        }

        // Deferred one frame and rechecked against the internal state, so a state that exited or
        // was suspended in the meantime does not show a feed.
        m_Panel.ExecuteNextFrame(() =>
        {
            // Enable news feed
            if (Internal == InternalState.Entered)
            {
                m_Feed = Services.UIManager.Get<Panel_Feed>();
                m_Feed.Show(true);
                SetCameraOffset(true);
            }
        });
    }

    // Top bar //////////////////////////////////////////////////////////////////
    static void OnMarketFeedPressed()
    {
        Services.UIManager.TopBarManager.HandleButtonPress(TopBarManager.Type.MarketFeed);
    }

    static void OnMysteryBoxPressed()
    {
        Services.GameStateManager.Push<State_MysteryBox>();
    }

    static void OnChallengePressed()
    {
        Services.UIManager.TopBarManager.HandleButtonPress(TopBarManager.Type.Profile);
    }

    static void OnAvacraftPressed()
    {
        // Sends the app event to every metrics platform before following the deeplink.
        Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("Avacraft");

        //Send the user to an avacraft deeplink
        Services.DeepLinkingService.ProcessDeepLinkAsync(m_AvacraftDeeplink);
    }

    static void OnTodoPressed()
    {
        Services.GameStateManager.Push<State_FTUETodoList>();
    }

    static void OnInvitePressed()
    {
        GARRAREX.ConfigurationClasses.InviteFriends referralReward;
        Services.Configuration.GetValue("InviteFriends", out referralReward);
        // A missing invite configuration falls back to the plain share link.
        if (referralReward != null && referralReward.NewUI)
        {
            Services.GameStateManager.Push<State_FriendOptions>();
        }
        else
        {
            //No need to await this function, the share popup will overlay the frontend
            ReferralManager.ShareLink();
        }
    }

    static void OnFashionPressed()
    {
        // Push Fashion State
        FashionManager.Availability availability = FashionManager.IsEnabled();

        // When fashion is enabled the fashion state is pushed; otherwise the availability result
        // decides the popup shown instead.
        if (availability.Enabled)
        {
            Services.GameStateManager.Push<State_Fashion>();
            return;
        }

        Services.FashionManager.GenerateAvailabilityPopup(availability);
    }

    static void OnShopPressed()
    {
        Services.UIManager.TopBarManager.HandleButtonPress(TopBarManager.Type.Shop);
    }

    static void OnApartmentsPressed()
    {
        // Opens the travel state straight at the apartments view through a deeplink object.
        Services.GameStateManager.Push<State_Travel>(new DeepLinkObject("MyApartments", null));
    }

    static void OnTravelPressed()
    {
        Services.UIManager.TopBarManager.HandleButtonPress(TopBarManager.Type.Travel);
    }

    static void OnBuildMachinePressed()
    {
        Services.UIManager.TopBarManager.HandleButtonPress(TopBarManager.Type.BuildMachine);
    }

    // Cell Buttons //////////////////////////////////////////////////////////////////
    static void OnDailyPressed()
    {
        // This will push the daily bonus on top of the frontend.
        Services.Main.ShowDailyBonus();
    }

    static void OnRewardSpinnerPressed()
    {
        //This will push the reward wheel on top of the frontend
        GARRAREX.Reward.Wheel.Setup config = Services.RewardWheelManager.GetConfig(GARRAREX.Reward.Wheel.eScope.Login);
        // Uses the same config test as EnableRewardSpinner, without the configured frontend flag,
        // so a press does nothing once the wheel has neither setup nor expiration.
        if (config != null && (config.HasSetup || config.Expiration != null))
        {
            Services.GameStateManager.Push<State_RewardWheel>(new State_RewardWheel.AttachSpinnerData(GARRAREX.Reward.Wheel.eScope.Login, GARRAREX.Reward.Wheel.RewardWheelMetrics.eLocation.FrontendButton));
        }
    }

    void OnEmailVerificationSettingsPressed()
    {
        if (Services.MessageManager.FeatureEnabled)
        {
            Services.GameStateManager.Push<State_EmailVerificationSettings>();
        }
        else
        {
            // When the feature is disabled, a tooltip with the disable text is anchored to the
            // panel's email verification rect instead.
            Panel_TextTooltip.Spawn(m_Panel.EmailVerificationRect, m_Panel, "", Services.MessageManager.GetDisableFeatureText());
        }
    }

    static void OnDailyTaskPressed()
    {
        // Pushed as a child state, with the frontend named as the source.
        Services.GameStateManager.Push<State_DailyTask>(State_DailyTask.eSource.frontend, PushState.Child);
    }

    void OnUpdateInfoPressed()
    {
        // Shows the changelog for the latest app version the hub reports.
        Services.GameStateManager.Push<State_Changelog>(Hub.LatestAppVersion);
    }

    static void OnGroupsPressed()
    {
        Services.GameStateManager.Push<GARRAREX.Groups.State_Groups>();
    }

    void OnUpdatePressed()
    {
        // Sends the player to the app store page for an update.
        Hub.OpenHardCodedStoreLink();
    }
}
