using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Settings006
{
    /// <summary>
    /// O06: links to the game (avakinlife://route/...), handed in at launch (--deeplink) or while running (the
    /// player's deeplink command, as the OS does), each taken by the router's handler for its route.
    /// </summary>
    public class DeepLinkTests
    {
        /// <summary>
        /// A shop link at launch waits for the front end and then opens the shop. While running, a shop link opens the
        /// shop, a link of an unknown route takes the player back to the front end (the game's own answer), a group
        /// link opens the groups.
        /// </summary>
        [Fact]
        public async Task ShopLinksAtLaunchAndWhileRunningThenAnUnknownRouteAndAGroupLink()
        {
            await using GameServer server = await GameServer.StartAsync();
            string atLaunch = PlayerRun.Run(server, PlayerRun.LogIn + "until State_ShopMaster 90s\nscreen\nquit\n", "--deeplink avakinlife://shop");
            Assert.Contains("game states: State_Bootup > State_FrontEnd > State_ShopMaster", PlayerRun.LastScreen(atLaunch));

            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "deeplink avakinlife://shop\nuntil State_ShopMaster\nscreen\n"
                + "deeplink avakinlife://nowhere/at/all\nuntil no State_ShopMaster\nscreen\n"
                + "deeplink avakinlife://groups/Main\nuntil State_Groups\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_ShopMaster", screens[0]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay]" + System.Environment.NewLine, screens[1]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Groups", screens[2]);
        }

        /// <summary>
        /// The other routes while running: fashion's vote and leaderboard (each page's Back comes to the fashion front),
        /// fashion, daily tasks, the reward wheel (its scope), earn coins, the build machine, a failed external checkout
        /// (its popup), an outside web address (opened by the platform), the platform's settings (none here), travel (its
        /// social spots; the chat link is area H's: tests/Chat006) and a paid external checkout (the item's confirmation,
        /// closed by its OK).
        /// </summary>
        [Fact]
        public async Task EachOtherRouteTakesThePlayerToItsPlace()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "deeplink avakinlife://fashion/vote\nuntil Panel_FashionVotingFront(Clone)/BtnJudge\nscreen\nclick Panel_FashionVotingFront(Clone)/BtnBack\nuntil no State_FashionVoting\nscreen\n"
                + "click Panel_FashionFront(Clone)/BtnExit\nuntil no State_Fashion\ndeeplink avakinlife://fashion/leaderboard\nuntil Panel_FashionLeaderboardReward(Clone)/PanelGo/BtnContinue\n"
                + "click Continue\nuntil Leaderboard(Clone)/TextName\nscreen\nclick Panel_FashionLeaderboards(Clone)/BtnBack\nuntil no State_FashionLeaderboards\nscreen\n"
                + "click Panel_FashionFront(Clone)/BtnExit\nuntil no State_Fashion\ndeeplink avakinlife://fashion\nuntil State_Fashion\ndeeplink avakinlife://dailytask\nuntil State_DailyTask\n"
                + "deeplink avakinlife://spinner/Login\nuntil State_RewardWheel\ndeeplink avakinlife://earncoins\nuntil State_EarnCoins\n"
                + "deeplink avakinlife://buildmachine\nuntil State_BuildMachine\n"
                + "deeplink avakinlife://checkoutpaymentnotify?itemIds=7&event=checkout&outcome=FAIL\nuntil State_NativeEComItemOrderFailed\nscreen\n"
                + "deeplink avakinlife://http/https%3A%2F%2Fexample.com%2Fnews\ndeeplink avakinlife://external/settings\nwait 5\n"
                + "deeplink avakinlife://external/other\nwait 5\n"
                + "deeplink avakinlife://travel/SocialSpot\nuntil \"button \\\"Plaza\\\"\"\nscreen\n"
                + "deeplink avakinlife://checkoutpaymentnotify?itemIds=7001&event=checkout&outcome=SUCCESS\nuntil Panel_NativeEComItemOrderConfirmation(Clone)/BtnOk\nscreen\n"
                + "click Panel_NativeEComItemOrderConfirmation(Clone)/BtnOk\nuntil no Panel_NativeEComItemOrderConfirmation\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            // Fashion's vote link opens the voting, its leaderboard link the leaderboards; each Back comes to the fashion front.
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Fashion > State_FashionVoting", screens[0]);
            Assert.Contains("text \"Night Out\"  @UGUI(Clone)/Canvas/Panel_FashionVotingFront(Clone)/TextTitle", screens[0]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Fashion" + System.Environment.NewLine, screens[1]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Fashion > State_FashionLeaderboards", screens[2]);
            Assert.Contains("text \"Retro\"  @UGUI(Clone)/Canvas/Panel_FashionLeaderboards(Clone)/TxtContestTitle", screens[2]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Fashion" + System.Environment.NewLine, screens[3]);
            screens = screens.Skip(4).ToArray();
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Fashion > State_DailyTask > State_RewardWheel"
                + " > State_EarnCoins > State_BuildMachine > State_NativeEComItemOrderFailed", screens[0]);
            Assert.Contains("text \"Your order could not be completed\"", screens[0]);
            Assert.Contains("Application.OpenURL: https://example.com/news", output);
            Assert.Contains("PlatformSettingOpener: no app settings page on LinuxPlayer", output);
            // An external link of another kind opens nothing, not the settings a link before it asked for.
            Assert.Single(output.Split('\n'), line => line.Contains("PlatformSettingOpener: no app settings page"));
            Assert.Contains(" > State_Travel > State_TravelFront > State_TravelSocialSpots", screens[1]);
            Assert.Contains("text \"Logo tee\"  @UGUI(Clone)/Canvas/Panel_NativeEComItemOrderConfirmation(Clone)/NameTMP", screens[2]);
        }
    }
}
