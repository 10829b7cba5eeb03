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
	/// A room's camera and video props (F10), driven by the room's script (the SmartFox stand-in's back office): a
	/// camera at a prop's lens takes a photo (the script hears it taken), feeds it live and shares it; a recording
	/// starts, stops and is shared; with no video encoder and no share kit here, each runs to the failure it reports
	/// (to the server through the result's reference, to the player on the screen).
	/// </summary>
	public class ScenePropTests
	{

		[Fact]
		public async Task AVideoRecordingStartsStopsAndIsShared_ToTheFailureItReports()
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

				Assert.True(zone.SendActorActions("area_1_0", "camera_prop", new JsonArray(
					Script.Action("video_capture", "add"),
					Script.Action("video_capture", "video_capture_support", new JsonObject { ["ref"] = "prop/support" }),
					Script.Action("video_capture", "video_start_capture", new JsonObject { ["result_ref"] = "prop/recording" }))));
				// The room's script hears the player's answers (the references it gave, with their results).
				Dictionary<string, object> support = Script.Notified(other, heard, "prop/support");
				Assert.Equal(false, support["has_support"]);
				Dictionary<string, object> started = Script.Notified(other, heard, "prop/recording");
				Assert.True(started.ContainsKey("error"));

				Assert.True(zone.SendActorActions("area_1_0", "camera_prop", new JsonArray(
					Script.Action("video_capture", "video_stop_capture"),
					Script.Action("video_capture", "video_share_tiktok"))));
				string output = player.End("until PopupBodyView_Message(Clone)/TxtMain\nscreen\nquit\n");
				string failed = PlayerRun.LastScreen(output);
				Assert.Contains("text \"TikTok\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", failed);
				Assert.Contains("text \"The video could not be shared.\\n(no_media)\"", failed);
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task ACameraPropTakesAPhoto_FeedsItLive_AndSharesIt_ToTheFailureItReports()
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

				// The photo booth: its model (the game's own prop, app://), a camera at its lens, a photo taken for the player.
				Assert.True(zone.SendActorActions("area_1_0", "booth_model", new JsonArray(
					Script.Action("model", "add", new JsonObject { ["game_asset_url"] = "app://Props/CameraProp" }))));
				Assert.True(zone.SendActorActions("area_1_0", "photo_booth", new JsonArray(
					Script.Action("scene_camera", "add"),
					Script.Action("scene_camera", "add_camera", new JsonObject { ["renderer_path"] = "actor://Lens", ["actor_id"] = "booth_model" }),
					Script.Action("scene_camera", "take_photo", new JsonObject { ["success_ref"] = "booth/photo" }))));
				Script.Notified(other, heard, "booth/photo");

				// Live feed on and off, then the photo shared: no share kit here.
				Assert.True(zone.SendActorActions("area_1_0", "photo_booth", new JsonArray(
					Script.Action("scene_camera", "start_live_feed"),
					Script.Action("scene_camera", "stop_live_feed"),
					Script.Action("scene_camera", "share_photo"))));
				string output = player.End("wait 1s\nscreen\nquit\n");
				Assert.Contains("game states: none (app state Live)", PlayerRun.LastScreen(output));
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
