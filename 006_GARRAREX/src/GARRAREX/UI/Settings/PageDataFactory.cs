/*
 * Builds, caches and filters the data that describes each settings page. GetPageData checks a
 * static dictionary keyed by page and, on a miss, asks GetNewData, which first drops pages that
 * configuration marks as restricted and then switches to a builder that creates either a plain
 * PageData or a PageData_Scroller filled with row data. Row values are read from the settings and
 * user services when the page is built. A cached page keeps those values until
 * UnpdateScrollerCellDataValue changes them or UnloadAll empties the cache and later calls
 * rebuild. PageData_Scroller filters its rows against a configured restricted-cell map and finds
 * rows by CellKey when updating them.
 */
using Valmetix;
using GARRAREX.ConfigurationClasses;
using Brivator;
using System;
using System.Collections.Generic;
using static LifeSettings;
using static State_Settings;

namespace GARRAREX.UI.Settings
{
    public static class PageDataFactory {
        /// <summary>
        /// Returns the same instance for a page until UnloadAll runs. A null result is not cached,
        /// so a restricted or unknown page goes back through GetNewData, and re-reads
        /// configuration, on every call.
        /// </summary>
        public static PageData GetPageData(ePage page)
        {
            PageData data = null;
            if (m_LoadedPageData.TryGetValue(page, out data))
            {
                return data;
            }

            // Cache miss: build the page. The result is null when configuration hides the page or
            // the enum value has no builder.
            data = GetNewData(page);
            // Only real pages are stored, so a page that configuration later allows is still built
            // on a later call.
            if (data != null)
            {
                // Add cannot meet a duplicate key here, because TryGetValue has just missed for
                // this page.
                m_LoadedPageData.Add(page, data);
            }

            return data;
        }

        /// <summary>
        /// Drops every cached page. The next GetPageData for each page rebuilds it and picks up
        /// current settings and configuration values.
        /// </summary>
        public static void UnloadAll()
        {
            m_LoadedPageData.Clear();
        }

        /// <summary>
        /// Gives a fresh page for the enum value, or null. No caching happens here; GetPageData
        /// does that.
        /// </summary>
        private static PageData GetNewData(ePage page)
        {
            // Check configuration
            SettingsPanel config;
            // Configuration is read on each build. The same key is read again by
            // PageData_Scroller.SetScrollerCellDataList for row filtering.
            Services.Configuration.GetValue("SettingsPanel_Steam", out config);
            object restrictedPage;
            // A page is hidden only when the map exists, is not empty, has an entry named after
            // the enum value and that entry is false. A missing entry or a true entry lets the
            // page build. For example, the map {"Tab_Audio": false} makes Tab_Audio return null.
            // The entry must hold a boxed bool, or the cast throws InvalidCastException.
            if (config.RestrictedPages != null && config.RestrictedPages.Count > 0 &&
                config.RestrictedPages.TryGetValue(page.ToString(), out restrictedPage) && !(bool)restrictedPage)
            {
                return null;
            }

            // Each case calls one builder. Tab pages are built with no back button and with a tab.
            // Scroller, Form and legal pages are built with a back button. Any value not listed
            // gets null, and so it is never cached.
            switch (page)
            {
                case ePage.Tab_General:                 return GetGeneral();
                case ePage.Tab_Account:                 return GetAccount();
                case ePage.Tab_Audio:                   return GetAudio();
                case ePage.Tab_PushNotifications:       return GetPushNotifications();
                case ePage.Tab_Credits:                 return GetCredits();
                case ePage.Tab_Controls:                return GetControls();

                case ePage.Controls_Shortcuts:          return GetShortcuts();
                case ePage.Controls_Keyboard:           return GetKeyboard();
                case ePage.Controls_Mouse:              return GetMouse();

                // These three builders come from the ChatSettingsPages and ThemePages types, not
                // from this class.
                case ePage.Valmetix_ChatSettings:            return ChatSettingsPages.ChatSettings();
                case ePage.Valmetix_KnownLanguages:          return ChatSettingsPages.KnownLanguages();
                case ePage.Valmetix_Theme:                   return ThemePages.Theme();

                case ePage.Scroller_Languages:          return GetLanguages();
                case ePage.Scroller_CameraMode:         return GetCameraModes();
                case ePage.Scroller_Resolution:         return GetResolutions();
                case ePage.Scroller_QualityPC:          return GetQualityPc();
                case ePage.Scroller_ScreenModePC:       return GetScreenModePc();

                case ePage.Form_ChangeEmail:            return GetChangeEmail();
                case ePage.Form_ChangePassword:         return GetChangePassword();
                case ePage.Form_LinkEmailAddress:       return GetLinkEmailAccount();
                case ePage.ResetFriendCode:             return GetResetFriendCode();
                case ePage.LegalText_TermsAndConditions: return GetTermsAndCondition();
                case ePage.LegalText_PrivacyPolicy:     return GetPrivacyPolicy();
                case ePage.GDPR:                        return GetGDPR();
                case ePage.AccountDelete:               return GetAccountDelete();
                case ePage.PrivacySettings:             return GetUserPrivacy();
                default:                                return null;
            }
        }

