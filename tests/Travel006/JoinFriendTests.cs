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

        /// <summary>
        /// From the friend's details (a room's top bar Friends, the friend): the friends list says where he is (the
        /// server's entry: online, the zone's address while he is in a room), so the details show him online in a room,
        /// and Join (the game's leave prompt, Ok) takes the player from the Beach to him in the Plaza; the friend sees him come.
        /// </summary>
        [Fact]
        public async Task TheFriendsDetailsJoinTakesThePlayerFromTheBeachToTheFriendInThePlaza()
        {
            await using GameServer server = await GameServer.StartAsync();
            SmartFoxClient friend = Sfs.Join(server, "1002", 1);
            try
            {
                using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/2");
                player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\n"
                    + "until Panel_FriendsDetail(Clone)/AnimateTran/ButtonGroupParent\nscreen\nclick Join\nuntil \"Leave this space and travel?\"\nclick Ok\n"
                    + "until NameTag_1002/TxtName\nuntil NameTag_1001/TxtName\nuntil \"game states: none (app state Live)\"\nscreen\n");
                // The details' screen, then the one printed in the friend's room.
                string output = await player.SeenAsync("=== screen: scene 'Main'", 2);
                Assert.Contains("text \"Online\"  @UGUI(Clone)/Canvas/Panel_FriendsDetail(Clone)/AnimateTran/InfoRect/TxtStatus", output);
                Assert.Contains("text \"In a room\"  @UGUI(Clone)/Canvas/Panel_FriendsDetail(Clone)/AnimateTran/InfoRect/TxtActivity", output);
                string screen = PlayerRun.LastScreen(output);
                Assert.Contains("game states: none (app state Live)", screen);
                Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_NameTags(Clone)/CachedRT/NameTag_1002/TxtName", screen);
                Sfs.PumpUntil(friend, () => friend.GetActiveRoom().GetUser("1001") != null);
                Assert.Equal("area_1_0", friend.GetActiveRoom().GetName());
                player.End("quit\n");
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
