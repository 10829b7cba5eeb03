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
                + "until \"text \\\"hello room\\\"\"\nscreen\nquit\n", "--deeplink avakinlife://area/1");
            int typed = output.LastIndexOf("typed into", System.StringComparison.Ordinal);
            int first = output.LastIndexOf("=== screen: scene 'Main'", typed, System.StringComparison.Ordinal);
            int second = output.LastIndexOf("=== screen: scene 'Main'", System.StringComparison.Ordinal);
            Assert.True(first >= 0 && second > typed, output);
            // In the room, before typing: the public conversation is open and holds no such line.
            string before = output.Substring(first, typed - first);
            Assert.Contains("game states: none (app state Live)", before);
            Assert.Contains("text \"Public chat\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/titlePanel/TxtTitle", before);
            Assert.DoesNotContain("hello room", before);
            Assert.Contains("typed into UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField", output);
            // After: the line came back from the room and shows in the chat list; the input is empty again.
            string after = output.Substring(second);
            Assert.Contains("text \"hello room\"  " + ChatList, after);
            Assert.Contains("input \"\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/InputField", after);
            Assert.Contains("game states: none (app state Live)", after);
        }
    }
}