        /// <summary>
        /// These three wrappers read the current level, the maximum level and the current
        /// resolution text from Services.QualitySettingsController on each call.
        /// </summary>
        private static int GetGraphicsSettingValue()
        {
            return Services.QualitySettingsController.Level;
        }
        private static int GetMaxGraphicsSetting()
        {
            return Services.QualitySettingsController.MaxLevel;
        }
        private static string GetCurrentResolution()
        {
            return Services.QualitySettingsController.GetCurrentResolution();
        }
        private static PageData GetGeneral()
        {
            // The constructor arguments are page, title key, subtitle, showBackButton and hasTab,
            // as the PageData_Scroller constructor below shows. Rows appear in list order, and
            // section dividers split the groups. The Searchable toggle is passed !Incognito, so it
            // is on when incognito is off. The quality slider's maximum comes from
            // GetMaxGraphicsSetting. The camera row's value text is the key "CamMode" plus the
            // enum name that CameraMode casts to. Every row then goes through restricted-cell
            // filtering in SetScrollerCellDataList.
            PageData_Scroller generalPageData = new PageData_Scroller(ePage.Tab_General, "GeneralButton", string.Empty, false, true);

            // General
            generalPageData.SetScrollerCellDataList(new List<ScrollerCellData>
            {
                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_ButtonArrow("Settings_Language", "Language", Localisation.GetSavedLanguageNativeName(), "Language"),
                new ScrollerCellData_ButtonArrow("Settings_ValmetixChatSettings", "ChatSettingsTitle", "", "Language"),
                new ScrollerCellData_ButtonArrow("Settings_ValmetixTheme", "UI theme", "", "SeasonalTheme", wide: false),

                ScreenEdges.Cell(),
                new ScrollerCellData_Toggle("Settings_InAppNotifications", "InAppNotifications", ShowNotifications, "InAppNotifications"),

                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_Toggle("Settings_NewsFeed", "NewsFeedTitle", NewsFeedOn, "NewsFeed"),
                new ScrollerCellData_Toggle("Settings_ShowSeatingNode", "SettingsShowSeatingNodes", ShowSeatingNodes, "SeatingNodes"),
                new ScrollerCellData_Toggle("Settings_ShowFavouritePetkin", "SettingsShowFavouritePetkinMsg", FavouritePetkin, "ShowFavouritePetkin"),
                new ScrollerCellData_Toggle("Settings_ApartmentWelcomeMessage", "SettingsShowWelcomeMsg", WelcomeMsgOn, "ApartmentWelcomeMessage"),

                new ScrollerCellData_Toggle("Settings_UseVirtualJoystick", "Joystick", UseVirtualJoystick, "mouse", wide: false),

                new ScrollerCellData_Slider("Settings_Quality", "SettingsQuality", new List<string> {"LimitFrameRate", "Balanced", "EnhancedGraphics" }, "EnhancedGraphics_Mobile", QualityLevel, GetMaxGraphicsSetting(), wide: true),

                new ScrollerCellData_Toggle("Settings_Incognito", "SettingsSearchable", !Incognito, "Incognito"),

                new ScrollerCellData_ButtonArrow("Settings_CameraMode", "CameraMode", Localisation.GetText("CamMode" + ((LiveCameraData.State)CameraMode).ToString()), "CameraMode"),
                
                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_ButtonArrow("Settings_ExitApplication", "Quit", "", "Logout", wide: true, showToast: false),
            });

            return generalPageData;
        }

