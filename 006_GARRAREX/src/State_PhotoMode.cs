/*
 * Runs the live photo mode screen. OnEnter first asks PhotoModeHelper whether entry is allowed; if
 * it is not, it marks the state as failed and schedules its own removal. Otherwise it hides the
 * normal HUD and switches to the photo camera. It then pushes the front panel, wires every button
 * to a handler and subscribes to animation, mood and maintenance events. OnExit undoes that setup.
 * Buttons open drawer pages, switch camera modes, or push the portrait and snapshot child states
 * onto this state's own state machine. Those child states receive the panel and m_State through
 * PhotoModeData.
 */
using Cysharp.Text;
using UnityEngine;
using Norravik.Smartfox.Networking;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using System;
using System.Collections.Generic;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

public class State_PhotoMode : GameStateWithStateMachine {
    const string IdKey = "State_PhotoMode";
    const string TutorialUserEntryKey = "PhotoModeTutorial";

    Panel_PhotoMode_Front m_Panel;  
    /// <summary>
    /// Set only by AttachData; if no ePhotoState was attached it keeps the enum's zero value. It
    /// decides apartment-specific layout and is forwarded to the screenshot counter and snapshot
    /// state.
    /// </summary>
    State_PhotoSnapshot.ePhotoState m_State;
    /// <summary>
    /// True only when entry was refused, so OnExit skips all teardown for setup that never
    /// happened.
    /// </summary>
    bool m_FailedToInitialise = false;

    /// <summary>
    /// Avatar rotation captured on the first rotate-user press; null means the avatar was never
    /// rotated, so OnExit leaves its rotation alone.
    /// </summary>
    Vector3? m_UserRotation;

    public State_PhotoMode() { Id = IdKey; }

    /// <summary>
    /// Any other data type is ignored and leaves m_State unchanged.
    /// </summary>
    public override void AttachData(object obj)
    {
        if (obj is State_PhotoSnapshot.ePhotoState)
        {
            m_State = (State_PhotoSnapshot.ePhotoState)obj;
        }
    }

