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
                + "drag FriendRequest/Slider 0\nuntil \"text \\\"Nobody\\\"  " + Row + "LabelText\"\npress escape\nuntil no FriendRequest/Slider\nquit\n");

            string page = FriendsListTests.ScreenAfter(output, "until: saw \"FriendRequest/Slider\"");
            Assert.Contains("text \"Who can send me friend requests\"  " + Row + "TxtTitle", page);
            Assert.Contains("text \"Everyone\"  " + Row + "LabelText", page);
            Assert.Contains("until: gone \"FriendRequest/Slider\"", output);

            string player = await FriendActionsTests.Session(server, "player@example.com", "password1");
            (_, System.Text.Json.Nodes.JsonObject entries) = await FriendActionsTests.Call(server, "profile/1/entries/1/get", new { key = "privacy_settings" }, player);
            Assert.Equal(Nobody, entries["entries"]["privacy_settings"]["friend_request_from"].ToJsonString());
            string newcomer = await FriendActionsTests.Session(server, "newcomer@example.com", "password6");
            (HttpStatusCode status, _) = await FriendActionsTests.Call(server, "social/1/friend/1/request", new { user_ids = new[] { "1001" } }, newcomer);
            Assert.Equal((HttpStatusCode)403, status);
        }

        static async Task SetFriendRequestsFrom(GameServer server, string jwt, string option)
        {
            var entries = System.Text.Json.Nodes.JsonNode.Parse("{\"privacy_settings\": {\"friend_request_from\": " + option + ", \"hide_online_status\": false}}");
            (HttpStatusCode status, _) = await FriendActionsTests.Call(server, "profile/1/entries/1/set", new { entries }, jwt);
            Assert.Equal(HttpStatusCode.OK, status);
        }
    }
}
