using System.Threading.Tasks;
using StubServer.Game;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// A space's welcome (E09): a visitor entering someone's space is greeted by its welcome message (Panel_Welcome: the
    /// owner, the space's name and message) and OK closes it; the owner in his own space is not greeted, nor a visitor
    /// who turned the apartments' welcome messages off in the settings. In a private space the welcome offers Report (O03).
    /// </summary>
    public class WelcomeTests
    {
        const string Welcome = "@UGUI(Clone)/Canvas/Panel_Welcome(Clone)/panelTransform/canvasGroup/";

        [Fact]
        public async Task AVisitorIsGreetedByTheSpacesWelcome()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_Welcome(Clone)/panelTransform/canvasGroup/acceptButton\nwait 1s\nscreen\n"
                + "click acceptButton\nuntil no Panel_Welcome(Clone)\nquit\n", "--deeplink avakinlife://area/3001");
            string greeted = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Friend\"  " + Welcome + "titleLabel", greeted);
            Assert.Contains("text \"Friend's Loft\"  " + Welcome + "spaceNameLabel", greeted);
            Assert.Contains("text \"Welcome to my loft!\"  " + Welcome + "welcomeMessageLabel", greeted);
            Assert.Contains("button \"OK\"  " + Welcome + "acceptButton", greeted);
            Assert.Contains("until: gone \"Panel_Welcome(Clone)\"", output);
            Assert.DoesNotContain("reportButton", greeted);

            // In a private space the welcome offers Report (UserReporting_UGC's enabled_welcome_message): the home's report.
            GameWebModule module = GameWebModule.Of(server.App);
            lock (module.Data.Lock)
            {
                module.Data.Areas["3001"].Header["t"] = "private";
            }
            string report = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until " + Welcome.Substring(1) + "reportButton\nclick reportButton\n"
                + "until ApartmentReportType_Name\nscreen\nquit\n", "--deeplink avakinlife://area/3001");
            string kinds = PlayerRun.LastScreen(report);
            Assert.Contains("game states: State_UserReporting [State_UserReportingType]", kinds);
            Assert.Contains("text \"What about this home are you reporting?\"", kinds);
        }

        [Fact]
        public async Task NeitherTheOwnerNorAVisitorWhoTurnedWelcomesOffIsGreeted()
        {
            await using GameServer server = await GameServer.StartAsync();
            string owner = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until cell_SpaceInfo/Button\nwait 1s\nscreen\nquit\n",
                "--deeplink avakinlife://area/3002");
            string home = PlayerRun.LastScreen(owner);
            Assert.Contains("Panel_LiveDrawer(Clone)", home);
            Assert.DoesNotContain("Panel_Welcome", home);

            string visitor = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnSettings/Btn\nuntil Settings_ApartmentWelcomeMessage/ToggleWidget/Button\n"
                + "wait 1s\nclick Settings_ApartmentWelcomeMessage/ToggleWidget/Button\nwait 1s\ndeeplink avakinlife://area/3001\n" + PlayerRun.InRoom
                + "until cell_SpaceInfo/Button\nwait 1s\nscreen\nquit\n");
            string loft = PlayerRun.LastScreen(visitor);
            Assert.Contains("Panel_LiveDrawer(Clone)", loft);
            Assert.DoesNotContain("Panel_Welcome", loft);
        }
    }
}