        private static PageData GetAccount()
        {
            // Account tab. Most rows are link buttons, and each link and unlink pair shares an
            // icon and colours. Which rows survive is decided only by the restricted-cell
            // configuration.
            PageData_Scroller accountPageData = new PageData_Scroller(ePage.Tab_Account, "Account", string.Empty, false, true);

            // Colors
            var loginButtonColor = new UnityEngine.Color(0.1f, 0.5f, 0.22f);
            // Several of these variables hold equal colours, for example the three whites and the
            // two greys. Each link group still gets its own variable, so one group's colour can
            // change without touching the others. Colour components are floats in the 0 to 1
            // range.
            var connectButtonTextColor = UnityEngine.Color.white;
            var buttonTextColor = UnityEngine.Color.white;
            var ageVerificationButtonColor = new UnityEngine.Color(0f, 1f, 0.588f);
            var steamButtonColor = new UnityEngine.Color(0.106f, 0.157f, 0.22f);
            var loginButtonTextColor = UnityEngine.Color.white;
            var iosTextColor = new UnityEngine.Color(0.2f, 0.23f, 0.27f);
            var linkTextColor = new UnityEngine.Color(0.2f, 0.23f, 0.27f);
            var steamTextColor = UnityEngine.Color.white;

            // The two code rows put Services.User values into localised text when the page is
            // built. A cached page keeps the codes read at that time until UnloadAll runs or the
            // row is updated by key.
            accountPageData.SetScrollerCellDataList(new List<ScrollerCellData>{

                // Share Code
                new ScrollerCellData_ButtonAccountLink("Settings_ShareableUserCode", Localisation.GetTextWithReplacements("Shareable_User_Code", new Dictionary<string, string> { { "<USER_CODE>", Services.User.ShareID } }), buttonTextColor, linkTextColor, "StoreCode", false, true),
                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_ButtonAccountLink("Settings_GetDiscordCode", "ShowDiscordCode", buttonTextColor, linkTextColor, "Discord", true, true),
                new ScrollerCellData_ButtonAccountLink("Settings_ShowDiscordCode", Localisation.GetTextWithReplacements("DiscordCode", new Dictionary<string, string> { { "<DISCORD_CODE>", Services.User.DiscordCode } }), buttonTextColor, linkTextColor, "Discord", false, true),
                new ScrollerCellData_SectionDivider(),
                // Email
                new ScrollerCellData_ButtonArrow("Settings_LinkEmail", "LinkEmail", "", "ChangeEmail"),
                new ScrollerCellData_ButtonArrow("Settings_ValidateEmail", "ValidateEmail", "", "ValidateEmail"),
                new ScrollerCellData_ButtonArrow("Settings_ChangeEmail", "Settings_ChangeEmailAndSettings", "", "ChangeEmail"),
                new ScrollerCellData_ButtonArrow("Settings_FindMyAppleEmail", "FindMyAppleEmailTitle", "", "ChangeEmail"),
                new ScrollerCellData_SectionDivider(),
                
                // Apple
                new ScrollerCellData_ButtonAccountLink("Settings_AppleSignIn", "SignInApple", buttonTextColor, linkTextColor, "apple_black", true, true),
                new ScrollerCellData_ButtonAccountLink("Settings_UnlinkApple", "UnlinkApple", buttonTextColor, linkTextColor, "apple_black", true, true),
                
                // Steam
                new ScrollerCellData_ButtonAccountLink("Settings_SignInSteam", "LinkSteam", steamButtonColor, steamTextColor, "steam", true, true),
                new ScrollerCellData_ButtonAccountLink("Settings_UnlinkSteam", "UnlinkSteam", steamButtonColor, steamTextColor, "steam", true, true),

                // Google
                new ScrollerCellData_ButtonAccountLink("Settings_SignInGoogle", "LinkGoogle", loginButtonColor, loginButtonTextColor, "google", true, true),
                new ScrollerCellData_ButtonAccountLink("Settings_UnlinkGoogle", "UnlinkGoogle", loginButtonColor, loginButtonTextColor, "google", true, true),

                // IOS
                new ScrollerCellData_ButtonAccountLink("Settings_IOSSignIn", "LinkGameCenter", connectButtonTextColor, iosTextColor, "ios", true, true),
                new ScrollerCellData_ButtonAccountLink("Settings_UnlinkIOS", "UnlinkGameCenter", connectButtonTextColor, iosTextColor, "ios", true, true),

                //Age Verification
                new ScrollerCellData_ButtonAccountLink("Settings_AgeVerification", "Moderation_VerifyAccount", ageVerificationButtonColor, UnityEngine.Color.black, "AgeVerification", true, true),
               //Connect To Planet Play
                new ScrollerCellData_ButtonAccountLink("Settings_ConnectToPlanetPlay", "ConnectToPlanetPlay", buttonTextColor, linkTextColor, "ConnectToPlanetPlay", true, true),
                new ScrollerCellData_ButtonAccountLink("Settings_UnlinkPlanetPlay", "UnlinkPlanetPlay", buttonTextColor, linkTextColor, "ConnectToPlanetPlay", true, false),
                new ScrollerCellData_SectionDivider(),

                //eCom Unlink Device
                new ScrollerCellData_ButtonAccountLink("Settings_UnlinkNativeECom", "UnlinkNativeECom", buttonTextColor, linkTextColor, "UnlinkNativeECom", true, true),
                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_ButtonAccountLink("Settings_UnlinkMarketplace", "ModioUnlinkButton", buttonTextColor, linkTextColor, "UnlinkMarketplace", true, true),

                // User Privacy
                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_ButtonArrow("Settings_UserPrivacy", "SettingsUserPrivacy", string.Empty, "DeviceSettings", wide: true),

                // Password
                new ScrollerCellData_ButtonArrow("Settings_ChangePassword", "ChangePassword", "", "ChangePassword", wide: true),

                // My Avakin Life VIP
                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_ButtonArrow("Settings_ManageSubscription", "ManageYourSubscription", "", "VIPIcon", wide:true),

                // Reset Friend Code
                new ScrollerCellData_ButtonArrow("Settings_ResetFriendCode", "ResetFriendCode", "", "ResetFriendCode", wide:true),
                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_ButtonArrow("Settings_MarketplaceCashout", "AvacraftCraftCoinsCashout", "", "MarketplaceCashout", wide:true),

                // Legal
                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_ButtonArrow("Settings_TermsAndConditions", "TermsCondition", "", "TermsAndConditions", wide:true),
                new ScrollerCellData_ButtonArrow("Settings_ConsentManagementPlatform", "ConsentManagementPlatform", "", "TermsAndConditions", wide:true),
                new ScrollerCellData_ButtonArrow("Settings_PrivacyPolicy", "PrivacyPolicy", "", "PrivacyPolicy", wide:true),

                // Privacy & Data
                new ScrollerCellData_ButtonArrow("Settings_ManageMyData", "Request_Data_Title", "", "ManageMyData", wide:true),
                new ScrollerCellData_ButtonArrow("Settings_DeleteAccount", "Settings_DeleteAccount", "", "DeleteAccount", wide:true),

                // Logout
                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_ButtonArrow("Settings_Logout", "Logout", "", "Logout", wide:true)
            });

           return accountPageData;
        }

