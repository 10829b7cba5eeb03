using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X09: the services' debug pages, as the debug panel lists the methods of the objects registered with it: consent
	/// (UserCentrics), e-commerce (NativeECom's API proxy, answered by the server), age verification, and the audio adverts'
	/// debug panel.
	/// </summary>
	public class ServiceDebugPageTests
	{
		[Fact]
		public async Task TheServicesDebugPagesRun_FromTheDebugPanel()
		{
			await using GameServer server = await GameServer.StartAsync();
			string output;
			using (PlayerRun player = PlayerRun.Start(server))
			{
				// Each page's answer is read once the player has printed it (the e-commerce page waits on the server).
				player.Send(DebugPanelTests.DeveloperLogIn + PlayerRun.ToTheFrontEnd + "until \"Debug panel\" 60s\nclick Debug panel\n"
					+ "until \"Close debug panel\" 60s\nscreen\nclick NativeECom/API Proxy/Account Details\n");
				await player.SeenAsync("WebRequest ecom/1/shop/1/account failed");
				player.Send("click UserCentrics/Show First Layer\n");
				await player.SeenAsync("[USERCENTRICS] DebugVU.ShowFirstLayer");
				player.Send("click Age Verification/Notification/Success\n");
				await player.SeenAsync("Unable to Debug Notification");
				output = player.End("click AudioMob/Debug Panel\nuntil Panel_AudioMobDebug(Clone) 60s\nwait 1s\nquit\n");
			}
			string panel = PlayerRun.LastScreen(output);
			Assert.Contains("button \"NativeECom/API Proxy/Get Invalid Endpoint\"", panel);
			Assert.Contains("button \"GDPR/Refresh Actionable Consents\"", panel);
			Assert.Contains("[USERCENTRICS] DebugVU.ShowFirstLayer: helperReady=True, sdkReady=False.", output);
			Assert.Contains("WebRequest ecom/1/shop/1/account failed: 404 {\"error\":\"account not linked\"", output);
			Assert.Contains("Unable to Debug Notification - Age Verification Data == null", output);
			Assert.Contains("Pushing Panel : Panel_AudioMobDebug", output);
			Assert.Contains("until: saw \"Panel_AudioMobDebug(Clone)\"", output);
		}
	}
}
