using System.Threading.Tasks;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// Chat in the room as a person does it: the player, launched with a link to a space
    /// (avakinlife://area/1), logs in by e-mail and joins the area's room; a line typed into the chat
    /// panel's input (ending as Enter does) goes through the game's own code (LifeChatSystem, LifeClient.SendChatMsg,
    /// a SmartFox public message to the server stand-in), comes back from the room and shows in the chat panel's list.
    /// </summary>
    public class RoomChatTests
    {
        const string ChatList = "@UGUI(Clone)/Canvas/Panel_Chat(Clone)/GroupsAndMessages/group chat #PUBLIC/Scroller/Scroller/Container/UIChatMsg(Clone)/TxtMessage";

        [Fact]
        public async Task ALineTypedIntoTheChatInTheRoomComesBackAndShowsInTheChatList()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "screen\ntype Panel_Chat(Clone)/chatControls/InputField hello room\n"
                + "until \"text \\\"hello room\\\"\"\nscreen\n" + EmojiPicked + "quit\n", "--deeplink avakinlife://area/1");
            int typed = output.IndexOf("typed into UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField", System.StringComparison.Ordinal);
            int first = output.LastIndexOf("=== screen: scene 'Main'", typed, System.StringComparison.Ordinal);
            int emoji = output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/EmojiButton", System.StringComparison.Ordinal);
            Assert.True(emoji > typed, output);
            int second = output.LastIndexOf("=== screen: scene 'Main'", emoji, System.StringComparison.Ordinal);
            Assert.True(first >= 0 && second > typed, output);
            // In the room, before typing: the public conversation is open and holds no such line.
            string before = output.Substring(first, typed - first);
            Assert.Contains("game states: none (app state Live)", before);
            Assert.Contains("text \"Public chat\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/titlePanel/TxtTitle", before);
            Assert.DoesNotContain("hello room", before);
            Assert.Contains("typed into UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField", output);
            // After: the line came back from the room and shows in the chat list; the input is empty again.
            string after = output.Substring(second, emoji - second);
            Assert.Contains("text \"hello room\"  " + ChatList, after);
            Assert.Contains("input \"\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField", after);
            Assert.Contains("game states: none (app state Live)", after);
            // The emoji button opens the selector (the served emoji package's faces); "wink" narrows it to one, which
            // pressed lands in the chat input and is sent with the line typed after it.
            string searched = output.Substring(emoji, output.IndexOf("clicked", emoji + 1, System.StringComparison.Ordinal) - emoji);
            Assert.Contains("button \"\U0001F609\"  " + EmojiCell, searched);
            Assert.DoesNotContain("button \"\U0001F600\"", searched);
            Assert.Contains("until: saw \"input \"\U0001F609\"", output);
            Assert.Contains("text \"\U0001F609hi\"  " + ChatList, output.Substring(output.LastIndexOf("=== screen: scene 'Main'", System.StringComparison.Ordinal)));
        }

        const string EmojiCell = "@UGUI(Clone)/Canvas/Panel_Chat(Clone)/EmojiPanel/EmojiSelector/EmojiScroller/Scroller/Container/EnhancedGridCell(Clone)/ChatCell_SelectableEmoji(Clone)";

        /// <summary>The chat's emoji button, a search, the face found pressed, then a line typed after it (Enter sends).</summary>
        const string EmojiPicked = "click Panel_Chat(Clone)/chatControls/EmojiButton\ntype EmojiSelector/SearchTerm wink\nscreen\nclick \U0001F609\n"
            + "until \"input \\\"\U0001F609\\\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField\"\ntype Panel_Chat(Clone)/chatControls/InputField hi\n"
            + "until \"text \\\"\U0001F609hi\\\"  " + ChatList + "\"\nscreen\n";

        /// <summary>
        /// Two players in the room: the friend's screen shows the player's line in her chat list and in a bubble over his
        /// head, named by him (Panel_ChatBubble takes the room's conversation when the chat is set up).
        /// </summary>
        [Fact]
        public async Task ALineInTheRoom_ShowsOnTheOtherPlayersScreen_InHerChatAndInABubble()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Bubble = "@UGUI(Clone)/Canvas/Panel_ChatBubble(Clone)/CachedRT/ChatBubbleGroupPrefab(Clone)/Content/BubblePrefab(Clone)/";
            using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1\n", "password2\n") + PlayerRun.InRoom);
            await friend.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_\"");

            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "type Panel_Chat(Clone)/chatControls/InputField hello room\nuntil \"text \\\"hello room\\\"\" 30s\n");
            await player.SeenAsync("until: saw \"text \"hello room\"\"");

            string seen = PlayerRun.LastScreen(friend.End("until \"text \\\"hello room\\\"  " + Bubble + "TxtMessage\" 30s\nscreen\nquit\n"));
            Assert.Contains("text \"hello room\"  " + ChatList, seen);
            Assert.Contains("text \"Player\"  " + Bubble + "TxtName", seen);
            player.End("quit\n");
        }
    }
}