        /// <summary>
        /// Uses the same string as both the cell key and the label key, and always makes a wide
        /// slider. For example, "Settings_ChatPanelSize" becomes both the key that restricted-cell
        /// filtering and GetCellDataByKey match and the label key.
        /// </summary>
        private static ScrollerCellData_Slider GenerateScrollerCellDataSlider(string name, List<string> labelKeys, string icon, int value, int maxValue)
        {
            return new ScrollerCellData_Slider(name, name, labelKeys, icon, value, maxValue, wide: true);
        }

        private static PageData GetAudio()
        {
            // Audio tab. Toggle states come from LifeSettings and from the Wanted flags of
            // Valmetix.Radio and Valmetix.TvAudio, each read once when the page is built.
            PageData_Scroller audioPageData = new PageData_Scroller(ePage.Tab_Audio, "Audio", string.Empty, false, true);

            // Audio
            audioPageData.SetScrollerCellDataList(new List<ScrollerCellData>
            {
                new ScrollerCellData_Toggle("Settings_Music", "Music", LifeSettings.Music, "Music"),
                new ScrollerCellData_Toggle("Settings_StreamingMusic", "StreamingMusic", LifeSettings.StreamingContent, "StreamingMusic"),

                new ScrollerCellData_Toggle("Valmetix_Radio", "Radio", Valmetix.Radio.Wanted, "Radio", wide: false),
                new ScrollerCellData_Toggle("Valmetix_TvAudio", "TV Audio", Valmetix.TvAudio.Wanted, "TvAudio", wide: false),

                new ScrollerCellData_SectionDivider(),
                new ScrollerCellData_Toggle("Settings_SFX", "SFX", LifeSettings.SFX, "SFX"),
                new ScrollerCellData_Toggle("Settings_Ambient", "Ambient", LifeSettings.Ambient, "Ambient"),

                new ScrollerCellData_Toggle("Settings_NewChatMessage", "NewChatMessage", LifeSettings.NewChat, "NewChatMessage"),
            });

            // This runs after SetScrollerCellDataList, so it gets the page with its already
            // filtered row list. A later SetScrollerCellDataList call would replace that list.
            Valmetix.VoiceChat.AddSettingsRow(audioPageData);

            return audioPageData;
        }

