/*
 * Controls and display settings page. Navigation cells open sub-pages for resolution, quality,
 * screen mode, mouse, shortcuts and keyboard, and slider cells set interface scale and chat panel
 * size. While the page is active it listens to screen-mode and screen-size events to keep the
 * display cells' text current. OnResume refreshes the cells after returning from a sub-page. The
 * resolution cell is only interactive in full-screen display mode.
 */
using UnityEngine;
using EvleNo;
using Brivator;
using GARRAREX.UI.Settings;

namespace GARRAREX.UI.Settings
{
    public class PageState_Controls : PageState_Scroller
    {
        protected override void OnEnter()
        {
            // Handlers are added before base.OnEnter and removed in OnExit, so they only run while
            // this page is entered; each add needs its matching remove, or the page stays
            // subscribed.
            Services.ScreenModeHelper.OnScreenModeChanged += OnScreenModeChanged;
            Services.UIManager.OnScreenSizeChanged += OnScreenSizeChanged;
            
            base.OnEnter();
        }

        protected override void OnExit()
        {
            Services.ScreenModeHelper.OnScreenModeChanged -= OnScreenModeChanged;
            Services.UIManager.OnScreenSizeChanged -= OnScreenSizeChanged;
            
            base.OnExit();
        }

        private void OnScreenModeChanged()
        {
            // The controller returns a text key, which is localised before being shown.
            UpdateScrollerCellValue("Settings_DisplayFullscreenMode", Localisation.GetText(Services.QualitySettingsController.GetDisplayModeTextPC()));
        }

        private void OnScreenSizeChanged()
        {
            UpdateScrollerCellValue("Settings_DisplayResolution", Services.QualitySettingsController.GetCurrentResolution());
        }
        
        protected override void OnResume()
        {
            base.OnResume();
            
            // Reloading first rebuilds the cells from current settings. Then the three display
            // cells get their text from the quality controller, whose values a sub-page may have
            // changed.
            ReloadAndUpdateView();
            
            UpdateScrollerCellValue("Settings_DisplayResolution", Services.QualitySettingsController.GetCurrentResolution());
            UpdateScrollerCellValue("Settings_Quality_PC", Localisation.GetText(Services.QualitySettingsController.GetQualityTextKeyPc()));
            UpdateScrollerCellValue("Settings_DisplayFullscreenMode", Localisation.GetText(Services.QualitySettingsController.GetDisplayModeTextPC()));
            
        }

        protected override void CellCallback(string cellKey)
        {
            switch (cellKey)
            {
                case "Settings_DisplayResolution":
                    ShowResolutionCallback();
                    break;
                case "Settings_Quality_PC":
                    ShowQualityPcCallback();
                    break;
                case "Settings_DisplayFullscreenMode":
                    ShowScreenModeCallback();
                    break;
                case "Settings_Mouse":
                    ChangePageState(State_Settings.ePage.Controls_Mouse);
                    break;
                case "Settings_Shortcuts":
                    ChangePageState(State_Settings.ePage.Controls_Shortcuts);
                    break;
                case "Settings_Keyboard":
                    ChangePageState(State_Settings.ePage.Controls_Keyboard);
                    break;
            }
        }

        protected override void CellCallback(string cellKey, int value)
        {
            // Every slider value goes to the shared SettingsMenu handler first, including keys not
            // handled below.
            EvleNo.SettingsMenu.HandleSlider(cellKey, value);
            
            switch (cellKey)
            {
                case "Settings_InterfaceScale":
                    // The setting is only written when the value differs, but the cell is updated
                    // either way.
                    if (LifeSettings.InterfaceScale != value)
                    {
                        LifeSettings.InterfaceScale = value;
                    }
                    UpdateScrollerCellValue(cellKey, value);
                    break;
                case "Settings_ChatPanelSize":
                    // The slider's int is cast straight to ChatPanelSizeOptions, so slider
                    // positions map to the enum's underlying values.
                    LifeSettings.ChatPanelSize = (LifeSettings.ChatPanelSizeOptions)value;
                    UpdateScrollerCellValue(cellKey, value);
                    break;
            }
        }
        
        protected override bool CheckCellInteractability(string cellKey)
        {                        
            switch (cellKey)
            {
                case "Settings_DisplayResolution":
                    // Resolution can only be picked while LifeSettings.DisplayMode counts as full
                    // screen; all other cells stay interactive.
                    return Services.QualitySettingsController.IsModeFullScreen(LifeSettings.DisplayMode);
               
                default:
                    return true;
            }
        }

        private void ShowResolutionCallback()
        {
            ChangePageState(State_Settings.ePage.Scroller_Resolution);
        }
        
        private void ShowQualityPcCallback()
        {
            ChangePageState(State_Settings.ePage.Scroller_QualityPC);
        }

        private void ShowScreenModeCallback()
        {
            ChangePageState(State_Settings.ePage.Scroller_ScreenModePC);
        }        
    }
}
