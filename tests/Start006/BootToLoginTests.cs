using System.Threading.Tasks;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// The game's start as a person runs it: the player (its own program) loads the first scene and
    /// the game boots through State_Bootup and State_InitialiseGame to the login screen, logs in there
    /// by e-mail (a wrong password refused, the mended one let in) and loads the main scene into the front end, or, with no server to answer, stops on the boot error screen,
    /// whose Retry (a click typed into the player) runs the failed step again.
    /// </summary>
    public class BootToLoginTests
    {
        [Fact]
        public async Task BootsToTheLoginScreen()
        {
            await using GameServer server = await GameServer.StartAsync();
            string screen = PlayerRun.Run(server, "until \"State_Login [State_LoginWelcome]\" 90s\nscreen\nquit\n");
            Assert.Contains("game states: State_Bootup > State_Login [State_LoginWelcome]", screen);
            Assert.Contains("Panel_LoginWelcome", screen);
            Assert.DoesNotContain("Panel_BootupError", screen);
        }

        [Fact]
        public async Task AWrongPasswordIsRefusedAndTheMendedOneLogsInAndLoadsTheMainScene()
        {
            await using GameServer server = await GameServer.StartAsync();
            string wrong = PlayerRun.LogIn.Replace("password1", "password2");
            string output = PlayerRun.Run(server, wrong + "until \"Login failed\"\nscreen\nclick BtnRight\nuntil \"State_LoginViaEmail]\"\n"
                + "retype PasswordInputField/InputField password1\nclick SubmitButton\n" + PlayerRun.FrontEnd + "screen\nquit\n");
            string refused = PlayerRun.LastScreen(output, "=== screen: scene 'LoginNew'");
            Assert.Contains("text \"The e-mail address or password is not right.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)", refused);
            Assert.Contains("State_LoginViaEmail > State_LoginUser]", refused);
            string screen = PlayerRun.LastScreen(output);
            Assert.Contains("=== screen: scene 'Main'", screen);
            Assert.Contains("game states: State_Bootup > State_FrontEnd", screen);
        }

        [Fact]
        public void WithoutTheServerTheBootStopsOnItsErrorScreenAndRetryTriesAgain()
        {
            string output = PlayerRun.Run(null, "until State_BootupError 90s\nscreen\nclick BtnRetry\nuntil \"LocalLaunchParams: failed (2)\"\nscreen\nquit\n");
            Assert.Contains("State_InitialiseGame > State_BootupError", output);
            Assert.Contains("LocalLaunchParams: failed (1)", output);
            Assert.Contains(" is temporarily unavailable", output);
            Assert.Contains("button \"Retry\"  @UGUI(Clone)/Canvas/Panel_BootupError(Clone)/BtnRetry", output);
            Assert.Contains("clicked UGUI(Clone)/Canvas/Panel_BootupError(Clone)/BtnRetry", output);
            Assert.Contains("until: saw \"LocalLaunchParams: failed (2)\"", output);
        }
    }
}
