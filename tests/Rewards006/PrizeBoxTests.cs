using System;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Rewards006
{
    /// <summary>
    /// L09 a prize box: the e-mail verification's reward mail waits under the mailbox's Gifts; Collect receives its reward
    /// (reward/1/reward/1/receive) and the game opens the prize box (State_PrizeBox); pressing the box opens it and the
    /// reward panel shows what was awarded; continuing closes the box and the mail is gone. The server pays it once.
    /// </summary>
    public class PrizeBoxTests
    {
        const string Balance = "@UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/Currency/currencyList/Coins/currencyUI/counterUI/TxtValue";

        [Fact]
        public async Task TheVerifiedMailsPrizeBoxOpensOnItsAwardedCoins_PaidOnce()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click BtnMail/Btn\nuntil \"Welcome to the neighbourhood!\" 60s\nclick BtnGifts/Button\nuntil Container/5003/Btn\nclick Container/5003/Btn\n"
                + "until Panel_Mail(Clone)/BtnCollect\nclick Panel_Mail(Clone)/BtnCollect\nuntil Panel_PrizeBox(Clone)/TransBoxBody 30s\nscreen\n"
                + "click TransBoxBody\nuntil \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 30s\nuntil \"text \\\"5,150\\\"  " + Balance + "\"\nscreen\n"
                + "click Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_PrizeBox(Clone) 30s\nscreen\nquit\n");

            string box = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_PrizeBox(Clone)/TransBoxBody", StringComparison.Ordinal)));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Mail > State_PrizeBox", box);
            Assert.Contains("text \"You have a prize!\"", box);
            Assert.Contains("text \"Tap to open\"", box);
            // The mailbox's first-visit note, over it.
            Assert.Contains("text \"Messages and gifts from your friends arrive here.\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText", box);
            string opened = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/ContinueButton", StringComparison.Ordinal)));
            Assert.Contains("text \"You earned 100 Avacoins!\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/MessageText", opened);
            // The balance after it: the 5,050 of the day's bonus and the 100 of the box.
            Assert.Contains("until: saw \"text \"5,150\"  " + Balance, output);
            string after = PlayerRun.LastScreen(output);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Mail", after);
            Assert.DoesNotContain("State_PrizeBox", after);
            Assert.DoesNotContain("Container/5003", after);

            string player = await Chat006.MailTests.Login(server, "player@example.com", "password1");
            (HttpStatusCode again, _) = await Chat006.MailTests.Call(server, "reward/1/reward/1/receive", new { reward_id = "avakin_validate_account_email" }, player);
            Assert.Equal(HttpStatusCode.Conflict, again);
            // Paid, the e-mail validation's challenge is complete, so the offers and the account page stop asking for it.
            (_, JsonObject challenges) = await Chat006.MailTests.Call(server, "challenge/1/challenge/1/list", new { project = "AvakinLife", version = 0 }, player);
            Assert.Contains("{\"name\":\"avakin_validate_account_email\",\"completed\":true}", challenges.ToJsonString());
        }
    }
}
