using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// The daily tasks as a person does them: a visit to a place (a link to area 1 at launch: State_BeginTraveling reports
    /// the visit, task/1/daily/1/update) counts for the "visit" task; in a later session the front end's Daily Tasks
    /// (State_DailyTask, which reports its own opening) lists both tasks done, each claimed in turn (task/1/daily/1/claim);
    /// with every task claimed the day's main task is done, State_DailyTaskRewards claims it and the reward panel shows its gems
    /// and XP; the XP takes the player to level 2 (the server's XP table), and State_Levelup shows the new level and its coins;
    /// after it the app asks for a rating (Panel_AppRate), which goes to no store here.
    /// </summary>
    public class DailyTaskTests
    {
        const string Tasks = "@UGUI(Clone)/Canvas/Panel_DailyTask(Clone)/Panel/";
        const string Cells = Tasks + "ScrollFader/Scroller/Scroller/Container/";
        const string Award = "@UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/";

        /// <summary>After the login: today's daily bonus claimed and left, the market feed left, the front end.</summary>
        public const string PastTheBonus = "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick ContinueButton\nuntil no Panel_AwardItem(Clone)\nuntil Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\n"
            + "until ContinueBtn\nclick ContinueBtn\nuntil Panel_Frontend2(Clone)/TravelCell\n";

        [Fact]
        public async Task AVisitCountsForItsTaskTheTasksAndTheirMainTaskAreClaimedItsXpLevelsUpAndTheAppAsksForARating()
        {
            await using GameServer server = await GameServer.StartAsync();
            string visit = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "quit\n", "--deeplink avakinlife://area/1");
            Assert.Contains("SmartFox status ENTERING_SCENE", visit);

            string output = PlayerRun.Run(server, PlayerRun.LogIn + PastTheBonus + "click BtnDailyTasks\n"
                + "until visit/Active/BtnClaim\nuntil open_tasks/Active/BtnClaim\nscreen\n"
                + "click visit/Active/BtnClaim\nuntil visit/Claimed/TxtRefreshTime\nclick open_tasks/Active/BtnClaim\n"
                + "until Panel_DailyTaskRewards(Clone)/Body/BtnClaim\nscreen\nclick Panel_DailyTaskRewards(Clone)/Body/BtnClaim\n"
                + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\"\nscreen\nclick ContinueButton\nwait 1s\nuntil \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\"\nscreen\nclick ContinueButton\n"
                + "until State_Levelup\nuntil \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\"\nscreen\nclick ContinueButton\nwait 1s\nuntil \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\"\nscreen\n"
                + "click ContinueButton\nuntil BtnAccept\nwait 1s\nscreen\nclick BtnAccept\nuntil no Panel_AppRate(Clone)\nscreen\nquit\n");
            // The list: the visit counted, the opening of the list too; both done and claimable, the main task not begun.
            string list = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_DailyTask(Clone)", StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_DailyTask", list);
            Assert.Contains("text \"Explorer\"  " + Cells + "visit/Active/TxtTitle", list);
            Assert.Contains("text \"30\"  " + Cells + "visit/Active/Rewards/Reward1/TxtValue", list);
            Assert.Contains("button \"Claim\"  " + Cells + "visit/Active/BtnClaim", list);
            Assert.Contains("text \"Check in\"  " + Cells + "open_tasks/Active/TxtTitle", list);
            Assert.Contains("button \"Claim\"  " + Cells + "open_tasks/Active/BtnClaim", list);
            Assert.Contains("text \"0/2\"  " + Tasks + "TxtMainProgress", list);
            // Both claimed: the main task's reward is offered, with what it gives (5 gems, 150 XP).
            string main = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_DailyTaskRewards(Clone)", StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_DailyTask [State_DailyTaskRewards]", main);
            Assert.Contains("text \"Claimed!\"  " + Cells + "open_tasks/Claimed/TxtRefreshTime", main);
            Assert.DoesNotContain("Active/BtnClaim", main);
            Assert.Contains("text \"5\"  @UGUI(Clone)/Canvas/Panel_DailyTaskRewards(Clone)/Body/Rewards/Content/CellPrefab(Clone)/TxtValue", main);
            Assert.Contains("text \"150\"  @UGUI(Clone)/Canvas/Panel_DailyTaskRewards(Clone)/Body/Rewards/Content/CellPrefab(Clone)/TxtValue", main);
            // The main task's reward: 5 gems, then its 150 XP.
            string[] screens = output.Substring(output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_DailyTaskRewards(Clone)", StringComparison.Ordinal))
                .Split("=== screen: scene 'Main'");
            Assert.Equal(7, screens.Length);
            Assert.Contains("text \"Daily Tasks Reward\"  " + Award + "TitleText", screens[1]);
            Assert.Contains("text \"You earned 5 Gems!\"  " + Award + "MessageText", screens[1]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_DailyTask\n", screens[1]);
            Assert.Contains("text \"150 Xp\"  " + Award + "MessageText", screens[2]);
            Assert.DoesNotContain("CurrencyNameText", screens[2]);
            // The level-up: level 2 and its 50 coins (5,000 seeded, 50 of the daily bonus, 20 and 30 of the tasks before it).
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_DailyTask > State_Levelup", screens[3]);
            Assert.Contains("text \"Level Up!\"  " + Award + "TitleText", screens[3]);
            Assert.Contains("text \"You reached a new level!\"  " + Award + "MessageText", screens[3]);
            Assert.Contains("text \"2\"  " + Award + "LevelUpXpText", screens[3]);
            Assert.Contains("text \"You earned 50 Avacoins!\"  " + Award + "MessageText", screens[4]);
            Assert.Contains("text \"5,150\"  " + Award + "Currency/currencyList/Coins/currencyUI/counterUI/TxtValue", screens[4]);
            // After the level-up the app asks for a rating (the configuration's AppRate); rating goes to the store's
            // review, which this build has none of, and the prompt closes, back at the tasks.
            Assert.Contains("button \"Rate us\"  @UGUI(Clone)/Canvas/Panel_AppRate(Clone)/RatePanelTransform/BtnAccept", screens[5]);
            Assert.Contains("button \"Later\"  @UGUI(Clone)/Canvas/Panel_AppRate(Clone)/RatePanelTransform/BtnLater", screens[5]);
            Assert.DoesNotContain("Panel_AwardItem", screens[5]);
            Assert.Contains("App review: no app store review", screens[5]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_DailyTask\n", screens[6]);
            Assert.DoesNotContain("Panel_AppRate", screens[6]);
        }

        /// <summary>Closing the tasks with one done but not claimed asks first (DailyTaskPopup); its Claim claims it.</summary>
        [Fact]
        public async Task ClosingWithATaskDoneButNotClaimedOffersToClaimIt()
        {
            const string Popup = "@UGUI(Clone)/Canvas/Panel_DailyTask(Clone)/Popup/AnimateTransform/";
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PastTheBonus + "click BtnDailyTasks\nuntil open_tasks/Active/BtnClaim\n"
                + "click Panel_DailyTask(Clone)/Panel/BtnClose\nuntil ButtonRight/Button\nscreen\nclick ButtonRight/Button\nuntil open_tasks/Claimed/TxtRefreshTime\nquit\n");
            string asked = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_DailyTask(Clone)/Popup", StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_DailyTask", asked);
            Assert.Contains("text \"Some of your tasks are done but not claimed yet. Claim their rewards before you go?\"  " + Popup + "TextMessage", asked);
            Assert.Contains("button \"Close\"  " + Popup + "ButtonLeft/Button", asked);
            Assert.Contains("button \"Claim\"  " + Popup + "ButtonRight/Button", asked);
            Assert.Contains("until: saw \"open_tasks/Claimed/TxtRefreshTime\"", output);
        }
    }
}
