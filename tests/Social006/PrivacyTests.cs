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

        static async Task SetFriendRequestsFrom(GameServer server, string jwt, string option)
        {
            var entries = System.Text.Json.Nodes.JsonNode.Parse("{\"privacy_settings\": {\"friend_request_from\": " + option + ", \"hide_online_status\": false}}");
            (HttpStatusCode status, _) = await FriendActionsTests.Call(server, "profile/1/entries/1/set", new { entries }, jwt);
            Assert.Equal(HttpStatusCode.OK, status);
        }
    }
}
