/*
 * Drives the game client with PlayerRun scripts (click, type, until, screen) and acts as the
 * friend, user 1002, through sessions on the in-process chat backend that LibChatModule.For
 * returns for the test's own GameServer. A request is a protobuf Request turned into bytes and
 * passed to ChatSession.Handle, whose return value parses as a Response, while anything the
 * backend pushes arrives through the callback given to Connect. The game and the backend run at
 * the same time, so before a test reads the output or queries the backend, it waits on SeenAsync
 * for a marker line that the script prints.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Chat.Api.Pub;
using Google.Protobuf;
using StubServer.LibChat;
using Xunit;
using PubClient = Chat.Api.Pub.Client;
using PubMessage = Chat.Api.Pub.Message;
using PubThread = Chat.Api.Pub.Thread;

namespace Tests.Chat006
{
    /// <summary>H07: direct messages through part 008, from the chat link to the friend's session and back.</summary>
    public class DirectMessageTests
    {
        /// <summary>From the chat screen: New, Direct message, the friend, then a line typed and sent.</summary>
        internal const string StartDirectMessage = "until Panel_Conversation(Clone)/BtnNew 90s\nclick BtnNew\nuntil BtnDirectMessage\nclick BtnDirectMessage\n"
            + "until Container/1002/Btn 30s\nclick Container/1002/Btn\nuntil no Panel_ConversationNew(Clone)\n"
            + "until \"text \\\"Friend\\\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/ThreadScroller\"\n";

        /// <summary>
        /// Types the text, presses Send and waits up to 30 s for a button labelled exactly with it,
        /// which is the new message cell. The text is spliced into the script unescaped, so it must
        /// hold no quote or newline.
        /// </summary>
        static string Send(string text) => "type Conversation/InputField " + text + "\nclick BtnSend\nuntil \"button \\\"" + text + "\\\"\" 30s\n";

        /// <summary>Presses a sent message (its cell is named by its tsn, as the server numbered it) and picks an option.</summary>
        static string Options(int tsn, string option) => "until Container/" + tsn + "/Button 30s\nclick Container/" + tsn + "/Button\nuntil MessageOptions/" + option + "\nclick MessageOptions/" + option + "\n";

        /// <summary>
        /// The whole test runs in one PlayerRun, so later scripts keep the same conversation open
        /// instead of logging in again.
        /// </summary>
        [Fact]
        public async Task DirectMessage_SendsTwoLines_EditsAndDeletes_TheFriendGetsThem_SheTypes_AndHerReplyComesIn()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun run = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            // Send hands the script to the still-running game without ending it, so the test can
            // go on sending scripts after this one.
            run.Send(PlayerRun.LogIn + StartDirectMessage + Send("Hello friend") + Send("Second line"));
            // Returns the output gathered so far once this marker appears; the assertion after it
            // records in the test log that the second line arrived.
            string output = await run.SeenAsync("until: saw \"button \"Second line\"\"");
            Assert.Contains("until: saw \"button \"Second line\"\"", output);

            // An empty line is not sent. The first line edited (its text goes into the input, the new text replaces it),
            // the second deleted.
            run.Send("click BtnSend\nwait 5\n" + Options(3, "BtnEdit") + "until \"input \\\"Hello friend\\\"\"\nretype Conversation/InputField Hello there\nclick BtnSend\nuntil \"button \\\"Hello there\\\"\" 30s\n"
                + Options(5, "BtnDelete") + "until ButtonHolder/Delete\nclick ButtonHolder/Delete\nuntil \"button \\\"This message was deleted\\\" (disabled)\" 30s\nscreen\n");
            // The screen is read once printed whole: its last line names the game states.
            output = await run.SeenAsync("game states: State_Bootup > State_FrontEnd > State_Conversation");
            // LastScreen takes the last screen in the output, here the one printed by the closing
            // screen command of the edit-and-delete script.
            string edited = PlayerRun.LastScreen(output);
            const string Messages = "@UGUI(Clone)/Canvas/Panel_Conversation(Clone)/Conversation/MessageScroller/Scroller/Container/";
            // The cell names 3 and 5 are the tsns the server gave the two posts in this fresh
            // thread, the same numbers the script passed to Options, so the edited line and the
            // deleted line are each checked in their own cell.
            Assert.Contains("text \"(edited)\"  " + Messages + "3/EditTagTransform/Label", edited);
            Assert.Contains("button \"Hello there\"  " + Messages + "3/Button", edited);
            Assert.Contains("button \"This message was deleted\" (disabled)  " + Messages + "5/Button", edited);
            Assert.DoesNotContain("\"Second line\"", edited);
            // The open DM is named by the friend in it.
            Assert.Contains("text \"Friend\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/TxtThreadName", edited);

            // The friend's session: the DM with the player holds both lines.
            ChatBackend backend = LibChatModule.For(server.App);
            // Collects every byte array the backend pushes to the friend's session; the lock is
            // there because the callback can run on another thread while the loops below read the
            // list.
            var pushed = new List<byte[]>();
            ChatSession friend = backend.Connect("1002", bytes => { lock (pushed) pushed.Add(bytes); return Task.CompletedTask; });
            // UserIdOf turns the game account 1001 into the backend's user id; the DmExists reply
            // comes back from Handle itself, not through pushed.
            Response exists = Response.Parser.ParseFrom(friend.Handle(new Request { ClientDmExists = new PubClient.DmExists_Req { UserId = backend.UserIdOf("1001") } }.ToByteArray()));
            // The null-conditional leaves threadId null when the reply carries no ClientDmExists,
            // and the assertion then prints the response's Error.
            string threadId = exists.ClientDmExists?.ThreadId;
            Assert.False(string.IsNullOrEmpty(threadId), "the friend finds no DM with the player: " + exists.Error);
            string history = string.Empty;
            // History is asked for again on each pass because its answer comes as pushes, not as
            // Handle's return; 60 passes of 500 ms give the backend about 30 s. All pushes are
            // joined and decoded as UTF-8 text, so a match only means the line's bytes occur
            // somewhere in the pushed protobufs.
            for (int attempt = 0; attempt < 60 && !history.Contains("Second line"); attempt++)
            {
                friend.Handle(new Request { ThreadHistory = new PubThread.History_Req { ThreadId = threadId } }.ToByteArray());
                await Task.Delay(500);
                lock (pushed) history = Encoding.UTF8.GetString(Concat(pushed));
            }
            // Asks for no more history and only rereads what has already been pushed, for up to 60
            // × 100 ms = 6 s, until the edited text shows up.
            for (int attempt = 0; attempt < 60 && !history.Contains("Hello there"); attempt++)
            {
                await Task.Delay(100);
                lock (pushed) history = Encoding.UTF8.GetString(Concat(pushed));
            }
            Assert.Contains("Hello friend", history);
            Assert.Contains("Second line", history);
            Assert.Contains("Hello there", history);
            // Exactly two posts: the BtnSend pressed with nothing typed must add none, and the
            // edit must go as one MessageReplace rather than a third post.
            Assert.Equal(2, backend.RequestCounts[Request.RequestOneofCase.MessagePost]);
            Assert.Equal(1, backend.RequestCounts[Request.RequestOneofCase.MessageReplace]);
            Assert.Equal(1, backend.RequestCounts[Request.RequestOneofCase.MessageDelete]);

            // She types: the open conversation says so.
            friend.Handle(new Request { MessageTyping = new PubMessage.Typing_Req { ThreadId = threadId } }.ToByteArray());
            // The typing request goes through the friend's session first, and only then is the
            // game told to wait for the notice.
            run.Send("until \"Someone is typing\" 30s\n");
            output = await run.SeenAsync("until: saw \"Someone is typing\"");
            Assert.Contains("until: saw \"Someone is typing\"", output);

            // Her reply shows in the player's open conversation.
            friend.Handle(new Request { MessagePost = new PubMessage.Post_Req { ThreadId = threadId, Payload = ByteString.CopyFromUtf8("{\"text\":\"Hi back\",\"version\":2}") } }.ToByteArray());
            // The payload is JSON with text and version fields, and the game shows its text as a
            // message button.
            run.Send("until \"button \\\"Hi back\\\"\" 30s\nscreen\n");
            output = await run.SeenAsync("until: saw \"button \"Hi back\"\"");
            Assert.Contains("until: saw \"button \"Hi back\"\"", output);
            // The friend's session is closed before the game quits; End then sends quit and
            // returns the whole output.
            friend.Close();
            output = run.End("quit\n");
            string screen = PlayerRun.LastScreen(output);
            // The last screen must still be the open conversation, holding the player's edited
            // line and the friend's reply.
            Assert.Contains("game states: State_Bootup > State_FrontEnd > State_Conversation", screen);
            Assert.Contains("button \"Hello there\"", screen);
            Assert.Contains("button \"Hi back\"", screen);
        }

        [Fact]
        public async Task ADirectMessageTheFriendStarted_OpensFromTheList_WithItsHistory()
        {
            await using GameServer server = await GameServer.StartAsync();
            // The friend starts the DM and writes in it before the player comes.
            ChatBackend backend = LibChatModule.For(server.App);
            // Pushes are thrown away here because this test reads only what the game shows.
            ChatSession friend = backend.Connect("1002", bytes => Task.CompletedTask);
            string player = backend.UserIdOf("1001");
            // DmCreate's own response is not read; DmExists is then asked for the new thread's id.
            friend.Handle(new Request { ClientDmCreate = new PubClient.DmCreate_Req { UserId = player } }.ToByteArray());
            string threadId = Response.Parser.ParseFrom(friend.Handle(new Request { ClientDmExists = new PubClient.DmExists_Req { UserId = player } }.ToByteArray())).ClientDmExists.ThreadId;
            friend.Handle(new Request { MessagePost = new PubMessage.Post_Req { ThreadId = threadId, Payload = ByteString.CopyFromUtf8("{\"text\":\"Are you there?\",\"version\":2}") } }.ToByteArray());
            // Closed before the game starts, so the game can only find the line in the thread's
            // history.
            friend.Close();

            // The list cell is named by the thread id, which lets the script click this DM
            // directly; the deeplink argument opens the chat when the game starts.
            string output = PlayerRun.Run(server, PlayerRun.LogIn + "until Container/" + threadId + "/Button 90s\nclick Container/" + threadId + "/Button\n"
                + "until \"button \\\"Are you there?\\\"\" 30s\nquit\n", "--deeplink avakinlife://chat");
            Assert.Contains("until: saw \"button \"Are you there?\"\"", output);
        }

        /// <summary>
        /// Two players: the friend's game has the chat open when the player starts a DM with her; the chat opened again
        /// lists it as a new message, it holds his line, and her answer reaches him.
        /// </summary>
        [Fact]
        public async Task ADirectMessageStartedWhileTheFriendIsOnline_ReachesHerChat_AndHerAnswerComesBack()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Thread = "@UGUI(Clone)/Canvas/Panel_Conversation(Clone)/ThreadScroller/Scroller/Container/";
            using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            // The friend logs in as the second account: the player's login and password in
            // PlayerRun.LogIn are replaced with hers.
            friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1\n", "password2\n") + "until Panel_Conversation(Clone)/BtnNew 90s\n");
            // Her chat screen must be up before the player's game starts, so that the DM is made
            // while she is online.
            await friend.SeenAsync("until: saw \"Panel_Conversation(Clone)/BtnNew\"");

            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            player.Send(PlayerRun.LogIn + StartDirectMessage + Send("Hello friend"));
            await player.SeenAsync("until: saw \"button \"Hello friend\"\"");

            // She leaves the chat and opens it again by deeplink; the script expects the new
            // thread's cell under the name t1, then answers in it.
            friend.Send("click Panel_Conversation(Clone)/BtnExit\nuntil no Panel_Conversation(Clone)\ndeeplink avakinlife://chat\nuntil \"text \\\"Player\\\"  " + Thread + "\" 30s\nscreen\n"
                + "click Container/t1/Button\nuntil \"button \\\"Hello friend\\\"\" 30s\n" + Send("Hi back"));
            string heard = await friend.SeenAsync("until: saw \"button \"Hi back\"\"");
            // The last screen in heard is the one printed after the list showed the player, before
            // she opened the thread.
            string listed = PlayerRun.LastScreen(heard);
            Assert.Contains("text \"Player\"  " + Thread + "t1/TxtName", listed);
            Assert.Contains("text \"New message\"  " + Thread + "t1/TxtLastMsg", listed);
            Assert.Contains("until: saw \"button \"Hello friend\"\"", heard);

            // The DM's settings are headed by the friend in it, on both sides.
            const string Header = "\"  @UGUI(Clone)/Canvas/Panel_ConversationEdit(Clone)/ChatGroup/TxtName";
            // Header starts with the quote that closes the name. In the script it is preceded by a
            // backslash, so Settings("Friend") waits on the argument "text \"Friend\"
            // @…/TxtName"; the echoed log prints it unescaped, which is why the assertions build
            // the same line as "text \"Friend" + Header.
            static string Settings(string name) => "click Panel_Conversation(Clone)/BtnSettings\nuntil \"text \\\"" + name + "\\" + Header + "\" 10s\n";
            // The player's game waits for her reply, then opens his settings, which must be headed
            // by her name.
            string answered = player.End("until \"button \\\"Hi back\\\"\" 30s\n" + Settings("Friend") + "quit\n");
            Assert.Contains("until: saw \"button \"Hi back\"\"", answered);
            Assert.Contains("until: saw \"text \"Friend" + Header, answered);
            // Her settings must be headed by the player's name; her game ends last.
            Assert.Contains("until: saw \"text \"Player" + Header, friend.End(Settings("Player") + "quit\n"));
        }

        /// <summary>
        /// Joins the pushed chunks in arrival order into one array, so that they can be decoded as
        /// a single string.
        /// </summary>
        static byte[] Concat(List<byte[]> parts)
        {
            var all = new List<byte>();
            foreach (byte[] part in parts) all.AddRange(part);
            return all.ToArray();
        }
    }
}
