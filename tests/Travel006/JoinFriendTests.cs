using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Xunit;

namespace Tests.Travel006
{
    /// <summary>
    /// Joining a friend where they are (E05): the friend (a second SmartFox client) is in the Plaza; the player follows
    /// the scene link FriendShared.JoinFriend makes ({"Section": "Area", "Friend": id, "SFSAddr": address}, handed in as
    /// the OS hands a link in); the game's "scene" route travels to the friend (State_BeginTraveling, `me/rf`) and the
    /// screen shows the Plaza with the friend there. A friend in no room: the zone refuses and the player stays in the
    /// front end.
    /// </summary>
    public class JoinFriendTests
    {
        static string FriendLink(GameServer server, string friend) => "--deeplink avakinlife://scene?extra_data="
            + Uri.EscapeDataString("{\"Section\":\"Area\",\"Friend\":\"" + friend + "\",\"SFSAddr\":\"127.0.0.1:" + server.SmartFoxPort + "\"}");

        [Fact]
        public async Task TheFriendsSceneLinkTakesThePlayerToTheFriendInThePlaza()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxClient friend = Sfs.Join(server, "1002", 1);
            try
            {
                string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\nscreen\nquit\n", FriendLink(server, "1002"));
                Assert.Contains("State_BeginTraveling OnEnter", output);
                Assert.Contains("SmartFox status ENTERING_SCENE", output);
                string screen = PlayerRun.LastScreen(output);
                Assert.Contains("game states: none (app state Live)", screen);
                Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1002/TxtName", screen);
                Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1001/TxtName", screen);
            }
            finally
            {
                friend.Disconnect();
            }
        }

        [Fact]
        public async Task AFriendInNoRoomCannotBeJoinedAndThePlayerStaysInTheFrontEnd()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server, FriendLink(server, "1002"));
            player.Send(PlayerRun.LogIn);
            await player.SeenAsync("State_BeginTraveling OnExit");
            string output = player.End(PlayerRun.FrontEnd + "screen\nquit\n");
            Assert.Contains("SFS entry failed to join scene", output);
            Assert.DoesNotContain("SmartFox status ENTERING_SCENE", output);
            string screen = PlayerRun.LastScreen(output);
            Assert.Contains("game states: State_Bootup > State_FrontEnd", screen);
            Assert.DoesNotContain("NameTag_1002", screen);
        }
    }
}
