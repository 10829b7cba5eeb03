using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Social006
{
    /// <summary>
    /// I09 as the server stand-in enforces it: the privacy settings the game pushes (the user entry
    /// "privacy_settings", friend_request_from as PrivacySettings.eOptions) decide whether a player takes friend
    /// requests. The newcomer takes them from nobody: the player's request by friend code is refused with the game's
    /// own message (FriendsManager's FailedDisabled); once he takes them from everyone again, the same code sends it.
    /// </summary>
    public class PrivacyTests
    {
        const string Nobody = "3", Everyone = "0";

        [Fact]
        public async Task ARequestToAPlayerWhoTakesThemFromNobodyIsRefused()
        {
            await using GameServer server = await GameServer.StartAsync();
            string newcomer = await FriendActionsTests.Session(server, "newcomer@example.com", "password6");
            await SetFriendRequestsFrom(server, newcomer, Nobody);

            using PlayerRun run = PlayerRun.Start(server);
            run.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnFriends/Btn\nuntil BtnInvite\nclick Invite\nuntil InitialPage/QuickLinkButton\n"
                + "click QuickLinkButton\nuntil AddViaCodePage/AddQuickLinkInput\ntype AddQuickLinkInput f00001006\nclick AddQuickLinkButton\n"
                + "until \"This player takes no friend requests\"\n");
            string refused = await run.SeenAsync("until: saw \"This player takes no friend requests\"");
            Assert.Contains("until: saw \"This player takes no friend requests\"", refused);

            await SetFriendRequestsFrom(server, newcomer, Everyone);
            string output = run.End("retype AddQuickLinkInput f00001006\nclick AddQuickLinkButton\nuntil \"Friend request sent\"\nquit\n");
            Assert.Contains("until: saw \"Friend request sent\"", output);
        }

        [Fact]
        public async Task ThePrivacyPageTakesFriendRequestsFromNobody_TheServerKeepsItAndRefusesARequest()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Row = "@UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_Scroller(Clone)/Scroller/Container/FriendRequest/";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnSettings/Btn\nuntil NavButtonView_Tab_Account\n"
                + "click NavButtonView_Tab_Account\nuntil Settings_UserPrivacy/BtnArrow\nuntil Settings_UnlinkMarketplace/BtnButton\nclick Settings_UserPrivacy/BtnArrow\nuntil FriendRequest/Slider\nscreen\n"
                + "drag FriendRequest/Slider 0\nuntil \"text \\\"Nobody\\\"  " + Row + "LabelText\"\ndrag PrivateMessages/Slider 0\nuntil \"Friends only\"\npress escape\nuntil no FriendRequest/Slider\npress escape\nuntil no Panel_Settings(Clone)\nquit\n");

            string page = FriendsListTests.ScreenAfter(output, "until: saw \"FriendRequest/Slider\"");
            Assert.Contains("text \"Who can send me friend requests\"  " + Row + "TxtTitle", page);
            Assert.Contains("text \"Everyone\"  " + Row + "LabelText", page);
            Assert.Contains("until: saw \"Friends only\"", output);
            Assert.Contains("until: gone \"FriendRequest/Slider\"", output);

            string player = await FriendActionsTests.Session(server, "player@example.com", "password1");
            (_, System.Text.Json.Nodes.JsonObject entries) = await FriendActionsTests.Call(server, "profile/1/entries/1/get", new { key = "privacy_settings" }, player);
            Assert.Equal(Nobody, entries["entries"]["privacy_settings"]["friend_request_from"].ToJsonString());
            // Whispers from friends only (FriendsOnly, 1), kept with his settings, where the zone reads it.
            // (The settings are saved as they close.)
            string kept = null;
            for (int i = 0; i < 50 && kept == null; i++)
            {
                (_, entries) = await FriendActionsTests.Call(server, "profile/1/entries/1/get", new { key = "life_settings" }, player);
                kept = entries["entries"]?["life_settings"]?["PrivateMessage"]?.ToJsonString();
                await Task.Delay(100);
            }
            Assert.Equal("1", kept);
            string newcomer = await FriendActionsTests.Session(server, "newcomer@example.com", "password6");
            (HttpStatusCode status, _) = await FriendActionsTests.Call(server, "social/1/friend/1/request", new { user_ids = new[] { "1001" } }, newcomer);
            Assert.Equal((HttpStatusCode)403, status);
        }

        /// <summary>
        /// The zone tells the room who may whisper to a player as his game keeps it (his settings' PrivateMessage): the
        /// newcomer takes whispers from friends only, so the player, no friend of his, finds Whisper refused.
        /// </summary>
        [Fact]
        public async Task APlayerWhoTakesWhispersFromFriendsOnly_IsNotWhisperedByOthers()
        {
            await using GameServer server = await GameServer.StartAsync();
            string newcomer = await FriendActionsTests.Session(server, "newcomer@example.com", "password6");
            var settings = System.Text.Json.Nodes.JsonNode.Parse("{\"life_settings\": {\"PrivateMessage\": 1}}");
            Assert.Equal(HttpStatusCode.OK, (await FriendActionsTests.Call(server, "profile/1/entries/1/set", new { entries = settings }, newcomer)).Item1);
            SmartFoxClientAPI.SmartFoxClient other = Travel006.Sfs.Join(server, "1006", 1);
            try
            {
                string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\n"
                    + "until Container/Cell(Clone)\nclick Container/Cell(Clone)#3\nuntil \"This player takes no private messages\"\nscreen\nquit\n", "--deeplink avakinlife://area/1");
                string refused = PlayerRun.LastScreen(output);
                Assert.Contains("This player takes no private messages", refused);
                Assert.DoesNotContain("You are whispering to Newcomer", refused);
            }
            finally
            {
                other.Disconnect();
            }
        }

        /// <summary>
        /// Two players in a room, no friends: the friend takes friend requests from nobody and whispers from friends only
        /// on her privacy page, and the player's menu on her refuses both (the zone passes her new "fr" and "pm" to the
        /// room, which the game checks live).
        /// </summary>
        [Fact]
        public async Task APlayerWhoTurnsFriendRequestsAndWhispersOffInARoom_IsOfferedNeitherThere()
        {
            await using GameServer server = await GameServer.StartAsync();
            string session = await FriendActionsTests.Session(server, "player@example.com", "password1");
            Assert.Equal(HttpStatusCode.OK, (await FriendActionsTests.Call(server, "social/1/friend/1/delete", new { user_ids = new[] { "1002" } }, session)).Item1);
            const string Cell = "  @UGUI(Clone)/Canvas/Panel_ContextMenu(Clone)/Panel/Popup/EnhancedScrollView/Container/Cell(Clone)";
            using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1\n", "password2\n") + PlayerRun.InRoom + "until NameTag_1001 180s\n");
            await friend.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_\"");

            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\nuntil Container/Cell(Clone)\nscreen\n");
            string offered = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
            Assert.Contains("button \"Add friend\"" + Cell, offered);

            friend.Send("click BtnSettings/Btn\nuntil NavButtonView_Tab_Account\nclick NavButtonView_Tab_Account\nuntil Settings_UserPrivacy/BtnArrow\nwait 1s\n"
                + "click Settings_UserPrivacy/BtnArrow\nuntil FriendRequest/Slider\ndrag FriendRequest/Slider 0\nuntil \"text \\\"Nobody\\\"\"\n"
                + "drag PrivateMessages/Slider 0\nuntil \"Friends only\"\npress escape\nuntil no FriendRequest/Slider\npress escape\nuntil no Panel_Settings(Clone)\n");
            await friend.SeenAsync("until: gone \"Panel_Settings(Clone)\"");
            // Whispers from friends only are kept as her settings close.
            string friendSession = await FriendActionsTests.Session(server, "friend@example.com", "password2");
            string kept = null;
            for (int i = 0; i < 50 && kept != "1"; i++)
            {
                (_, System.Text.Json.Nodes.JsonObject entries) = await FriendActionsTests.Call(server, "profile/1/entries/1/get", new { key = "life_settings" }, friendSession);
                kept = entries["entries"]?["life_settings"]?["PrivateMessage"]?.ToJsonString();
                await Task.Delay(100);
            }
            Assert.Equal("1", kept);
            // Add friend, pressed, says so at once (its tooltip) and asks the server nothing; Whisper is refused.
            string output = player.End("click Container/Cell(Clone)#2\nuntil Panel_TextTooltip(Clone)/TxtBody\nscreen\n"
                + "click Container/Cell(Clone)#3\nuntil \"This player takes no private messages\"\nscreen\nquit\n");
            Assert.Contains("text \"This player takes no friend requests\"  @UGUI(Clone)/Canvas/Panel_TextTooltip(Clone)/TxtBody", FriendsListTests.ScreenAfter(output, "until: saw \"Panel_TextTooltip(Clone)/TxtBody\""));
            Assert.DoesNotContain("social/1/friend/1/request failed", output);
            Assert.Contains("until: saw \"This player takes no private messages\"", output);
            Assert.DoesNotContain("You are whispering to Friend", PlayerRun.LastScreen(output));
            friend.End("quit\n");
        }

        static async Task SetFriendRequestsFrom(GameServer server, string jwt, string option)
        {
            var entries = System.Text.Json.Nodes.JsonNode.Parse("{\"privacy_settings\": {\"friend_request_from\": " + option + ", \"hide_online_status\": false}}");
            (HttpStatusCode status, _) = await FriendActionsTests.Call(server, "profile/1/entries/1/set", new { entries }, jwt);
            Assert.Equal(HttpStatusCode.OK, status);
        }
    }
}
