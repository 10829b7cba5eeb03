using System;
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
	/// An in-world job (F07): the room's script (the SmartFox stand-in's back office) keeps the shift's rota on the
	/// worker's user variables and opens the work rota on the player's screen; the rota follows the variables, and the
	/// player's finishing is told to the script.
	/// </summary>
	public class WorkRotaTests
	{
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
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				Assert.True(zone.SetUserVariables("1001", new JsonObject
				{
					["cafe_start"] = now + 90500,
					["cafe_active"] = Rota(("1001", "cafe_barista", "cafe_working")),
					["cafe_waiting"] = Rota(("1002", "cafe_waiter", "cafe_waiting")),
				}));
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
				player.Send("until no WaitingUserScroller/Container/cellPrefab(Clone)/TxtStatus\nscreen\n");
				string moved = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				Assert.Contains("text \"Waiter\"  " + Panel + "ActiveList/ActiveUserScroller/Container/cellPrefab(Clone)/TxtRole", moved);

				// The player closes the rota; the script is told the shift's view is finished.
				string output = player.End("click Panel_WorkRota(Clone)/closeButton\nuntil no Panel_WorkRota(Clone)\nscreen\nquit\n");
				Assert.DoesNotContain("Panel_WorkRota(Clone)", PlayerRun.LastScreen(output));
				Script.Notified(other, heard, "cafe/finish");
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
