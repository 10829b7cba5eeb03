/*
 * Tests what a room's script can do to a player through actor actions. Each test starts a server
 * and a player process deeplinked into area 1, waits until the room has loaded, and then pushes
 * component actions through SmartFoxZone.SendActorActions to room "area_1_0". The first send to an
 * actor adds its component ("client_proxy", "camera_proxy", "sidebar_proxy", "avatar_proxy")
 * before using it. The results are read from the player's screen dumps, from the server's account
 * data (always under data.Lock), or from the replies a second SmartFox client joined as 1002
 * collects in "heard". That client is always disconnected in a finally block.
 */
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
		/// <summary>
		/// Container of the side drawer's buttons; cells are found by appending "cell_" and an id.
		/// </summary>
		const string Drawer = "Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/";

		[Fact]
		public async Task TheRoomsScriptLocksControls_PutsALineInTheChat_UnlocksAndOpensALink()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			// The snapshot cell must exist before its lock is tested, or a missing button could
			// pass for a locked one.
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Snapshot\n");
			await player.SeenAsync("until: saw \"" + Drawer + "cell_Snapshot\"");

			// One send both locks the snapshot control and writes a line into the chat.
			Assert.True(zone.SendActorActions("area_1_0", "script", new JsonArray(
				Script.Action("client_proxy", "add"),
				Script.Action("client_proxy", "client_set_controllock", new JsonObject { ["lock_list"] = new JsonArray("sidebar_snapshot") }),
				Script.Action("client_proxy", "client_chat_notification", new JsonObject { ["message"] = "Welcome to the plaza party!" }))));
			// The one-second wait gives both actions time to land before the dump.
			player.Send("wait 1s\nscreen\n");
			string locked = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
			Assert.Contains("Welcome to the plaza party!", locked);
			// A locked control stays on screen but is disabled.
			Assert.Contains("button \"Button\" (disabled)  @UGUI(Clone)/Canvas/" + Drawer + "cell_Snapshot/Button", locked);

			// A line of feedback over the room.
			Assert.True(zone.SendActorActions("area_1_0", "script", new JsonArray(
				Script.Action("client_proxy", "show_feedback", new JsonObject { ["text"] = "Dance to earn stars" }))));
			player.Send("until Panel_Overlay(Clone)/UxElement/Text\nscreen\n");
			// Waits for the run's second screen dump, the one asked for here; the first was read
			// above.
			string shown = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
			Assert.Contains("text \"Dance to earn stars\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", shown);

			// Unlocking by the same name re-enables the button, and the deeplink then moves the
			// player into the daily task state.
			Assert.True(zone.SendActorActions("area_1_0", "script", new JsonArray(
				Script.Action("client_proxy", "client_unset_controllock", new JsonObject { ["lock_list"] = new JsonArray("sidebar_snapshot") }),
				Script.Action("client_proxy", "client_deeplink", new JsonObject { ["deeplink"] = "avakinlife://dailytask" }))));
			string output = player.End("until State_DailyTask\nscreen\nquit\n");
			string after = PlayerRun.LastScreen(output);
			Assert.Contains("button \"Button\"  @UGUI(Clone)/Canvas/" + Drawer + "cell_Snapshot/Button", after);
			// The deeplink must have opened State_DailyTask.
			Assert.Contains("game states: State_DailyTask", after);
		}

		[Fact]
		public async Task TheRoomsScriptFollowsTheAvatarWithTheCamera_HidingTheDrawerUntilItLeaves()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Exit\n");
			// The drawer's Exit cell is seen once here, before the camera takes over.
			await player.SeenAsync("until: saw \"" + Drawer + "cell_Exit\"");

			// A camera view: the camera follows the player's avatar, and the side buttons (the drawer) are locked away.
			Assert.True(zone.SendActorActions("area_1_0", "director", new JsonArray(
				Script.Action("camera_proxy", "add"),
				Script.Action("camera_proxy", "camera_follow_enter", new JsonObject { ["type"] = "avakin", ["id"] = "1001" }))));
			// Following the avatar must remove the drawer.
			player.Send("until no " + Drawer + "cell_Exit\n");
			await player.SeenAsync("until: gone \"" + Drawer + "cell_Exit\"");

			// Its leave gives the drawer back.
			Assert.True(zone.SendActorActions("area_1_0", "director", new JsonArray(
				Script.Action("camera_proxy", "camera_follow_leave"))));
			string output = player.End("until " + Drawer + "cell_Exit 20s\nquit\n");
			// Splitting on the "saw" line yields one part more than its matches, so 3 parts mean 2
			// sightings: once before following, once after leaving.
			Assert.Equal(2, output.Split("until: saw \"" + Drawer + "cell_Exit\"").Length - 1);
		}

		[Fact]
		public async Task TwoOwnersOfTheHudLock_GiveTheDrawerBackOnceBothLetGo()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Exit\n");
			await player.SeenAsync("until: saw \"" + Drawer + "cell_Exit\"");

			// Two parts of the script each lock the HUD away (the drawer goes), then each lets go, the first one first.
			Assert.True(zone.SendActorActions("area_1_0", "script", new JsonArray(
				Script.Action("client_proxy", "add"),
				Script.Action("client_proxy", "client_set_controllock", new JsonObject { ["lock_list"] = new JsonArray("hud"), ["owner"] = "intro" }),
				Script.Action("client_proxy", "client_set_controllock", new JsonObject { ["lock_list"] = new JsonArray("hud"), ["owner"] = "quiz" }))));
			player.Send("until no " + Drawer + "cell_Exit\n");
			await player.SeenAsync("until: gone \"" + Drawer + "cell_Exit\"");

			// Releases in the same order as the locks; only the state after both releases is
			// checked.
			Assert.True(zone.SendActorActions("area_1_0", "script", new JsonArray(
				Script.Action("client_proxy", "client_unset_controllock", new JsonObject { ["lock_list"] = new JsonArray("hud"), ["owner"] = "intro" }),
				Script.Action("client_proxy", "client_unset_controllock", new JsonObject { ["lock_list"] = new JsonArray("hud"), ["owner"] = "quiz" }))));
			string output = player.End("until " + Drawer + "cell_Exit 20s\nquit\n");
			// Same count as in the camera test: one sighting before the locks, one after both
			// releases.
			Assert.Equal(2, output.Split("until: saw \"" + Drawer + "cell_Exit\"").Length - 1);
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
					Script.Action("sidebar_proxy", "sb_button_create", new JsonObject { ["id"] = "quest", ["touch_ref"] = "quest/open", ["image_url"] = "cdn://content/icons/outfit.webp" }))));
				// Clicking right after the dump means the dump shows the new cell, and the press
				// then reaches the script.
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

		[Fact]
		public async Task TheRoomsScriptSellsAnItem_HearsItBought_AndRefreshesAndAwardsTheBalance()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				const string Coins = "@UGUI(Clone)/Canvas/Panel_TopBar(Clone)/GARRAREXCurrency/currencyList/Coins/currencyUI/counterUI/TxtValue";
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				// 5,000 is the balance shown at login; the sums below start from it.
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until \"5,000\"\n");
				await player.SeenAsync("until: saw \"5,000\"");

				// The shopkeeper asks whether the player can pay for the silk blouse (300 coins), then sells it to him.
				Assert.True(zone.SendActorActions("area_1_0", "shopkeeper", new JsonArray(
					Script.Action("client_proxy", "add"),
					Script.Action("client_proxy", "client_can_purchase", new JsonObject { ["item_ids"] = new JsonArray("top_silk_01"), ["callback_ref"] = "shop/can" }),
					Script.Action("client_proxy", "client_purchase", new JsonObject { ["item_ids"] = new JsonArray("top_silk_01"), ["scope_id"] = "shopkeeper", ["hint_ref"] = "shop/bought" }))));
				// The affordability check replies on "callback_ref" with a "can_purchase" flag.
				Assert.Equal(true, Script.Notified(other, heard, "shop/can")["can_purchase"]);
				player.Send("until Panel_PurchaseItem(Clone)/BtnConfirm\nscreen\nclick Panel_PurchaseItem(Clone)/BtnConfirm\n");
				string confirm = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				Assert.Contains("text \"Are you sure you want to buy this item?\"  @UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/Text", confirm);
				Assert.Contains("text \"300\"  @UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/GARRAREXCost/TxtValue", confirm);

				// Bought: the script hears what was bought (the hint), and has the player read his balance again (the
				// server's, 50 coins more by then).
				Assert.Equal(new List<object> { "top_silk_01" }, Script.Notified(other, heard, "shop/bought")["purchased_items"]);
				// The server must have recorded the item on account 1001.
				lock (data.Lock) Assert.Contains("top_silk_01", data.Accounts[1001].Items);
				// The server's balance is raised before the refresh, so the refresh must show the
				// server's figure: 5,000 − 300 + 50 = 4,750.
				lock (data.Lock) data.Accounts[1001].Coins += 50;
				Assert.True(zone.SendActorActions("area_1_0", "shopkeeper", new JsonArray(
					Script.Action("client_proxy", "client_refresh_balance", new JsonObject { ["award_type"] = "coin" }))));
				// Shows the balance is read again from the server, not merely reduced on the
				// player's side.
				player.Send("until \"4,750\"\nscreen\n");
				Assert.Contains("text \"4,750\"  " + Coins, PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2)));

				// A reward the script pays: the award notification hands the player his new balance.
				lock (data.Lock) data.Accounts[1001].Coins += 200;
				Assert.True(zone.SendActorActions("area_1_0", "shopkeeper", new JsonArray(
					Script.Action("client_proxy", "client_award_notification", new JsonObject { ["balance"] = new JsonObject { ["coins"] = 4950, ["gems"] = 100 } }))));
				string output = player.End("until \"4,950\"\nscreen\nquit\n");
				Assert.Contains("text \"4,950\"  " + Coins, PlayerRun.LastScreen(output));
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task TheRoomsScriptPutsAnItemOnThePlayer_WhoseOutfitIsSaved_AndWhoseNewLookTheOthersAreSent()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				// Waiting for 1002's name tag makes sure the other user is in the room, so it can
				// see the new look.
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\n");
				await player.SeenAsync("until: saw \"NameTag_1002/TxtName\"");

				// The stylist puts the player's tank top on him: the outfit is saved with it, and the script hears it done.
				Assert.True(zone.SendActorActions("area_1_0", "stylist", new JsonArray(
					Script.Action("client_proxy", "add"),
					Script.Action("client_proxy", "client_equip_item", new JsonObject { ["item_uuid"] = "top_tank_01", ["success_response_ref"] = "style/done", ["failure_response_ref"] = "style/failed" }))));
				Script.Notified(other, heard, "style/done");
				// The equipped item must now be in the saved outfit on the server.
				lock (data.Lock) Assert.Contains("\"top_tank_01\"", data.Accounts[1001].Objects["outfit_1001"].ToJsonString());
				// The room's other user is sent the new look (the avatar config the player publishes).
				Sfs.PumpUntil(other, () => other.GetActiveRoom().GetUser("1001")?.GetVariable("ac") is string look && look.Contains("top_tank_01"));
				player.End("quit\n");
			}
			finally
			{
				other.Disconnect();
			}
		}

		/// <summary>
		/// An "avatar_proxy" change of the player's current look that names no body, outfit or token is refused with an
		/// error, and his saved look stays as it was (no blank default look is put on him and saved).
		/// </summary>
		[Fact]
		public async Task TheRoomsScriptsLookWithNoOutfit_IsRefused_AndThePlayersSavedLookIsKept()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\n");
				await player.SeenAsync("until: saw \"NameTag_1002/TxtName\"");

				// The proxy is bound to user 1001, and the look change names no body, outfit or
				// token.
				Assert.True(zone.SendActorActions("area_1_0", "look", new JsonArray(
					Script.Action("avatar_proxy", "add", new JsonObject { ["avatar_proxy"] = "1001" }),
					Script.Action("avatar_proxy", "avatar_set_current_config", new JsonObject { ["action_ref"] = "look/set" }))));
				Dictionary<string, object> answer = Script.Notified(other, heard, "look/set");
				// The refusal comes back on "action_ref" with an "error" entry.
				Assert.NotNull(answer.GetValueOrDefault("error"));
				player.End("quit\n");
			}
			finally
			{
				other.Disconnect();
			}
			// Checked after the player has quit: the saved outfit still holds the basic top.
			lock (data.Lock) Assert.Contains("\"top_basic_01\"", data.Accounts[1001].Objects["outfit_1001"].ToJsonString());
		}

		/// <summary>A token as the room's script hands one (an unsigned JWT whose payload is the data).</summary>
		static string Token(JsonObject data)
		{
			// Base64url without padding: "+" and "/" become "-" and "_", and trailing "=" is cut,
			// so "{}" encodes as "e30=" and then "e30".
			static string Part(string text) => System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
			// Header, payload and an empty signature after the last dot.
			return Part("{\"alg\":\"none\",\"typ\":\"JWT\"}") + "." + Part(data.ToJsonString()) + ".";
		}

		[Fact]
		public async Task TheRoomsScriptSetsTheProfileOutfit_AndCountsADailyTask_BothKeptOnTheServer()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
			await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

			// The script hands the player a look for his profile (the tank top) and counts his check-in task.
			JsonObject look = new JsonObject
			{
				["name"] = "Party look",
				["character"] = "female01",
				["FaceDetails"] = new JsonArray(new JsonObject { ["key"] = "torso", ["id"] = "top_tank_01", ["filename"] = "torso_tank_01" }),
			};
			Assert.True(zone.SendActorActions("area_1_0", "party", new JsonArray(
				Script.Action("client_proxy", "add"),
				Script.Action("client_proxy", "client_set_profile_outfit", new JsonObject { ["outfit_id"] = "party_look", ["outfit_jwt"] = Token(look) }),
				Script.Action("client_proxy", "client_update_daily_task", new JsonObject { ["task"] = "open_daily_tasks", ["amount"] = 1 }))));
			// Polls every 100 ms for up to 60 s, because both updates reach the server
			// asynchronously.
			var waited = System.Diagnostics.Stopwatch.StartNew();
			bool kept = false;
			while (!kept && waited.Elapsed < System.TimeSpan.FromSeconds(60))
			{
				await Task.Delay(100);
				// Both must hold at once: the tank top in the saved outfit and a progress of 1
				// under "open_tasks".
				lock (data.Lock) kept = data.Accounts[1001].Objects["outfit_1001"].ToJsonString().Contains("\"top_tank_01\"")
					&& data.Accounts[1001].TaskProgress.GetValueOrDefault("open_tasks") == 1;
			}
			player.End("quit\n");
			// Asserted after the player quits, so a failure still ends its process first.
			Assert.True(kept, "the profile outfit and the task's progress were not kept");
		}

		[Fact]
		public async Task TheRoomsScriptCountsADailyTask_KeyedToSkipARepeatOfItsLastKey()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
			await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

			// The check-in task's first count, keyed so that a repeat of the same key would be skipped (duplicate_state Last).
			Assert.True(zone.SendActorActions("area_1_0", "party", new JsonArray(
				Script.Action("client_proxy", "add"),
				Script.Action("client_proxy", "client_update_daily_task", new JsonObject { ["task"] = "open_daily_tasks", ["amount"] = 1, ["key"] = "fountain", ["duplicate_state"] = "Last" }))));
			var waited = System.Diagnostics.Stopwatch.StartNew();
			bool counted = false;
			while (!counted && waited.Elapsed < System.TimeSpan.FromSeconds(60))
			{
				await Task.Delay(100);
				// Only the first keyed count is checked; the repeat that "duplicate_state" Last
				// would skip is never sent.
				lock (data.Lock) counted = data.Accounts[1001].TaskProgress.GetValueOrDefault("open_tasks") == 1;
			}
			player.End("quit\n");
			Assert.True(counted, "the task's first count with a key was not kept");
		}

		[Fact]
		public async Task TheRoomsScriptShowsAToast()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
			await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

			// The toast is up for a moment (the action closes its panel at once), so the player is watching before it is sent.
			player.Send("until \"The party starts at the fountain!\" 20s\n");
			// Gives the player half a second to start the wait before the toast can appear.
			await Task.Delay(500);
			Assert.True(zone.SendActorActions("area_1_0", "party", new JsonArray(
				Script.Action("client_proxy", "add"),
				Script.Action("client_proxy", "client_toast_notification", new JsonObject { ["message"] = "The party starts at the fountain!" }))));
			Assert.Contains("until: saw \"The party starts at the fountain!\"", await player.SeenAsync("until: saw \"The party starts"));
			player.End("quit\n");
		}

		[Fact]
		public async Task TheRoomsScriptShowsAnAwardedItem_AndAnInformationPopupWhoseAcceptItHears()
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

				// The award tab with the item the script gave.
				Assert.True(zone.SendActorActions("area_1_0", "party", new JsonArray(
					Script.Action("client_proxy", "add"),
					Script.Action("client_proxy", "client_ui_panel", new JsonObject { ["panel"] = "reward_tab", ["reward_type"] = "items", ["items"] = new JsonArray("top_silk_01") }))));
				// Dumps the award panel and then dismisses it, so later dialogs are not hidden
				// behind it.
				player.Send("until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\"\nscreen\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_AwardItem(Clone)\n");
				string award = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				Assert.Contains("text \"You found an item!\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/TitleText", award);
				Assert.Contains("text \"Silk blouse\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/ShopItemUI/single/TxtName", award);

				// An information popup; its accept is told to the script.
				Assert.True(zone.SendActorActions("area_1_0", "party", new JsonArray(
					Script.Action("client_proxy", "client_ui_panel", new JsonObject { ["panel"] = "info_popup", ["title_text"] = "Plaza party", ["body_text"] = "Dance by the fountain to win prizes.", ["accept_ref"] = "party/ok" }))));
				player.Send("until \"Dance by the fountain to win prizes.\"\nscreen\n");
				string info = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				Assert.Contains("text \"Plaza party\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupTopView_Generic(Clone)/TxtTitle", info);
				// The right-hand button is the popup's accept, which sends "accept_ref".
				player.Send("click PopupBottomView_LeftRightButtons(Clone)/BtnRight\n");
				Script.Notified(other, heard, "party/ok");
				// Waits for the popup to close before the next dialog is opened.
				player.Send("until no \"Dance by the fountain\"\n");

				// A confirm dialog with the script's own buttons; the one pressed is told to the script.
				Assert.True(zone.SendActorActions("area_1_0", "party", new JsonArray(
					Script.Action("client_proxy", "client_ui_panel", new JsonObject { ["panel"] = "confirm_dialog", ["title_text"] = "Photo contest", ["body_text"] = "Join the contest at the pier?", ["ok_text"] = "Join", ["ok_ref"] = "party/join", ["cancel_text"] = "Not now", ["cancel_ref"] = "party/no" }))));
				// The "ok_text" is the label that is clicked, and it must send "ok_ref".
				player.Send("until \"Join the contest at the pier?\"\nscreen\nclick Join\n");
				string dialog = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 3));
				Assert.Contains("text \"Photo contest\"", dialog);
				Assert.Contains("Not now", dialog);
				Script.Notified(other, heard, "party/join");
				player.Send("until no \"Join the contest\"\n");

				// The script's NUX pages one after another (the empty one left out); the last one's close is told to the script.
				Assert.True(zone.SendActorActions("area_1_0", "party", new JsonArray(
					Script.Action("client_proxy", "client_ui_panel", new JsonObject { ["panel"] = "nux", ["messages"] = new JsonArray("Welcome aboard the ferry.", "", "Hold the rail when it rocks."), ["completed_success_ref"] = "party/read", ["completed_fail_ref"] = "party/unread" }))));
				player.Send("until \"Welcome aboard the ferry.\" 20s\nclick Panel_Speech(Clone)/Overlay\nuntil \"Hold the rail when it rocks.\" 20s\nscreen\nclick Panel_Speech(Clone)/Overlay\nuntil no Panel_Speech(Clone)\n");
				// Four dumps by now; the last one shows the final page.
				string pages = await player.SeenAsync("=== screen: scene 'Main'", 4);
				Assert.Contains("until: saw \"Welcome aboard the ferry.\"", pages);
				Assert.Contains("text \"Hold the rail when it rocks.\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)/BubbleTrans/BodyRect/MainText", PlayerRun.LastScreen(pages));
				// Closing the last page sends "completed_success_ref".
				Script.Notified(other, heard, "party/read");

				// An item picker whose item carries a tooltip: the press on its subheader shows the tooltip's text.
				Assert.True(zone.SendActorActions("area_1_0", "party", new JsonArray(
					Script.Action("client_proxy", "client_ui_panel", new JsonObject { ["panel"] = "item_picker", ["selected_item"] = "silk",
						["items"] = new JsonArray(new JsonObject { ["uuid"] = "top_silk_01", ["id"] = "silk", ["tooltip"] = "limited" }),
						["tooltip_defs"] = new JsonObject { ["limited"] = new JsonObject { ["button_text"] = "Limited edition", ["title_text"] = "Limited", ["description_text"] = "Only during the party." } } }))));
				player.Send("until \"Limited edition\"\nclick RTItemSubheader/BtnTooltip\nuntil \"Only during the party.\"\n");
				await player.SeenAsync("until: saw \"Only during the party.\"");
				string output = player.End("screen\nquit\n");
				Assert.Contains("text \"Only during the party.\"  @UGUI(Clone)/Canvas/Panel_TextTooltip(Clone)/TxtBody", PlayerRun.LastScreen(output));
				// The final screen shows only the tooltip; the earlier dialogs must be gone.
				Assert.DoesNotContain("Join the contest", PlayerRun.LastScreen(output));
				Assert.DoesNotContain("Hold the rail", PlayerRun.LastScreen(output));
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task TheRoomsScriptAsksToConfirmAPurchase_WhoseAnswerItHears()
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

				// The script's own sale (a ride for 40 coins): the player confirms, the script hears the buy.
				Assert.True(zone.SendActorActions("area_1_0", "ride", new JsonArray(
					Script.Action("client_proxy", "add"),
					Script.Action("client_proxy", "client_ui_panel", new JsonObject { ["panel"] = "confirm_purchase", ["item_name"] = "Ferris wheel ride", ["cost"] = 40, ["currency"] = "coins", ["buy_ref"] = "ride/buy", ["cancel_ref"] = "ride/cancel" }))));
				player.Send("until Panel_PurchaseItem(Clone)/BtnConfirm\nscreen\n");
				string confirm = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				// The item name fills the purchase panel's text, and the cost fills its price
				// value.
				Assert.Contains("text \"Ferris wheel ride\"  @UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/Text", confirm);
				Assert.Contains("text \"40\"  @UGUI(Clone)/Canvas/Panel_PurchaseItem(Clone)/GARRAREXCost/TxtValue", confirm);
				player.Send("click Panel_PurchaseItem(Clone)/BtnConfirm\n");
				// Confirming sends "ride/buy" to the room.
				Script.Notified(other, heard, "ride/buy");
				string output = player.End("until no Panel_PurchaseItem(Clone)\nscreen\nquit\n");
				// Once confirmed, the purchase panel must be gone.
				Assert.DoesNotContain("Panel_PurchaseItem(Clone)", PlayerRun.LastScreen(output));
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
