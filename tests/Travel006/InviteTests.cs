using System;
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
                string invite = "{\"area_id\":3001,\"room_index\":0,\"owner\":\"1002\",\"scene\":\"apartments/loft\"}";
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
    }
}
