/*
 * Checks that the work panels the room's script opens keep up with the user variables they are
 * bound to. Each test logs the player into room 1 and waits for name tags before doing anything
 * else. It then stores JSON rows built by Rota or Queue on user 1001's variables, and sends one
 * actor a client_proxy add followed by client_ui_panel, whose binding fields name those variables.
 * The screen is dumped and checked, the variables are rewritten, and the screen is checked again.
 * The first test learns that the panel closed through a second client joined as 1002; the queue
 * test uses the zone's posted events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Travel006;
using Xunit;

namespace Tests.Room006
{
	/// <summary>
	/// An in-world job (F07): the room's script (the SmartFox stand-in's back office) keeps the shift's rota on the
	/// worker's user variables and opens the work rota on the player's screen; the rota follows the variables, and the
	/// player's finishing is told to the script.
	/// </summary>
	public class WorkRotaTests
	{
		/// <summary>
		/// Serialises rota rows into the JSON array string a bound variable holds, one object per
		/// tuple in argument order, and gives "[]" when there are no tuples. For example, ("1001",
		/// "cafe_barista", "cafe_working") becomes
		/// [{"user_id":"1001","role_key":"cafe_barista","status_key":"cafe_working"}]. The role and
		/// status keys are what the panel's localization_map turns into the shown Barista and
		/// Working.
		/// </summary>
		static string Rota(params (string user, string role, string status)[] rows)
		{
			var list = new JsonArray();
			foreach (var (user, role, status) in rows)
			{
				list.Add(new JsonObject { ["user_id"] = user, ["role_key"] = role, ["status_key"] = status });
			}
			return list.ToJsonString();
		}


		[Fact]
		public async Task TheWorkRotaShowsTheShiftFromTheWorkersVariables_AndFinishingIsTold()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			// Filled by the joined client with the messages it hears; Script.Notified scans it
			// under a lock.
			var heard = new List<Dictionary<string, object>>();
			// A second user, 1002, in room 1, whose messages reveal the finish reference; it is
			// disconnected in finally, so a failed assertion still releases it.
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				// Name tags on screen mean the player is in the room, so the variables and actions
				// below arrive after the room has loaded.
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				// Milliseconds since the epoch, used for both cafe_start and the panel's time_now.
				// With the start 90 500 ms ahead, the assertion expects 01:30, and it also accepts
				// 01:29 or 01:28 because seconds pass before the screen is dumped.
				long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				// The bound data lives on user 1001, the player, whom binding_target names. Each
				// list is a JSON string, and these keys must match the panel's binding values.
				Assert.True(zone.SetUserVariables("1001", new JsonObject
				{
					["cafe_start"] = now + 90500,
					["cafe_active"] = Rota(("1001", "cafe_barista", "cafe_working")),
					["cafe_waiting"] = Rota(("1002", "cafe_waiter", "cafe_waiting")),
				}));
				// The client_proxy component is added before it is asked for a panel.
				// workrota_dialog reads its lists and start time from the variables above, takes
				// its column titles as given, and sends finish_ref back when the player closes it.
				Assert.True(zone.SendActorActions("area_1_0", "cafe", new JsonArray(
					Script.Action("client_proxy", "add"),
					Script.Action("client_proxy", "client_ui_panel", new JsonObject
					{
						["panel"] = "workrota_dialog",
						["title_text"] = "Plaza Café shift",
						["column_user"] = "Worker", ["column_role"] = "Role", ["column_status"] = "Status",
						["waiting_user_list_title"] = "Next up",
						["finish_ref"] = "cafe/finish",
						["binding_target"] = "1001",
						["start_time_binding"] = "cafe_start",
						["time_now"] = now,
						["active_user_list_binding"] = "cafe_active",
						["waiting_user_list_binding"] = "cafe_waiting",
						["localization_map"] = new JsonObject
						{
							["cafe_barista"] = "Barista", ["cafe_waiter"] = "Waiter", ["cafe_working"] = "Working", ["cafe_waiting"] = "Waiting",
						},
					}))));
				// Waits for the title and then for a status cell in the waiting list, so both
				// lists are filled when the screen is dumped.
				player.Send("until \"Plaza Café shift\"\nuntil WaitingUserScroller/Container/cellPrefab(Clone)/TxtStatus\nscreen\n");
				string rota = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				const string Panel = "@UGUI(Clone)/Canvas/Panel_WorkRota(Clone)/";
				Assert.Contains("text \"Role\"  " + Panel + "Columns/TxtRoleTitle", rota);
				Assert.Contains("text \"Barista\"  " + Panel + "ActiveList/ActiveUserScroller/Container/cellPrefab(Clone)/TxtRole", rota);
				Assert.Contains("text \"Working\"  " + Panel + "ActiveList/ActiveUserScroller/Container/cellPrefab(Clone)/TxtStatus", rota);
				Assert.Contains("text \"Waiter\"  " + Panel + "WaitingList/WaitingUserScroller/Container/cellPrefab(Clone)/TxtRole", rota);
				// The time until the shift starts, counting down.
				Assert.Matches("text \"01:(30|29|28)\"  @UGUI\\(Clone\\)/Canvas/Panel_WorkRota\\(Clone\\)/timeRemainingText", rota);

				// The script moves the waiter onto the shift: the rota follows the worker's variables.
				Assert.True(zone.SetUserVariables("1001", new JsonObject
				{
					["cafe_active"] = Rota(("1001", "cafe_barista", "cafe_working"), ("1002", "cafe_waiter", "cafe_working")),
					["cafe_waiting"] = "",
				}));
				// An empty cafe_waiting leaves no waiting rows, so the vanishing status cell shows
				// that the rewrite has reached the panel.
				player.Send("until no WaitingUserScroller/Container/cellPrefab(Clone)/TxtStatus\nscreen\n");
				// The count 2 asks for the second dump header, since the first has already been
				// seen.
				string moved = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				// The waiter's row now sits in the active list, coming from the second tuple of
				// the new cafe_active.
				Assert.Contains("text \"Waiter\"  " + Panel + "ActiveList/ActiveUserScroller/Container/cellPrefab(Clone)/TxtRole", moved);

				// The player closes the rota; the script is told the shift's view is finished.
				string output = player.End("click Panel_WorkRota(Clone)/closeButton\nuntil no Panel_WorkRota(Clone)\nscreen\nquit\n");
				Assert.DoesNotContain("Panel_WorkRota(Clone)", PlayerRun.LastScreen(output));
				// Pumps the joined client until it has heard the player's notification carrying
				// cafe/finish; the parameters are not checked.
				Script.Notified(other, heard, "cafe/finish");
			}
			finally
			{
				other.Disconnect();
			}
		}

		/// <summary>
		/// Only an active list is bound, with no start time, no waiting list and no finish_ref, so
		/// no second client is joined.
		/// </summary>
		[Fact]
		public async Task AShiftWithoutAStartTimeShowsItsRotaWithoutACountdown()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
			await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

			// The script binds no start time: the rota still shows the shift.
			Assert.True(zone.SetUserVariables("1001", new JsonObject { ["cafe_active"] = Rota(("1001", "cafe_barista", "cafe_working")) }));
			// Three actions go in one array: the proxy, the rota, then a career_workrota_dialog,
			// which the test expects only after the rota closes. Its 0 current XP and 2000 needed
			// are the numbers behind the 0/2000 XP text checked at the end.
			Assert.True(zone.SendActorActions("area_1_0", "cafe", new JsonArray(
				Script.Action("client_proxy", "add"),
				Script.Action("client_proxy", "client_ui_panel", new JsonObject
				{
					["panel"] = "workrota_dialog",
					["title_text"] = "Plaza Café shift",
					["binding_target"] = "1001",
					["active_user_list_binding"] = "cafe_active",
					["localization_map"] = new JsonObject { ["cafe_barista"] = "Barista" },
				}),
				// The career rota of a worker with no XP yet shows 0 XP.
				Script.Action("client_proxy", "client_ui_panel", new JsonObject
				{
					["panel"] = "career_workrota_dialog", ["title_text"] = "Plaza Café career",
					["current_level_starting_xp"] = 0, ["current_xp"] = 0, ["next_level_xp_required"] = 2000,
					["badgeImageUrl"] = "cdn://content/icons/outfit.webp", ["rotaIconUrl"] = "cdn://content/icons/skin.webp",
				}))));
			// Allows up to 20s for the active row to appear.
			player.Send("until \"Plaza Café shift\"\nuntil ActiveUserScroller/Container/cellPrefab(Clone)/TxtRole 20s\nscreen\n");
			string rota = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
			Assert.Contains("text \"Barista\"  @UGUI(Clone)/Canvas/Panel_WorkRota(Clone)/ActiveList/ActiveUserScroller/Container/cellPrefab(Clone)/TxtRole", rota);
			// With no start_time_binding, the panel shows no countdown text at all.
			Assert.DoesNotContain("timeRemainingText", rota);
			// Once the rota closes, the career rota comes up.
			string output = player.End("click Panel_WorkRota(Clone)/closeButton\nuntil \"Plaza Café career\"\nscreen\nquit\n");
			Assert.Contains("text \"0/2000 XP\"", PlayerRun.LastScreen(output));
		}

		/// <summary>A queue's rows as the script keeps them on a user variable: [{user_id, status_key}, …].</summary>
		static string Queue(params (string user, string status)[] rows)
		{
			// Same shape as Rota but without a role. For example, ("1002", "cafe_queuing") gives
			// [{"user_id":"1002","status_key":"cafe_queuing"}].
			var list = new JsonArray();
			foreach (var (user, status) in rows)
			{
				list.Add(new JsonObject { ["user_id"] = user, ["status_key"] = status });
			}
			return list.ToJsonString();
		}

		[Fact]
		public async Task TheCustomerQueueShowsWhoIsServedAndWhoWaits_AndFollowsTheQueue()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				// Also waits for user 1002's name tag, so the friend is present in the room before
				// the queue has to show his name.
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\n");
				await player.SeenAsync("until: saw \"NameTag_1002/TxtName\"");

				// The barista (the player) serves; the friend waits in the queue.
				Assert.True(zone.SetUserVariables("1001", new JsonObject
				{
					["cafe_served"] = Queue(("1001", "cafe_serving")),
					["cafe_queue"] = Queue(("1002", "cafe_queuing")),
				}));
				// customer_queue_dialog has no role column and no start time. Its two lists are
				// bound to cafe_served and cafe_queue, and their status keys are mapped through
				// localization_map.
				Assert.True(zone.SendActorActions("area_1_0", "cafe", new JsonArray(
					Script.Action("client_proxy", "add"),
					Script.Action("client_proxy", "client_ui_panel", new JsonObject
					{
						["panel"] = "customer_queue_dialog",
						["title_text"] = "Plaza Café queue",
						["column_user"] = "Customer", ["column_status"] = "Status",
						["waiting_user_list_title"] = "In the queue",
						["finish_ref"] = "cafe/queue/finish",
						["binding_target"] = "1001",
						["active_user_list_binding"] = "cafe_served",
						["waiting_user_list_binding"] = "cafe_queue",
						["localization_map"] = new JsonObject { ["cafe_serving"] = "Serving", ["cafe_queuing"] = "Waiting", ["cafe_served"] = "Being served" },
					}))));
				// The queue's cells use UsernameLabel and StatusLabel instead of the rota's
				// TxtRole and TxtStatus.
				const string Panel = "@UGUI(Clone)/Canvas/Panel_CustomerQueue(Clone)/";
				player.Send("until \"Plaza Café queue\"\nuntil WaitingUserScroller/Container/cellPrefab(Clone)/StatusLabel\nscreen\n");
				string queue = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				Assert.Contains("text \"Customer\"  " + Panel + "Columns/TxtUsernameTitle", queue);
				Assert.Contains("text \"In the queue\"  " + Panel + "TxtWaitingTitle", queue);
				// Rows hold only user ids; 1001 and 1002 are shown by name, as Player and Friend.
				Assert.Contains("text \"Player\"  " + Panel + "ActiveList/ActiveUserScroller/Container/cellPrefab(Clone)/UsernameLabel", queue);
				Assert.Contains("text \"Serving\"  " + Panel + "ActiveList/ActiveUserScroller/Container/cellPrefab(Clone)/StatusLabel", queue);
				Assert.Contains("text \"Friend\"  " + Panel + "WaitingList/WaitingUserScroller/Container/cellPrefab(Clone)/UsernameLabel", queue);
				Assert.Contains("text \"Waiting\"  " + Panel + "WaitingList/WaitingUserScroller/Container/cellPrefab(Clone)/StatusLabel", queue);

				// The friend's turn: the queue follows the variables.
				Assert.True(zone.SetUserVariables("1001", new JsonObject
				{
					["cafe_served"] = Queue(("1002", "cafe_served")),
					["cafe_queue"] = "",
				}));
				// An empty cafe_queue removes the waiting row, and waiting for its StatusLabel to
				// vanish marks the update.
				player.Send("until no WaitingUserScroller/Container/cellPrefab(Clone)/StatusLabel\nscreen\n");
				string served = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				Assert.Contains("text \"Friend\"  " + Panel + "ActiveList/ActiveUserScroller/Container/cellPrefab(Clone)/UsernameLabel", served);
				// cafe_served also serves as a status key here, mapped to Being served.
				Assert.Contains("text \"Being served\"  " + Panel + "ActiveList/ActiveUserScroller/Container/cellPrefab(Clone)/StatusLabel", served);

				string output = player.End("click Panel_CustomerQueue(Clone)/closeButton\nuntil no Panel_CustomerQueue(Clone)\nscreen\nquit\n");
				Assert.DoesNotContain("Panel_CustomerQueue(Clone)", PlayerRun.LastScreen(output));
				// Closing the queue is posted to the script as the actor's event (its finish_ref).
				Sfs.PumpUntil(other, () => zone.EventsIn("area_1_0").Any(e => (string)e["a"] == "cafe" && e["m"].ToJsonString().Contains("cafe/queue/finish")));
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
