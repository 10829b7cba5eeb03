/*
 * Runs the general settings page. It decides which scroller cells are shown and sends each cell's
 * tap, toggle or integer callback to a handler. Each handler writes the new value into
 * LifeSettings or a service, then echoes it back to its cell with UpdateScrollerCellValue. The
 * language, camera mode, chat and theme cells open other settings pages instead of changing a
 * value here. While the page is entered or resumed, it installs the inherited ReloadAndUpdateView
 * as the screen recording service's refresh delegate, and it removes that delegate on suspend or
 * exit.
 */
using Valmetix;
using Norravik.Graphics;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Downloading;
using GARRAREX.Metrics;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Settings
{
    public class PageState_General : PageState_Scroller
    {
        /// <summary>
        /// Static, so subscribers need no page instance; it is raised after every news feed change
        /// made through OnNewsFeedChange.
        /// </summary>
        public static System.Action OnNewsFeedChanged;

        protected override void OnEnter()
        {
            base.OnEnter();
            if (Services.ScreenRecording != null)
            {
                // Plain assignment replaces whatever delegate the service held, so repeated enters
                // and resumes never stack copies of this handler.
                Services.ScreenRecording.RefreshSettingsEvent = ReloadAndUpdateView;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (Services.ScreenRecording != null)
            {
                Services.ScreenRecording.RefreshSettingsEvent = ReloadAndUpdateView;
            }
            
            // Language and camera mode are edited on their own sub-pages, and coming back resumes
            // this page, so both cells are refreshed here from the saved values.
            UpdateScrollerCellValue("Settings_Language", Brivator.Localisation.GetSavedLanguageNativeName());
            // The stored camera mode int is cast to LiveCameraData.State and the enum name is
            // appended to CamMode to form the localisation key, so a state named X reads the text
            // under CamModeX.
            UpdateScrollerCellValue("Settings_CameraMode", Brivator.Localisation.GetText("CamMode" + ((LiveCameraData.State) LifeSettings.CameraMode)));
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            if (Services.ScreenRecording != null)
            {
                // Removed on suspend as well as on exit, so the service does not call back into
                // this page while another page is showing; OnResume installs it again.
                Services.ScreenRecording.RefreshSettingsEvent -= ReloadAndUpdateView;
            }
        }

        protected override void OnExit()
        {
            base.OnExit();
            if (Services.ScreenRecording != null)
            {
                Services.ScreenRecording.RefreshSettingsEvent -= ReloadAndUpdateView;
            }
        }

        /// <summary>
        /// Visibility is decided per key, and any key not listed is visible. Quality is always
        /// hidden, and the frame-rate and incognito cells follow flags read from the PowerSaving
        /// and FriendManager configuration entries.
        /// </summary>
        protected override bool CheckCellVisibility(string cellKey)
        {
            switch (cellKey)
            {
                case "Settings_NewsFeed": return NewsFeedManager.IsNewsFeedEnabled;
                case "Settings_EnhancedGraphics": return EnhancedGraphicsController.IsSupported();
                case "Settings_LimitFrameRate":
                {
                    PowerSaving ps;
                    Services.Configuration.GetValue("PowerSaving", out ps);
                    return ps.LimitFrameRate.Enabled;
                }
                case "Settings_Quality": return false;
                case "Settings_ScreenEdges": return ScreenEdges.Available;
                case "Settings_Incognito":
                {
                    FriendManager fm;
                    Services.Configuration.GetValue("FriendManager", out fm);
                    return fm.ProfileSearchableEnabled;
                }
                case "Settings_CameraMode": return LiveCameraData.Selectable;
                // The null check comes before Enable, so a missing joystick config hides the cell
                // instead of being dereferenced.
                case "Settings_UseVirtualJoystick": return StreamingFiles.OnMobile && VirtualJoystickHandler.Config != null && VirtualJoystickHandler.Config.Enable;
                default: return true;
            }
        }

        /// <summary>
        /// Every visible cell on this page can be interacted with.
        /// </summary>
        protected override bool CheckCellInteractability(string cellKey)
        {
            return true;
        }

        /// <summary>
        /// Tap callbacks for cells that carry no value; keys not listed do nothing.
        /// </summary>
        protected override void CellCallback(string cellKey)
        {
            switch (cellKey)
            {
                case ("Settings_Language"): ShowLanguageCallback(); break;
                case "Settings_ValmetixChatSettings": ChangePageState(State_Settings.ePage.Valmetix_ChatSettings); break;
                case "Settings_ValmetixTheme": ChangePageState(State_Settings.ePage.Valmetix_Theme); break;
                case "Settings_CameraMode": ShowCameraModeCallback(); break;
				case "Settings_ExitApplication": ShowExitApplication(); break;
            }
        }

        /// <summary>
        /// Toggle callbacks. Each handler stores the new flag and redraws its own cell; keys not
        /// listed are ignored.
        /// </summary>
        protected override void CellCallback(string cellKey, bool value)
        {
            switch(cellKey)
            {
                case "Settings_InAppNotifications":
                    OnShowNotificationChange(value);
                    break;
                case "Settings_NewsFeed":
                    OnNewsFeedChange(value);
                    break;
                case "Settings_ShowSeatingNode":
                    OnSeatingNodeChange(value);
                    break;
                case "Settings_ShowFavouritePetkin":
                    OnShowFavouritePetkinChange(value);
                    break;
                case "Settings_ApartmentWelcomeMessage":
                    OnWelcomeMessageChange(value);
                    break;
                case "Settings_EnhancedGraphics":
                    OnEnhancedGraphicsChange(value);
                    break;
                case "Settings_LimitFrameRate":
                    OnLimitFrameRateChange(value);
                    break;
                case ("Settings_Incognito"):
                    OnIncognitoChange(value);
                    break;
                case "Settings_UseVirtualJoystick":
                    OnUseVirtualJoystickChange(value);
                    break;
            }
        }

        protected override void CellCallback(string cellKey, int value)
        {
            if(cellKey == "Settings_ScreenEdges") 
            {
                // The cell gets ScreenEdges.Mode read back after SetMode, not the raw slider
                // value, so it shows whatever mode ScreenEdges holds afterwards.
                ScreenEdges.SetMode(value);
                UpdateScrollerCellValue(cellKey, ScreenEdges.Mode);
            }
            else if(cellKey == "Settings_Quality")
            {
                Services.QualitySettingsController.SetLevel(value);
                UpdateScrollerCellValue(cellKey, value);
            }
        }

        private void ShowLanguageCallback()
        {
            ChangePageState(State_Settings.ePage.Scroller_Languages);
        }

        private void ShowCameraModeCallback()
        {
            ChangePageState(State_Settings.ePage.Scroller_CameraMode);
        }

        private void EnableVideoRecordingUI()
        {
            Services.ScreenRecording?.PlatformEnableVideoRecording();
        }
        
        /// <summary>
        /// Public, so other code can drive the toggle. It writes LifeSettings.NewsFeedOn, syncs the
        /// cell, then notifies OnNewsFeedChanged listeners.
        /// </summary>
        public void OnNewsFeedChange(bool val)
        {
            if (!val && LifeSettings.NewsFeedOn)
            {
                LifeSettings.NewsFeedOn = false;
                UpdateScrollerCellValue("Settings_NewsFeed", false);
            }
            else
            {
                LifeSettings.NewsFeedOn = true;
                UpdateScrollerCellValue("Settings_NewsFeed", (true));
            }

            OnNewsFeedChanged.AttemptInvoke();
        }

        private void OnSeatingNodeChange(bool val)
        {
            LifeSettings.ShowSeatingNodes = val;
            UpdateScrollerCellValue("Settings_ShowSeatingNode", val);
        }

        private void OnWelcomeMessageChange(bool val)
        {
            LifeSettings.WelcomeMsgOn = val;
            UpdateScrollerCellValue("Settings_ApartmentWelcomeMessage", val);
        }
        
        private void OnShowNotificationChange(bool val)
        {
            LifeSettings.ShowNotifications = val;
            // Turning notifications off also clears those currently held by the notification
            // manager; turning them on only changes the flag.
            if (!val)
            {
                Services.UIManager.NotificationManager.ClearNotifications(false);
            }
            UpdateScrollerCellValue("Settings_InAppNotifications", val);
        }
        
        private void OnEnhancedGraphicsChange(bool val)
        {
            LifeSettings.EnhancedGraphics = val;
            UpdateScrollerCellValue("Settings_EnhancedGraphics", val);
        }

        private void OnLimitFrameRateChange(bool val)
        {
            LifeSettings.LimitFrameRate = val;
            UpdateScrollerCellValue("Settings_LimitFrameRate", val);
        }
        
        private void OnShowFavouritePetkinChange(bool val)
        {
            LifeSettings.FavouritePetkin = val;
            UpdateScrollerCellValue("Settings_ShowFavouritePetkin", val);
            // Besides updating the local flag and the cell, the change is sent as a
            // SettingsFavouritePetkin built with the current favourite id, and then the frontend
            // petkin is refreshed.
            new SettingsFavouritePetkin(val, PetkinFEContainer.m_FavouritePetkinId).Send();
            FrontendController.RefreshPetkin();
        }

        private void OnIncognitoChange(bool val)
        {
            // The stored flag is the inverse of the cell: switching the cell on stores Incognito
            // as false, while the cell keeps the raw toggle value.
            LifeSettings.Incognito = !val;
            UpdateScrollerCellValue("Settings_Incognito", val);
        }

        private void OnUseVirtualJoystickChange(bool val)
        {
            // Unlike the other toggles, this one is stored through a LifeSettings method rather
            // than by setting a property.
            LifeSettings.SetUseVirtualJoystick(val, "user_settings");
            UpdateScrollerCellValue("Settings_UseVirtualJoystick", val);
        }

        private void ShowExitApplication()
        {
            Main.ShowExitApplicationDialogue();
        }
    }
}
