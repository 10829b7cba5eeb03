/*
 * Checks whispers in a room by driving the game through scripted player runs whose output the
 * tests search for markers and screen dumps. In two tests the room's other user is a bare SmartFox
 * client joined before the player starts, and in the other a second player run takes that place.
 * The scripts open the other user's context menu with OpenPopup and click its cell #3. The tests
 * then check either that the whisper reached the other side, that an answer came back, or that the
 * whisper was refused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Tests.Travel006;
using Xunit;

namespace Tests.Chat006
{
	/// <summary>H02: a whisper to the room's other user (a second SmartFox client), from the context menu's Whisper.</summary>
	public class WhisperTests
	{
		/// <summary>
		/// The tests click a cell by index once the menu's cells show; the one-second wait comes
		/// before the space press that opens the menu.
		/// </summary>
		const string OpenPopup = "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\nuntil Container/Cell(Clone)\n";

		[Fact]
		public async Task Whisper_OpensThePrivateChat_AndTheLineReachesTheOtherUser()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient other = Sfs.Join(server, "1002", 1);
			var whispers = new List<string>();
			// The handler adds to the list and the PumpUntil condition counts it, so both take the
			// same lock; messages arrive base64-encoded and are stored decoded.
			other.OnPrivateMessage = (message, sender, roomId, userId) => { lock (whispers) whispers.Add(LifeCompression.DecodeBase64(message)); };
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				// The script takes two screens: one when the whisper has opened and one after the
				// typed line shows under the private group chat.
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + OpenPopup + "click Container/Cell(Clone)#3\nuntil \"You are whispering to Friend\"\nscreen\n"
					+ "type Panel_Chat(Clone)/chatControls/InputField Psst friend\nuntil \"Psst friend\\\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/GroupsAndMessages/group chat #PRIVATE/\" 30s\nscreen\n");
				// A count of 2 waits for the second screen, so the output then holds both dumps.
				string output = await player.SeenAsync("=== screen: scene 'Main'", 2);
				// Cutting the output where the typing starts leaves the first screen as the last
				// one, the screen taken when the whisper opened.
				string opened = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("typed into UGUI(Clone)/Canvas/Panel_Chat(Clone)")));
				Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/titlePanel/TxtTitle", opened);
				Assert.Contains("text \"Whisper sends this player a private message.", opened);

				string sent = PlayerRun.LastScreen(output);
				Assert.Contains("Psst friend\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/GroupsAndMessages/group chat #PRIVATE/", sent);
				// Pumps the other client until its handler has stored at least one whisper, so
				// whispers[0] exists for the next assertion.
				Sfs.PumpUntil(other, () => { lock (whispers) return whispers.Count > 0; });
				Assert.Contains("Psst friend", whispers[0]);
				player.End("quit\n");
			}
			finally
			{
				other.Disconnect();
			}
		}

		/// <summary>The whispered player (a second player): the private tab counts the line; its list has the whisperer, whose row opens the whisper; her answer reaches him.</summary>
		[Fact]
		public async Task AWhisperedPlayer_OpensItFromThePrivateList_AndAnswers()
		{
			await using GameServer server = await GameServer.StartAsync();
			// Closing quote and path of a line in the private chat, appended after a line's words
			// to match it there and nowhere else.
			const string Line = "\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/GroupsAndMessages/group chat #PRIVATE/";
			using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			// The friend logs in with another account, waits for the player's name tag and for a
			// private-button count of 1, and then opens the whisperer's row and answers.
			friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1\n", "password2\n") + PlayerRun.InRoom
				+ "until NameTag_1001 180s\nuntil \"button \\\"1\\\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/chatControls/LayoutGroup/PRIVATEButton\" 90s\n"
				+ "click Panel_Chat(Clone)/chatControls/LayoutGroup/PRIVATEButton\nuntil Panel_Chat(Clone)/privateList/Player\nscreen\nclick Panel_Chat(Clone)/privateList/Player\n"
				+ "until \"Psst friend" + Line + "\"\ntype Panel_Chat(Clone)/chatControls/InputField Hi back\nuntil \"Hi back" + Line + "\"\nscreen\n");
			// The friend must be in the room before the player run starts, or the player's menu
			// would have no one to whisper to.
			await friend.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_\"");

			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			// End returns the whole output; the 90-second wait for "Hi back" keeps the player's
			// run open until the friend has answered.
			string sent = player.End(PlayerRun.LogIn + PlayerRun.InRoom + OpenPopup + "click Container/Cell(Clone)#3\nuntil \"You are whispering to Friend\"\n"
				+ "type Panel_Chat(Clone)/chatControls/InputField Psst friend\nuntil \"Hi back" + Line + "\" 90s\nscreen\nquit\n");
			Assert.Contains("text \"Hi back" + Line, PlayerRun.LastScreen(sent));

			string heard = await friend.SeenAsync("=== screen: scene 'Main'", 2);
			// Cutting the friend's output where it clicks the list row leaves the list screen as
			// the last one.
			string list = PlayerRun.LastScreen(heard.Substring(0, heard.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Chat(Clone)/privateList/Player")));
			Assert.Contains("button \"Player\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/privateList/Player", list);
			string answered = PlayerRun.LastScreen(heard);
			Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_Chat(Clone)/titlePanel/TxtTitle", answered);
			Assert.Contains("text \"Psst friend" + Line, answered);
			friend.End("quit\n");
		}

		[Fact]
		public async Task AUserWhoTakesNoPrivateMessages_CannotBeWhisperedTo()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient other = Sfs.Join(server, "1002", 1);
			// The test expects this user variable to make Whisper refuse, so the chat never
			// switches to the whisper.
			other.SetUserVariables(new Hashtable { { "pm", 3 } });
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				// The dimmed Whisper answers with its reason, and the chat stays the room's.
				string output = player.End(PlayerRun.LogIn + PlayerRun.InRoom + OpenPopup + "click Container/Cell(Clone)#3\nuntil \"This player takes no private messages\" 30s\nscreen\nquit\n");
				string refused = PlayerRun.LastScreen(output);
				Assert.Contains("This player takes no private messages", refused);
				Assert.DoesNotContain("You are whispering to Friend", refused);
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
