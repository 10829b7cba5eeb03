using System.Collections.Generic;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Tests.Travel006;
using Xunit;

namespace Tests.Room006
{
	/// <summary>
	/// Another avatar's context menu (F04, F05): the room's context menu holds the other user in the room (a second
	/// SmartFox client); its popup lists what can be done with them.
	/// </summary>
	public class ContextMenuTests
	{
		[Fact]
		public async Task TheContextMenuOffersTheOtherAvatar_ItsPopupListsTheInteractions_AndItsProfileOpens()
		{
			await using GameServer server = await GameServer.StartAsync();
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				const string Menu = "@UGUI(Clone)/Canvas/Panel_ContextMenu(Clone)/Panel/";
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nscreen\n");
				string menu = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				// The menu holds the other user's avatar, by name.
				Assert.Contains("text \"Friend\"  " + Menu + "Main/BtnCenter/Name/TxtTitle", menu);

				// The interaction key opens its popup: what can be done with them (a friend already, so no friend request).
				// (once its bar has risen)
				player.Send("wait 1s\npress space\nuntil Container/Cell(Clone)\nscreen\n");
				string popup = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				foreach (string entry in new[] { "Profile", "Whisper", "Interact", "Gift", "Inspect outfit", "Report" })
				{
					Assert.Contains("button \"" + entry + "\"  " + Menu + "Popup/EnhancedScrollView/Container/Cell(Clone)", popup);
				}
				Assert.Contains("button \"Add friend\" (disabled)  " + Menu + "Popup/EnhancedScrollView/Container/Cell(Clone)", popup);
				Assert.DoesNotContain("\"Kick\"", popup);

				// Profile opens the other user's profile.
				string output = player.End("click Container/Cell(Clone)#1\nuntil Panel_Profile2(Clone)/DetailPanel/TxtName\nscreen\nquit\n");
				string profile = PlayerRun.LastScreen(output);
				Assert.Contains("game states: State_Profile", profile);
				Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/TxtName", profile);
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
