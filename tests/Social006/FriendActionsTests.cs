using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Social006
{
    /// <summary>
    /// I03, I04 and I05 in one session from the friends list's details (State_FriendsDetails, FriendShared,
    /// FriendsManager): the newcomer has asked the player and the player has asked the banned account (web calls);
    /// the player declines the one and cancels the other, favourites his friend and removes him (the confirmation
    /// popup), blocks him from the same details (the friend then cannot ask him, 403) and unblocks him from the
    /// Blocked tab.
    /// </summary>
    public class FriendActionsTests
    {
        [Fact]
        public async Task DeclineCancelFavouriteRemoveBlockAndUnblockFromTheDetails()
        {
            await using GameServer server = await GameServer.StartAsync();
            string newcomer = await Session(server, "newcomer@example.com", "password6");
            string player = await Session(server, "player@example.com", "password1");
            Assert.Equal(HttpStatusCode.OK, (await Call(server, "social/1/friend/1/request", new { user_ids = new[] { "1001" } }, newcomer)).Item1);
            Assert.Equal(HttpStatusCode.OK, (await Call(server, "social/1/friend/1/request", new { user_ids = new[] { "1003" } }, player)).Item1);

            using PlayerRun run = PlayerRun.Start(server);
            run.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnFriends/Btn\nuntil BtnInvite\nclick BtnPending/Button\nuntil Container/1003/Btn\nscreen\n"
                + "click Container/1006/Btn\nuntil \"button \\\"Decline\\\"\"\nclick Decline\nuntil \"Friend request declined\"\n"
                + "click Container/1003/Btn\nuntil \"button \\\"Cancel\\\"\"\nclick Cancel\nuntil \"Friend request cancelled\"\nclick Close\nuntil \"No friend requests\"\nscreen\n"
                + "press escape\nuntil no Panel_Friends(Clone)\nclick BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\nuntil Unfriend\nscreen\nclick BtnFavourite\nuntil \"(favourite)\"\n"
                + "click Close\nuntil Container/1002/ImgFavourite/Mark\nscreen\nclick Container/1002/Btn\nuntil Unfriend\nclick Unfriend\nuntil ButtonHolder/Remove\n"
                + "click ButtonHolder/Remove\nuntil \"button \\\"Block\\\"\"\nscreen\nclick Block\nuntil ButtonHolder/Yes\nclick ButtonHolder/Yes\nuntil \"button \\\"Unblock\\\"\"\n");
            string output = await run.SeenAsync("until: saw \"button \"Unblock\"\"");
            // Blocked: the friend's request is refused.
            string friend = await Session(server, "friend@example.com", "password2");
            Assert.Equal((HttpStatusCode)403, (await Call(server, "social/1/friend/1/request", new { user_ids = new[] { "1001" } }, friend)).Item1);
            output = run.End("click Close\nuntil \"No friends yet\"\nclick BtnBlocked/Button\nuntil Container/1002/Btn\nscreen\n"
                + "click Container/1002/Btn\nuntil \"button \\\"Unblock\\\"\"\nclick Unblock\nuntil \"Nobody blocked\"\nscreen\nquit\n");

            string pending = FriendsListTests.ScreenAfter(output, "until: saw \"Container/1003/Btn\"");
            Assert.Contains("button \"Newcomer\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/ScrollerRect/Scroller/Scroller/Container/1006/Btn", pending);
            Assert.Contains("button \"Banned\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/ScrollerRect/Scroller/Scroller/Container/1003/Btn", pending);
            Assert.Contains("text \"2 requests\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/MultiSelectHeader/TxtFriendCount", pending);
            Assert.Contains("until: saw \"Friend request declined\"", output);
            // The list, shown again after the details, closes on the back key (the front end's quit took it).
            Assert.Contains("until: gone \"Panel_Friends(Clone)\"", output);
            string details = FriendsListTests.ScreenAfter(output, "until: saw \"Unfriend\"");
            Assert.Contains("button \"Message\"", details);
            Assert.Contains("button \"Join\"", details);
            Assert.DoesNotContain("Container/10", FriendsListTests.ScreenAfter(output, "until: saw \"No friend requests\""));
            string favourite = FriendsListTests.ScreenAfter(output, "until: saw \"Container/1002/ImgFavourite/Mark\"");
            Assert.Contains("text \"(favourite)\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/ScrollerRect/Scroller/Scroller/Container/1002/ImgFavourite/Mark", favourite);
            string removed = FriendsListTests.ScreenAfter(output, "until: saw \"button \"Block\"\"");
            Assert.Contains("text \"Friend removed\"", removed);
            Assert.Contains("button \"Add\"", removed);
            Assert.DoesNotContain("Unfriend", removed);
            string blocked = FriendsListTests.ScreenAfter(output, "clicked UGUI(Clone)/Canvas/Panel_Friends(Clone)/ButtonRect/BtnBlocked/Button");
            Assert.Contains("button \"Blocked\" (disabled)", blocked);
            Assert.Contains("Container/1002/Btn", blocked);
            Assert.Contains("text \"1 player\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/MultiSelectHeader/TxtFriendCount", blocked);
            Assert.Contains("text \"Nobody blocked\"", PlayerRun.LastScreen(output));

            // The server kept it all: no relation left with anyone, and the favourite left with the friend.
            (_, JsonObject list) = await Call(server, "social/1/friend/1/list", null, player);
            Assert.Empty(list["friends"].AsArray());
            (_, JsonObject entries) = await Call(server, "profile/1/entries/1/get", new { key = "favourite_friends" }, player);
            Assert.Empty(entries["entries"]["favourite_friends"]["value"].AsArray());
        }

        /// <summary>
        /// I03 taken back: the newcomer asks the player and takes it back while the player has his request open; the
        /// cancel reaches the running game at once (the details drop Accept), and an Accept sent after it is refused by
        /// the server (409, no request left).
        /// </summary>
        [Fact]
        public async Task ARequestTakenBackMeanwhile_LeavesItsDetailsAndAnAcceptIsRefused()
        {
            await using GameServer server = await GameServer.StartAsync();
            string newcomer = await Session(server, "newcomer@example.com", "password6");
            Assert.Equal(HttpStatusCode.OK, (await Call(server, "social/1/friend/1/request", new { user_ids = new[] { "1001" } }, newcomer)).Item1);
            using PlayerRun run = PlayerRun.Start(server);
            run.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnFriends/Btn\nuntil BtnInvite\nclick BtnPending/Button\nuntil Container/1006/Btn\n"
                + "click Container/1006/Btn\nuntil \"button \\\"Accept\\\"\"\n");
            await run.SeenAsync("until: saw \"button \"Accept\"\"");
            Assert.Equal(HttpStatusCode.OK, (await Call(server, "social/1/friend/1/cancel", new { user_ids = new[] { "1001" } }, newcomer)).Item1);
            string output = run.End("until no \"button \\\"Accept\\\"\"\nscreen\nquit\n");
            Assert.Contains("until: gone \"button \"Accept\"\"", output);
            Assert.Contains("button \"Block\"  @UGUI(Clone)/Canvas/Panel_FriendsDetail(Clone)", PlayerRun.LastScreen(output));
            string player = await Session(server, "player@example.com", "password1");
            Assert.Equal(HttpStatusCode.Conflict, (await Call(server, "social/1/friend/1/approve", new { user_ids = new[] { "1006" } }, player)).Item1);
            (_, JsonObject list) = await Call(server, "social/1/friend/1/list", null, newcomer);
            Assert.Empty(list["friends"].AsArray());
        }

        /// <summary>
        /// I04's limit: a player with eleven friends, ten of them his favourites (the configuration's favourite_limit), makes
        /// the eleventh his favourite from its details: it is refused, and a tooltip on the star says why. Two friends
        /// picked in the list then offer their group actions (I01's multi-select).
        /// </summary>
        [Fact]
        public async Task AFavouritePastTheLimitIsRefusedWithATooltip()
        {
            await using GameServer server = await GameServer.StartAsync();
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            long[] favourites = { 1003, 1004, 1005, 1006, 1090, 1091, 1092, 1031, 1032, 1033 };
            lock (data.Lock)
            {
                foreach (long id in favourites)
                {
                    data.Accounts[1001].Friends.Add(id);
                    data.Accounts[id].Friends.Add(1001);
                }
                data.Accounts[1001].UserEntries["favourite_friends"] = new JsonObject { ["value"] = new JsonArray(favourites.Select(id => (JsonNode)id.ToString()).ToArray()) };
            }
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\nuntil Unfriend\n"
                + "click BtnFavourite\nuntil \"Your favourites list is full.\"\nscreen\nclick Close\nuntil no Panel_FriendsDetail(Clone)\n"
                + "click 1002/BtnSelection\nclick 1003/BtnSelection\nuntil \"2 selected\"\nscreen\nclick MultiSelectHeader/BtnAction\nuntil \"2 Users Selected\"\nscreen\n"
                // All eleven picked (the last one below the list's view, after a drag), Message is over the limit (10).
                + "press escape\nuntil no Panel_FriendsDetail(Clone)\nclick 1091/BtnSelection\nclick 1090/BtnSelection\nclick 1006/BtnSelection\nclick 1004/BtnSelection\n"
                + "click 1031/BtnSelection\nclick 1032/BtnSelection\nclick 1092/BtnSelection\nclick 1033/BtnSelection\nuntil \"10 selected\"\n"
                + "drag Panel_Friends(Clone)/ScrollerRect/Scroller/Scroller 1500\nuntil 1005/BtnSelection\nclick 1005/BtnSelection\nuntil \"11 selected\"\n"
                + "click MultiSelectHeader/BtnAction\nuntil \"11 Users Selected\"\nclick Message\nuntil Panel_TextTooltip(Clone)/TxtBody\nscreen\nquit\n");
            Assert.Contains("until: saw \"Your favourites list is full.\"", output);
            // Two picked: the header's action and the details' Message read as texts, not their keys.
            Assert.Contains("button \"Group actions\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/MultiSelectHeader/BtnAction", FriendsListTests.ScreenAfter(output, "until: saw \"2 selected\""));
            Assert.Contains("button \"Message\"  @UGUI(Clone)/Canvas/Panel_FriendsDetail(Clone)/AnimateTran/ButtonGroupParent/ButtonPrefab(Clone)/Button", FriendsListTests.ScreenAfter(output, "until: saw \"2 Users Selected\""));
            Assert.Contains("text \"You can pick up to 10 friends for this.\"  @UGUI(Clone)/Canvas/Panel_TextTooltip(Clone)/TxtBody", PlayerRun.LastScreen(output));
            lock (data.Lock)
            {
                Assert.Equal(10, data.Accounts[1001].UserEntries["favourite_friends"]["value"].AsArray().Count);
            }
        }

        /// <summary>
        /// I05 in a room, two players: the friend's line reaches the player; he blocks her from his friends list there, and
        /// her next line reaches him no more (the web API tells the zone his new blocked list, which it took only at login).
        /// </summary>
        [Fact]
        public async Task APlayerBlockedInARoom_NoLongerReachesHimThere()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Line = "\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/GroupsAndMessages/group chat #PUBLIC/Scroller/Scroller/Container/UIChatMsg(Clone)/TxtMessage";
            using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1\n", "password2\n") + PlayerRun.InRoom + "until NameTag_1001 180s\n"
                + "type Panel_Chat(Clone)/chatControls/InputField hello player\n");
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until \"text \\\"hello player" + Line.Replace("\"", "\\\"") + "\" 90s\n"
                + "click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\nuntil Unfriend\nclick Unfriend\nuntil ButtonHolder/Remove\nclick ButtonHolder/Remove\n"
                + "until \"button \\\"Block\\\"\"\nclick Block\nuntil ButtonHolder/Yes\nclick ButtonHolder/Yes\nuntil \"button \\\"Unblock\\\"\"\nclick Close\nuntil \"No friends yet\"\npress escape\nuntil no Panel_Friends(Clone)\n");
            await player.SeenAsync("until: gone \"Panel_Friends(Clone)\"");

            friend.Send("type Panel_Chat(Clone)/chatControls/InputField still there\nuntil \"text \\\"still there\\\"\"\n");
            await friend.SeenAsync("until: saw \"text \"still there\"\"");
            string output = player.End("wait 1s\nscreen\nquit\n");
            string chat = PlayerRun.LastScreen(output);
            Assert.Contains("text \"hello player" + Line, chat);
            Assert.DoesNotContain("still there", chat);
            friend.End("quit\n");
        }

        internal static async Task<string> Session(GameServer server, string email, string password)
        {
            (HttpStatusCode status, JsonObject body) = await Call(server, "auth/1/login/1/email", new { email, password });
            Assert.Equal(HttpStatusCode.OK, status);
            return (string)body["session"]["jwt"];
        }

        internal static async Task<(HttpStatusCode, JsonObject)> Call(GameServer server, string route, object body = null, string jwt = null)
        {
            using var http = new HttpClient { BaseAddress = new Uri(server.Url) };
            var request = new HttpRequestMessage(HttpMethod.Post, route)
            {
                Content = new StringContent(body == null ? "{}" : System.Text.Json.JsonSerializer.Serialize(body), Encoding.UTF8, "application/json"),
            };
            if (jwt != null)
            {
                request.Headers.Add("X-Norravik-JWTSession", jwt);
            }
            HttpResponseMessage response = await http.SendAsync(request);
            string text = await response.Content.ReadAsStringAsync();
            return (response.StatusCode, string.IsNullOrEmpty(text) ? new JsonObject() : JsonNode.Parse(text).AsObject());
        }
    }
}