        /// <summary>
        /// Returns the same object it passed to Attach, so whatever Attach does to it applies to
        /// the cached page.
        /// </summary>
        private static PageData GetControls()
        {
            PageData controlsPageData = ValmetixGetControls();
            // This is attached after ValmetixGetControls has set and filtered the row list.
            EvleNo.SettingsMenu.Attach(controlsPageData);
            return controlsPageData;
        }
        private static PageData ValmetixGetControls()
        {
            // Controls tab. The quality, screen-mode and resolution rows show the controller's
            // current text as their value, and each opens one of the matching Scroller pages built
            // below.
            PageData_Scroller controlsPageData = new PageData_Scroller(ePage.Tab_Controls, "SteamSettings", string.Empty, false, true);

            // The interface scale slider has three labels and a maximum of 2, so its positions run
            // 0 to 2. The chat panel slider's maximum is the number of ChatPanelSizeOptions names
            // minus one. With four names that gives 3, one position for each of the four labels.
            controlsPageData.SetScrollerCellDataList(new List<ScrollerCellData>
            {
                new ScrollerCellData_ButtonArrow("Settings_Quality_PC", "SettingsQuality", Localisation.GetText(Services.QualitySettingsController.GetQualityTextKeyPc()), "SeasonalTheme", wide: true),
                new ScrollerCellData_ButtonArrow("Settings_DisplayFullscreenMode", "ScreenMode", Localisation.GetText(Services.QualitySettingsController.GetDisplayModeTextPC()), "Resolution", wide: true),
                new ScrollerCellData_ButtonArrow("Settings_DisplayResolution", "SettingsDisplayResolution", GetCurrentResolution(), "Resolution", wide: true),
				new ScrollerCellData_Slider("Settings_InterfaceScale", "InterfaceScale", new List<string> {"Settings_ChatPanelSize_Small", "Settings_ChatPanelSize_Medium", "Settings_ChatPanelSize_Large" }, "Resolution", LifeSettings.InterfaceScale, 2, wide: true),

                new ScrollerCellData_ButtonArrow("Settings_Mouse", "Mouse", "", "mouse", wide: true),
                new ScrollerCellData_ButtonArrow("Settings_Shortcuts", "Shortcuts", "", "kbd", wide: true),
                new ScrollerCellData_ButtonArrow("Settings_Keyboard", "Keyboard", "", "kbd", wide: true),
                GenerateScrollerCellDataSlider("Settings_ChatPanelSize",  new List<string> {"Settings_ChatPanelSize_Small", "Settings_ChatPanelSize_Medium", "Settings_ChatPanelSize_Large", "Settings_ChatPanelSize_FullScreen"},  "ChatPanelSize", (int)LifeSettings.ChatPanelSize, Enum.GetNames(typeof(LifeSettings.ChatPanelSizeOptions)).Length - 1),
            });

            return controlsPageData;
        }


