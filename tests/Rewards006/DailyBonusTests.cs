using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// The daily bonus as a person meets it: after the login the front end puts up the bonus (State_DailyBonus), which
    /// claims today's free day (reward/1/dailybonus/1/claim); the reward panel tells what was earned and its balance rises
    /// from the old one to the new; the day stays claimed, the front end no longer offers the bonus, and a login again the
    /// same day is not offered it; a claim tried again is refused (no advert is ever loaded here, so no doubling is offered
    /// either).
    /// </summary>
    public class DailyBonusTests
    {
        const string Award = "@UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/";

        [Fact]
        public async Task TodaysBonusIsClaimedOnceAndTheBalanceRises()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn
                + "until Panel_AwardItem(Clone)/Currency 90s\nscreen\n"
                + "until \"text \\\"5,050\\\"  " + Award + "Currency\"\nuntil \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\"\nclick ContinueButton\nwait 1s\n"
                + "until \"game states: State_Bootup > State_FrontEnd > State_DailyBonus\"\nuntil \"Day 1 50\"\nscreen\n"
                + "click BtnExit\nuntil ContinueBtn\nclick ContinueBtn\nuntil Panel_Frontend2(Clone)/TravelCell\nscreen\nquit\n");
            // The reward panel: what was earned, the balance before it.
            int before = output.IndexOf("=== screen: scene 'Main'", StringComparison.Ordinal);
            Assert.True(before > 0, "the reward panel's screen");
            string award = output.Substring(before);
            Assert.Contains("text \"Daily Reward\"  " + Award + "TitleText", award);
            Assert.Contains("text \"You earned 50 Avacoins!\"  " + Award + "MessageText", award);
            // The balance counts up from the one before the claim (5,000) to the one after it.
            Match shown = Regex.Match(award, "text \"5,0(\\d\\d)\"  " + Regex.Escape(Award + "Currency/currencyList/Coins/currencyUI/counterUI/TxtValue"));
            Assert.True(shown.Success && int.Parse(shown.Groups[1].Value) <= 50, "the balance on the reward panel");
            Assert.Contains("until: saw \"text \"5,050\"", output);
            // The week after the claim: today's day claimed (no longer pressable), the days to come locked.
            string week = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_DailyBonus(Clone)/BtnExit", StringComparison.Ordinal)));
            Assert.Contains("button \"Day 1 50\" (disabled)  @UGUI(Clone)/Canvas/Panel_DailyBonus(Clone)/PrefabCurrent/ButtonRoot/ButtonPrefab(Clone)/Button", week);
            Assert.Contains("button \"Day 7\" (disabled)", week);
            Assert.DoesNotContain("Panel_AwardItem", week);
            // The front end offers the bonus no more.
            string frontEnd = PlayerRun.LastScreen(output);
            Assert.Contains("Panel_Frontend2(Clone)/TravelCell", frontEnd);
            Assert.DoesNotContain("DailyBonusButton", frontEnd);
            // Its achievement cell shows the first challenge not done yet (the server's tutorial_complete).
            Assert.Contains("text \"Finish the tutorial\"  @UGUI(Clone)/Canvas/Panel_Frontend2(Clone)/TxtAchievementTitle", frontEnd);

            // A login again the same day: the front end comes without the bonus, the balance as the claim left it.
            output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.FrontEnd + "until Panel_Frontend2(Clone)/TravelCell\nscreen\nquit\n");
            Assert.DoesNotContain("State_DailyBonus OnEnter", output);
            Assert.DoesNotContain("Panel_DailyBonus", PlayerRun.LastScreen(output));
            // Tried again all the same: the server refuses a second claim of the day (409).
            string session = await Social006.FriendActionsTests.Session(server, "player@example.com", "password1");
            Assert.Equal((System.Net.HttpStatusCode)409, (await Social006.FriendActionsTests.Call(server, "reward/1/dailybonus/1/claim", null, session)).Item1);
        }
    }
}
