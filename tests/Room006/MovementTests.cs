using System;
using System.Linq;
using System.Threading.Tasks;
using MovementSystem;
using StubServer.SmartFox;
using Xunit;

namespace Tests.Room006
{
	/// <summary>
	/// Moving the avatar with the keys (F01) in a room whose area moves avatars over UDP (the server's setting
	/// SmartFox:UdpAreas): the other user in the room (a second player) sees the player's avatar stand where the keys
	/// walked it, its movement passed on by the room's UDP side.
	/// </summary>
	public class MovementTests
	{
		[Fact]
		public async Task TheForwardKeyWalksTheAvatar_AndTheOtherUserSeesItWhereItWent()
		{
			await using GameServer server = await GameServer.StartAsync("--SmartFox:UdpAreas=1");
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
			friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1", "password2") + PlayerRun.InRoom + "until NameTag_1001 90s\n");
			await friend.SeenAsync("until: saw \"NameTag_1001\"");
			// Left shift then turns running off (walk only), and the strafe key (space) strafes.
			player.Send("until NameTag_1002 90s\nwait 1s\n" + string.Concat(Enumerable.Repeat("press w\n", 30)) + "press leftshift\n"
				+ string.Concat(Enumerable.Repeat("press w\n", 10)) + "wait 1s\npress space\nwait 1s\nscreen\n");
			await player.SeenAsync("=== screen: scene 'Main'");

			// The other user's screen: the player's avatar walked forward from where it stood, as far as the player's own.
			MovementHighLatencyPacketBuilder last = MovementHighLatencyPacketBuilder.UnpackPacketBinary(SmartFoxServer.For(server.App).Zone.LastMovementOf("1001"));
			Assert.True(last.GetPosition().z > 1f, "walked to " + last.GetPosition());
			Assert.True(last.GetWalkOnly());
			friend.Send("wait 1s\ntree\n");
			string seen = PlayerRun.LastScreen(await friend.SeenAsync("scene 'DontDestroyOnLoad'"), "scene 'Main'");
			Assert.Contains(FormattableString.Invariant($"Avakin_1001  [AvakinController, Animation, ActionController, AnimationController, ItemInteraction, MovementPacketFIFO]  at ({last.GetPosition().x:F1}, {last.GetPosition().y:F1}, {last.GetPosition().z:F1})"), seen);
			// The movement prefab sets itself up from the configuration's MovementSystem entry (walk toggle, smart camera), read at the login.
			string output = player.End("quit\n");
			Assert.Contains("MovementConfigData: smartCamera: True", output);
			Assert.Contains("Entered MovementStateStrafe", output);
		}

		[Fact]
		public async Task ACameraModeIsChosenInTheSettings_AndKept()
		{
			await using GameServer server = await GameServer.StartAsync();
			const string Page = "@UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_Scroller(Clone)/Scroller/Container/";
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "click Settings\nuntil Settings_CameraMode/BtnArrow\nclick Settings_CameraMode/BtnArrow\nuntil CameraModeSettings_DefaultNoRot/BtnCheckmark\nscreen\n");
			string modes = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
			// The camera modes the live camera offers, the one in use ticked.
			Assert.Contains("game states: State_Settings [PageState_General > PageState_CameraMode]", modes);
			Assert.Contains("button \"Follow ✓\"  " + Page + "CameraModeSettings_Default/BtnCheckmark", modes);
			Assert.Contains("button \"Fixed angle\"  " + Page + "CameraModeSettings_DefaultNoRot/BtnCheckmark", modes);

			// Another mode: the live camera takes it (the avatar's camera refreshed) and the tick moves; back on the
			// General page the row names it.
			player.Send("click CameraModeSettings_DefaultNoRot/BtnCheckmark\nuntil \"Fixed angle ✓\"\nscreen\n");
			string chosen = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
			Assert.Contains("button \"Follow\"  " + Page + "CameraModeSettings_Default/BtnCheckmark", chosen);
			string output = player.End("press escape\nuntil PageState_General]\nuntil Settings_CameraMode/BtnArrow\nscreen\nquit\n");
			Assert.Contains("button \"Fixed angle\"  " + Page + "Settings_CameraMode/BtnArrow", PlayerRun.LastScreen(output));
		}
	}
}
