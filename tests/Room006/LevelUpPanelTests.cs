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
	/// F08 the level-up pop-up a room's script sends (a "client_proxy" NetActor's client_ui_panel "levelup_panel"):
	/// once its pictures are loaded from the CDN, Panel_LevelUp shows the level and its titles, page two after the
	/// intro; the script closes it (client_close_ui with the action's id), and so does its Continue.
	/// </summary>
	public class LevelUpPanelTests
	{
		const string Panel = "@UGUI(Clone)/Canvas/Panel_LevelUp(Clone)/";

		[Fact]
		public async Task TheRoomsScriptShowsALevelUp_AndClosesIt()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				Assert.True(zone.SendActorActions("area_1_0", "levels", new JsonArray(
					Script.Action("client_proxy", "add"),
					Script.Action("client_proxy", "client_ui_panel", new JsonObject
					{
						["panel"] = "levelup_panel", ["title_text"] = "Level up!", ["subtitle_text"] = "You reached a new level.",
						["body_text"] = "Well done", ["page_two_subtitle_text"] = "Tap to continue", ["level"] = 5,
						["backgroundImageUrl"] = "cdn://content/images/night_1001.webp",
						["characterImgURL"] = "cdn://content/images/night_1002.webp",
						["badgeImgURL"] = "cdn://content/images/night_1004.webp",
					}))));
				player.Send("until Panel_LevelUp(Clone)/Page2/TxtSubTitle 30s\nscreen\n");
				string shown = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				Assert.Contains("text \"Level up!\"  " + Panel + "TxtLevelUpTitle", shown);
				Assert.Contains("text \"You reached a new level.\"  " + Panel + "TxtLevelUpSubTitle", shown);
				Assert.Contains("text \"5\"  " + Panel + "Badge/TxtLevel", shown);
				Assert.Contains("image \"res_night_1004.webp\"", shown);
				Assert.Contains("text \"Tap to continue\"  " + Panel + "Page2/TxtSubTitle", shown);

				Assert.True(zone.SendActorActions("area_1_0", "levels", new JsonArray(
					Script.Action("client_proxy", "client_close_ui", new JsonObject
					{
						["action_id"] = Script.PanelActionId(other, heard, "levelup_panel", "client_ui_panel"),
					}))));
				player.Send("until no Panel_LevelUp(Clone) 20s\nscreen\n");
				Assert.DoesNotContain("Panel_LevelUp", PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2)));

				// The next level: the same images, held by the game now, and the panel comes up again.
				Assert.True(zone.SendActorActions("area_1_0", "levels", new JsonArray(
					Script.Action("client_proxy", "client_ui_panel", new JsonObject
					{
						["panel"] = "levelup_panel", ["title_text"] = "Level up!", ["level"] = 6,
						["backgroundImageUrl"] = "cdn://content/images/night_1001.webp",
						["characterImgURL"] = "cdn://content/images/night_1002.webp",
					}))));
				// Its Continue closes it once the intro's last fade has played (the fade runs on its own: the sequence it is
				// appended to has played already).
				string output = player.End("until \"text \\\"6\\\"  " + Panel + "Badge/TxtLevel\" 20s\nuntil Panel_LevelUp(Clone)/Page2/TxtSubTitle 20s\nwait 4s\n"
					+ "click Panel_LevelUp(Clone)/BtnContinue\nuntil no Panel_LevelUp(Clone) 20s\nquit\n");
				Assert.Contains("until: saw \"text \"6\"", output);
				Assert.Contains("until: gone \"Panel_LevelUp(Clone)\"", output);
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
