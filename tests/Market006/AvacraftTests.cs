using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Room006;
using Tests.Travel006;
using Xunit;

namespace Tests.Market006
{
	/// <summary>
	/// Avacraft's builder (D05): the room's script (the SmartFox stand-in's back office) drives the player's avatar
	/// through a <c>ugc_proxy</c> actor, and hears the answers the player sends back.
	/// </summary>
	public class AvacraftTests
	{
		/// <summary>
		/// D05: the front end's Avacraft button takes the configured link to the builder's room (area 3), where the
		/// script adds a <c>ugc_proxy</c> actor on the player's avatar, asks a shop item's details (answered from the item
		/// database; a player-made item's refused) and dresses the avatar in an outfit; a thumbnail is made of a
		/// player-made outfit only (a shop item's is refused; a player-made item's is uploaded to the server). A dynamic outfit's item follows the template its data bucket
		/// names. The script's avatar builder offers items for a mannequin: the
		/// one picked and applied is told back to the script.
		/// </summary>
		[Fact]
		public async Task TheBuilderAsksAnItemsDetailsAndDressesTheAvatar()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 3, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server);
				player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click Panel_Frontend2(Clone)/AvacraftCell\n" + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				Assert.True(zone.SendActorActions("area_3_0", "builder", new JsonArray(
					Script.Action("ugc_proxy", "add", new JsonObject { ["ugc_proxy"] = "1001" }),
					Script.Action("ugc_proxy", "ugc_get_details", new JsonObject { ["shop_item"] = "top_basic_01", ["action_ref"] = "builder/details" }),
					Script.Action("ugc_proxy", "ugc_get_details", new JsonObject { ["shop_item"] = "ugc_top_jacket_01", ["action_ref"] = "builder/ugc_details" }),
					Script.Action("ugc_proxy", "ugc_add_outfit", new JsonObject
					{
						["id"] = "builder_outfit", ["female_items"] = new JsonArray("top_basic_01"), ["male_items"] = new JsonArray("top_basic_01"),
						["action_ref"] = "builder/outfit",
					}))));
				// The item's details from the game's item database, as the builder reads them.
				Dictionary<string, object> details = Script.Notified(other, heard, "builder/details");
				Assert.False(details.ContainsKey("error"));
				var additional = (Dictionary<string, object>)details["additional"];
				Assert.Equal("Basic top", additional["name"]);
				Assert.Equal("torso", additional["subcategory_as_string"]);
				// A player-made item is made on the client: the builder is told it has no details to give.
				Dictionary<string, object> ugcDetails = Script.Notified(other, heard, "builder/ugc_details");
				Assert.Equal("UGC proxy component cannot get details for UGC item: ugc_top_jacket_01", ugcDetails["error"]);
				// The outfit is put on the avatar and answered without an error.
				Dictionary<string, object> outfit = Script.Notified(other, heard, "builder/outfit");
				Assert.Empty(outfit);
				// A thumbnail is made of a player-made outfit only: a shop item's is refused to its complete_ref.
				Assert.True(zone.SendActorActions("area_3_0", "builder", new JsonArray(
					Script.Action("ugc_proxy", "ugc_generate_thumbnail", new JsonObject
					{
						["item_id"] = "top_basic_01", ["upload_url"] = server.Url + "ugc/thumbnail/top_basic_01", ["complete_ref"] = "builder/thumbnail",
					}))));
				Dictionary<string, object> thumb = Script.Notified(other, heard, "builder/thumbnail");
				Assert.Equal("UGC proxy component failed to generate thumbnail 'top_basic_01'", thumb["error"]);
				// A player-made item's is rendered and put to the upload address: the server keeps it, the script hears it done.
				Assert.True(zone.SendActorActions("area_3_0", "builder", new JsonArray(
					Script.Action("ugc_proxy", "ugc_generate_thumbnail", new JsonObject
					{
						["item_id"] = "ugc_top_tshirt_01", ["upload_url"] = server.Url + "ugc/thumbnail/ugc_top_tshirt_01", ["complete_ref"] = "builder/ugc_thumbnail",
					}))));
				Assert.Empty(Script.Notified(other, heard, "builder/ugc_thumbnail"));
				StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
				lock (data.Lock)
				{
					Assert.NotNull(data.UgcMarket["thumbnails"]?["ugc_top_tshirt_01"]);
				}
				// A dynamic outfit: its item's template is a value in the script's data bucket (homebrew_ui_proxy's
				// update_bucket); the value changed, the item is rebuilt from the other template and the avatar generated again.
				var dynamicItem = new JsonObject { ["id"] = "builder_tee", ["template_id"] = "@bucket/template", ["materials"] = new JsonObject() };
				Assert.True(zone.SendActorActions("area_3_0", "builder", new JsonArray(
					Script.Action("homebrew_ui_proxy", "add", new JsonObject { ["bucket_name"] = "builder" }),
					Script.Action("homebrew_ui_proxy", "update_bucket", new JsonObject { ["data"] = new JsonObject { ["template"] = "top_tee" } }),
					Script.Action("ugc_proxy", "ugc_add_dynamic_outfit", new JsonObject
					{
						["id"] = "builder_dynamic", ["data_bucket"] = "builder", ["female_items"] = new JsonArray("builder_tee"),
						["male_items"] = new JsonArray("builder_tee"), ["items"] = new JsonObject { ["builder_tee"] = dynamicItem },
					}))));
				Assert.True(await GeneratedAfter(player, "UGC Template Controller fetching template 'top_tee'"));
				Assert.True(zone.SendActorActions("area_3_0", "builder", new JsonArray(
					Script.Action("homebrew_ui_proxy", "update_bucket", new JsonObject { ["data"] = new JsonObject { ["template"] = "top_jacket" } }))));
				Assert.True(await GeneratedAfter(player, "UGC Template Controller fetching template 'top_jacket'"));
				// The avatar builder: the script dresses a mannequin (an "avakin" actor) and opens the builder on it with the
				// items to offer (ui_minigame_proxy's avatar_builder); the player picks the blouse and applies, and the script
				// hears the outfit picked.
				const string Generated = "Material Editor - Time elapsed";
				int generated = System.Text.RegularExpressions.Regex.Matches(player.Output, Generated).Count;
				Assert.True(zone.SendActorActions("area_3_0", "mannequin", new JsonArray(
					Script.Action("avakin", "add", new JsonObject { ["is_female"] = true, ["body_items"] = new JsonArray("hands_skin"), ["outfit_items"] = new JsonArray("top_basic_01") }))));
				await player.SeenAsync(Generated, generated + 1);
				Assert.True(zone.SendActorActions("area_3_0", "builder", new JsonArray(
					Script.Action("ui_minigame_proxy", "add"),
					Script.Action("ui_minigame_proxy", "open_ui_panel", new JsonObject
					{
						["panel"] = "avatar_builder", ["action_ref"] = "builder/picked", ["actor_id"] = "mannequin",
						["item_ids"] = new JsonArray("top_basic_01", "top_silk_01"),
					}))));
				string output = player.End("until top_silk_01/Btn 30s\nclick top_silk_01/Btn\nuntil top_silk_01/ImgSelected/Label\nscreen\n"
					+ "click Panel_ItemPicker(Clone)/BtnNext\nuntil no Panel_ItemPicker(Clone)\nquit\n");
				string builder = PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("until: gone", System.StringComparison.Ordinal)));
				Assert.Contains("game states: State_ItemPicker [State_ItemPickerAvakin]", builder);
				Assert.Contains("button \"Apply\"  @UGUI(Clone)/Canvas/Panel_ItemPicker(Clone)/BtnNext", builder);
				Dictionary<string, object> picked = Script.Notified(other, heard, "builder/picked");
				Assert.Equal("apply", picked["action"]);
				Assert.Contains("top_silk_01", System.Text.Json.JsonSerializer.Serialize(picked["outfit_item_defs"]));
			}
			finally
			{
				other.Disconnect();
			}
		}

		/// <summary>
		/// D05: a dynamic outfit's item whose material scales its texture by numbers (x and y given as they are) is made
		/// from its template all the same, and the avatar generated wearing it.
		/// </summary>
		[Fact]
		public async Task ADynamicItemsMaterialWithAGivenScaleIsWorn()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 3, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server);
				player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click Panel_Frontend2(Clone)/AvacraftCell\n" + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");
				var material = new JsonObject { ["scale"] = new JsonObject { ["x"] = 2, ["y"] = 2 } };
				var dynamicItem = new JsonObject { ["id"] = "builder_tee", ["template_id"] = "@bucket/template", ["materials"] = new JsonObject { ["main"] = material } };
				Assert.True(zone.SendActorActions("area_3_0", "builder", new JsonArray(
					Script.Action("ugc_proxy", "add", new JsonObject { ["ugc_proxy"] = "1001" }),
					Script.Action("homebrew_ui_proxy", "add", new JsonObject { ["bucket_name"] = "builder" }),
					Script.Action("homebrew_ui_proxy", "update_bucket", new JsonObject { ["data"] = new JsonObject { ["template"] = "top_tee" } }),
					Script.Action("ugc_proxy", "ugc_add_dynamic_outfit", new JsonObject
					{
						["id"] = "builder_dynamic", ["data_bucket"] = "builder", ["female_items"] = new JsonArray("builder_tee"),
						["male_items"] = new JsonArray("builder_tee"), ["items"] = new JsonObject { ["builder_tee"] = dynamicItem },
					}))));
				Assert.True(await GeneratedAfter(player, "UGC Template Controller fetching template 'top_tee'"), player.Output);
				Assert.DoesNotContain("failed to add dynamic outfit", player.End("quit\n"));
			}
			finally
			{
				other.Disconnect();
			}
		}

		/// <summary>Whether the player printed the text and then generated the avatar again.</summary>
		static async Task<bool> GeneratedAfter(PlayerRun player, string text)
		{
			const string Generated = "Material Editor - Time elapsed";
			string seen = await player.SeenAsync(text);
			int at = seen.IndexOf(text, System.StringComparison.Ordinal);
			return at >= 0 && (await player.SeenAsync(Generated, System.Text.RegularExpressions.Regex.Matches(seen.Substring(0, at), Generated).Count + 1)).IndexOf(Generated, at, System.StringComparison.Ordinal) > at;
		}
	}
}
