using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Travel006;
using Xunit;

namespace Tests.Room006
{
	/// <summary>
	/// Client actions that the server's scripts send to a player in a room (F08), through a NetActor with the
	/// "client_proxy" component, and side-bar buttons through one with "sidebar_proxy" (the SmartFox stand-in's back
	/// office sends them as the room's script would).
	/// </summary>
	public class ClientActionTests
	{
		const string Drawer = "Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/";

		[Fact]
		public async Task TheRoomsScriptLocksControls_PutsALineInTheChat_UnlocksAndOpensALink()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Snapshot\n");
			await player.SeenAsync("until: saw \"" + Drawer + "cell_Snapshot\"");

			Assert.True(zone.SendActorActions("area_1_0", "script", new JsonArray(
				Script.Action("client_proxy", "add"),
				Script.Action("client_proxy", "client_set_controllock", new JsonObject { ["lock_list"] = new JsonArray("sidebar_snapshot") }),
				Script.Action("client_proxy", "client_chat_notification", new JsonObject { ["message"] = "Welcome to the plaza party!" }))));
			player.Send("wait 1s\nscreen\n");
			string locked = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
			Assert.Contains("Welcome to the plaza party!", locked);
			Assert.Contains("button \"Button\" (disabled)  @UGUI(Clone)/Canvas/" + Drawer + "cell_Snapshot/Button", locked);

			Assert.True(zone.SendActorActions("area_1_0", "script", new JsonArray(
				Script.Action("client_proxy", "client_unset_controllock", new JsonObject { ["lock_list"] = new JsonArray("sidebar_snapshot") }),
				Script.Action("client_proxy", "client_deeplink", new JsonObject { ["deeplink"] = "avakinlife://dailytask" }))));
			string output = player.End("until State_DailyTask\nscreen\nquit\n");
			string after = PlayerRun.LastScreen(output);
			Assert.Contains("button \"Button\"  @UGUI(Clone)/Canvas/" + Drawer + "cell_Snapshot/Button", after);
			Assert.Contains("game states: State_DailyTask", after);
		}

		[Fact]
		public async Task TheRoomsScriptAddsASideBarButton_WhosePressItHears()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Exit\n");
				await player.SeenAsync("until: saw \"" + Drawer + "cell_Exit\"");

				Assert.True(zone.SendActorActions("area_1_0", "quest_board", new JsonArray(
					Script.Action("sidebar_proxy", "add"),
					Script.Action("sidebar_proxy", "sb_button_create", new JsonObject { ["id"] = "quest", ["touch_ref"] = "quest/open", ["image_url"] = "local://quest" }))));
				player.Send("until " + Drawer + "cell_quest\nscreen\nclick " + Drawer + "cell_quest/Button\n");
				string added = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				Assert.Contains("@UGUI(Clone)/Canvas/" + Drawer + "cell_quest/Button", added);
				Script.Notified(other, heard, "quest/open");
				player.End("quit\n");
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
