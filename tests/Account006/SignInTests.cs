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
                Assert.Contains("text \"Your Avakin Life session is no longer valid. Please log in again.\"", PlayerRun.LastScreen(refused, "=== screen: scene 'LoginNew'"));
                Assert.Contains("until: saw \"State_Login [State_LoginWelcome\"", refused);
            }
        }
    }
}
