using System;
using System.IO;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Tests.Travel006;
using Xunit;

namespace Tests.Chat006
{
	/// <summary>
	/// H06 proximity voice and H05 voice memos (Valmetix): voice chat turned on in the audio settings joins the room's
	/// voice channel (the zone names it and signs the voice service's tokens), the chat's talk button opens the
	/// microphone while held, and another player's profile mutes him; a memo held on the chat's memo button is recorded,
	/// uploaded to the private server and shows in the room's chat, where another player plays it.
	/// </summary>
	public class VoiceTests
	{
		const string VoiceOn = "click BtnSettings/Btn\nuntil Panel_Settings\nclick NavButtonView_Tab_Audio\nuntil Valmetix_VoiceChat/ToggleWidget/Button\n"
			+ "click Valmetix_VoiceChat/ToggleWidget/Button\nuntil \"Voice chat is on.\"\nclick Panel_Speech(Clone)/Overlay\nuntil no Panel_Speech(Clone)\n";
		const string OpenPopup = "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\nuntil Container/Cell(Clone)\n";
		const string MemoRow = "group chat #PUBLIC/Scroller/Scroller/Container/UIChatMsg(Clone)/ValmetixVoiceMemoRow";

		/// <summary>A player's data folder whose build points the private server's API at the test's server.</summary>
		static string Root(GameServer server)
		{
			string root = Path.Combine(Path.GetTempPath(), "voice-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "streaming"));
			File.WriteAllText(Path.Combine(root, "streaming", "override.editor.ini"), "API.Lorlaren.Port = " + new Uri(server.Url).Port + "\n");
			return root;
		}

		[Fact]
		public async Task VoiceChat_MutesAnotherPlayer_JoinsTheRoomsChannel_AndTalksWhileHeld()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient other = Sfs.Join(server, "1002", 1);
			try
			{
				using PlayerRun player = PlayerRun.Start(server);
				// The other player's profile (the context menu's first interaction) offers the mute; pressed, he is muted.
				player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + VoiceOn + "deeplink avakinlife://area/1\n" + PlayerRun.InRoom + OpenPopup
					+ "click Container/Cell(Clone)#1\nuntil ValmetixVoiceProfileButton 30s\nscreen\nclick ValmetixVoiceProfileButton\nuntil \"Player muted.\" 10s\nscreen\n"
					+ "press escape\nuntil no ValmetixVoiceProfileButton 10s\n");
				string output = await player.SeenAsync("until: saw \"Player muted.\"");
				Assert.Contains("\"Mute voice\"  @", PlayerRun.LastScreen(output.Substring(0, output.LastIndexOf("clicked", StringComparison.Ordinal))));
				output = await player.SeenAsync("=== screen", CountOf(output, "=== screen") + 1);
				string muted = PlayerRun.LastScreen(output);
				Assert.Contains("text \"Player muted.\"", muted);
				Assert.Contains("\"Unmute voice\"  @", muted);

				// The room's voice channel is joined (the zone named it and signed the tokens).
				output = await player.SeenAsync("[Valmetix] voice joined area_1_0");
				Assert.Contains("[Bellelia] joined channel area_1_0", output);

				// Held, the talk button opens the microphone; let go, it closes again.
				player.Send("hold ValmetixVoiceTalkButton 2s\n");
				output = await player.SeenAsync("[Bellelia] microphone open");
				Assert.Contains("holding UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/ValmetixVoiceTalkButton", output);
				output = await player.SeenAsync("[Bellelia] microphone closed", 2);
				Assert.True(output.LastIndexOf("[Bellelia] microphone closed", StringComparison.Ordinal) > output.IndexOf("[Bellelia] microphone open", StringComparison.Ordinal));
				player.End("quit\n");
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AVoiceMemo_IsRecordedSentAndPlayedByAnotherPlayerInTheRoom()
		{
			await using GameServer server = await GameServer.StartAsync();
			string senderRoot = Root(server), listenerRoot = Root(server);
			try
			{
				using PlayerRun listener = PlayerRun.Start(server, "--root " + listenerRoot + " --deeplink avakinlife://area/1");
				listener.Send(PlayerRun.LogIn.Replace("player@example.com", "voice1@example.com").Replace("password1\n", "password40\n") + PlayerRun.InRoom);
				await listener.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_\"");

				using PlayerRun sender = PlayerRun.Start(server, "--root " + senderRoot + " --deeplink avakinlife://area/1");
				sender.Send(PlayerRun.LogIn + PlayerRun.InRoom + "hold ValmetixVoiceMemoButton 2s\nuntil \"(0:01 / 0:30)\" 10s\nuntil " + MemoRow + " 30s\nscreen\n");
				string sent = await sender.SeenAsync("until: saw \"" + MemoRow + "\"");
				// While held, the field's placeholder shows the time recorded; released, the memo's line shows in the chat.
				Assert.Contains("until: saw \"(0:01 / 0:30)\"", sent);
				sent = await sender.SeenAsync("=== screen", CountOf(sent, "=== screen") + 1);
				Assert.Contains("button \"0:02\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/GroupsAndMessages/" + MemoRow, PlayerRun.LastScreen(sent));

				// The other player's chat shows it; pressed, it is fetched and played.
				listener.Send("until " + MemoRow + " 30s\nscreen\nclick " + MemoRow + "\nwait 2s\ntree\n");
				string heard = await listener.SeenAsync("  ValmetixVoiceMemoPlayer  [AudioSource, VoiceMemoPlayer]");
				Assert.Contains("button \"0:02\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/GroupsAndMessages/" + MemoRow, heard);
				Assert.Contains("ValmetixVoiceMemoPlayer  [AudioSource, VoiceMemoPlayer]", heard);
				listener.End("quit\n");
				sender.End("quit\n");
			}
			finally
			{
				Directory.Delete(senderRoot, true);
				Directory.Delete(listenerRoot, true);
			}
		}

		[Fact]
		public async Task AMemoButtonTappedInsteadOfHeld_SendsNothing()
		{
			await using GameServer server = await GameServer.StartAsync();
			string root = Root(server);
			try
			{
				string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "hold ValmetixVoiceMemoButton 0.2s\nuntil \"Hold the button while you talk.\" 10s\nscreen\nquit\n",
					"--root " + root + " --deeplink avakinlife://area/1");
				string screen = PlayerRun.LastScreen(output);
				Assert.Contains("text \"Hold the button while you talk.\"", screen);
				Assert.DoesNotContain("ValmetixVoiceMemoRow", screen);
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		static int CountOf(string text, string part)
		{
			int count = 0;
			for (int at = text.IndexOf(part, StringComparison.Ordinal); at >= 0; at = text.IndexOf(part, at + 1, StringComparison.Ordinal)) count++;
			return count;
		}
	}
}