    protected override void OnEnter()
    {
        // On refusal the pop is deferred to the next frame instead of happening inside OnEnter.
        // base.OnEnter is also skipped on this path.
        if (!PhotoModeHelper.Instance.CanEnterPhotoMode()) {
            m_FailedToInitialise = true;
            PhotoModeHelper.Destroy();
            Services.LifeClient.ExecuteNextFrame(() => {
                m_OwningManager.PopExact<State_PhotoMode>();
            });
            return;   
        }

        if(VideoSupport.DeviceSupportsVideoPlayback())
        {
            Services.VideoSystem.Pause(true);
        }

        Services.CameraManager.SetLivePhotoCamera();
        base.OnEnter();

        Services.ContextInteractionManager.ForceMinimise();
        Services.UIManager.TopBarManager.ToggleVisiblity(IdKey, false);
        Services.UILiveHUD.Display(false);
        Services.UILiveHUD.DrawerController.PopAll();
        Services.UILiveHUD.DrawerController.ShowSideIcon = false;
        // The drawer is linked to the photo panel only when the homebrew mini-game panel is
        // absent. Otherwise relationships stays null and none are passed.
        PanelRelationships relationships = null;
        {
            var drawerPanel = Services.UIManager.Get<Brivator.UI.Panels.Panel_LiveDrawer>();
            var hbMiniGPanel = Services.UIManager.Get<Homebrew.Panels.Panel_HomebrewMiniGame>();
            if (drawerPanel != null && hbMiniGPanel == null) {
                relationships = new PanelRelationships();
                relationships.AddReference(drawerPanel);
            }
        }

        // relationships may be null here, in which case no panel reference is passed.
        m_Panel = Services.UIManager.Push<Panel_PhotoMode_Front>(relationships);
        m_Panel.OnBackPressed = OnBackPressed;
        m_Panel.OnInfoPressed = OnInfoPressed;
        m_Panel.OnMoodPressed = OnMoodPressed;
        m_Panel.OnPosePressed = OnPosePressed;
        m_Panel.OnProfilePressed = OnProfilePressed;
        m_Panel.OnStylePressed = OnStylePressed;
        m_Panel.OnRotateUserPressed = OnRotateUserPressed;
        m_Panel.OnTakePhotoPressed = OnTakePhotoPressed;
        m_Panel.OnRecordPressed = OnRecordPressed;
        m_Panel.OnHideAvakinPressed = OnHideAvakinPressed;

        // The info panel's own back button closes just that panel, not the whole state.
        m_Panel.InfoPanel.OnBackPressed = OnInfoBackPressed;
        
        // The portrait button appears only when headshot upload is enabled and the mode is not
        // Apartment.
        m_Panel.SetPortraitButton(
            ProfilePictureServiceManager.ServiceStatus.ProfileHeadShotUpload && m_State != State_PhotoSnapshot.ePhotoState.Apartment
        );
        m_Panel.SetApartmentViewport(m_State == State_PhotoSnapshot.ePhotoState.Apartment);

        // Recording is offered only if the service exists, the device can record, and recording is
        // enabled for both device and platform. Each || chain checks Exists first, so the service
        // is never queried when absent.
        bool recordingFlag = true;
        if (false == Services.Ref.ScreenRecording.Exists ||
            false == Services.ScreenRecording.DeviceIsCapableOfRecordingVideo() ||
            false == ScreenRecordingBaseClass.VideoRecordingEnabledForDevice(true)) {
            recordingFlag = false;
        }

        if (false == Services.Ref.ScreenRecording.Exists ||
            false == Services.ScreenRecording.EnabledForPlatform()) {
            recordingFlag = false;
        }

        m_Panel.ShowRecordButton(recordingFlag);

        // The immediate HandleDanceButtonState call sets the initial button state; later lock
        // changes arrive through OnAnimStateChange until OnExit unsubscribes.
        Services.LifeClient.LiveAvatar.Animation.AnimStateChange += OnAnimStateChange;
        HandleDanceButtonState();

        // EnterPhotoMode runs before CameraState is read, so the icon shows the state after
        // entering.
        PhotoModeHelper.Instance.EnterPhotoMode();
        m_Panel.SetCameraIcon(PhotoModeHelper.Instance.CameraState);

        PhotoModeHelper.Instance.AnimSlider = m_Panel.AnimationSlider;
        m_Panel.SetMood(Services.LifeClient.LiveAvatar.Avakin.Mood);
        // Removed again in OnExit; the panel tracks mood changes for as long as the state is
        // active.
        Services.LifeClient.LiveAvatar.Avakin.OnMoodChanged += m_Panel.SetMood; 

        EnhancedPhotoMode settings;
        // Without the config flag the hide button is removed entirely. With it, an actor list of
        // zero or one entries only disables the button, since there is nothing else to hide.
        if (Services.Configuration.GetValue("EnhancedPhotoMode", out settings) && settings.hideavakin_enabled) {       
            if (PhotoModeHelper.Instance.GetActorList().Count <= 1) {
                m_Panel.DisableHideAvakinButton();
            }
        } else {
            m_Panel.HideAvakinButton.gameObject.SetActive(false);
        }


        // Runs after the panel is wired because it may call OnInfoPressed, which needs m_Panel.
        ShowTutorial();

        // Locked with the key "photomode", which OnExit unlocks.
        Services.UIManager.NotificationManager.Lock("photomode");
        MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceStatusChanged;
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed, true);
    }

    protected override void OnExit()
    {
        // The whole teardown, including base.OnExit, runs only after a successful OnEnter.
        if(m_FailedToInitialise == false)
        {
            base.OnExit();

            if(VideoSupport.DeviceSupportsVideoPlayback())
            {
                Services.VideoSystem.Pause(false);
            }

            Services.UIManager.TopBarManager.ToggleVisiblity(IdKey, true);
            MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceStatusChanged;
            Services.UILiveHUD.Display(true);
            Services.UILiveHUD.DrawerController.ShowSideIcon = true;
            Services.LifeClient.LiveAvatar.Avakin.OnMoodChanged -= m_Panel.SetMood;

            Services.LifeClient.LiveAvatar.Animation.AnimStateChange -= OnAnimStateChange;
            
            // Puts the avatar back to the rotation captured before the first rotate-user press.
            if(m_UserRotation != null)
            {
                Services.LifeClient.LiveAvatar.transform.eulerAngles = m_UserRotation.Value;
            }

            // Avatars are unhidden before ExitPhotoMode while the helper still supplies the actor
            // list. Both calls catch and log exceptions so the remaining teardown still runs.
            UnHideAllAvatars();
            try {
                PhotoModeHelper.Instance.ExitPhotoMode();
            }
            catch (Exception e) {
                DebugAssert.Message("Failed to exit photo mode cleanly");
                GARRAREX.LogService.LogError(ZString.Concat("Failed to exit photo mode cleanly: ", e.Message));
            }
    
            // Unlock, back-delegate removal and the pop are each tied to the panel and done once;
            // m_Panel is cleared afterwards.
            if (m_Panel != null)
            {
                Services.UIManager.NotificationManager.Unlock("photomode");
                Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
                Services.UIManager.Pop(m_Panel);
                m_Panel = null;
            }
            
            // Pairs with SetLivePhotoCamera in OnEnter.
            Services.CameraManager.PopLiveMode();
        }
    }

    /// <summary>
    /// Called when a child state such as portrait or snapshot is pushed; the panel is hidden until
    /// OnResume shows it again.
    /// </summary>
    protected override void OnSuspend() {
        base.OnSuspend();
        if (m_Panel != null) {
            m_Panel.Hide(false, false);
        }
    }

    protected override void OnResume() {
        base.OnResume();
        if (m_Panel != null) {
            m_Panel.Show(false);
        }
    }

    /// <summary>
    /// A missing settings record or missing entry leaves showed false, so the info panel opens on
    /// first use. The flag is saved before the panel opens, so it shows only once even if closed at
    /// once.
    /// </summary>
    void ShowTutorial() {
        var tutorialData = Services.Main.GetSettings(TutorialUserEntryKey);
        bool showed = false;
        if (tutorialData != null) {
            tutorialData.GetValidEntry("showed", out showed);
        }
        if (!showed) {
            Services.Main.SaveSettingsData(TutorialUserEntryKey,
                new Dictionary<string, object>
                {
                    { "showed", true }
                }
            );
            OnInfoPressed();
        }
    }

    /// <summary>
    /// Only entering maintenance closes photo mode; leaving maintenance is ignored.
    /// </summary>
    void OnMaintenanceStatusChanged(bool isInMaintenance) {
        if (isInMaintenance) {
            m_OwningManager.PopExact<State_PhotoMode>();
        }
    }

    /// <summary>
    /// Back has three levels: an open info panel closes first, then an open drawer page closes
    /// instantly, and only then is the state popped after the hint refs are triggered.
    /// </summary>
    void OnBackPressed() {
        if (m_Panel != null && m_Panel.InfoPanel.isActiveAndEnabled) {
            OnInfoBackPressed();
        } else {
            if (!OnDrawerCloseImmediate()) {
              
                Services.PhotoServiceManager.TriggerPhotoModeHintRefs();
                m_OwningManager.Pop();
            }
        }
    }

    /// <summary>
    /// Closes any drawer, blocks camera input and hides the canvas before opening info.
    /// OnInfoBackComplete reverses the input and canvas steps once the closing toggle finishes.
    /// </summary>
    void OnInfoPressed() {
        if (m_Panel != null) {
            OnDrawerBackPressed();
            PhotoModeHelper.Instance.AllowCameraInput = false;
            m_Panel.DisplayBottomLeft(true);
            m_Panel.SetCanvasState(false);
            m_Panel.InfoPanel.Toggle(true, null);
        }
    }

    void OnInfoBackPressed() {
        if (m_Panel != null) {
            m_Panel.InfoPanel.Toggle(false, OnInfoBackComplete);
        }
    }

    void OnInfoBackComplete() {
        m_Panel.SetCanvasState(true);
        PhotoModeHelper.Instance.AllowCameraInput = true;
    }

    void OnMoodPressed() {
        // Snapping off screen first clears any visible drawer. OnDrawerBackPressed is given as the
        // page's back action so the bottom-left controls return when it closes.
        Services.UILiveHUD.DrawerController.Snap(LiveDrawerController.eExpandState.OffScreen);
        Services.UILiveHUD.DrawerController.Push(LiveDrawerController.ePage.Mood, LiveDrawerController.eExpandState.Expanded, OnDrawerBackPressed, true);
        m_Panel.DisplayBottomLeft(false);
    }
    void OnPosePressed() {
        var drawerController = Services.UILiveHUD.DrawerController;
        drawerController.Snap(LiveDrawerController.eExpandState.OffScreen);

        DanceItemPicker dancePickerSettings;
        // The config chooses between the dance item picker and the plain animation page (shop
        // hidden). Both route new-animation and play/pause events to the slider handlers below.
        Services.Configuration.GetValue("DanceItemPicker", out dancePickerSettings);
        if(dancePickerSettings.enabled)
        {
            drawerController.DanceItemPickerData.m_TogglePlayAndPause = true;
            drawerController.DanceItemPickerData.m_OnNewAnimPlayedEvent = OnNewAnimPlayed;
            drawerController.DanceItemPickerData.m_OnTogglePlayPauseEvent = OnAnimTogglePlayPause;
            drawerController.Push(LiveDrawerController.ePage.DanceItemPicker, LiveDrawerController.eExpandState.Expanded, OnDrawerBackPressed, true);
        }
        else
        {
            drawerController.AnimationData.m_ShowShop = false;
            drawerController.AnimationData.m_TogglePlayAndPause = true;
            drawerController.AnimationData.m_OnNewAnimPlayedEvent = OnNewAnimPlayed;
            drawerController.AnimationData.m_OnTogglePlayPauseEvent = OnAnimTogglePlayPause;
            drawerController.Push(LiveDrawerController.ePage.Animation, LiveDrawerController.eExpandState.Expanded, OnDrawerBackPressed, true);
        }
        m_Panel.DisplayBottomLeft(false);
    }
    /// <summary>
    /// The animated pop restores the bottom-left controls in its completion callback. That callback
    /// checks for null because the panel may already be gone.
    /// </summary>
    void OnDrawerBackPressed() {
        Services.UILiveHUD.DrawerController.Pop(LiveDrawerController.eExpandState.OffScreen, () => {
            if (m_Panel != null) {
                m_Panel.DisplayBottomLeft(true);
            }
        });
    }

    /// <summary>
    /// Returns true only if a drawer page was open and was closed, which lets OnBackPressed skip
    /// leaving the state.
    /// </summary>
    bool OnDrawerCloseImmediate() {
        if(Services.UILiveHUD.DrawerController.CurrentPage == LiveDrawerController.ePage.None)
        {
            return false;
        }

        Services.UILiveHUD.DrawerController.PopImmediate(LiveDrawerController.eExpandState.OffScreen, () => {
            if (m_Panel != null) {
                m_Panel.DisplayBottomLeft(true);
            }
        });

        return true;
    }

    /// <summary>
    /// A newly played animation also clears the helper's PathIndicator.
    /// </summary>
    void OnNewAnimPlayed(AnimationItem item) {
        m_Panel.SetAnimationSlider(Services.LifeClient.LiveAvatar.Animation.Animation, item.BundleName);
        PhotoModeHelper.Instance.PathIndicator = null;
    }

    void OnAnimTogglePlayPause(AnimationItem item, bool play) {
        m_Panel.SetAnimationSlider(Services.LifeClient.LiveAvatar.Animation.Animation, item.BundleName);
    }

    /// <summary>
    /// The panel travels in PhotoModeData so the portrait state can hide and re-show it.
    /// </summary>
    void OnProfilePressed() {
        OnDrawerBackPressed();
        m_StateMachine.Push<State_PhotoMode_Portrait>(new PhotoModeData(m_Panel, State_PhotoSnapshot.ePhotoState.Profile));
    }

    /// <summary>
    /// Turns rotate-user mode off, then cycles the camera. Pan goes to Orbit and None takes the
    /// panel's icon state; anything else goes to Pan, so repeated presses from Orbit give Pan,
    /// Orbit, Pan.
    /// </summary>
    void OnStylePressed() {
        var nextCameraState = PhotoModeHelper.Instance.CameraState;

        PhotoModeHelper.Instance.IsRotateUserMode = false;

        switch(nextCameraState) {
            case PhotoModeHelper.eCameraState.None:
                nextCameraState = m_Panel.CameraIconState;
                break;
            case PhotoModeHelper.eCameraState.Pan:
                nextCameraState = PhotoModeHelper.eCameraState.Orbit;
                break;
            default:
                nextCameraState = PhotoModeHelper.eCameraState.Pan;
                break;
        }

        PhotoModeHelper.Instance.SetCameraState(nextCameraState);
        m_Panel.SetCameraIcon(nextCameraState);
    }

    /// <summary>
    /// Only the first press stores the rotation, so OnExit restores the pre-photo-mode angle, not
    /// an intermediate one.
    /// </summary>
    void OnRotateUserPressed() {
        if(m_UserRotation == null)
        {
            m_UserRotation = Services.LifeClient.LiveAvatar.transform.eulerAngles;
        }

        bool state = !PhotoModeHelper.Instance.IsRotateUserMode;
        PhotoModeHelper.Instance.IsRotateUserMode = state;

        // Entering rotate mode sets the camera state to None; leaving it restores the previous
        // camera state through RevertCameraState.
        if(state)
        {
            PhotoModeHelper.Instance.SetCameraState(PhotoModeHelper.eCameraState.None);
        }
        else
        {
            PhotoModeHelper.Instance.RevertCameraState();
        }

        m_Panel.SetUserRotateMode(state);
    }

    /// <summary>
    /// Drawers are cleared and animations stopped before the snapshot state is pushed. The
    /// screenshot count is recorded under m_State.
    /// </summary>
    void OnTakePhotoPressed() {
        Services.UILiveHUD.DrawerController.PopAll();
        Services.UILiveHUD.DrawerController.Snap(LiveDrawerController.eExpandState.OffScreen);
        m_Panel.DisplayBottomLeft(true);
        Services.PhotoServiceManager.IncrementScreenshotsTakenCount(m_State);
        PhotoModeHelper.Instance.SetAllAnimation(false, false);
        m_StateMachine.Push<State_PhotoSnapshot>(new PhotoModeData(m_Panel, m_State));
    }

    /// <summary>
    /// Recording is enabled only when the overlay is not already visible. Photo mode then closes
    /// any drawer and pops itself.
    /// </summary>
    void OnRecordPressed() {
        if(Services.ScreenRecording.OverlayIsVisible() == false)
        {
            Services.ScreenRecording.PlatformEnableVideoRecording();
        }

        OnDrawerCloseImmediate();
        m_OwningManager.Pop();
    }

    void OnAnimStateChange(AnimationController.eAnimState state) {
        HandleDanceButtonState();
    }

    /// <summary>
    /// Dance and rotate buttons are enabled only while animations are not locked.
    /// </summary>
    void HandleDanceButtonState() {
        var state = !Services.LifeClient.LiveAvatar.Animation.LockAnims;
        m_Panel.SetDanceButton(state);
        m_Panel.SetRotateUserButton(state);
    }

    /// <summary>
    /// Reactivates every actor object that is inactive, plus the root objects of its linked actors.
    /// Null actors or controllers are skipped. Actors that are already active are skipped along
    /// with their linked actors. Any exception is logged instead of thrown.
    /// </summary>
    static void UnHideAllAvatars()
    {
        try {
            var actors = PhotoModeHelper.Instance.GetActorList();
            foreach (var actor in actors) {
                if (actor == null || actor.Controller == null) continue;
                var gameObject = actor.Controller.gameObject;
                if (gameObject.activeSelf) continue;
                gameObject.SetActive(true);

                var user = actor.Controller.gameObject.GetComponent<ActionController>();
                if (user == null) continue;

                foreach (var c in user.GetLinkedActors()) {
                    (c.GetRootTransform()).gameObject.SetActive(true);
                }
            }
        } catch (Exception e) {
            DebugAssert.Message("Failed to unhide avatars cleanly");
            GARRAREX.LogService.LogError(ZString.Concat("Failed to unhide avatars cleanly: ", e.Message));
        }
    }

    /// <summary>
    /// Opens the hide-avatar drawer page the same way as the mood page, with the same back action.
    /// </summary>
    void OnHideAvakinPressed() {
        Services.UILiveHUD.DrawerController.Snap(LiveDrawerController.eExpandState.OffScreen);
        Services.UILiveHUD.DrawerController.Push(LiveDrawerController.ePage.HideAvakin, LiveDrawerController.eExpandState.Expanded, OnDrawerBackPressed, true);
        m_Panel.DisplayBottomLeft(false);
    }
}
