/*
 * Checks group conversations from end to end. PlayerRun scripts drive the game client to create,
 * message, mute, rename, shrink, hand over, leave and delete groups. ChatBackend sessions for user
 * ids 1001 and 1002 then send protobuf requests (itinerary, thread get, roster members) through
 * ChatSession.Handle to confirm that the backend kept what the screens showed. Group ids are made
 * by the server, so a test finds its group by thread type in an itinerary or takes the id from the
 * create response. Where two game clients run at once, each script waits on a SeenAsync marker
 * before the other side acts or the backend is queried.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Chat.Api;
using Chat.Api.Pub;
using Google.Protobuf;
using StubServer.LibChat;
using Xunit;
using PubItinerary = Chat.Api.Pub.Itinerary;
using PubThread = Chat.Api.Pub.Thread;

namespace Tests.Chat006
{
    /// <summary>H08: a group conversation made from the chat screen with the friend, which takes a line; its settings: mute, rename, remove the friend, delete.</summary>
    public class GroupConversationTests
    {
        /// <summary>
        /// One PlayerRun carries the game through every step, so each later script starts from the
        /// screen the previous one left open.
        /// </summary>
        [Fact]
        public async Task GroupConversation_MadeWithTheFriend_TakesALine_IsMutedRenamed_LosesTheFriend_AndIsDeleted()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun run = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            // The wait on "button \"Create\"  @" matches only the enabled button: a disabled one
            // prints " (disabled)" between its label and the path. BtnComplete is that Create
            // button; the wait for the spinner to go keeps the line from being typed while the
            // group is still being set up.
            run.Send(PlayerRun.LogIn + "until Panel_Conversation(Clone)/BtnNew 90s\nclick BtnNew\nuntil BtnGroup\nclick BtnGroup\n"
                + "until Container/1002/Btn 30s\nclick Container/1002/Btn\ntype InputGroupName Besties\nuntil \"button \\\"Create\\\"  @\" 30s\nclick BtnComplete\n"
                + "until \"added Friend to the group\" 30s\nuntil no Panel_Spinner(Clone) 30s\nscreen\n"
                + "type Conversation/InputField Hello group\nclick BtnSend\nuntil \"button \\\"Hello group\\\"\" 30s\n");
            // This marker ends the first script; the assertion puts the sent line in the test log.
            string output = await run.SeenAsync("until: saw \"button \"Hello group\"\"");
            Assert.Contains("until: saw \"button \"Hello group\"\"", output);
            // The output is cut before the line was seen, so LastScreen gives the screen printed
            // right after the group was made.
            string made = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: saw \"button \"Hello group\"\"")));
            Assert.Contains("text \"Besties\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/TxtThreadName", made);
            Assert.Contains("text \"Player added Friend to the group\"", made);

            // The friend's session: she is in the group, and its history holds the line.
            ChatBackend backend = LibChatModule.For(server.App);
            var pushed = new List<byte[]>();
            // Pushes are gathered under a lock because the callback can run on another thread
            // while the loop below reads them.
            ChatSession friend = backend.Connect("1002", bytes => { lock (pushed) pushed.Add(bytes); return Task.CompletedTask; });
            // Lists the friend's threads; Single throws unless she is in exactly one Group thread,
            // which holds on this fresh server where the only group is the one just made.
            Response itinerary = Response.Parser.ParseFrom(friend.Handle(new Request { ItineraryThreads = new PubItinerary.Threads_Req() }.ToByteArray()));
            string threadId = itinerary.ItineraryThreads.Threads.Single(t => t.ThreadType == global::Chat.Obj.Thread.Types.Spec.Types.Type.Group).ThreadId;
            string history = string.Empty;
            // The loop waits up to 100 × 100 ms = 10 s for the line to appear in the pushed bytes.
            for (int attempt = 0; attempt < 100 && !history.Contains("Hello group"); attempt++)
            {
                // The history is asked for again each second: the line shows on the player's screen before the server has kept it when the send is slow.
                if (attempt % 10 == 0)
                {
                    friend.Handle(new Request { ThreadHistory = new PubThread.History_Req { ThreadId = threadId } }.ToByteArray());
                }
                await Task.Delay(100);
                // All pushes are flattened and decoded as one UTF-8 string, so a match only means
                // the line's bytes occur somewhere in them.
                lock (pushed) history = Encoding.UTF8.GetString(pushed.SelectMany(p => p).ToArray());
            }
            Assert.Contains("Hello group", history);
            // This session is only used for the history check; later queries open new sessions.
            friend.Close();

            // The group's settings: its members, the notifications turned off (the player's membership goes silent),
            // and the options menu (edit, leave); then the rename and the removal, checked on the server.
            const string Edit = "@UGUI(Clone)/Canvas/Panel_ConversationEdit(Clone)/";
            // The notification toggle is followed by a fixed one-second wait because nothing on
            // screen is awaited for it; its effect is checked on the server below. The last wait,
            // for Save to lose its "(disabled)" mark, holds the click until the typed name has
            // passed the filter.
            run.Send("click Panel_Conversation(Clone)/BtnSettings\nuntil Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1002/TxtName 30s\n"
                + "click Panel_ConversationEdit(Clone)/ToggleNotification/Button\nwait 1s\nclick Panel_ConversationEdit(Clone)/MenuOptionBtn\nuntil \"Leave group\"\nscreen\n"
                // Renamed from the menu's Edit group (the name is checked by the server's filter, then saved); a name the
                // filter refuses is told, and the group's own name typed back is no longer called unusable.
                + "click \"Edit group/Btn\"\nuntil Panel_ConversationGroupNameEdit(Clone)/InputName\nretype Panel_ConversationGroupNameEdit(Clone)/InputName rudeword\n"
                + "until \"This name can't be used\" 30s\nretype Panel_ConversationGroupNameEdit(Clone)/InputName Besties\nuntil no \"This name can't be used\" 10s\n"
                + "retype Panel_ConversationGroupNameEdit(Clone)/InputName Best friends\nuntil no \"(disabled)  @UGUI(Clone)/Canvas/Panel_ConversationGroupNameEdit(Clone)/BtnSave\" 30s\n"
                + "click Panel_ConversationGroupNameEdit(Clone)/BtnSave\nuntil no Panel_ConversationGroupNameEdit(Clone) 30s\nuntil \"text \\\"Best friends\\\"  @UGUI(Clone)/Canvas/Panel_ConversationEdit(Clone)/ChatGroup/TxtName\" 30s\n"
                // The friend removed: her details' Remove, confirmed; the conversation tells of it.
                + "click Container/1002/BtnCustomButton\nuntil Panel_FriendsDetail(Clone)/AnimateTran/InfoRect/TxtName\nuntil \"Remove Friend?\"\n"
                + "click ButtonSingleParent/ButtonPrefab(Clone)/Button#1\nuntil ButtonHolder/Remove\nclick ButtonHolder/Remove\nuntil \"Friend left the group\" 30s\n"
                + "until no Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1002/TxtName 30s\n");
            // The script's last wait, for the friend's row to leave the member list, is the
            // marker, so every earlier step has finished when the output is read.
            output = await run.SeenAsync("until: gone \"Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1002/TxtName\"");
            Assert.Contains("until: saw \"Friend left the group\"", output);
            // Seen then gone: the refusal showed for the refused word and cleared once the group's
            // own name was typed back.
            Assert.Contains("until: saw \"This name can't be used\"", output);
            Assert.Contains("until: gone \"This name can't be used\"", output);
            // Her details' remove button names her.
            Assert.Contains("until: saw \"Remove Friend?\"", output);
            // The settings' member list lets her go at once (the roster change re-reads the thread's members).
            Assert.Contains("until: gone \"Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1002/TxtName\"", output);
            // Cut before the friend's details open, LastScreen gives the screen printed when the
            // menu showed Leave group, taken before the rename, so it still shows Besties.
            string settings = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: saw \"Panel_FriendsDetail(Clone)")));
            Assert.Contains("game states: State_Bootup > State_FrontEnd > State_Conversation [State_ConversationEdit]", settings);
            Assert.Contains("text \"Besties\"  " + Edit + "ChatGroup/TxtName", settings);
            // Two members: the player as Admin and the friend, taken before her removal.
            Assert.Contains("text \"2 members\"  " + Edit + "TxtUserCount", settings);
            Assert.Contains("text \"Admin\"  " + Edit + "Scroller/Scroller/Container/1001/TxtStatus", settings);
            Assert.Contains("text \"Friend\"  " + Edit + "Scroller/Scroller/Container/1002/TxtName", settings);
            Assert.Contains("text \"Edit group\"  " + Edit + "MenuOptionGo/MenuOptionParent/", settings);
            Assert.Contains("text \"Leave group\"  " + Edit + "MenuOptionGo/MenuOptionParent/", settings);
            // New sessions read the stored state, separate from the game's own session.
            ChatSession mine = backend.Connect("1001", bytes => Task.CompletedTask);
            ChatSession friend2 = backend.Connect("1002", bytes => Task.CompletedTask);
            Response mineNow = Response.Parser.ParseFrom(mine.Handle(new Request { ItineraryThreads = new PubItinerary.Threads_Req() }.ToByteArray()));
            // The player's membership in this thread must be Silent, the noise level set by the
            // notification toggle.
            Assert.Equal(global::Chat.Obj.RosterUser.Types.NoiseLevel.Silent, mineNow.ItineraryThreads.Threads.Single(t => t.ThreadId == threadId).Noise);
            Response named = Response.Parser.ParseFrom(mine.Handle(new Request { ThreadGet = new PubThread.Get_Req { ThreadIds = { threadId } } }.ToByteArray()));
            // The thread's public data is UTF-8 JSON; the new name appearing in it shows the
            // rename was saved.
            Assert.Contains("Best friends", named.ThreadGet.Results[0].Thread.DataPub.ToStringUtf8());
            mine.Close();
            Response roster = Response.Parser.ParseFrom(friend2.Handle(new Request { ItineraryThreads = new PubItinerary.Threads_Req() }.ToByteArray()));
            // The friend's own itinerary no longer lists the thread, so the removal was kept on
            // the server as well as shown on screen.
            Assert.DoesNotContain(roster.ItineraryThreads.Threads, t => t.ThreadId == threadId);
            friend2.Close();

            // Alone in it, the owner deletes the group (the settings opened again offer Delete group).
            output = run.End("click Panel_ConversationEdit(Clone)/BtnExit\nuntil no Panel_ConversationEdit(Clone)\nclick Panel_Conversation(Clone)/BtnSettings\nuntil Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1001/TxtName 30s\n"
                + "click Panel_ConversationEdit(Clone)/MenuOptionBtn\nuntil \"Delete group/Btn\"\nclick \"Delete group/Btn\"\nuntil ButtonHolder/Delete\nclick ButtonHolder/Delete\n"
                + "until no Panel_ConversationEdit(Clone) 30s\nuntil no \"Best friends\" 30s\nquit\n");
            // The settings panel closing is the screen's sign that the delete went through.
            Assert.Contains("until: gone \"Panel_ConversationEdit(Clone)\"", output);
            // The chat screen lets the deleted group go: no cell names it.
            Assert.Contains("until: gone \"Best friends\"", output);
            // One press sends one close; the chat library sends it again only when no answer came within its timeout (1 s), at most three times.
            Assert.InRange(backend.RequestCounts[Request.RequestOneofCase.ClientGroupClose], 1, 3);
            // A new session after the game quits asks for the deleted thread; the lookup fails
            // inside the per-thread result with Notfound rather than as an error on the whole
            // response.
            ChatSession after = backend.Connect("1001", bytes => Task.CompletedTask);
            Response gone = Response.Parser.ParseFrom(after.Handle(new Request { ThreadGet = new PubThread.Get_Req { ThreadIds = { threadId } } }.ToByteArray()));
            Assert.Equal(Error.Notfound, gone.ThreadGet.Results[0].Error);
            after.Close();
        }

        /// <summary>
        /// Two game clients: the friend's stays in the chat so that the removal, the re-adding and
        /// the hand-over reach her live.
        /// </summary>
        [Fact]
        public async Task GroupConversation_TakesTheFriendBackFromAddFriends_AndTheOwnerLeaves_HandingItToHer()
        {
            await using GameServer server = await GameServer.StartAsync();
            // The same user list is used both by Add friends and by the choice of a new owner, so
            // one path serves both picks.
            const string AddUsers = "Panel_ConversationAddUsers(Clone)/Scroller/Scroller/Container/1002/Btn";
            const string Members = "Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/";
            using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            // The friend logs in as the second account: the player's login and password in
            // PlayerRun.LogIn are replaced with hers.
            friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1\n", "password2\n") + "until Panel_Conversation(Clone)/BtnNew 90s\n");
            // Her chat must be up before the player's game starts making the group.
            await friend.SeenAsync("until: saw \"Panel_Conversation(Clone)/BtnNew\"");
            using PlayerRun run = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            // Made with the friend, she is removed, then added back from the settings' Add friends.
            run.Send(PlayerRun.LogIn + "until Panel_Conversation(Clone)/BtnNew 90s\nclick BtnNew\nuntil BtnGroup\nclick BtnGroup\n"
                + "until Container/1002/Btn 30s\nclick Container/1002/Btn\ntype InputGroupName Besties\nuntil \"button \\\"Create\\\"  @\" 30s\nclick BtnComplete\n"
                + "until \"added Friend to the group\" 30s\nuntil no Panel_Spinner(Clone) 30s\n"
                + "click Panel_Conversation(Clone)/BtnSettings\nuntil Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1002/TxtName 30s\n"
                + "click Container/1002/BtnCustomButton\nuntil Panel_FriendsDetail(Clone)/AnimateTran/InfoRect/TxtName\n"
                + "click ButtonSingleParent/ButtonPrefab(Clone)/Button#1\nuntil ButtonHolder/Remove\nclick ButtonHolder/Remove\nuntil \"Friend left the group\" 30s\n"
                + "click Panel_ConversationEdit(Clone)/BtnAddFriendsRectT\nuntil " + AddUsers + " 30s\nclick " + AddUsers + "\nuntil \"(selected)\"\n"
                + "click Panel_ConversationAddUsers(Clone)/BtnAdd\nuntil \"Friend was added to the group\" 30s\n");
            // Her re-adding is the marker, so the group is whole again before her game opens it.
            string output = await run.SeenAsync("until: saw \"Friend was added to the group\"");
            Assert.Contains("until: saw \"Friend was added to the group\"", output);

            // The friend's game, running, opens the group and its settings (she a plain member there), then closes them.
            friend.Send("click Panel_Conversation(Clone)/BtnExit\nuntil no Panel_Conversation(Clone)\ndeeplink avakinlife://chat\nuntil Container/t1/Button 30s\nclick Container/t1/Button\n"
                + "until \"text \\\"Besties\\\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/TxtThreadName\" 30s\nclick Panel_Conversation(Clone)/BtnSettings\n"
                + "until " + Members + "1001/TxtStatus 30s\nclick Panel_ConversationEdit(Clone)/BtnExit\nuntil no Panel_ConversationEdit(Clone)\n");
            // Her settings must be closed before the owner leaves, so that they are opened again
            // afterwards with the new roster.
            await friend.SeenAsync("until: gone \"Panel_ConversationEdit(Clone)\"");

            // The owner leaves: asked first to name the new owner, the friend is made owner and the player is out.
            run.Send("until no Panel_ConversationAddUsers(Clone)\nclick Panel_ConversationEdit(Clone)/MenuOptionBtn\nuntil \"Leave group/Btn\"\nclick \"Leave group/Btn\"\n"
                + "until \"Choose the group's new owner before you leave.\"\nclick ButtonHolder/Continue\nuntil \"Choose the new owner\" 30s\nuntil " + AddUsers + " 30s\n"
                + "click " + AddUsers + "\nuntil \"(selected)\"\nclick Panel_ConversationAddUsers(Clone)/BtnAdd\nuntil \"You left the group\" 30s\n"
                + "until no Panel_ConversationEdit(Clone) 30s\nscreen\n");
            // The owner's leave is complete only once his settings have closed.
            output = await run.SeenAsync("until: gone \"Panel_ConversationEdit(Clone)\"");
            Assert.Contains("until: saw \"You left the group\"", output);
            // The settings of the left group close with it.
            Assert.Contains("until: gone \"Panel_ConversationEdit(Clone)\"", output);
            // The player's game quits here; the rest is checked from her game and from the
            // backend.
            run.End("quit\n");

            // Her settings opened again make her the admin (the hand-over's roster change): she renames the group.
            string herGame = friend.End("until \"Player left the group\" 30s\nclick Panel_Conversation(Clone)/BtnSettings\nuntil " + Members + "1002/TxtStatus 30s\n"
                + "click Panel_ConversationEdit(Clone)/MenuOptionBtn\nuntil \"Delete group/Btn\"\nscreen\nclick \"Edit group/Btn\"\nuntil Panel_ConversationGroupNameEdit(Clone)/InputName\n"
                + "retype Panel_ConversationGroupNameEdit(Clone)/InputName Best friends\nuntil no \"(disabled)  @UGUI(Clone)/Canvas/Panel_ConversationGroupNameEdit(Clone)/BtnSave\" 30s\nclick Panel_ConversationGroupNameEdit(Clone)/BtnSave\n"
                + "until \"text \\\"Best friends\\\"  @UGUI(Clone)/Canvas/Panel_ConversationEdit(Clone)/ChatGroup/TxtName\" 30s\nquit\n");
            // herGame holds a single screen command, given when her menu showed Delete group and
            // before her rename, so this is the screen with her as Admin.
            string admin = PlayerRun.LastScreen(herGame);
            Assert.Contains("text \"Admin\"  @UGUI(Clone)/Canvas/" + Members + "1002/TxtStatus", admin);
            Assert.Contains("Panel_ConversationEdit(Clone)/MenuOptionGo/MenuOptionParent/Delete group/Btn", admin);
            // Her rename went through, which needs the owner's rights she was given.
            Assert.Contains("until: saw \"text \"Best friends\"", herGame);

            ChatBackend backend = LibChatModule.For(server.App);
            // Exactly one ClientGroupAuth request reached the backend in the whole test, which the
            // test expects from the hand-over.
            Assert.Equal(1, backend.RequestCounts[Request.RequestOneofCase.ClientGroupAuth]);
            ChatSession mine = backend.Connect("1001", bytes => Task.CompletedTask);
            Response left = Response.Parser.ParseFrom(mine.Handle(new Request { ItineraryThreads = new PubItinerary.Threads_Req() }.ToByteArray()));
            // The player has left, so no Group thread remains in his itinerary.
            Assert.DoesNotContain(left.ItineraryThreads.Threads, t => t.ThreadType == global::Chat.Obj.Thread.Types.Spec.Types.Type.Group);
            mine.Close();
            ChatSession friendSession = backend.Connect("1002", bytes => Task.CompletedTask);
            Response hers = Response.Parser.ParseFrom(friendSession.Handle(new Request { ItineraryThreads = new PubItinerary.Threads_Req() }.ToByteArray()));
            string threadId = hers.ItineraryThreads.Threads.Single(t => t.ThreadType == global::Chat.Obj.Thread.Types.Spec.Types.Type.Group).ThreadId;
            // The roster must hold only her, and as Owner: the player is gone and the authority
            // was passed to her.
            Response roster = Response.Parser.ParseFrom(friendSession.Handle(new Request { RosterMembers = new global::Chat.Api.Pub.Roster.Members_Req { ThreadId = threadId } }.ToByteArray()));
            Assert.Equal(global::Chat.Obj.RosterUser.Types.AuthLevel.Owner, roster.RosterMembers.Members.Single().Opts.Auth);
            Response data = Response.Parser.ParseFrom(friendSession.Handle(new Request { ThreadGet = new PubThread.Get_Req { ThreadIds = { threadId } } }.ToByteArray()));
            // Her rename is kept in the thread's public data.
            Assert.Contains("Best friends", data.ThreadGet.Results[0].Thread.DataPub.ToStringUtf8());
            friendSession.Close();
        }

        /// <summary>A group name the server's text filter refuses: the game says so (Chat_GroupNameValidation) and makes no group.</summary>
        [Fact]
        public async Task AGroupNameTheFilterRefuses_IsToldAndNoGroupIsMade()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun run = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            // End runs the whole script and quits; the popup comes when the name is typed, before
            // Create is ever pressed.
            string output = run.End(PlayerRun.LogIn + "until Panel_Conversation(Clone)/BtnNew 90s\nclick BtnNew\nuntil BtnGroup\nclick BtnGroup\n"
                + "until Container/1002/Btn 30s\nclick Container/1002/Btn\ntype InputGroupName rudeword\nuntil PopupBodyView_Message(Clone)/TxtMain 30s\nscreen\nquit\n");
            string refused = PlayerRun.LastScreen(output);
            Assert.Contains("text \"This group name can't be used. Try another one.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", refused);
            // Create stays disabled while the name is refused, so no group can be made from this
            // screen.
            Assert.Contains("button \"Create\" (disabled)  @UGUI(Clone)/Canvas/Panel_ConversationNew(Clone)/BtnComplete", refused);
        }

        [Fact]
        public async Task AGroupTheFriendMade_ThePlayerLeavesAsAPlainMember_AndItsSettingsClose()
        {
            // The group is made from the friend's session before the game starts, so the player
            // first sees it in the list.
            await using GameServer server = await GameServer.StartAsync();
            // The friend's session makes the group and adds the player, who is a plain member of it.
            ChatBackend backend = LibChatModule.For(server.App);
            ChatSession friend = backend.Connect("1002", bytes => Task.CompletedTask);
            // Public data is JSON with thread_name and version fields; the game shows the
            // thread_name as the group's title, Crew.
            var create = new global::Chat.Api.Pub.Client.GroupCreate_Req { DataPub = ByteString.CopyFromUtf8("{\"thread_name\":\"Crew\",\"version\":3}") };
            // The create response carries the new thread's id, which the later requests and the
            // script's cell name use.
            string threadId = Response.Parser.ParseFrom(friend.Handle(new Request { ClientGroupCreate = create }.ToByteArray())).ClientGroupCreate.ThreadId;
            // UserIdOf turns account 1001 into the backend id added to the group.
            friend.Handle(new Request { ClientGroupAdd = new global::Chat.Api.Pub.Client.GroupAdd_Req { ThreadId = threadId, UserIds = { backend.UserIdOf("1001") } } }.ToByteArray());

            using PlayerRun run = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            // A plain member's leave asks only for confirmation (Leave) and no new owner, unlike
            // the owner's Continue path in the hand-over test.
            string output = run.End(PlayerRun.LogIn + "until Container/" + threadId + "/Button 90s\nclick Container/" + threadId + "/Button\n"
                + "until \"text \\\"Crew\\\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/TxtThreadName\" 30s\nclick Panel_Conversation(Clone)/BtnSettings\n"
                + "until Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1002/TxtName 30s\nclick Panel_ConversationEdit(Clone)/MenuOptionBtn\nuntil \"Leave group/Btn\"\n"
                + "click \"Leave group/Btn\"\nuntil \"You will no longer get the group's messages.\"\nclick ButtonHolder/Leave\nuntil \"You left the group\" 30s\n"
                + "until no Panel_ConversationEdit(Clone) 30s\nquit\n");
            Assert.Contains("until: saw \"You left the group\"", output);
            Assert.Contains("until: gone \"Panel_ConversationEdit(Clone)\"", output);
            // Asked through the friend's still-open session, the roster must hold only her id once
            // the player has left.
            Response roster = Response.Parser.ParseFrom(friend.Handle(new Request { RosterMembers = new global::Chat.Api.Pub.Roster.Members_Req { ThreadId = threadId } }.ToByteArray()));
            Assert.Equal(backend.UserIdOf("1002"), roster.RosterMembers.Members.Single().UserId);
            friend.Close();
        }

        /// <summary>
        /// Two players: the friend's chat opened again lists the group the player made with her, which tells who added
        /// her and holds his line; when he removes her, her chat lets the group go.
        /// </summary>
        [Fact]
        public async Task AGroupMadeWithTheFriend_ReachesHerChat_AndLeavesItWhenSheIsRemoved()
        {
            // Two game clients: the friend's chat must be open first so that the group reaches her
            // while she is online.
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1\n", "password2\n") + "until Panel_Conversation(Clone)/BtnNew 90s\n");
            await friend.SeenAsync("until: saw \"Panel_Conversation(Clone)/BtnNew\"");

            using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://chat");
            // Same creation as in the first test, then a line sent, so that she has both the added
            // notice and a message to see.
            player.Send(PlayerRun.LogIn + "until Panel_Conversation(Clone)/BtnNew 90s\nclick BtnNew\nuntil BtnGroup\nclick BtnGroup\n"
                + "until Container/1002/Btn 30s\nclick Container/1002/Btn\ntype InputGroupName Besties\nuntil \"button \\\"Create\\\"  @\" 30s\nclick BtnComplete\n"
                + "until \"added Friend to the group\" 30s\nuntil no Panel_Spinner(Clone) 30s\ntype Conversation/InputField Hello group\nclick BtnSend\nuntil \"button \\\"Hello group\\\"\" 30s\n");
            await player.SeenAsync("until: saw \"button \"Hello group\"\"");

            // She reopens the chat by deeplink; the script expects the group's cell under t1 and
            // then both his line and the added notice.
            friend.Send("click Panel_Conversation(Clone)/BtnExit\nuntil no Panel_Conversation(Clone)\ndeeplink avakinlife://chat\nuntil Container/t1/Button 30s\nclick Container/t1/Button\n"
                + "until \"button \\\"Hello group\\\"\" 30s\nuntil \"Player added you to the group\" 30s\n");
            string heard = await friend.SeenAsync("until: saw \"Player added you to the group\"");
            Assert.Contains("until: saw \"button \"Hello group\"\"", heard);

            // Her reading his line (her cursor moves) is no typing: his conversation shows none. Her typing shows, and goes when she stops.
            player.Send("until \"Someone is typing\" 5s\n");
            // The 5 s wait is expected to time out. The marker ends both the timeout line and a
            // "saw" line, so SeenAsync returns either way, and the assertion tells them apart.
            Assert.Contains("until: timed out after 5 s waiting for \"Someone is typing\"", await player.SeenAsync("Someone is typing\""));
            // She types without sending, which is what the player's screen must show as typing.
            friend.Send("type Conversation/InputField Are you there\n");
            // The notice must appear and then go once she stops typing, each within 30 s.
            player.Send("until \"Someone is typing\" 30s\nuntil no \"Someone is typing\" 30s\n");
            Assert.Contains("until: saw \"Someone is typing\"", await player.SeenAsync("until: gone \"Someone is typing\""));

            // He renames it: his list and the title of the conversation name it anew, and so do hers (the thread's change read again).
            const string Renamed = "text \"Best friends\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/";
            // After the rename the script leaves the settings, waits for the list cell to show the
            // new name, prints a screen and then opens the settings again.
            player.Send("click Panel_Conversation(Clone)/BtnSettings\nuntil Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1002/TxtName 30s\n"
                + "click Panel_ConversationEdit(Clone)/MenuOptionBtn\nuntil \"Edit group/Btn\"\nclick \"Edit group/Btn\"\nuntil Panel_ConversationGroupNameEdit(Clone)/InputName\n"
                + "retype Panel_ConversationGroupNameEdit(Clone)/InputName Best friends\nuntil no \"(disabled)  @UGUI(Clone)/Canvas/Panel_ConversationGroupNameEdit(Clone)/BtnSave\" 30s\nclick Panel_ConversationGroupNameEdit(Clone)/BtnSave\nuntil no Panel_ConversationGroupNameEdit(Clone) 30s\n"
                + "click Panel_ConversationEdit(Clone)/BtnExit\nuntil no Panel_ConversationEdit(Clone)\nuntil \"text \\\"Best friends\\\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/ThreadScroller\" 30s\nscreen\n"
                + "click Panel_Conversation(Clone)/BtnSettings\nuntil Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1002/TxtName 30s\n");
            // This script waits on the marker line twice, once for each opening of the settings,
            // and 2 is passed with it; LastScreen then gives the screen printed between the two
            // openings.
            string renamed = PlayerRun.LastScreen(await player.SeenAsync("until: saw \"Panel_ConversationEdit(Clone)/Scroller/Scroller/Container/1002/TxtName\"", 2));
            Assert.Contains(Renamed + "ThreadScroller/Scroller/Container/t1/TxtName", renamed);
            Assert.Contains(Renamed + "TxtThreadName", renamed);
            // Her game must show the new name both in the list cell and in the conversation title.
            friend.Send("until \"text \\\"Best friends\\\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/ThreadScroller/Scroller/Container/t1/TxtName\" 30s\n"
                + "until \"text \\\"Best friends\\\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/TxtThreadName\" 30s\n");
            string hers = await friend.SeenAsync("TxtThreadName\" ");
            Assert.Contains("until: saw \"text \"Best friends\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/ThreadScroller", hers);
            Assert.Contains("until: saw \"text \"Best friends\"  @UGUI(Clone)/Canvas/Panel_Conversation(Clone)/TxtThreadName", hers);

            // The player removes her from his settings and quits once the conversation tells that
            // she left.
            player.End("click Container/1002/BtnCustomButton\nuntil Panel_FriendsDetail(Clone)/AnimateTran/InfoRect/TxtName\n"
                + "click ButtonSingleParent/ButtonPrefab(Clone)/Button#1\nuntil ButtonHolder/Remove\nclick ButtonHolder/Remove\nuntil \"Friend left the group\" 30s\nquit\n");
            // Her chat lets the group go: its t1 cell disappears within 30 s.
            string removed = friend.End("until no Container/t1/Button 30s\nquit\n");
            Assert.Contains("until: gone \"Container/t1/Button\"", removed);
        }
    }
}