        private static PageData GetPushNotifications()
        {
            // Push notification tab. The four general toggles read the user's push flags when the
            // page is built.
            PageData_Scroller pushNotificationsPageData = new PageData_Scroller(ePage.Tab_PushNotifications, "PushNotifications", string.Empty, false, true);

            // Check if chatManager is enabled
            bool showChatSettings = false;
            // The chat toggle is offered only when the chat manager reference exists, the service
            // is enabled and its ChatManager is non-null. If any of these fails, the flag stays
            // false.
            if (Services.Ref.LibChatManager.Exists && Services.LibChatManager.IsEnabled)
            {
                showChatSettings = (Services.LibChatManager.ChatManager != null);
            }

            var pushNotificationsCellList = new List<ScrollerCellData>
            {
                new ScrollerCellData_ButtonArrow("Settings_DevicePushNotification", "Turn_on_push_notifications_button", "", "DeviceSettings", wide: true),
                new ScrollerCellData_SectionDivider(),

                // General
                new ScrollerCellData_Toggle("Settings_FriendRequests", "SettingsPushFriend", Services.User.PushFriends, "PushFriend"),
                new ScrollerCellData_Toggle("Settings_GiftReceived", "SettingsPushGift", Services.User.PushGift, "PushGift"),
                new ScrollerCellData_Toggle("Settings_MailReceived", "SettingsPushMail", Services.User.PushMails, "PushMail"),
                new ScrollerCellData_Toggle("Settings_DailyTaskReceived", "MyTask_Title", Services.User.PushDailyTasks, "PushDailyTasks")
            };
            if (showChatSettings)
            {
                // The chat toggle is appended last, after the general toggles.
                pushNotificationsCellList.Add(new ScrollerCellData_Toggle("Settings_ChatReceived", "SettingsPushChat", Services.User.PushChat, "PushChat"));
            }
            // Setting the list after the optional append lets restricted-cell filtering also apply
            // to the chat toggle.
            pushNotificationsPageData.SetScrollerCellDataList(pushNotificationsCellList);

            return pushNotificationsPageData;
        }
        private static PageData GetCredits()
        {
            // Credits is a plain PageData with no row list: no back button, and it has a tab.
            return new PageData(ePage.Tab_Credits, "Credits", string.Empty, false, true);
        }

