using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// The reward wheel as a person spins it: the front end's Reward Wheel button (the login wheel the server set up,
    /// reward/1/spinner/1/config) opens State_RewardWheel with the wheel's prizes; Spin for free asks the server to draw
    /// the prize (reward/1/spinner/1/claim), the wheel stops on it and the reward panel tells it, the balance after it;
    /// then the wheel waits for the next day, its values hidden and its spin refused until then.
    /// </summary>
    public class RewardWheelTests
    {
        const string Wheel = "@UGUI(Clone)/Canvas/Panel_RewardSpinner(Clone)/";
        const string Award = "@UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/";

        [Fact]
        public async Task TheServerDrawsThePrizeAndTheWheelWaitsForTheNextDay()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + DailyTaskTests.PastTheBonus
                + "click RewardSpinnerButton/Btn\nuntil \"button \\\"Spin for free\\\"  @\"\nclick infoButton\nuntil Panel_Speech(Clone)/Overlay\nscreen\n"
                + "click Panel_Speech(Clone)/Overlay\nuntil no Panel_Speech(Clone)/Overlay\nclick actionButton\n"
                + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\"\nscreen\nclick ContinueButton\nuntil \"Next spin in\"\nscreen\nquit\n");
            // The wheel: its prizes, free to spin, the balance before (5,050 after the daily bonus).
            string wheel = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_RewardSpinner(Clone)/actionButton", StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_RewardWheel", wheel);
            Assert.Contains("text \"Spin the wheel!\"  " + Wheel + "rewardTitle", wheel);
            Assert.Contains("text \"10\"  " + Wheel + "wheelTransform/WS_0/Rotation/Text", wheel);
            Assert.Contains("text \"5\"  " + Wheel + "wheelTransform/WS_5/Rotation/Text", wheel);
            Assert.Contains("text \"5,050\"  " + Wheel + "currencyUI/currencyList/Coins/currencyUI/counterUI/TxtValue", wheel);
            // Its info button explains it.
            Assert.Contains("text \"Spin the wheel once a day for a free prize.\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText", wheel);
            // The prize the server drew, one of the wheel's, and the balance with it.
            string award = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/ContinueButton", StringComparison.Ordinal)));
            Assert.Contains("text \"Reward Wheel\"  " + Award + "TitleText", award);
            Match prize = Regex.Match(award, "text \"You won (\\d+) (Avacoins|Gems)!\"  " + Regex.Escape(Award + "MessageText"));
            Assert.True(prize.Success, "the prize on the reward panel");
            int amount = int.Parse(prize.Groups[1].Value);
            bool coins = prize.Groups[2].Value == "Avacoins";
            Assert.Contains(coins ? new[] { 10, 25, 50, 100 } : new[] { 2, 5 }, a => a == amount);
            Assert.Contains(string.Format("text \"{0:N0}\"  {1}currencyUI/currencyList/{2}/currencyUI/counterUI/TxtValue", (coins ? 5050 : 100) + amount, Wheel, coins ? "Coins" : "Gems"), award);
            // The wheel after the spin: its values hidden, no spin until the next day (hours and minutes, minutes and
            // seconds in the last hour of the day, seconds alone in its last minute).
            string after = PlayerRun.LastScreen(output);
            Assert.Matches("button \"Next spin in (\\d+h \\d+m|\\d+m \\d+s|\\d+s)\" \\(disabled\\)  " + Regex.Escape(Wheel + "actionButton"), after);
            Assert.Contains("text \"???\"  " + Wheel + "wheelTransform/WS_0/Rotation/Text", after);
            Assert.DoesNotContain("Spin for free", after);
        }

        [Fact]
        public async Task AWheelSpunInAnotherGameIsFetchedAgainAndWaits()
        {
            // The same account spins in another game while this one shows the free wheel: this one's spin is refused (409)
            // and the wheel it reopens is the server's, waiting for the next day.
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + DailyTaskTests.PastTheBonus + "click RewardSpinnerButton/Btn\nuntil \"button \\\"Spin for free\\\"  @\"\n");
            await player.SeenAsync("until: saw \"button \"Spin for free\"  @\"");
            PlayerRun.Run(server, PlayerRun.LogIn + "until Panel_Frontend2(Clone)/TravelCell 90s\nclick RewardSpinnerButton/Btn\nuntil \"button \\\"Spin for free\\\"  @\"\n"
                + "click actionButton\nuntil \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\"\nquit\n");
            string output = player.End("click actionButton\nuntil \"Next spin in\"\nscreen\nquit\n");
            Assert.Contains("reward/1/spinner/1/claim failed: 409", output);
            string after = PlayerRun.LastScreen(output);
            Assert.Matches("button \"Next spin in (\\d+h \\d+m|\\d+m \\d+s|\\d+s)\" \\(disabled\\)  " + Regex.Escape(Wheel + "actionButton"), after);
            Assert.DoesNotContain("Spin for free", after);
        }

        [Fact]
        public async Task ASpinTheServerDoesNotAnswerIsToldAndTheWheelCloses()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(PlayerRun.LogIn + DailyTaskTests.PastTheBonus + "click RewardSpinnerButton/Btn\nuntil \"button \\\"Spin for free\\\"  @\"\n");
            await player.SeenAsync("until: saw \"button \"Spin for free\"  @\"");
            await server.App.StopAsync();
            string output = player.End("click actionButton\nuntil PopupBottomView_LeftRightButtons(Clone)/BtnRight\nscreen\nquit\n");
            string told = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Something went wrong\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", told);
            Assert.Contains("text \"The wheel could not be spun. Please try again later.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", told);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay]\n", told);
        }
    }
}
