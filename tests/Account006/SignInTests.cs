using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A03: the login choice offers the platforms the restricted entries list for this build (LoginChoiceAll); each
    /// platform's sign-in service answers that nobody is signed in, so each shows its failure popup and the choice
    /// stays. A player who logged in once is logged in again at the next start from the token the game saved
    /// (State_LoginUser, ValidateToken); once the server no longer knows the token, the game says the session is no
    /// longer valid and goes back to the login.
    /// </summary>
    public class SignInTests
    {
        [Fact]
        public async Task EachPlatformSignInAnswersSignedOut()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nwait 1s\nscreen\n"
                + "click BtnApple\nuntil \"Your Apple session is no longer valid\"\nscreen\nclick BtnRight\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "click BtnGameCenter\nuntil \"Please sign in to Game Center\"\nscreen\nclick BtnRight\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "click BtnGoogle\nuntil \"We could not sign you in with that account\"\nscreen\nclick BtnRight\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "click BtnSteam\nuntil \"Sign-in failed\"\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            // Each screen is found by what it shows, so a screen printed by a wait that ran out does not shift the others.
            Assert.Contains(screens, screen => screen.Contains("button \"Sign in with Apple\"  @UGUI(Clone)/Canvas/Panel_LoginChoice(Clone)/BtnApple") && !screen.Contains("BtnGuest"));
            Assert.Contains(screens, screen => screen.Contains("text \"Your Apple session is no longer valid. Please log in again.\""));
            Assert.Contains(screens, screen => screen.Contains("text \"Please sign in to Game Center on this device first.\""));
            Assert.Contains(screens, screen => screen.Contains("text \"We could not sign you in with that account. Please try another way.\""));
            Assert.Contains("SteamAccess - no Steam user is logged on.", output);
            Assert.Contains("text \"Sign-in failed\"", PlayerRun.LastScreen(output, "=== screen: "));
            Assert.All(screens.Skip(1), screen => Assert.Contains("game states: State_Bootup > State_Login [State_LoginWelcome > State_LoginChoice]", screen));
        }

        /// <summary>A02/A03 back: the e-mail login's Back returns to the choice, the choice's Back to the welcome.</summary>
        [Fact]
        public async Task TheEmailLoginAndTheChoiceGoBack()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
                + "until EmailInputField/InputField\nclick Panel_LoginViaEmail(Clone)/BtnBack\nuntil no Panel_LoginViaEmail(Clone)\nscreen\n"
                + "until \"button \\\"Back\\\"  @UGUI(Clone)/Canvas/Panel_LoginChoice(Clone)/BtnBack\"\nclick Panel_LoginChoice(Clone)/BtnBack\nuntil no Panel_LoginChoice(Clone)\nscreen\nquit\n");
            Assert.Contains("game states: State_Bootup > State_Login [State_LoginWelcome > State_LoginChoice]", PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked", StringComparison.Ordinal)), "=== screen: "));
            Assert.Contains("game states: State_Bootup > State_Login [State_LoginWelcome]", PlayerRun.LastScreen(output, "=== screen: "));
        }

        [Fact]
        public async Task TheSavedTokenLogsInAgainAndAnUnknownOneIsRefused()
        {
            string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "player-test-" + System.Guid.NewGuid().ToString("N"));
            await using (GameServer server = await GameServer.StartAsync())
            {
                PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.FrontEnd + "quit\n", "--root " + root);
                string again = PlayerRun.Run(server, PlayerRun.FrontEnd + "screen\nquit\n", "--root " + root);
                Assert.Contains("State_LoginUser::AttemptLogin - LoginType:ValidateToken", again);
                Assert.DoesNotContain("clicked", again);
                Assert.Contains("game states: State_Bootup > State_FrontEnd", PlayerRun.LastScreen(again));
            }
            // A fresh server (its data from the seed) has never issued the saved token.
            await using (GameServer fresh = await GameServer.StartAsync())
            {
                string refused = PlayerRun.Run(fresh, "until Panel_Popup(Clone)/RTPopup 90s\nwait 5\nscreen\nclick BtnRight\nuntil \"State_Login [State_LoginWelcome\"\nquit\n", "--root " + root);
                Assert.Contains(" session is no longer valid. Please log in again.\"", PlayerRun.LastScreen(refused, "=== screen: scene 'LoginNew'"));
                Assert.Contains("until: saw \"State_Login [State_LoginWelcome\"", refused);
            }
            System.IO.Directory.Delete(root, true);
        }

        /// <summary>
        /// A guest account (made by the sign-up: no e-mail, no linked platform) is warned on logout that it may be
        /// lost: Link account opens the e-mail link form, Log out anyway (pressable after its delay) logs out; the
        /// login's choice then offers Guest, which logs it in again by its kept token (its terms and age asked first,
        /// as it gave neither at the sign-up).
        /// </summary>
        [Fact]
        public async Task ALoggedOutGuestComesBackThroughTheGuestChoice()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, EmailTests.SignUp + "click BtnSettings/Btn\nuntil Panel_Settings\nclick NavButtonView_Tab_Account\nuntil Settings_LinkEmail\nwait 1s\n"
                + "click Settings_Logout/BtnArrow\nuntil Panel_Popup(Clone)/RTPopup\nclick Logout\nuntil \"button \\\"Link account\\\"  @\"\nclick Link account\nuntil PageState_LinkEmailAddress]\nuntil \"Your e-mail address\"\nscreen\n"
                + "click Panel_Settings(Clone)/TweenTarget/BackButton\nuntil no PageState_LinkEmailAddress\nuntil Settings_Logout/BtnArrow\n"
                + "click Settings_Logout/BtnArrow\nuntil Panel_Popup(Clone)/RTPopup\nclick Logout\nuntil \"Log out anyway\"\nscreen\nuntil \"button \\\"Log out anyway\\\"  @\"\nclick Log out anyway\n"
                + "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnGuest\nscreen\nclick BtnGuest\n"
                + "until Panel_Consent(Clone)/AcceptButton\nclick AcceptButton\nuntil EnterAgeTransform/ContinueButton\ntype AgeSlider 20\nclick EnterAgeTransform/ContinueButton\n" + PlayerRun.FrontEnd + "quit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains(screens, screen => screen.Contains("text \"Your e-mail address\"") && screen.Contains("State_Settings [PageState_Account > PageState_LinkEmailAddress]"));
            // The popup's buttons say what they do (they showed their keys, LinkAccount and LogOutAnyway).
            Assert.Contains(screens, screen => screen.Contains("text \"You may lose this account\"") && screen.Contains("button \"Link account\"") && screen.Contains("button \"Log out anyway\" (disabled)"));
            Assert.Contains(screens, screen => screen.Contains("button \"Guest\"  @UGUI(Clone)/Canvas/Panel_LoginChoice(Clone)/BtnGuest"));
            Assert.Contains("until: saw \"State_Bootup > State_FrontEnd\"", output.Substring(output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_LoginChoice(Clone)/BtnGuest")));
            // The answers that login carried are kept: its next login is not asked again.
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                StubServer.Game.Account account = data.Accounts.Values.Single(a => a.Username == "Rookie");
                Assert.True(account.Consents.IsSupersetOf(data.RequiredConsents) && account.ClaimedAge == 20, string.Join(",", account.Consents) + " " + account.ClaimedAge);
            }
        }
    }
}
