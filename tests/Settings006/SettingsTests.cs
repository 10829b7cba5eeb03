using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Settings006
{
    /// <summary>
    /// The settings (top bar Settings, State_Settings): O01 changes kept across a new start, O02 the credits, the
    /// changelog and the terms.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>From the front end to the settings' general tab.</summary>
        public const string ToTheSettings = "click BtnSettings/Btn\nuntil Panel_Settings\n";

        /// <summary>A device with the cores that let the quality go above Low (DeviceIdentifier's processor steps), whatever runs the test.</summary>
        const int Processors = 8;

        /// <summary>The path of a row of the settings' list.</summary>
        const string Row = "@UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_Scroller(Clone)/Scroller/Container/";

        /// <summary>
        /// O01: French as the language (the restart popup), the fixed-angle camera, the dark theme, no music, Medium then Low quality
        /// (the mouse page opens over Controls and Back returns there with its sliders as they were), full screen (which
        /// lets the resolution be picked), a keyboard turn speed, a shortcut changed and reset, and no friend-request
        /// pushes; the Android-only screen edges row is not shown. Closing the settings sends the push categories and the
        /// settings entry to the server. The next start (same device) reads the French texts (over the English ones, so the shop's
        /// Clothing shows no key) and item database (the English one's items) and shows the choices kept; Deutsch chosen there, the
        /// start after reads the English ones in their place and English is chosen back.
        /// </summary>
        [Fact]
        public async Task TheLanguageQualityAndPushCategoriesAreKeptAcrossANewStart()
        {
            await using GameServer server = await GameServer.StartAsync();
            string root = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
            string first = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheSettings
                + "click Settings_Language/BtnArrow\nuntil LanguageSettings_French\nclick Français\nuntil ButtonHolder/Confirm\nscreen\nclick ButtonHolder/Confirm\n"
                + "until \"State_Settings [PageState_General]\"\nclick Settings_CameraMode/BtnArrow\nuntil CameraModeSettings_DefaultNoRot/BtnCheckmark\n"
                + "click CameraModeSettings_DefaultNoRot/BtnCheckmark\nuntil \"Fixed angle ✓\"\nclick BackButton\nuntil \"State_Settings [PageState_General]\"\n"
                + "click Settings_ValmetixTheme/BtnArrow\nuntil ValmetixTheme_2/BtnCheckmark\nclick ValmetixTheme_2/BtnCheckmark\nuntil \"Dark ✓\"\nclick BackButton\n"
                + "until \"State_Settings [PageState_General]\"\nuntil \"button \\\"Fixed angle\\\"\"\nscreen\n"
                + "click NavButtonView_Tab_Audio\nuntil Settings_Music/ToggleWidget/Button\nclick Settings_Music/ToggleWidget/Button\nwait 5\n"
                + "click NavButtonView_Tab_Controls\nuntil Settings_Quality_PC\n"
                + "click Settings_Quality_PC/BtnArrow\nuntil QualitySettings_0\nclick QualitySettings_1/BtnCheckmark\nuntil \"Medium ✓\"\n"
                + "click QualitySettings_0/BtnCheckmark\nuntil \"Low ✓\"\nscreen\n"
                + "click BackButton\nuntil \"State_Settings [PageState_Controls]\"\nuntil Settings_Mouse/BtnArrow\nclick Settings_Mouse/BtnArrow\n"
                + "until \"[PageState_Controls > PageState_Mouse]\"\nclick BackButton\nuntil \"State_Settings [PageState_Controls]\"\nscreen\n"
                + "click Settings_DisplayFullscreenMode/BtnArrow\nuntil ScreenMode_FullScreenWindow/BtnCheckmark\nclick ScreenMode_FullScreenWindow/BtnCheckmark\nuntil \"Full screen ✓\"\n"
                + "click BackButton\nuntil \"State_Settings [PageState_Controls]\"\nuntil \"button \\\"Full screen\\\"\"\nscreen\n"
                + "click Settings_Keyboard/BtnArrow\nuntil Settings_KeyboardRotSensitivity/LabelText\ndrag Settings_KeyboardRotSensitivity/Slider 8\n"
                + "until \"text \\\"9\\\"  " + Row + "Settings_KeyboardRotSensitivity/LabelText\"\n"
                + "click BackButton\nuntil \"State_Settings [PageState_Controls]\"\nclick Settings_Shortcuts/BtnArrow\nuntil Controls_KeySelect_Profile/ValueText\n"
                + "click Controls_KeySelect_Profile/Button\nwait 1s\npress F12\nuntil \"text \\\"F12\\\"\"\nclick Controls_ResetShortcuts/Button\nuntil \"Reset all shortcuts\"\n"
                + "click PopupBottomView_LeftRightButtons(Clone)/BtnRight\nuntil \"text \\\"F1\\\"  " + Row + "Controls_KeySelect_Profile/ValueText\"\nclick BackButton\nuntil \"State_Settings [PageState_Controls]\"\n"
                + "click NavButtonView_Tab_PushNotifications\n"
                + "until Settings_FriendRequests\nclick Settings_FriendRequests/ToggleWidget/Button\nwait 5\nclick BtnClose\nuntil no Panel_Settings\nwait 1s\nquit\n",
                "--root \"" + root + "\"", Processors);
            string[] screens = first.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("text \"Restart the game to see it in the new language.\"", screens[0]);
            Assert.Contains("button \"Low ✓\"", screens[2]);
            Assert.Contains("text \"Controls\"  @UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/PageTitleText", screens[2]);
            Assert.Contains("until: saw \"[PageState_Controls > PageState_Mouse]\"", first);
            Assert.Contains("until: saw \"Dark ✓\"", first);
            // Medium is taken (the device's best, read as the login applies the settings, no longer clamps it to Low).
            Assert.Contains("until: saw \"Medium ✓\"", first);
            Assert.DoesNotContain("Avoid rounded corners", screens[1]);
            Assert.Contains("text \"Medium\"  " + Row + "Settings_InterfaceScale/LabelText", screens[3]);
            Assert.Contains("button \"1920 x 1080 @60Hz\"  " + Row + "Settings_DisplayResolution/BtnArrow", screens[4]);
            Assert.Contains("until: saw \"text \"F1\"  " + Row + "Controls_KeySelect_Profile/ValueText\"", first);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.False((bool)data.Accounts[1001].PushPreferences["buddyreq_notify"]);
                Assert.True((bool)data.Accounts[1001].PushPreferences["gift_notify"]);
                Assert.Equal(0, (int)data.Accounts[1001].UserEntries["life_settings"]["QualityLevel"]);
                Assert.Equal(2, (int)data.Accounts[1001].UserEntries["life_settings"]["CameraMode"]);
                Assert.False((bool)data.Accounts[1001].UserEntries["life_settings"]["Music"]);
                Assert.Equal("FullScreenWindow", (string)data.Accounts[1001].UserEntries["life_settings"]["DisplayMode"]);
                Assert.Equal(8, (int)data.Accounts[1001].UserEntries["life_settings"]["KbdOrbitSensitivity"]);
            }

            string second = PlayerRun.Run(server, PlayerRun.FrontEnd + "until Panel_Frontend2(Clone)/TravelCell\n"
                + "click Panel_Frontend2(Clone)/ShopCell\nuntil Cell_Clothing/Button\nclick Cell_Clothing/Button\nuntil Container/Tops/Btn\nclick Container/Tops/Btn\nuntil top_knit_01/Btn 20s\nscreen\n"
                + "click Panel_Shop(Clone)/CloseButtonController/BtnClose\nuntil no Panel_Shop(Clone)\nclick Panel_ShopFrontend2(Clone)/BottomBarController/BtnBack\nuntil no Panel_ShopFrontend2(Clone)\n"
                + ToTheSettings + "screen\n"
                + "click NavButtonView_Tab_Controls\nuntil Settings_Quality_PC\nclick Settings_Quality_PC/BtnArrow\nuntil QualitySettings_0\nscreen\n"
                + "click BackButton\nuntil \"State_Settings [PageState_Controls]\"\nclick NavButtonView_Tab_General\nuntil Settings_Language/BtnArrow\n"
                + "click Settings_Language/BtnArrow\nuntil LanguageSettings_German\nclick LanguageSettings_German/BtnCheckmark\nuntil ButtonHolder/Confirm\nclick ButtonHolder/Confirm\n"
                + "until \"State_Settings [PageState_General]\"\nclick BtnClose\nuntil no Panel_Settings\nwait 1s\nquit\n",
                "--root \"" + root + "\"", Processors);
            Assert.Contains("localisation/fr.json", second);
            Assert.Contains("asset_db/Database1/LifeFrench.db2", second);
            Assert.Contains("text \"Terminer le tutoriel\"  @UGUI(Clone)/Canvas/Panel_Frontend2(Clone)/TxtAchievementTitle", second);
            screens = second.Split("=== screen: ").Skip(2).ToArray();
            // The texts fr.json lacks show in English, not as their keys, and the item database holds the English one's items.
            Assert.Contains("text \"Clothing\"  @UGUI(Clone)/Canvas/Panel_Shop(Clone)/RTHeader/RTTxtHeader/TxtHeader", screens[0]);
            Assert.Contains("button \"Tops\"  @UGUI(Clone)/Canvas/Panel_Shop(Clone)/RTCategoryScroller/CategoryScroller/Scroller/Container/Tops/Btn", screens[0]);
            Assert.Contains("top_silk_01/Btn", screens[0]);
            Assert.DoesNotContain("ItemPicker_Tag_", screens[0]);
            Assert.Contains("text \"Général\"  @", screens[1]);
            Assert.Contains("button \"Français\"  @", screens[1]);
            Assert.Contains("text \"Language\"  " + Row + "Settings_Language/TxtTitle", screens[1]);
            Assert.Contains("button \"Basse ✓\"", screens[2]);

            // Deutsch, which has no texts or item database of its own: the CDN's English ones stand in, so the next start
            // reaches the front end, and the language is switched back.
            string third = PlayerRun.Run(server, PlayerRun.FrontEnd + "until Panel_Frontend2(Clone)/TravelCell\n" + ToTheSettings
                + "click Settings_Language/BtnArrow\nuntil LanguageSettings_English\nscreen\nclick LanguageSettings_English/BtnCheckmark\nuntil ButtonHolder/Confirm\nscreen\n"
                + "click ButtonHolder/Confirm\nuntil \"State_Settings [PageState_General]\"\nclick BtnClose\nuntil no Panel_Settings\nwait 1s\nquit\n",
                "--root \"" + root + "\"", Processors);
            Assert.Contains("localisation/de.json?v=1 finished with status Success_Downloaded", third);
            Assert.Contains("asset_db/Database1/LifeGerman.db2", third);
            screens = third.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("button \"Deutsch ✓\"  " + Row + "LanguageSettings_German/BtnCheckmark", screens[0]);
            Assert.Contains("text \"Restart the game to see it in the new language.\"", screens[1]);
            Assert.Contains("until: gone \"Panel_Settings\"", third);
            Directory.Delete(root, true);
        }

        /// <summary>
        /// O02: the credits tab shows the CDN's credits, What's new the changelog of this version, the account page's
        /// terms the text the consents name.
        /// </summary>
        [Fact]
        public async Task TheCreditsChangelogAndTermsAreReadFromTheCdn()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheSettings
                + "click NavButtonView_Tab_Credits\nuntil \"Special thanks\"\nscreen\n"
                + "click BtnWhatsNew\nuntil Panel_Changelog(Clone)/CanvasGroup/ScrollRect/ContentText\nscreen\nclick BtnExit\nuntil no Panel_Changelog\n"
                + "click NavButtonView_Tab_Account\nuntil Settings_UnlinkMarketplace/BtnButton\nclick Settings_TermsAndConditions/BtnArrow\n"
                + "until \"Terms of Service (server stand-in)\"\nuntil \"PageState_Account > PageState_TermsAndCondition]\"\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("State_Settings [PageState_Credits]", screens[0]);
            Assert.Contains("text \"Game design: The Program team\\nEngine stand-in: stubs/UnityEngine\\n\"", screens[0]);
            Assert.Contains("text \"Every player who tested the stand-ins\\n\"", screens[0]);
            Assert.Contains("State_Settings [PageState_Credits] > State_Changelog", screens[1]);
            Assert.Contains("text \"Update available v1.0.0\"", screens[1]);
            Assert.Contains("text \"New: settings kept across a new start", screens[1]);
            Assert.Contains("State_Settings [PageState_Account > PageState_TermsAndCondition]", screens[2]);
            Assert.Contains("text \"Terms of Service\"  @", screens[2]);
        }
    }
}
