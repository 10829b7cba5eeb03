using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X11: the web services' environment, switched at boot to the one the configuration names (custom: the server stand-in's
	/// address); the maintenance emulation flags of the local configuration; the debug panel's mock API for the mystery box.
	/// </summary>
	public class EnvironmentTests
	{
		/// <summary>
		/// The boot switches to the configured custom environment, then asks the server to answer as under maintenance
		/// (login and registration): the maintenance panel holds the boot; with the recover flag, Retry finds the services
		/// open and the boot goes on to the login.
		/// </summary>
		[Fact]
		public async Task TheBootSwitchesToTheServersEnvironment_AndEmulatesMaintenanceUntilRetry()
		{
			await using GameServer server = await GameServer.StartAsync();
			string root = Path.Combine(Path.GetTempPath(), "xd-maintenance-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "streaming"));
			File.WriteAllText(Path.Combine(root, "streaming", "config.json"), "{\"webservices.emulate_login_maintenance\": true, "
				+ "\"webservices.emulate_register_maintenance\": true, \"webservices.emulate_recover_maintenance\": true}");
			string output = PlayerRun.Run(server, "until Panel_Maintenance(Clone)/RefreshButton 90s\nscreen\nclick Retry\n"
				+ "until \"State_Login [State_LoginWelcome]\" 90s\nquit\n", "--root " + root);
			Directory.Delete(root, true);
			Assert.Contains("WebServices environment: Custom " + server.Url, output);
			string maintenance = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked ", StringComparison.Ordinal)), "=== screen: scene 'LoginNew'");
			Assert.Contains("text \"The game is under maintenance.\"  @UGUI(Clone)/Canvas/Panel_Maintenance(Clone)/MessageText", maintenance);
			Assert.Contains("game states: State_Bootup > State_InitialiseGame > State_Maintenance", maintenance);
			Assert.Contains("until: saw \"State_Login [State_LoginWelcome]\"", output);
		}

		/// <summary>
		/// MysteryBox/Register Mock API answers the box's odds in the game: the mock's currency prizes, and no cell for its
		/// item, which the item database does not hold (the server's odds name the seed's dress, C13).
		/// </summary>
		[Fact]
		public async Task TheMockAPIAnswersTheOdds()
		{
			await using GameServer server = await GameServer.StartAsync();
			string output = PlayerRun.Run(server, DebugPanelTests.DeveloperLogIn + PlayerRun.ToTheFrontEnd + "until \"Debug panel\" 60s\nclick Debug panel\n"
				+ "until \"Close debug panel\" 60s\nclick MysteryBox/Register Mock API\nwait 3\n" + Shop006.MysteryBoxTests.ToTheBox
				+ "click Panel_MysteryBox(Clone)/BtnInfo\nuntil coins_500/txtPercentage 60s\nscreen\nquit\n");
			string mocked = PlayerRun.LastScreen(output);
			Assert.Contains("text \"35.000%\"  @UGUI(Clone)/Canvas/Panel_MysteryBoxOdds(Clone)/ItemScroller/Scroller/Container/EnhancedGridCell(Clone)/gems_25/txtPercentage", mocked);
			Assert.DoesNotContain("dress_couture_01", mocked);
		}
	}
}
