using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Social006
{
    /// <summary>
    /// I07, a profile as a person opens it: the top bar's Profile shows the player's own (State_Profile, Panel_Profile2:
    /// his name, friend code, mood as the server keeps it, collection counts, which the editor's Collection row hides,
    /// and Edit); the Profile button of a friend's details loads the friend's from the server stand-in
    /// (FriendsManager.LoadProfile) with his country, music, hashtag, time as a member, last seen, counts and the actions on him
    /// (message, report, block) and no Edit; I05 from it: Block and Unblock, each answer taking its spinner away, then Close.
    /// </summary>
    public class ProfileTests
    {
        [Fact]
        public async Task TheTopBarShowsMyProfileAndAFriendsDetailsShowHis()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Profile texts set earlier (the editor's web calls): my mood, his country, music and hashtag.
            string me = await FriendActionsTests.Session(server, "player@example.com", "password1");
            await FriendActionsTests.Call(server, "profile/1/profile/1/set", new { mood = "Happy" }, me);
            string friend = await FriendActionsTests.Session(server, "friend@example.com", "password2");
            await FriendActionsTests.Call(server, "profile/1/profile/1/set", new { location = "CAN", favourite_music = "Folk" }, friend);
            var items = System.Text.Json.Nodes.JsonNode.Parse("{\"profile_items\": {\"hashtag\": \"surf\", \"background\": \"\", \"pose\": \"\", \"petkin\": \"\"}, \"profile_stream_details\": {\"Outfit\": {\"priority\": 0, \"visible\": false}}}");
            await FriendActionsTests.Call(server, "profile/1/entries/1/set", new { entries = items }, friend);
            // His badge (as the editor keeps it), shown in his stream.
            var badge = System.Text.Json.Nodes.JsonNode.Parse("{\"selected_badge\": {\"id\": \"badge_newcomer_01\"}, \"profile_stream_details\": {\"Outfit\": {\"priority\": 0, \"visible\": false}, \"Badge\": {\"priority\": 1, \"visible\": true}}}");
            await FriendActionsTests.Call(server, "profile/1/entries/1/set", new { entries = badge }, friend);
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click BtnProfile/Btn\nuntil DetailPanel/TxtFriendCode\nuntil \"text \\\"1\\\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/InfoWidgets/Widget0/TxtValue\"\n"
                + "until \"text \\\"Happy\\\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/InfoWidgets/Widget3/TxtValue\"\nscreen\n"
                + "click DetailPanel/BtnEdit\nuntil CollectionStats/Btn\nclick CollectionStats/Btn\nuntil False/Btn\nclick False/Btn\nuntil \"text \\\"Hidden\\\"  @\"\n"
                + "click Panel_ProfileEdit2(Clone)/BtnClose\nuntil no Panel_ProfileEdit2(Clone)\nscreen\nclick Panel_Profile2(Clone)/BtnClose\nwait 1s\n"
                + "click BtnFriends/Btn\nuntil Container/1002/Btn\nclick Container/1002/Btn\nuntil Unfriend\nclick ButtonGroupParent/ButtonPrefab(Clone)/Button\n"
                + "until \"text \\\"Friend\\\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtName\"\nuntil \"text \\\"1\\\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/ProfileCardWidget/TxtLevel\"\nuntil \"text \\\"0 Days\\\"  @\"\nuntil \"text \\\"Folk\\\"  @\"\nscreen\n"
                // I05 from his profile: Block (its spinner goes with the answer), then Unblock, and the profile is left.
                + "click DetailPanel/BtnBlock\nuntil ButtonHolder/Yes\nclick ButtonHolder/Yes\nuntil DetailPanel/BtnUnblock/Btn\nuntil no Panel_Spinner(Clone) 10s\n"
                + "click DetailPanel/BtnUnblock/Btn\nuntil DetailPanel/BtnBlock\nuntil no Panel_Spinner(Clone) 10s\nclick Panel_Profile2(Clone)/BtnClose\nuntil no Panel_Profile2(Clone) 10s\nquit\n");

            string mine = FriendsListTests.ScreenAfter(output, "until: saw \"DetailPanel/TxtFriendCode\"");
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Profile", mine);
            Assert.Contains("text \"My profile\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtTitle", mine);
            Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtName", mine);
            Assert.Contains("text \"Friend code:\\nF00001001\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtFriendCode", mine);
            Assert.Contains("text \"MOOD\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/InfoWidgets/Widget3/TxtTitle", mine);
            Assert.Contains("text \"Happy\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/InfoWidgets/Widget3/TxtValue", mine);
            Assert.Contains("text \"MEMBER FOR\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/InfoWidgets/Widget1/TxtTitle", mine);
            // His collection, counted by the server from his items and the item database: the loft, six avatar items, two petkins.
            Assert.Contains("text \"1\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/CollectionStats/TxtApartments", mine);
            Assert.Contains("text \"6\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/CollectionStats/TxtClothes", mine);
            Assert.Contains("text \"2\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/CollectionStats/TxtPetkins", mine);
            Assert.Contains("text \"None\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/InfoWidgets/Widget4/TxtValue", mine);
            Assert.Contains("button \"Edit\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/BtnEdit", mine);

            // The editor's Collection row set to Hidden hides my counts (kept in profile_visibility); his still show.
            Assert.DoesNotContain("DetailPanel/CollectionStats", FriendsListTests.ScreenAfter(output, "until: gone \"Panel_ProfileEdit2(Clone)\""));

            string his = PlayerRun.LastScreen(output);
            Assert.Contains("text \"0\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/CollectionStats/TxtPetkins", his);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Friends > State_FriendsDetails > State_Profile", his);
            Assert.Contains("text \"Profile\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtTitle", his);
            Assert.Contains("text \"1\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/ProfileCardWidget/TxtLevel", his);
            // His time as a member, from the profile answer's "created".
            Assert.Contains("text \"0 Days\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/InfoWidgets/Widget1/TxtValue", his);
            Assert.Contains("text \"CANADA\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtLocation", his);
            Assert.Contains("text \"Folk\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/InfoWidgets/Widget5/TxtValue", his);
            // His user entries the profile asks for ("keys"): his hashtag.
            Assert.Contains("text \"#surf\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtHashTag", his);
            // His avatar (the profile answer's body and outfit), named as his outfit names it.
            Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/AvakinPanel/TxtName", his);
            // His stream as he ordered it: his outfit hidden.
            Assert.DoesNotContain("StreamPanel/Content/Outfit", his);
            Assert.Contains("Panel_Profile2(Clone)/StreamPanel/Content/Badge", his);
            // He has called the server: when he was last seen.
            Assert.Matches(@"text ""Last seen \d+m""  @UGUI\(Clone\)/Canvas/Panel_Profile2\(Clone\)/DetailPanel/TxtLastSeen", his);
            Assert.Contains("button \"Message\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/BtnMessage", his);
            Assert.Contains("button \"Block\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/BtnBlock", his);
            Assert.DoesNotContain("DetailPanel/BtnEdit", his);
            Assert.DoesNotContain("TxtFriendCode", his);

            // Blocked and unblocked from his profile: the spinner of each answer goes (State_Profile pops it), and Close leaves.
            Assert.Equal(2, output.Split("until: gone \"Panel_Spinner(Clone)\"").Length - 1);
            Assert.Contains("until: gone \"Panel_Profile2(Clone)\"", output);
        }
    }
}
