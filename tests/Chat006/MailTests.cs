using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Chat006
{
    /// <summary>H09/H10: the mailbox from the top bar's Mail; a reward mail collected once; a mail written to the friend.</summary>
    public class MailTests
    {
        internal static async Task<(HttpStatusCode, JsonObject)> Call(GameServer server, string route, object body, string jwt = null)
        {
            using var http = new HttpClient();
            var request = new HttpRequestMessage(HttpMethod.Post, server.Url.TrimEnd('/') + "/" + route)
            {
                Content = new StringContent(System.Text.Json.JsonSerializer.Serialize(body ?? new { }), Encoding.UTF8, "application/json"),
            };
            if (jwt != null) request.Headers.Add("X-Norravik-JWTSession", jwt);
            HttpResponseMessage response = await http.SendAsync(request);
            string text = await response.Content.ReadAsStringAsync();
            return (response.StatusCode, string.IsNullOrEmpty(text) ? new JsonObject() : JsonNode.Parse(text) as JsonObject ?? new JsonObject());
        }

        internal static async Task<string> Login(GameServer server, string email, string password)
        {
            (_, JsonObject body) = await Call(server, "auth/1/login/1/email", new { email, password });
            return (string)body["session"]["jwt"];
        }

        [Fact]
        public async Task Mail_ReadsTheMailbox_CollectsTheRewardOnce_AndWritesToTheFriend()
        {
            await using GameServer server = await GameServer.StartAsync();
            // The friend's game runs with her mailbox open while the player writes to her.
            using PlayerRun friendRun = PlayerRun.Start(server);
            friendRun.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1", "password2") + PlayerRun.ToTheFrontEnd
                + "click BtnMail/Btn\nuntil Panel_Mail(Clone)/BtnNew 60s\n");
            await friendRun.SeenAsync("until: saw \"Panel_Mail(Clone)/BtnNew\"");
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click BtnMail/Btn\nuntil \"Welcome to the neighbourhood!\" 60s\nscreen\n"
                // The info button explains the mail.
                + "click BtnInfoRect/BtnInfo\nuntil \"Messages, gifts and invites sent to you arrive here.\" 30s\n"
                // The message opened shows in full and is read.
                + "click Container/5001/Btn\nuntil Panels/MessagePanel/TxtContent\nuntil no Container/5001/ObjUnread/Label 30s\nscreen\n"
                // Then deleted (after its question).
                + "click Panel_Mail(Clone)/BtnDelete\nuntil \"text \\\"Delete this mail?\\\"\"\nclick Yes\nuntil no Container/5001/Btn\n"
                // The game's own welcome mail too.
                + "click Container/0/Btn\nuntil \"Welcome to your mailbox!\\\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/Panels/MessagePanel/TxtContent\"\nscreen\nclick Panel_Mail(Clone)/BtnDelete\nuntil \"Delete this mail?\"\nclick Yes\nuntil no Container/0/Btn\n"
                + "click BtnGifts/Button\nuntil Container/5002/Btn\n"
                // The team's gift (the verified address's) opened, then the friend's gift, collected.
                + "click Container/5003/Btn\nuntil Panels/GiftPanel/TxtSender\nscreen\n"
                + "click Container/5002/Btn\nuntil \"A gift for you\\\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/Panels/GiftPanel/TxtContent\"\nclick Panel_Mail(Clone)/BtnCollect\n"
                + "until \"You earned 250 Avacoins!\" 30s\nscreen\n"
                // The new mail opens with its friend list hidden; Add friends shows it with the friend, and again hides it.
                + "click Panel_Mail(Clone)/BtnNew\nuntil Panel_MailNewMessage(Clone)/BtnSend\nscreen\nclick BtnMoreFriends\nuntil Container/1002/Btn 30s\nscreen\nclick Container/1002/Btn\n"
                + "until no Container/1002/Btn\nclick BtnMoreFriends\nuntil no FriendList/BtnAdd\nuntil \"text \\\"Friend\\\"  @UGUI(Clone)/Canvas/Panel_MailNewMessage(Clone)/RecipientParent/1002/TxtName\"\ntype InputBody Hello from the mailbox\nclick Panel_MailNewMessage(Clone)/BtnSend\nuntil no Panel_MailNewMessage(Clone) 30s\nuntil \"Message sent\"\nscreen\n"
                + "click BtnMessages/Button\nuntil \"No mail\" 30s\nquit\n");

            string mailbox = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Mail(Clone)/BtnDelete")));
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Mail", mailbox);
            Assert.Contains("text \"Welcome to the neighbourhood!\"", mailbox);
            Assert.Contains("until: gone \"Container/5001/ObjUnread/Label\"", output);
            Assert.Contains("text \"Welcome to the neighbourhood!\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/Panels/MessagePanel/TxtContent", mailbox);
            Assert.Contains("text \"(unread)\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/ScrollerRect/Scroller/Scroller/Container/0/ObjUnread/Label", mailbox);
            Assert.DoesNotContain("EmptyListState", mailbox);
            // Report shows only for a mail selected (the friend's), not on the first mailbox screen.
            Assert.Contains("button \"Report\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/BtnReport", mailbox);
            Assert.DoesNotContain("Panel_Mail(Clone)/BtnReport", PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Mail(Clone)/BtnInfoRect/BtnInfo"))));
            // An opened mail's top bar takes the player's picture through the profile pictures and the team's badge, as the list does.
            Assert.DoesNotContain("Unknown scheme for user://", output);
            // The game's own welcome mail and the team's gift come from the system sender: the list and the opened mail name
            // the team (its extra's display name, as State_Mail names a system sender), and the welcome mail offers no reply.
            Assert.Contains("text \"The team\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/ScrollerRect/Scroller/Scroller/Container/0/TxtName", mailbox);
            int welcome = output.IndexOf("until: saw \"Welcome to your mailbox!");
            Assert.True(welcome > 0);
            string welcomeOpened = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Mail(Clone)/BtnDelete", welcome)));
            Assert.Contains("text \"The team\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/Panels/MessagePanel/TxtSender", welcomeOpened);
            Assert.DoesNotContain("Panel_Mail(Clone)/BtnReply", welcomeOpened);
            string teamGift = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Mail(Clone)/ScrollerRect/Scroller/Scroller/Container/5002/Btn")));
            Assert.Contains("text \"The team\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/ScrollerRect/Scroller/Scroller/Container/5003/TxtName", teamGift);
            Assert.Contains("text \"The team\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/Panels/GiftPanel/TxtSender", teamGift);
            // The team's mail is flagged as an admin's (sender_flags), so it offers no Report.
            Assert.DoesNotContain("Panel_Mail(Clone)/BtnReport", teamGift);
            Assert.Contains("until: saw \"text \"Delete this mail?\"\"", output);
            Assert.Contains("until: gone \"Container/5001/Btn\"", output);
            int earned = output.IndexOf("until: saw \"You earned 250 Avacoins!\"");
            Assert.True(earned > 0);
            string collected = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: saw \"Panel_MailNewMessage(Clone)/BtnSend\"", earned)));
            Assert.Contains("You earned 250 Avacoins!", collected);
            // The balance rose by the reward: the seed's 5,000 and the daily bonus (under 100) made less than 5,250.
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock) Assert.True(data.Accounts[1001].Coins >= 5250, "coins " + data.Accounts[1001].Coins);
            string opened = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_MailNewMessage(Clone)/BtnMoreFriends")));
            Assert.Contains("Panel_MailNewMessage(Clone)/BtnSend", opened);
            Assert.DoesNotContain("Panel_MailNewMessage(Clone)/FriendList", opened);
            string listed = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: gone \"Container/1002/Btn\"")));
            Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_MailNewMessage(Clone)/FriendList/Scroller/Scroller/Container/1002/TxtName", listed);
            Assert.Contains("until: gone \"FriendList/BtnAdd\"", output);
            // The friend picked shows as the mail's recipient.
            Assert.Contains("until: saw \"text \"Friend\"  @UGUI(Clone)/Canvas/Panel_MailNewMessage(Clone)/RecipientParent/1002/TxtName\"", output);
            Assert.Contains("until: gone \"Panel_MailNewMessage(Clone)\"", output);
            Assert.Contains("text \"Message sent\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", PlayerRun.LastScreen(output));
            // Read again, the messages stay deleted (the welcome mail's delete asked LiteDB for the type's name, not its id).
            Assert.Contains("until: saw \"No mail\" after", output.Substring(output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Mail(Clone)/Tabs/BtnMessages/Button")));
            Assert.Contains("until: saw \"Messages, gifts and invites sent to you arrive here.\"", output);

            // H10 seen by the friend: her running game lists the mail as it comes (the server's presence hint), unread.
            string seen = PlayerRun.LastScreen(friendRun.End("until \"Hello from the mailbox\" 30s\nscreen\nquit\n"));
            Assert.Contains("text \"Hello from the mailbox\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/ScrollerRect/Scroller/Scroller/Container/", seen);

            // The friend's mailbox holds the mail; the player's reward is paid once.
            string friend = await Login(server, "friend@example.com", "password2");
            (_, JsonObject list) = await Call(server, "msg/1/message/1/list", new { last_accessed = 0 }, friend);
            JsonNode sent = list["messages"].AsArray()[^1];
            Assert.Equal("normal", (string)sent["mail_type"]);
            Assert.Equal(1001, (long)sent["sender_id"]);
            Assert.Equal("Hello from the mailbox", (string)sent["mail_data"]);
            string player = await Login(server, "player@example.com", "password1");
            (HttpStatusCode again, _) = await Call(server, "reward/1/reward/1/receive", new { reward_id = "mail_welcome_gift" }, player);
            Assert.Equal(HttpStatusCode.Conflict, again);
        }

        /// <summary>
        /// H10: a recipient search that matches no friend says so in the friend list (Mail_NoSearchResults), and a search
        /// that then matches lists the friend without it.
        /// </summary>
        [Fact]
        public async Task ARecipientSearchMatchingNoFriend_SaysSo()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click BtnMail/Btn\nuntil Panel_Mail(Clone)/BtnNew 60s\nclick Panel_Mail(Clone)/BtnNew\nuntil Panel_MailNewMessage(Clone)/BtnSend\nclick BtnMoreFriends\nuntil Container/1002/Btn 30s\n"
                + "type InputFilter xyzq\nuntil \"No friends match your search.\" 30s\nscreen\nretype InputFilter fri\nuntil Container/1002/Btn 30s\nscreen\nquit\n");
            string empty = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: saw \"Container/1002/Btn\"", output.IndexOf("until: saw \"No friends match"))));
            Assert.Contains("text \"No friends match your search.\"  @UGUI(Clone)/Canvas/Panel_MailNewMessage(Clone)/FriendList/Scroller/EmptyListInfo/TxtEmpty", empty);
            Assert.DoesNotContain("Container/1002/Btn", empty);
            // The list's empty holder shows only while the list is empty: the friend found, the text is gone.
            string found = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_MailNewMessage(Clone)/FriendList/Scroller/Scroller/Container/1002/TxtName", found);
            Assert.DoesNotContain("No friends match your search.", found);
        }

        [Fact]
        public async Task AFriendsMail_IsRepliedTo_AndReported()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Reply: the mail's sender is the recipient, its text is quoted, and the reply reaches her mailbox.
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click BtnMail/Btn\nuntil Container/5001/Btn 60s\nclick Container/5001/Btn\nuntil Panels/MessagePanel/TxtContent\nclick Panel_Mail(Clone)/BtnReply\n"
                + "until Panel_MailNewMessage(Clone)/ReplyPanel/TxtContent\nuntil Panel_MailNewMessage(Clone)/RecipientParent/1002/TxtName\nscreen\n"
                + "type InputBody Thanks for the welcome\nclick Panel_MailNewMessage(Clone)/BtnSend\nuntil no Panel_MailNewMessage(Clone) 30s\nuntil \"Message sent\"\n"
                // Report: the mail's Report opens the player report (its reason, question and details), sent from the mail.
                + "click Container/5001/Btn\nuntil \"button \\\"Report\\\"  @UGUI(Clone)/Canvas/Panel_Mail(Clone)/BtnReport\"\nclick Panel_Mail(Clone)/BtnReport\n"
                + "until Panel_UserReporting_Front(Clone)/BtnReport\nclick Panel_UserReporting_Front(Clone)/BtnReport\nuntil \"Harassment or bullying\"\nwait 2\nclick Harassment or bullying\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Reason(Clone)/BtnContinue\"\nclick Panel_UserReporting_Reason(Clone)/BtnContinue\n"
                + "until \"In private messages\"\nwait 2\nclick In private messages\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Questions(Clone)/BtnContinue\"\nclick Panel_UserReporting_Questions(Clone)/BtnContinue\n"
                + "until Panel_UserReporting_Details(Clone)/InputField\ntype Panel_UserReporting_Details(Clone)/InputField She keeps sending me rude mail\n"
                + "until \"button \\\"Continue\\\"  @UGUI(Clone)/Canvas/Panel_UserReporting_Details(Clone)/BtnContinue\"\nclick Panel_UserReporting_Details(Clone)/BtnContinue\n"
                + "until Panel_UserReporting_Submit(Clone)/BtnSubmit\nclick Panel_UserReporting_Submit(Clone)/BtnSubmit\nuntil \"Thank you. Your report has been sent.\" 30s\nquit\n");

            string reply = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("typed into UGUI(Clone)/Canvas/Panel_MailNewMessage(Clone)")));
            Assert.Contains("text \"Welcome to the neighbourhood!\"  @UGUI(Clone)/Canvas/Panel_MailNewMessage(Clone)/ReplyPanel/TxtContent", reply);
            Assert.Contains("until: saw \"Message sent\"", output);
            Assert.Contains("until: saw \"Thank you. Your report has been sent.\"", output);

            string friend = await Login(server, "friend@example.com", "password2");
            (_, JsonObject list) = await Call(server, "msg/1/message/1/list", new { last_accessed = 0 }, friend);
            Assert.Equal("Thanks for the welcome", (string)list["messages"].AsArray()[^1]["mail_data"]);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                JsonObject report = Assert.Single(data.Reports);
                Assert.Equal("1002", (string)report["reported_user_id"]);
                Assert.Equal("message", (string)report["location"]);
            }
        }

        [Fact]
        public async Task MailReward_IsReceivedOnlyByWhoseMailHoldsIt_AndOnlyOnce()
        {
            await using GameServer server = await GameServer.StartAsync();
            string friend = await Login(server, "friend@example.com", "password2");
            (HttpStatusCode status, _) = await Call(server, "reward/1/reward/1/receive", new { reward_id = "mail_welcome_gift" }, friend);
            Assert.Equal(HttpStatusCode.NotFound, status);

            string player = await Login(server, "player@example.com", "password1");
            (status, _) = await Call(server, "reward/1/reward/1/receive", new { reward_id = "tutorial_complete" }, player);
            Assert.Equal(HttpStatusCode.NotFound, status);
            (status, JsonObject body) = await Call(server, "reward/1/reward/1/receive", new { reward_id = "mail_welcome_gift" }, player);
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal(250, (long)body["mail_welcome_gift"]["monetary_value"]);
            (status, _) = await Call(server, "reward/1/reward/1/receive", new { reward_id = "mail_welcome_gift" }, player);
            Assert.Equal(HttpStatusCode.Conflict, status);

            // A mail to nobody known is refused.
            (status, _) = await Call(server, "msg/1/message/1/send", new { recipients = new[] { "999999" }, type = "normal", data = new { message = "hi" } }, player);
            Assert.Equal((HttpStatusCode)412, status);
        }
    }
}