        // Controls Settings
        private static PageData GetShortcuts()
        {
            // No row list is set here, so ScrollerCellDataList stays null until something calls
            // SetScrollerCellDataList. This is a sub-page, so it has a back button.
            return new PageData_Scroller(ePage.Controls_Shortcuts, "SteamSettings", "Shortcuts", true, true);
        }
        private static PageData GetKeyboard()
        {
            PageData_Scroller keyboardPageData = new PageData_Scroller(ePage.Controls_Keyboard, "SteamSettings", "Keyboard", true, true);

            // Each sensitivity slider has ten labels, "1" to "10", and a maximum of 9, so
            // positions 0 to 9 give one position per label. Starting values are read from
            // LifeSettings.
            keyboardPageData.SetScrollerCellDataList(new List<ScrollerCellData>
            {
                new ScrollerCellData_Slider("Settings_KeyboardRotSensitivity", "CameraRotateSensitivity", new List<string> {"1","2","3","4","5","6","7","8","9","10" }, "kbd", LifeSettings.KbdOrbitSensitivity, 9, wide: false),
                new ScrollerCellData_Slider("Settings_KeyboardPanSensitivity", "CameraPanSensitivity", new List<string> {"1","2","3","4","5","6","7","8","9","10" }, "kbd", LifeSettings.KbdPanSensitivity, 9, wide: false)
            });


            return keyboardPageData;
        }
        private static PageData GetMouse()
        {
            PageData_Scroller mousePageData = new PageData_Scroller(ePage.Controls_Mouse, "SteamSettings", "Mouse", true, true);

            // Single slider using the same ten-label, maximum-9 scheme as the keyboard sliders.
            mousePageData.SetScrollerCellDataList(new List<ScrollerCellData>
            {
                new ScrollerCellData_Slider("Settings_OrbitSensitivity", "MouseOrbitSensitivity", new List<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10" }, "mousesensitivity", LifeSettings.MouseOrbitSensitivity, 9, wide: false),
            });

            return mousePageData;
        }

        // Scroller
        private static PageData GetLanguages()
        {
            // The Scroller sub-pages below are built with a back button, without a tab, and with
            // no row list set.
            return new PageData_Scroller(ePage.Scroller_Languages, "GeneralButton", "Language", true, false);
        }
        private static PageData GetCameraModes()
        {
            return new PageData_Scroller(ePage.Scroller_CameraMode, "GeneralButton", "CameraMode", true, false);
        }
        private static PageData GetResolutions()
        {
            return new PageData_Scroller(ePage.Scroller_Resolution, "SteamSettings", "SettingsDisplayResolution", true, false);
        }
        private static PageData GetQualityPc()
        {
            return new PageData_Scroller(ePage.Scroller_QualityPC, "SteamSettings", "SettingsQuality", true, false);
        }
        /// <summary>
        /// Unlike the other builders this one is public, so it can be called from outside the
        /// class. Calling it directly bypasses both the cache and the restricted-page check.
        /// </summary>
        public static PageData GetScreenModePc()
        {
            return new PageData_Scroller(ePage.Scroller_ScreenModePC, "SteamSettings", "ScreenMode", true, false);
        }

        // Form
        private static PageData GetChangeEmail()
        {
            // The form pages follow the same pattern as the Scroller pages: they belong to the
            // Account title, have a back button, have no tab and have no row list set.
            return new PageData_Scroller(ePage.Form_ChangeEmail, "Account", "ChangeEmailAndMarketing", true, false);
        }
        private static PageData GetChangePassword()
        {
            return new PageData_Scroller(ePage.Form_ChangePassword, "Account", "ChangePassword", true, false);
        }
        private static PageData GetLinkEmailAccount()
        {
            return new PageData_Scroller(ePage.Form_LinkEmailAddress, "Account", "LinkEmailTitle_Email", true, false);
        }
        //Reset Share Code  Code
        private static PageData GetResetFriendCode()
        {
            // Uses PageData's four-argument constructor, which takes no hasTab argument.
            return new PageData(ePage.ResetFriendCode, "Account", "ResetFriendCode", true);
        }
        //Terms & Conditions
        private static PageData GetTermsAndCondition()
        {
            return new PageData(ePage.LegalText_TermsAndConditions, "TermsCondition", string.Empty, true);
        }
        //PrivacyPolicy
        private static PageData GetPrivacyPolicy()
        {
            return new PageData(ePage.LegalText_PrivacyPolicy, "PrivacyPolicy", string.Empty, true);
        }
        //GDPR
        private static PageData GetGDPR()
        {
            // GDPR and AccountDelete share the same title key and differ only in their page value.
            return new PageData(ePage.GDPR, "Request_Data_Title", string.Empty, true);
        }
        //AccountDelete
        private static PageData GetAccountDelete()
        {
            return new PageData(ePage.AccountDelete, "Request_Data_Title", string.Empty, true);
        }
        private static PageData GetUserPrivacy()
        {
            // Privacy settings sub-page opened from the Account tab's user privacy row. Like the
            // forms, it is built with no rows.
            return new PageData_Scroller(ePage.PrivacySettings, "Account", "SettingsUserPrivacy", true, false);
        }

        // Data
        private static Dictionary<ePage, PageData> m_LoadedPageData = new Dictionary<ePage, PageData>();
    }

