using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Start006
{
    /// <summary>
    /// A connection lost in a room: the player (its own program), launched with a link to a space
    /// (avakinlife://area/1), logs in by e-mail and joins the area's room; the test then stops the server's
    /// SmartFox zone, so the server goes away under the player, and the screen shows what the game does about it:
    /// the connection-failed popup over the room, whose confirm takes the player to the front end.
    /// </summary>
    public class ConnectionLostTests
    {
        [Fact]
        public async Task TheServerGoingAwayWhileThePlayerIsInTheRoomPutsUpTheConnectionFailedPopup()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
            player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "screen\n");
            await player.SeenAsync("=== screen: scene 'Main'");
            StubServer.SmartFox.SmartFoxServer.For(server.App).Stop();
            string output = player.End("until PopupBottomView_LeftRightButtons(Clone)/BtnRight\nscreen\nclick PopupBottomView_LeftRightButtons(Clone)/BtnRight\n"
                + "until \"game states: State_FrontEnd\"\nscreen\nquit\n");
            // In the room first; then the server went away and the client heard of it.
            int inRoom = output.IndexOf("=== screen: scene 'Main'", StringComparison.Ordinal);
            int lost = output.IndexOf("=== screen: scene 'Main'", inRoom + 1, StringComparison.Ordinal);
            int last = output.LastIndexOf("=== screen: scene 'Main'", StringComparison.Ordinal);
            Assert.True(inRoom >= 0 && lost > inRoom && last > lost, "no screens in the room, after the loss and after the confirm");
            Assert.Contains("game states: none (app state Live)", output.Substring(inRoom, lost - inRoom));
            string after = output.Substring(inRoom + 1);
            Assert.Contains("[SFS] Error : ConnectionLost", after);
            Assert.Contains("SmartFox status DISCONNECTED", after);
            Assert.Contains("SmartFox status CONNECTION_LOST", after);
            // What the game does about it: it leaves the room's connection and puts up the connection-failed popup
            // over the room, whose confirm takes the player to the front end.
            Assert.Contains("Pushing Panel : Panel_Popup", after);
            string popup = output.Substring(lost, last - lost);
            Assert.Contains("text \"Connection failed\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", popup);
            Assert.Contains("text \"The connection to the game server was lost.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", popup);
            Assert.Contains("button \"Confirm\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_LeftRightButtons(Clone)/BtnRight", popup);
            Assert.Contains("game states: none (app state Live)", popup);
            string frontEnd = output.Substring(last);
            Assert.Contains("[Main] AppState Loading -> Frontend", popup + frontEnd);
            Assert.Contains("game states: State_FrontEnd", frontEnd);
            Assert.DoesNotContain("Panel_Popup(Clone)", frontEnd);
        }
    }
}
