using System;
using System.Linq;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// The invitee's side of an invite to a room (E06): the invite a friend sends from their loft carries the place
    /// (MessageManager's scene invite: the inviter's LifeGamePlayData under "extra_data"); the player follows its scene
    /// link (handed in as the OS hands a link in), the game's "scene" route travels by that data (State_BeginTraveling,
    /// `me/ri`) and the screen shows the friend's loft with the friend in it.
    /// </summary>
    public class InviteTests
    {
        [Fact]
        public async Task TheInvitesSceneLinkTakesThePlayerToTheInvitingFriendsLoft()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxClient friend = Sfs.Join(server, "1002", 3001);
            try
            {
                string invite = "{\"area_id\":3001,\"room_index\":0,\"owner\":\"1002\",\"scene\":\"Areas/Apartment/a_loft\"}";
                string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\nscreen\nquit\n",
                    "--deeplink avakinlife://scene?extra_data=" + Uri.EscapeDataString(invite));
                Assert.Contains("State_BeginTraveling OnEnter", output);
                Assert.Contains("SmartFox status ENTERING_SCENE", output);
                Assert.Contains("ProcessTime State_BeginTraveling - 3001:", output);
                string screen = PlayerRun.LastScreen(output);
                Assert.Contains("game states: none (app state Live)", screen);
                Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1002/TxtName", screen);
            }
            finally
            {
                friend.Disconnect();
            }
        }

        /// <summary>
        /// The inviter's side (E06) and the invitee's join through it: in the Plaza, the friend's details' Invite sends the
        /// place as an "invite" message (MessageManager.SendInvite, kept and signed by the server for the friend) and says
        /// so; a second press at once is refused. The friend's mail lists it under Invites; its Accept follows the invite's
        /// link (State_BeginTraveling, `me/ri`) to the Plaza, where the player is.
        /// </summary>
        [Fact]
        public async Task AnInviteFromTheFriendsDetailsReachesTheFriendsMailWhoseAcceptTakesHimToThePlayer()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\n"
                + "until Panel_FriendsDetail(Clone)/AnimateTran/ButtonGroupParent\nclick Invite\nuntil \"Invite sent\"\nclick Invite\nuntil Panel_TextTooltip(Clone)/TxtBody\nscreen\n");
            string screen = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
            Assert.Contains("text \"Invite sent\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", screen);
            Assert.Contains("text \"You invited them a moment ago. Try again shortly.\"  @UGUI(Clone)/Canvas/Panel_TextTooltip(Clone)/TxtBody", screen);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            for (int i = 0; i < 50 && InvitesTo(data, 1002) == 0; i++)
            {
                await Task.Delay(100);
            }
            long id;
            lock (data.Lock)
            {
                var invite = data.Accounts[1002].Messages.Single(m => (string)m["mail_type"] == "invite");
                Assert.Equal(1001, (long)invite["sender_id"]);
                Assert.Contains("\"area_id\":1", (string)invite["params_data"]["extra_data"]);
                id = (long)invite["message_id"];
            }

            // The friend's mail: the invite accepted, he joins the player in the Plaza.
            string joined = PlayerRun.LastScreen(PlayerRun.Run(server, Groups006.GroupTests.LogInAs("friend@example.com", "password2")
                + $"click BtnMail/Btn\nuntil Invites\nclick Invites\nuntil Container/{id}/Btn\nclick Container/{id}/Btn\nuntil BtnAccept\nclick Accept\n"
                + "until \"game states: none (app state Live)\" 90s\nuntil NameTag_1001/TxtName\nscreen\nquit\n"));
            Assert.Contains("game states: none (app state Live)", joined);
            Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1001/TxtName", joined);
            Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1002/TxtName", joined);
            player.End("quit\n");
        }

        static int InvitesTo(StubServer.Game.GameData data, long userId)
        {
            lock (data.Lock)
            {
                return data.Accounts[userId].Messages.Count(m => (string)m["mail_type"] == "invite");
            }
        }
    }
}
