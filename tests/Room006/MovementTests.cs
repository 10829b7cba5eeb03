using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using MovementSystem;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Travel006;
using UnityEngine;
using Xunit;

namespace Tests.Room006
{
	/// <summary>
	/// Moving the avatar with the keys (F01) in a room whose area moves avatars over UDP (the server's setting
	/// SmartFox:UdpAreas): the other user in the room (a second SmartFox client, with the UDP socket the room told it
	/// of) receives the player's movement packets, with the position the keys walked the avatar to.
	/// </summary>
	public class MovementTests
	{
		[Fact]
		public async Task TheForwardKeyWalksTheAvatar_AndTheOtherUserReceivesWhereItWent()
		{
			await using GameServer server = await GameServer.StartAsync("--SmartFox:UdpAreas=1");
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				// The other user says hello on the room's UDP side with the key the room gave it.
				Dictionary<string, object> udp = null;
				Sfs.PumpUntil(other, () => { lock (heard) udp = heard.Find(h => (string)h["r"] == "udp"); return udp != null; });
				using var socket = new UdpClient();
				socket.Connect("127.0.0.1", System.Convert.ToInt32(udp["port"]));
				byte[] hello = new byte[] { 1 }.Concat(Encoding.UTF8.GetBytes((string)udp["key"])).ToArray();
				socket.Send(hello, hello.Length);

				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				// Left shift then turns running off (walk only), and the strafe key (space) strafes.
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "wait 1s\n" + string.Concat(Enumerable.Repeat("press w\n", 30)) + "press leftshift\n"
					+ string.Concat(Enumerable.Repeat("press w\n", 10)) + "wait 1s\npress space\nwait 1s\nscreen\n");
				await player.SeenAsync("=== screen: scene 'Main'");

				// The last packet relayed to the other user: from the player, the avatar walked forward from where it stood.
				socket.Client.ReceiveTimeout = 1000;
				byte[] relayed = null;
				var from = new IPEndPoint(IPAddress.Any, 0);
				try
				{
					while (true) relayed = socket.Receive(ref from);
				}
				catch (SocketException)
				{
					// No more packets.
				}
				Assert.NotNull(relayed);
				Assert.Equal(2, relayed[0]);
				Assert.Equal("1001", Encoding.UTF8.GetString(relayed, 2, relayed[1]));
				Vector3 position = MovementHighLatencyPacketBuilder.UnpackPacketBinary(relayed.Skip(2 + relayed[1]).ToArray()).GetPosition();
				Assert.True(position.z > 0.5f, "walked to " + position);
				Assert.Equal(0f, position.x, 2);
				Assert.True(MovementHighLatencyPacketBuilder.UnpackPacketBinary(relayed.Skip(2 + relayed[1]).ToArray()).GetWalkOnly());
				Assert.Equal(position, MovementHighLatencyPacketBuilder.UnpackPacketBinary(SmartFoxServer.For(server.App).Zone.LastMovementOf("1001")).GetPosition());
				// The movement prefab sets itself up from the configuration's MovementSystem entry (walk toggle, smart camera), read at the login.
				string output = player.End("quit\n");
				Assert.Contains("MovementConfigData: smartCamera: True", output);
				Assert.Contains("Entered MovementStateStrafe", output);
			}
			finally
			{
				other.Disconnect();
			}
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
