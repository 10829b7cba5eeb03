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
        /// <summary>From the front end to the settings' account page.</summary>
        public const string ToTheAccountPage = "click BtnSettings/Btn\nuntil Panel_Settings\nclick NavButtonView_Tab_Account\nuntil Settings_ChangePassword\n";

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
            Assert.Contains("text \"Copied to the clipboard\"", screens[1]);
            string code = System.Text.RegularExpressions.Regex.Match(screens[1], "button \"Discord code: ([0-9A-F]+)\"").Groups[1].Value;
            Assert.Matches("^[0-9A-F]{8}$", code);
            Assert.DoesNotContain("Settings_GetDiscordCode", screens[1]);
        }
    }
}
