using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// The settings' account page (top bar Settings, State_Settings [PageState_Account]) and the jobs that start there.
    /// </summary>
    public class AccountSettingsTests
    {
        /// <summary>From the front end to the settings' account page, once it has filled (the marketplace link's row comes last).</summary>
        public const string ToTheAccountPage = "click BtnSettings/Btn\nuntil Panel_Settings\nclick NavButtonView_Tab_Account\nuntil Settings_ChangePassword\nuntil Settings_UnlinkMarketplace/BtnButton\n";

        const string Page = "UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_Scroller(Clone)/Scroller/Container/";

        /// <summary>
        /// A18: the page shows the player's share code (copied to the clipboard when pressed) and gets a Discord code
        /// from the server, which then shows in its place.
        /// </summary>
        [Fact]
        public async Task TheShareCodeIsShownAndCopiedAndADiscordCodeIsGot()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheAccountPage + "screen\n"
                + "click Settings_ShareableUserCode/BtnButton\nuntil \"Copied to the clipboard\"\n"
                + "click Settings_GetDiscordCode/BtnButton\nuntil Settings_ShowDiscordCode\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Settings [PageState_Account]", screens[0]);
            Assert.Contains("button \"Share code: 1001\"  @" + Page + "Settings_ShareableUserCode/BtnButton", screens[0]);
            Assert.Contains("button \"Get my Discord code\"  @" + Page + "Settings_GetDiscordCode/BtnButton", screens[0]);
            // A09: no voucher (only the store's pack gives one, and no store here sells it), so no Verify my age row.
            Assert.DoesNotContain("Settings_AgeVerification", screens[0]);
            // The toast is up for a moment only: seen while it was.
            Assert.Contains("until: saw \"Copied to the clipboard\"", output);
            string code = System.Text.RegularExpressions.Regex.Match(screens[1], "button \"Discord code: ([0-9A-F]+)\"").Groups[1].Value;
            Assert.Matches("^[0-9A-F]{8}$", code);
            Assert.DoesNotContain("Settings_GetDiscordCode", screens[1]);
        }
            /// <summary>
        /// A15 and A16: the change-password form refuses a wrong current password (its failure popup) and takes the
        /// right one ("Password changed"); linking Steam fails (no Steam client here); PlanetPlay, once linked, shows as
        /// connected; logging out ends the session and starts the game again at its login, where the new password logs in.
        /// </summary>
        [Fact]
        public async Task APasswordChangedWithTheRightOneLogsInAfterALogout()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Field = "InputFieldView(Clone)/InputField#";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToTheAccountPage
                + "click Settings_ChangePassword/BtnArrow\nuntil PageState_ChangePassword\n"
                + "type " + Field + "1 wrongpass\ntype " + Field + "2 newpassword9\ntype " + Field + "3 newpassword8\nwait 5\nscreen\n"
                + "retype " + Field + "3 newpassword9\nwait 5\n"
                + "click PageView_InputFieldForm(Clone)/ConfirmButton/Button\nuntil Panel_Popup(Clone)/RTPopup\nwait 5\nscreen\nclick BtnRight\nwait 1s\n"
                + "retype " + Field + "1 password1\nwait 5\nclick PageView_InputFieldForm(Clone)/ConfirmButton/Button\nuntil \"Password changed\"\nscreen\nuntil no \"Password changed\" 10s\n"
                + "click Settings_SignInSteam/BtnButton\nuntil Panel_Popup(Clone)/RTPopup\nwait 5\nscreen\nclick BtnRight\nwait 1s\n"
                + "click Settings_ConnectToPlanetPlay/BtnButton\nwait 1s\nclick NavButtonView_Tab_General\nwait 1s\nclick NavButtonView_Tab_Account\nuntil \"Connected to PlanetPlay\"\nscreen\n"
                + "click Settings_Logout/BtnArrow\nuntil Panel_Popup(Clone)/RTPopup\nclick Logout\n"
                + PlayerRun.LogIn.Replace("password1", "newpassword9") + PlayerRun.FrontEnd + "quit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("text \"The passwords do not match.\"  @UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_InputFieldForm(Clone)/InputFieldsHolder/InputFieldView(Clone)/HelpText/TxtLabel", screens[0]);
            Assert.Contains("text \"The password could not be changed. Check your current password and try again.\"", screens[1]);
            Assert.Contains("text \"Change password\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", screens[1]);
            Assert.Contains("State_Settings [PageState_Account > PageState_ChangePassword]", screens[1]);
            Assert.Contains("text \"Password changed\"", screens[2]);
            // The toast goes once shown, so a second change's would be seen afresh.
            Assert.Contains("until: gone \"Password changed\"", output);
            // With mail on (MailConfigV2), linking reaches the Steam stand-in, which has no account to link.
            Assert.Contains("text \"The account could not be linked.\"", screens[3]);
            Assert.Contains("button \"Link Steam\"  @" + Page + "Settings_SignInSteam/BtnButton", screens[3]);
            Assert.Contains("State_Settings [PageState_Account]" + System.Environment.NewLine, screens[3]);
            // PlanetPlay linked: the page shows it once opened again.
            Assert.Contains("button \"Connected to PlanetPlay\" (disabled)  @" + Page + "Settings_UnlinkPlanetPlay/BtnButton", screens[4]);
            string logout = output.Substring(output.IndexOf("Logout - clear pre-registration data"));
            Assert.Contains("until: saw \"State_Bootup > State_FrontEnd\"", logout);
            // Logging out throws nothing (LifeClient.OnDestroy disconnected after the SmartFox wrapper had gone).
            Assert.DoesNotContain("Exception", logout.Remove(logout.IndexOf("until: saw \"State_Login [State_LoginWelcome]\"")));
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.True(data.Accounts[1001].CheckPassword("newpassword9"));
            }
        }
    }
}
