using System;
using System.Collections;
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
        /// The friend goes on to his loft and Join takes the player there too: back in the front end, Open's History lists
        /// the loft (first, the newest) beside the Plaza joined through him and the Beach entered by id; Favourite marks it,
        /// Enter joins it.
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

                friend.SendXtMessage("me", "rr", new Hashtable { { "id", 3001 }, { "ri", 0 } });
                Sfs.PumpUntil(friend, () => friend.GetActiveRoom()?.GetName() == "area_3001_0");
                player.Send("click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\nuntil Panel_FriendsDetail(Clone)/AnimateTran/ButtonGroupParent\n"
                    + "click Join\nuntil \"Leave this space and travel?\"\nclick Ok\nuntil \"text \\\"Friend's Loft\\\"  @UGUI(Clone)/Canvas/Panel_Welcome(Clone)\"\n"
                    + "click cell_Exit/Button\nuntil Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_ColoredButton(Clone)/ButtonHolder/Ok\nclick Ok\n"
                    + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\nuntil no Panel_DailyBonus(Clone)\n"
                    + "click Panel_Frontend2(Clone)/TravelCell\nuntil OpenItem/Btn\nclick Open\nuntil \"button \\\"Stan's Studio\\\"\"\nclick HistoryBtn\nuntil no \"button \\\"Stan's Studio\\\"\"\n"
                    + "until \"button \\\"Friend's Loft\\\"\"\nuntil \"button \\\"Beach\\\"\"\nscreen\nclick Favourite\nuntil \"In favourites\"\nscreen\n");
                const string Cells = "@UGUI(Clone)/Canvas/Panel_TravelOpen(Clone)/SideBarRect/SideBar/EnhancedScroller/Container/Cell(Clone)/";
                string history = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 3));
                int loft = history.IndexOf("button \"Friend's Loft\"  " + Cells + "Btn", StringComparison.Ordinal);
                int selected = history.IndexOf("text \"Selected\"  " + Cells + "SelectHighlight/Label", StringComparison.Ordinal);
                int plaza = history.IndexOf("button \"Plaza\"  " + Cells + "Btn", StringComparison.Ordinal);
                int beach = history.IndexOf("button \"Beach\"  " + Cells + "Btn", StringComparison.Ordinal);
                Assert.True(loft >= 0 && selected > loft && plaza > selected && beach > loft, history);
                string favourite = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 4));
                int mark = favourite.IndexOf("text \"In favourites\"  " + Cells + "FavouriteFill/Label", StringComparison.Ordinal);
                Assert.True(mark > favourite.IndexOf("button \"Friend's Loft\"", StringComparison.Ordinal) && mark < favourite.IndexOf("button \"Plaza\"", StringComparison.Ordinal), favourite);
                Sfs.PumpUntil(friend, () => friend.GetActiveRoom().GetUser("1001") == null);
                player.Send("click Panel_TravelOpen(Clone)/BtnEnter\n" + PlayerRun.InRoom);
                Sfs.PumpUntil(friend, () => friend.GetActiveRoom().GetUser("1001") != null);
                player.End("quit\n");
            }
            finally
            {
                friend.Disconnect();
            }
        }

        /// <summary>
        /// From the friend's details in the front end, the friend in no room: Join says he can't be joined there and
        /// the player stays in the front end.
        /// </summary>
        [Fact]
        public async Task TheFriendsDetailsJoinOfAFriendInNoRoomSaysHeCannotBeJoined()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\n"
                + "until Panel_FriendsDetail(Clone)/AnimateTran/ButtonGroupParent\nclick Join\nuntil \"You can't join this friend where they are right now.\" 20s\nscreen\nquit\n");
            Assert.Contains("until: saw \"You can't join this friend where they are right now.\"", output);
            Assert.DoesNotContain("State_BeginTraveling", output);
            Assert.Contains("game states: State_Bootup > State_FrontEnd", PlayerRun.LastScreen(output));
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
