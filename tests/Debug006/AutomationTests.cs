using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X03: the debug panel's Developer/AppiumTest reads the screen as an Appium driver does (UIManager's Appium support):
	/// each active panel by its id, and its buttons that take a press with their label and path in the hierarchy; X04: with
	/// each, the status snapshot of its testable component (GetComponentStatusByPanel). X03's automation transport (the
	/// player's --automation PORT): a query over the UI tree sent as a line gets back the paths of the nodes it finds.
	/// </summary>
	public class AutomationTests
	{
		[Fact]
		public async Task TheAppiumListGivesTheFrontEndsButtons_WithTheirPathsAndStatus()
		{
			await using GameServer server = await GameServer.StartAsync();
			string output = PlayerRun.Run(server, DebugPanelTests.DeveloperLogIn + PlayerRun.ToTheFrontEnd + "until \"Debug panel\" 60s\nclick Debug panel\n"
				+ "until \"Close debug panel\" 60s\nclick Developer/AppiumTest\nwait 5\nquit\n");
			Assert.Contains("Appium panels:", output);
			Assert.Contains("\nPanel_Frontend2 (UGUI)\n", output);
			Assert.Contains("  button TravelCell \"Travel\" at Panel_Frontend2(Clone)/TravelCell (0, 0)\n    status {\"Type\":\"GARRAREX.UI.Components.GARRAREXButton, ", output);
			Assert.Contains("\"Name\":\"TravelCell\",\"InstanceId\":", output);
			Assert.Contains("\"Interactable\":true,\"TargetGraphic\":\"TravelCell (GARRAREX.UI.Components.GARRAREXHitArea)\",\"DisableType\":\"NONE\"", output);
			Assert.Contains("  button Btn \"Settings\" at Panel_TopBar(Clone)/BtnSettings/Btn", output);
		}

		[Fact]
		public async Task TheAutomationTransportAnswersAQueryForTheLoginsSubmitButton_WithItsPath()
		{
			await using GameServer server = await GameServer.StartAsync();
			int port = FreePort();
			using PlayerRun player = PlayerRun.Start(server, "--automation " + port);
			player.Send("until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
				+ "until EmailInputField/InputField\n");
			await player.SeenAsync("until: saw \"EmailInputField/InputField\"");
			using var client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 60000 };
			Assert.Equal("[\"UGUI(Clone)/Canvas/Panel_LoginViaEmail(Clone)/SubmitButton\"]", Ask(client, "/**/SubmitButton"));
			Assert.Contains("\"UGUI(Clone)/Canvas/Panel_LoginViaEmail(Clone)/SubmitButton/Label\":\"Log In\"", Ask(client, "/**/Panel_LoginViaEmail(Clone)/SubmitButton/*/@text"));
			player.End("quit\n");
		}

		[Fact]
		public async Task AQueryThatDoesNotParse_IsAnsweredWithTheParsersError()
		{
			int port = FreePort();
			using PlayerRun player = PlayerRun.Start(null, "--automation " + port);
			await player.SeenAsync("player: scene 'LoginNew' loaded");
			using var client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 60000 };
			Assert.Equal("error: Expected ']' to close filter expression", Ask(client, "/**/[active"));
			// An unclosed call: the parser stops at the end of the tokens (it recursed past it, a stack overflow).
			Assert.Equal("error: Expected ']' to close filter expression", Ask(client, "/**/Btn/[and("));
			Assert.Equal("error: Exception of type 'System.Exception' was thrown.", Ask(client, "Canvas/SubmitButton"));
			player.End("quit\n");
		}

		static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		static string Ask(TcpClient client, string query)
		{
			var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
			writer.WriteLine(query);
			return new StreamReader(client.GetStream()).ReadLine();
		}
	}
}
