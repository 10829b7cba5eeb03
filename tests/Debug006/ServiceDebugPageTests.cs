using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X09: the services' debug pages, as the debug panel lists the methods of the objects registered with it: consent
	/// (UserCentrics), e-commerce (NativeECom's API proxy, answered by the server, its invalid endpoint refused), age verification, Yoti's (an active
	/// [DebuggableClass] behaviour: the camera query and the validation without a capture), the e-commerce page's item (one the
	/// server does not sell: its error) and its order confirmation link (taken by the game's link handler; for that item the
	/// confirmation leaves again), and the audio adverts' debug panel.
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
				player.Send("click NativeECom/API Proxy/Get Invalid Endpoint\n");
				await player.SeenAsync("WebRequest ecom/1/shop/1/invalid failed");
				player.Send("click UserCentrics/Show First Layer\n");
				await player.SeenAsync("[USERCENTRICS] DebugVU.ShowFirstLayer");
				player.Send("click Age Verification/Notification/Success\n");
				await player.SeenAsync("Unable to Debug Notification");
				player.Send("click Yoti/Get Front Camera Hardware Level\n");
				await player.SeenAsync("GetAndroidFrontCameraHardwareSupportLevel Not Supported On");
				player.Send("click Yoti/Backend Validate Yoti Image\nuntil \"No Image Capture Data\" 60s\nscreen\n");
				await player.SeenAsync("until: saw \"No Image Capture Data\"");
				player.Send("click NativeECom/Show Item Detail Panel\nuntil \"The item could not be shown. Please try again later.\" 60s\n");
				await player.SeenAsync("until: saw \"The item could not be shown");
				player.Send("click NativeECom/Show Order Confirmation Panel\n");
				await player.SeenAsync("State_NativeEComItemOrderConfirmation OnExit");
				// The AudioMob page's panel holds only the SDK's debug panel (a blank stand-in): nothing of it prints on the screen.
				player.Send("click AudioMob/Debug Panel\n");
				await player.SeenAsync("Pushing Panel : Panel_AudioMobDebug");
				output = player.End("quit\n");
			}
			string panel = PlayerRun.LastScreen(output);
			Assert.Contains("button \"NativeECom/API Proxy/Get Invalid Endpoint\"", panel);
			Assert.Contains("button \"GDPR/Refresh Actionable Consents\"", panel);
			Assert.Contains("[USERCENTRICS] DebugVU.ShowFirstLayer: helperReady=True, sdkReady=False.", output);
			Assert.Contains("WebRequest ecom/1/shop/1/account failed: 404 {\"error\":\"account not linked\"", output);
			Assert.Contains("WebRequest ecom/1/shop/1/invalid failed: 404", output);
			Assert.Contains("Unable to Debug Notification - Age Verification Data == null", output);
			Assert.Contains("GetAndroidFrontCameraHardwareSupportLevel Not Supported On ", output);
			Assert.Contains("text \"Failed - (No Image Capture Data)\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)", output);
			Assert.Contains("until: saw \"The item could not be shown. Please try again later.\"", output);
			Assert.Contains("State_NativeEComItemOrderConfirmation OnEnter", output);
			Assert.Contains("State_NativeEComItemOrderConfirmation OnExit", output);
			Assert.Contains("Pushing Panel : Panel_AudioMobDebug", output);
		}
	}
}
