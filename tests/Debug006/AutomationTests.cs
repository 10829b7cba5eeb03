using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X03: the debug panel's Developer/AppiumTest reads the screen as an Appium driver does (UIManager's Appium support):
	/// each active panel by its id, and its buttons that take a press with their label and path in the hierarchy; X04: with
	/// each, the status snapshot of its testable component (GetComponentStatusByPanel).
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
	}
}