    /// <summary>
    /// A page whose content is an ordered list of row data that can be filtered by configuration
    /// and updated by cell key.
    /// </summary>
    public class PageData_Scroller : PageData
    {
        /// <summary>
        /// Protected, so a subclass can assign it directly without the restricted-cell filtering in
        /// SetScrollerCellDataList. It stays null until a list is set.
        /// </summary>
        protected List<ScrollerCellData> m_ScrollerCellDataList;
        /// <summary>
        /// Returns the live list itself, not a copy. Adding or removing through it changes the page
        /// that GetPageData caches.
        /// </summary>
        public List<ScrollerCellData> ScrollerCellDataList 
        {
            get
            {
                return m_ScrollerCellDataList;
            }
        }

        /// <summary>
        /// Only forwards to PageData. No row list is created, so one must be set before rows can be
        /// read or updated.
        /// </summary>
        public PageData_Scroller(ePage page, string title, string subtitle, bool showBackButton, bool hasTab) : base(page, title, subtitle, showBackButton, hasTab)
        {

        }

        /// <summary>
        /// Reads configuration on each call. With no restricted cells, the caller's list object
        /// itself is stored. Otherwise a new list keeps, in their original order, only the rows
        /// that have no entry or a true entry. For example, {"Settings_Music": false} drops the
        /// music row and keeps the rest. A null dataList is stored as is when nothing is
        /// restricted, but throws at dataList.Count when filtering runs.
        /// </summary>
        public void SetScrollerCellDataList(List<ScrollerCellData> dataList)
        {
            // Check Configuration for Restricted Cells
            SettingsPanel config;
            Services.Configuration.GetValue("SettingsPanel_Steam", out config);
            if (config.RestrictedCells == null || config.RestrictedCells.Count <= 0)
            {
                m_ScrollerCellDataList = dataList;
            }
            else
            {
                m_ScrollerCellDataList = new List<ScrollerCellData>();
                for (int i = 0; i < dataList.Count; ++i)
                {
                    object bVisible;
                    // Entries must hold boxed bools, since any other type makes the cast throw. A
                    // row whose key is absent from the map stays visible.
                    if (!config.RestrictedCells.TryGetValue(dataList[i].CellKey, out bVisible) || (bool)bVisible)
                    {
                        m_ScrollerCellDataList.Add(dataList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the value held by the first row with this key. If there is no such row, for
        /// example because configuration filtered it out, nothing happens.
        /// </summary>
        public void UpdateScrollerCellDataValue(string key, object value)
        {
            ScrollerCellData scrollerCellData = GetCellDataByKey(key);
            scrollerCellData?.SetValue(value);
        }

        /// <summary>
        /// Same lookup as the value update. It does nothing when the key is missing.
        /// </summary>
        public void UpdateScrollerCellDataInteractibility(string key, bool interactable)
        {
            ScrollerCellData scrollerCellData = GetCellDataByKey(key);
            scrollerCellData?.SetInteractability(interactable);
        }

        /// <summary>
        /// Linear search with ordinal, case-sensitive string equality. The first match wins, so a
        /// later row with the same key can never be found. A row list must have been set first, or
        /// Count throws.
        /// </summary>
        private ScrollerCellData GetCellDataByKey(string cellKey)
        {
            for (int i = 0; i < m_ScrollerCellDataList.Count; ++i)
            {
                if (m_ScrollerCellDataList[i].CellKey == cellKey)
                {
                    return m_ScrollerCellDataList[i];
                }
            }

            return null;
        }
    }
}
