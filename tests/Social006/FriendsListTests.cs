using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Social006
{
    /// <summary>
    /// I01, the friends list as a person opens it: the top bar's Friends button (TopBarManager pushes State_Friends,
    /// FriendsManager.LoadFriends reads the server stand-in's list) shows the seeded friend; the Pending and Blocked
    /// tabs their empty lists; a search over the names finds the friend, another finds nobody, and the search's Back shows the list again with the field emptied; ticking a row selects it.
    /// </summary>
    public class FriendsListTests
    {
        [Fact]
        public async Task TheTopBarsFriendsShowsTheFriendTabsSearchAndSelection()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click BtnFriends/Btn\nuntil Container/1002/Btn\nscreen\n"
                + "click BtnPending/Button\nuntil \"No friend requests\"\nclick BtnBlocked/Button\nuntil \"Nobody blocked\"\n"
                + "click BtnFriend/Button\nuntil Container/1002/Btn\ntype SearchController/Input fri\nuntil \"1 found\"\nscreen\n"
                + "retype SearchController/Input zzz\nuntil \"0 found\"\nscreen\n"
                + "click Panel_Friends(Clone)/BtnBack\nuntil BtnInvite 10s\nscreen\nclick 1002/BtnSelection\nuntil \"1 selected\"\nscreen\n"
                + "type SearchController/Input fri\nuntil \"1 found\" 10s\nquit\n");

            string list = ScreenAfter(output, "until: saw \"Container/1002/Btn\"");
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Friends", list);
            Assert.Contains("text \"Friends\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/HeaderAdjuster/TxtTitle", list);
            Assert.Contains("button \"Friend\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/ScrollerRect/Scroller/Scroller/Container/1002/Btn", list);
            // One friend is counted by the friend tab's own singular, not the Blocked tab's ("1 player").
            Assert.Contains("text \"1 friend\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/MultiSelectHeader/TxtFriendCount", list);
            Assert.Contains("until: saw \"No friend requests\"", output);
            Assert.Contains("until: saw \"Nobody blocked\"", output);

            string search = ScreenAfter(output, "until: saw \"1 found\"");
            Assert.Contains("text \"Search users\"", search);
            Assert.Contains("Container/1002/Btn", search);
            // A search that finds nobody says so (it showed the key Friends_Empty_Search).
            Assert.Contains("text \"Nobody matches your search\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/EmptyState/TxtTitle", ScreenAfter(output, "until: saw \"0 found\""));
            // The search's Back (BtnBack) shows the friends list again.
            Assert.Contains("button \"Back\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/BtnBack", ScreenAfter(output, "until: saw \"0 found\""));
            string back = ScreenAfter(output, "until: saw \"BtnInvite\"");
            Assert.Contains("button \"Friend\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/ScrollerRect/Scroller/Scroller/Container/1002/Btn", back);
            Assert.DoesNotContain("Panel_Friends(Clone)/BtnBack", back);
            // Back empties the search field (it kept "zzz"), so the next search is by its own text.
            Assert.Contains("input \"\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/SearchRect/SearchController/Input", back);
            Assert.Contains("until: saw \"1 found\"", output.Substring(output.IndexOf("until: saw \"1 selected\"")));

            string selected = PlayerRun.LastScreen(output);
            Assert.Contains("text \"(1 selected)\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/MultiSelectHeader/TxtSelectionCount", selected);
            Assert.Contains("button \"Select (selected)\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/ScrollerRect/Scroller/Scroller/Container/1002/BtnSelection", selected);
        }

        /// <summary>
        /// I01–I03 while the list is open: another player's request reaches the player's Pending tab at once (the web
        /// API pushes a friend envelope on his message socket, on which FriendsManager reads the list again), and his
        /// taking it back clears it.
        /// </summary>
        [Fact]
        public async Task ARequestAndItsCancelReachTheOpenPendingTabAtOnce()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun run = PlayerRun.Start(server);
            run.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnFriends/Btn\nuntil BtnInvite\nclick BtnPending/Button\nuntil \"No friend requests\"\n");
            await run.SeenAsync("until: saw \"No friend requests\"");
            string asker = await FriendActionsTests.Session(server, "newcomer@example.com", "password6");
            await FriendActionsTests.Call(server, "social/1/friend/1/request", new { user_ids = new[] { "1001" } }, asker);
            run.Send("until Container/1006/Btn\nscreen\n");
            await run.SeenAsync("until: saw \"Container/1006/Btn\"");
            await FriendActionsTests.Call(server, "social/1/friend/1/cancel", new { user_ids = new[] { "1001" } }, asker);
            string output = run.End("until \"No friend requests\"\nquit\n");

            Assert.Contains("until: saw \"Container/1006/Btn\"", output);
            Assert.Contains("button \"Newcomer\"  @UGUI(Clone)/Canvas/Panel_Friends(Clone)/ScrollerRect/Scroller/Scroller/Container/1006/Btn", PlayerRun.LastScreen(output));
            Assert.Equal(2, output.Split("until: saw \"No friend requests\"").Length - 1);
        }

        /// <summary>The screen print that follows the first line holding this text.</summary>
        internal static string ScreenAfter(string output, string text)
        {
            int at = output.IndexOf(text, StringComparison.Ordinal);
            Assert.True(at >= 0, "not seen: " + text);
            int screen = output.IndexOf("=== screen:", at, StringComparison.Ordinal);
            Assert.True(screen >= 0, "no screen after: " + text);
            int end = output.IndexOf("game states:", screen, StringComparison.Ordinal);
            return output.Substring(screen, end < 0 ? output.Length - screen : output.IndexOf('\n', end) - screen);
        }
    }
}
