using System;
using System.Globalization;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Groups006
{
    /// <summary>
    /// J01, J02, J05 and J03 as two people do them on one server: the player opens Groups from the front end (the
    /// recommended groups), creates a group (a taken name is refused, a free one goes through description, language,
    /// interests, options, overview and the purchase prompt to the group's page, its cost taken from his coins), and invites
    /// the newcomer by friend code from the Manage page; the newcomer, refused a group of his own for want of coins, finds
    /// the invitation under Pending and accepts it from its details.
    /// </summary>
    public class GroupTests
    {
        internal static string LogInAs(string email, string password) =>
            PlayerRun.LogIn.Replace("player@example.com", email).Replace("password1", password) + PlayerRun.ToTheFrontEnd;

        internal const string Popup = "Panel_GroupPopup(Clone)/AnimateTransform/AnimateCanvas/";

        /// <summary>The top bar's coins.</summary>
        const string Coins = "@UGUI(Clone)/Canvas/Panel_TopBar(Clone)/GARRAREXCurrency/currencyList/Coins/currencyUI/counterUI/TxtValue";

        /// <summary>One pick in the interest list: its category opened, then the interest.</summary>
        static string Interest(int slot, string category, string interest) =>
            $"click Interest{slot}\nuntil {category}/Btn\nwait 1s\nclick {category}/Btn\nuntil {interest}/Btn\n"
            + $"click {interest}/Btn\nuntil no Panel_GroupSelection(Clone)\n";

        /// <summary>From the recommended groups, the creation of "Sunset Crew" to the group's page.</summary>
        internal const string ToTheNameStep = "click BtnCreate/Button\nuntil NameInputField/InputField\n";

        internal static readonly string CreateSunsetCrew = "retype NameInputField/InputField Sunset Crew\nuntil \"button \\\"Next\\\"  @\"\nclick BtnNext\n"
            + "until DescriptionInputField/InputField\ntype DescriptionInputField/InputField Friends who meet at sunset\n"
            + "until \"button \\\"Next\\\"  @UGUI(Clone)/Canvas/Panel_GroupCreateDescription\"\nclick Panel_GroupCreateDescription(Clone)/BtnNext\n"
            + "until Panel_GroupCreateLanguage(Clone)/BtnNext\nclick Panel_GroupCreateLanguage(Clone)/BtnNext\nuntil Panel_GroupCreateInterests(Clone)/BtnNext\n"
            + Interest(0, "Fashion", "Casual") + Interest(1, "Films", "Action") + Interest(2, "Music", "Pop")
            + "until \"button \\\"Next\\\"  @UGUI(Clone)/Canvas/Panel_GroupCreateInterests\"\nclick Panel_GroupCreateInterests(Clone)/BtnNext\n"
            + "until Panel_GroupCreateOptions(Clone)/BtnNext\nclick Panel_GroupCreateOptions(Clone)/BtnNext\nuntil Panel_GroupCreateOverview(Clone)/BtnNext\nwait 1s\nscreen\n"
            + $"click Panel_GroupCreateOverview(Clone)/BtnNext\nuntil {Popup}BtnRight\nclick {Popup}BtnRight\nuntil \"button \\\"Purchase\\\"\"\nwait 1s\nclick Purchase\n"
            + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/ContinueButton\"\nscreen\nclick Panel_AwardItem(Clone)/ContinueButton\n"
            + "until State_GroupExisting\nuntil Panel_GroupMain(Clone)/Members/TextGroupRole\n";

        /// <summary>The text of the screen printed after a line of the output.</summary>
        internal static string ScreenAfter(string output, string line)
        {
            int at = output.IndexOf(line, StringComparison.Ordinal);
            Assert.True(at >= 0, "the output lacks: " + line);
            int screen = output.IndexOf("=== screen", at, StringComparison.Ordinal);
            int end = output.IndexOf("game states:", screen, StringComparison.Ordinal);
            return output.Substring(screen, end - screen);
        }

        [Fact]
        public async Task AGroupIsCreatedAndTheInvitedNewcomerJoinsIt()
        {
            await using GameServer server = await GameServer.StartAsync();

            using PlayerRun ownerRun = PlayerRun.Start(server);
            ownerRun.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "screen\n"
                + "click GroupsCell\nuntil \"Beach Club\"\nscreen\n" + ToTheNameStep
                + "type NameInputField/InputField Beach Club\nuntil \"That group name is already taken.\"\nscreen\n"
                + $"click {Popup}BtnLeft\nuntil no Panel_GroupPopup(Clone)\n" + "retype NameInputField/InputField Sunset Crew\nuntil \"button \\\"Next\\\"  @\"\n"
                + "retype NameInputField/InputField \nclick NameInputField/RectIcon/ImgIcon\nuntil \"Enter at least 3 characters.\" 5s\n" + CreateSunsetCrew + "screen\n"
                + "click Manage\nuntil Panel_GroupManagement(Clone)/BtnInvite\nwait 1s\nclick Panel_GroupManagement(Clone)/BtnInvite\nuntil BtnFriendCode\nwait 1s\n"
                + "click BtnFriendCode\nuntil Panel_GroupFriendCode(Clone)/CanvasGroup/InputField\ntype Panel_GroupFriendCode(Clone)/CanvasGroup/InputField F00001006\n"
                + "click BtnSubmit\nuntil \"Invite sent!\"\nscreen\n");
            string before = System.Text.RegularExpressions.Regex.Match(await ownerRun.SeenAsync("until: saw \"Invite sent!\""), "text \"([0-9,]+)\"  " + System.Text.RegularExpressions.Regex.Escape(Coins)).Groups[1].Value;

            // The newcomer, with fewer coins than a group costs, is refused at the purchase step; he leaves the creation.
            string toThePurchase = CreateSunsetCrew.Substring(0, CreateSunsetCrew.IndexOf("until \"button \\\"Tap to continue", StringComparison.Ordinal)).Replace("Sunset Crew", "Newcomers").Replace("click Purchase\n", "screen\nclick Purchase\n");
            string member = PlayerRun.Run(server, LogInAs("newcomer@example.com", "password6")
                + "click GroupsCell\nuntil \"Beach Club\"\n" + ToTheNameStep + toThePurchase + "until \"Not enough funds\"\nscreen\n"
                + "click PopupBottomView_LeftRightButtons(Clone)/BtnLeft\nuntil no Panel_Popup(Clone)/RTPopup\nclick Panel_GroupCreateBackground(Clone)/BtnExit\n"
                + $"until {Popup}BtnRight\nwait 1s\nclick {Popup}BtnRight\nuntil no Panel_GroupCreateBackground(Clone)\n"
                + "click Pending\nuntil State_GroupPending\nuntil no Panel_GroupSearch(Clone)/TxtTitle\n"
                + "until \"Sunset Crew Invited\"\nscreen\nclick BtnView\nuntil BtnAccept\nwait 1s\nclick BtnAccept\n"
                + $"until {Popup}BtnRight\nuntil \"Join this group?\"\nscreen\nwait 1s\nclick {Popup}BtnRight\nuntil State_GroupExisting\nuntil Panel_GroupMain(Clone)/Members/TextGroupRole\nscreen\nquit\n");
            // J04: the owner, his group's Manage page open all along, sees the newcomer join (the server's presence hint).
            // J02: the group's cost (500 coins, the configuration's) came off his coins: back on the front end the top bar shows them.
            string after = (long.Parse(before, NumberStyles.AllowThousands, CultureInfo.InvariantCulture) - 500).ToString("#,0", CultureInfo.InvariantCulture);
            string owner = ownerRun.End("until \"Newcomer Member\" 30s\nscreen\nclick Panel_GroupTab(Clone)/BtnClose/Button\nuntil no State_Groups\n"
                + "until \"text \\\"" + after + "\\\"  " + Coins + "\" 10s\nquit\n");
            Assert.Contains("button \"Newcomer Member\"  @UGUI(Clone)/Canvas/Panel_GroupManagement(Clone)/ScrollerRect/Scroller/Scroller/Container/1006/Btn", ScreenAfter(owner, "until: saw \"Newcomer Member\""));
            Assert.Contains("until: saw \"text \"" + after + "\"  " + Coins + "\"", owner);
            // J01: the recommended groups are the server's groups the player is not in.
            string recommended = ScreenAfter(owner, "until: saw \"Beach Club\"");
            Assert.Contains("text \"Recommended groups\"", recommended);
            Assert.Contains("button \"Beach Club Open 1/50\"", recommended);
            Assert.Contains("button \"Night Owls Request to join 1/50\"", recommended);
            Assert.Contains("text \"2 groups\"  @UGUI(Clone)/Canvas/Panel_GroupSearch(Clone)/TxtResultCount", recommended);
            Assert.DoesNotContain("No groups to recommend", recommended);
            // J02: a taken name is refused as the player types it; the overview shows what was entered.
            Assert.Contains("until: saw \"That group name is already taken.\"", owner);
            // A free name cleared to blank is no longer taken as valid: the field's icon tells the minimum length.
            Assert.Contains("until: saw \"Enter at least 3 characters.\"", owner);
            string overview = ScreenAfter(owner, "until: saw \"Panel_GroupCreateOverview(Clone)/BtnNext\"");
            Assert.Contains("text \"Sunset Crew\"  @UGUI(Clone)/Canvas/Panel_GroupCreateOverview(Clone)/TxtName", overview);
            Assert.Contains("text \"Friends who meet at sunset\"", overview);
            // An interest reads as its name and, in brackets, its category's.
            Assert.Contains("text \"Casual (Fashion)\"  @UGUI(Clone)/Canvas/Panel_GroupCreateOverview(Clone)/Interests/Interest0", overview);
            // Created, the game says so over the group's name.
            string created = ScreenAfter(owner, "until: saw \"button \"Tap to continue\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/ContinueButton\"");
            Assert.Contains("text \"Sunset Crew\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/TitleText", created);
            Assert.Contains("text \"Your group is ready!\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/MessageText", created);
            string page = ScreenAfter(owner, "until: saw \"Panel_GroupMain(Clone)/Members/TextGroupRole\"");
            Assert.Contains("text \"Sunset Crew\"  @UGUI(Clone)/Canvas/Panel_GroupMain(Clone)/TxtName", page);
            Assert.Contains("text \"Owner (you)\"  @UGUI(Clone)/Canvas/Panel_GroupMain(Clone)/Members/TextGroupRole", page);
            // J05: the friend code goes out grouped as the game shows it, and the invite is sent.
            string sent = ScreenAfter(owner, "until: saw \"Invite sent!\"");
            Assert.Contains("text \"Invite sent!\"", sent);
            Assert.Contains("button \"Player Owner (you)\"", sent);

            // J02: the purchase step asks the configured cost; the newcomer, short of it, gets the game's refusal.
            Assert.Contains("text \"500\"  @UGUI(Clone)/Canvas/" + Popup + "CostGameObject/CostElement/TxtValue", ScreenAfter(member, "until: saw \"button \"Purchase\"\""));
            string refused = ScreenAfter(member, "until: saw \"Not enough funds\"");
            Assert.Contains("text \"You don't have enough Coins for this. Get more?\"", refused);

            // J03: the invitation is listed under Pending; accepted, the group's page opens.
            Assert.Contains("button \"Sunset Crew Invited 1/50\"  @UGUI(Clone)/Canvas/Panel_GroupPending(Clone)", ScreenAfter(member, "until: saw \"Sunset Crew Invited\""));
            // The acceptance asks first, in words (it showed the keys GroupsJoinGroupTitle and GroupsJoinGroupBody).
            string asked = ScreenAfter(member, "until: saw \"Join this group?\"");
            Assert.True(asked.Contains("text \"Join this group?\"") && asked.Contains("text \"You will see its members and chat with them.\""), asked);
            string joined = PlayerRun.LastScreen(member);
            Assert.Contains("text \"Sunset Crew\"  @UGUI(Clone)/Canvas/Panel_GroupMain(Clone)/TxtName", joined);
            Assert.Contains("State_Groups [State_GroupExisting", joined);
        }
            /// <summary>The player's group page, at a second login the same day.</summary>
        internal const string AgainToTheGroup = "until Panel_Frontend2(Clone)/TravelCell 90s\nclick GroupsCell\nuntil Panel_GroupMain(Clone)/Members/TextGroupRole\n";

        /// <summary>Waits for the header over another member's lines to show its sender's name (it asks for the name once shown).</summary>
        static string SenderNamed(string name) => "until \"button \\\"" + name + "\\\"  @UGUI(Clone)/Canvas/Panel_GroupChat(Clone)\"\n";

        const string ToTheChat = "click Chat\nuntil State_GroupChat\nuntil Panel_GroupChat(Clone)/Input\n";

        /// <summary>The group-chat stand-in holds each answer this long, as a slow server (0: at once).</summary>
        static async Task ChatAnswersAfterAsync(GameServer server, int milliseconds)
        {
            using var http = new System.Net.Http.HttpClient();
            (await http.PostAsync(server.Url + "groupchat/admin/delay/" + milliseconds, null)).EnsureSuccessStatusCode();
        }

        internal const string InviteTheNewcomer = "click Manage\nuntil Panel_GroupManagement(Clone)/BtnInvite\nwait 1s\nclick Panel_GroupManagement(Clone)/BtnInvite\nuntil BtnFriendCode\nwait 1s\n"
            + "click BtnFriendCode\nuntil Panel_GroupFriendCode(Clone)/CanvasGroup/InputField\ntype Panel_GroupFriendCode(Clone)/CanvasGroup/InputField F00001006\n"
            + "click BtnSubmit\nuntil \"Invite sent!\"\n";

        internal const string TheNewcomerAccepts = "click GroupsCell\nuntil \"Beach Club\"\nclick Pending\nuntil State_GroupPending\nuntil no Panel_GroupSearch(Clone)/TxtTitle\n"
            + "until \"Sunset Crew Invited\"\nclick BtnView\nuntil BtnAccept\nwait 1s\nclick BtnAccept\n"
            + "until " + Popup + "BtnRight\nwait 1s\nclick " + Popup + "BtnRight\nuntil State_GroupExisting\nuntil Panel_GroupMain(Clone)/Members/TextGroupRole\n";

        /// <summary>
        /// J06 and J04: the group's chat through part 001's client and the group-chat stand-in. The owner writes a line; the
        /// newcomer, once in the group, finds it in the chat's history and answers; the owner's next visit shows both and his
        /// answer comes in to the newcomer, still in the chat; then the owner removes the newcomer and disbands the group.
        /// </summary>
        [Fact]
        public async Task TheMembersChatThenTheOwnerRemovesTheNewcomerAndDisbands()
        {
            await using GameServer server = await GameServer.StartAsync();

            string owner = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\n" + ToTheNameStep
                + CreateSunsetCrew + ToTheChat + "wait 1s\ntype Panel_GroupChat(Clone)/Input Hello from Player\nwait 0.1s\ntype Panel_GroupChat(Clone)/Input At sunset\nuntil \"Hello from Player\"\nwait 1s\nscreen\n"
                + InviteTheNewcomer + "quit\n");
            // Two lines sent back to back (of one second, as the server times them) show both, in the order sent. (The second
            // goes a moment after the first: the chat client's sends, both under way at once, can overtake each other.)
            const string SentInOrder = "button \"Hello from Player[^\n]*\n[^\n]*button \"At sunset";
            Assert.Matches(SentInOrder, ScreenAfter(owner, "until: saw \"Hello from Player\""));

            // The newcomer joins, writes and stays in the chat; the owner comes back, finds his line and answers.
            const string NamedPlayer = "until: saw \"button \"Player\"  @UGUI(Clone)/Canvas/Panel_GroupChat(Clone)\"";
            using PlayerRun newcomer = PlayerRun.Start(server);
            newcomer.Send(LogInAs("newcomer@example.com", "password6") + TheNewcomerAccepts + ToTheChat
                + "until \"Hello from Player\"\ntype Panel_GroupChat(Clone)/Input Hi from Newcomer\nuntil \"Hi from Newcomer\"\n" + SenderNamed("Player") + "screen\n");
            await newcomer.SeenAsync(NamedPlayer);
            // The chat server now answers slowly (2 s a command, as over a slow network): the owner types his answer at once as
            // his chat opens, before it has read its history; the newcomer answers again.
            await ChatAnswersAfterAsync(server, 2000);
            using PlayerRun ownerAgain = PlayerRun.Start(server);
            ownerAgain.Send(PlayerRun.LogIn + AgainToTheGroup + ToTheChat + "type Panel_GroupChat(Clone)/Input Bye from Player\nuntil \"Bye from Player\"\n"
                + "until \"Hi from Newcomer\"\n" + SenderNamed("Newcomer") + "screen\n");
            newcomer.Send("until \"Bye from Player\"\nscreen\ntype Panel_GroupChat(Clone)/Input Later from Newcomer\nuntil \"Later from Newcomer\"\n");
            ownerAgain.Send("until \"Later from Newcomer\" 30s\nscreen\n");
            await ownerAgain.SeenAsync("until: saw \"Later from Newcomer\"");
            await ChatAnswersAfterAsync(server, 0);
            // Two more from the owner, likewise, come in to the newcomer, who has the chat open: both, in the order sent.
            ownerAgain.Send("type Panel_GroupChat(Clone)/Input Two at once\nwait 0.1s\ntype Panel_GroupChat(Clone)/Input In order\n");
            string member = newcomer.End("until \"Two at once\" 20s\nuntil \"In order\" 20s\nscreen\nquit\n");
            Assert.Matches("button \"Two at once[^\n]*\n[^\n]*button \"In order", PlayerRun.LastScreen(member));
            string chat = ScreenAfter(member, NamedPlayer);
            // The newcomer, come later, reads both of the owner's first lines, in their order.
            Assert.Matches(SentInOrder, chat);
            // The other member's line comes with a header naming its sender.
            Assert.Contains("button \"Player\"  @UGUI(Clone)/Canvas/Panel_GroupChat(Clone)", chat);
            Assert.Contains("button \"Hello from Player", chat);
            Assert.Contains("button \"Hi from Newcomer", chat);
            // The owner's answer comes in while the newcomer has the chat open.
            Assert.Contains("button \"Bye from Player", ScreenAfter(member, "until: saw \"Bye from Player\""));

            // J04: the owner removes the newcomer from the member list, then leaves as the only member, which disbands the group.
            string again = ownerAgain.End("click Manage\nuntil Container/1006/Btn\nwait 1s\nscreen\nclick Container/1006/Btn\nuntil State_FriendsDetails\nwait 1s\nclick Remove from group\n"
                + $"until {Popup}BtnRight\nuntil \"Remove Newcomer?\"\nscreen\nwait 1s\nclick {Popup}BtnRight\nuntil no Container/1006/Btn\nclick Leave group\nuntil \"button \\\"Disband\\\"\"\nscreen\nwait 1s\n"
                + $"click {Popup}BtnRight\nuntil State_GroupNew\nuntil \"Beach Club\"\nscreen\nquit\n");
            string seen = ScreenAfter(again, "until: saw \"Hi from Newcomer\"");
            Assert.Contains("button \"Newcomer\"  @UGUI(Clone)/Canvas/Panel_GroupChat(Clone)", seen);
            Assert.Contains("button \"Hi from Newcomer", seen);
            // The owner's line, sent before his chat had read its history, shows once to him (also as the older lines come in),
            // and the newcomer's next line comes in.
            Assert.Single(seen.Split('\n'), line => line.Contains("button \"Bye from Player"));
            Assert.Single(ScreenAfter(again, "until: saw \"Later from Newcomer\"").Split('\n'), line => line.Contains("button \"Bye from Player"));
            string members = ScreenAfter(again, "until: saw \"Container/1006/Btn\"");
            Assert.Contains("button \"Newcomer Member\"", members);
            Assert.Contains("text \"2/50 members\"  @UGUI(Clone)/Canvas/Panel_GroupManagement(Clone)/TxtCount", members);
            Assert.Contains("until: gone \"Container/1006/Btn\"", again);
            // The removal and the disband ask first, in words (they showed the keys GroupsRemoveUserBody, GroupsLeaveGroupTitle and GroupsDisbandGroupBody).
            Assert.Contains("text \"They will leave the group and can only join again if invited.\"", ScreenAfter(again, "until: saw \"Remove Newcomer?\""));
            string disband = ScreenAfter(again, "until: saw \"button \"Disband\"\"");
            Assert.True(disband.Contains("text \"Leave this group?\"") && disband.Contains("text \"You are the last member, so leaving disbands the group for good.\""), disband);
            // Disbanded, the group is gone: the groups screen is the one for a player without a group, and no list offers it.
            string after = PlayerRun.LastScreen(again);
            Assert.Contains("State_Groups [State_GroupNew [State_GroupSearch]]", after);
            Assert.DoesNotContain("Sunset Crew", after);
        }
            /// <summary>
        /// J01 and J03 from the recommended groups: a request to join the group that takes requests (its details then
        /// offer to cancel it), then the open group joined (the player a member, not its owner), then left from its
        /// Members page: the groups screen is again the one for a player without a group.
        /// </summary>
        [Fact]
        public async Task APlayerAsksToJoinOneGroupJoinsTheOpenOneAndLeavesIt()
        {
            await using GameServer server = await GameServer.StartAsync();

            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click GroupsCell\nuntil \"Beach Club\"\nclick g2/BtnView\nuntil BtnRequest\nwait 1s\nclick BtnRequest\nuntil BtnCancel\nscreen\n"
                + "click Panel_GroupDetails(Clone)/PanelParent/BottomBarCG/BtnBack\nuntil no Panel_GroupDetails(Clone)\n"
                + "click Pending\nuntil State_GroupPending\nclick request/Button\nuntil \"Requests sent\"\nscreen\nclick Panel_GroupPending(Clone)/BtnBack\n"
                + "until no Panel_GroupPending(Clone)\nclick GroupsCell\nuntil \"Beach Club\"\n"
                + $"click g1/BtnView\nuntil BtnJoinGroup\nwait 1s\nclick BtnJoinGroup\nuntil {Popup}BtnRight\nwait 1s\nclick {Popup}BtnRight\n"
                + "until State_GroupExisting\nuntil Panel_GroupMain(Clone)/Members/TextGroupRole\nscreen\n"
                + "click Members\nuntil Panel_GroupManagement(Clone)/BtnLeave\nwait 1s\nclick Panel_GroupManagement(Clone)/BtnLeave\n"
                + $"until {Popup}BtnRight\nwait 1s\nclick {Popup}BtnRight\nuntil State_GroupNew\nuntil \"Beach Club\"\nscreen\nquit\n");
            string requested = ScreenAfter(output, "until: saw \"BtnCancel\"");
            Assert.Contains("button \"Cancel request\"  @UGUI(Clone)/Canvas/Panel_GroupDetails(Clone)", requested);
            Assert.Contains("button \"Night Owls Request sent 1/50\"", requested);
            // The Pending tab's requests list it.
            Assert.Contains("button \"Night Owls Request sent 1/50\"  @UGUI(Clone)/Canvas/Panel_GroupPending(Clone)", ScreenAfter(output, "until: saw \"Requests sent\""));
            string joined = ScreenAfter(output, "until: saw \"Panel_GroupMain(Clone)/Members/TextGroupRole\"");
            Assert.Contains("text \"Beach Club\"  @UGUI(Clone)/Canvas/Panel_GroupMain(Clone)/TxtName", joined);
            Assert.Contains("text \"NoConsent\"  @UGUI(Clone)/Canvas/Panel_GroupMain(Clone)/Members/TextName", joined);
            string left = PlayerRun.LastScreen(output);
            Assert.Contains("State_Groups [State_GroupNew [State_GroupSearch]]", left);
            Assert.Contains("button \"Beach Club Open 1/50\"", left);
        }
            /// <summary>
        /// J01's search: a query under four characters is refused (the filter screen's rule), a word of a group's
        /// description finds that group and no other.
        /// </summary>
        [Fact]
        public async Task ASearchFindsAGroupByAWordAndATooShortQueryIsRefused()
        {
            await using GameServer server = await GameServer.StartAsync();

            const string Filters = "click search/Button\nuntil Panel_GroupSearchFilter(Clone)/AnimateTransform/AnimateCanvas/InputName/InputField\nwait 1s\n";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\n"
                + Filters + "type InputName/InputField abc\nwait 1s\nclick BtnApply\nuntil \"Please enter at least 4 characters.\"\n"
                + $"click {Popup}BtnRight\nuntil no Panel_GroupPopup(Clone)\n"
                + Filters + "type InputName/InputField sand\nwait 1s\nclick BtnApply\nuntil \"1 found\"\nscreen\nquit\n");
            Assert.Contains("until: saw \"Please enter at least 4 characters.\"", output);
            string found = PlayerRun.LastScreen(output);
            Assert.Contains("Groups matching", found);
            Assert.Contains("button \"Beach Club Open 1/50\"", found);
            Assert.DoesNotContain("Night Owls", found);
        }

        /// <summary>
        /// J01's filters and its group link: the link to the groups' Search opens the filters; a word both groups' descriptions
        /// hold, with the location filter (Panel_GroupSelection) set to the United States, finds the group there and not the
        /// other; the location put back to none, the same word finds both.
        /// </summary>
        [Fact]
        public async Task ALocationFilterNarrowsASearchOpenedByAGroupLink()
        {
            await using GameServer server = await GameServer.StartAsync();
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                data.Groups["g2"].Data["description"] = "Late-night parties and music";
                data.Groups["g2"].Data["age_restricted"] = "RESTRICTED";
            }

            const string Selection = "Panel_GroupSelection(Clone)/PanelParent/Scroller/Scroller/Container/";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "deeplink avakinlife://groups/Search\nuntil Panel_GroupSearchFilter(Clone)/AnimateTransform/AnimateCanvas/InputName/InputField 30s\nwait 1s\n"
                + "type InputName/InputField parties\nclick BtnLocation\nuntil \"" + Selection + "United States/Btn\"\nwait 1s\nscreen\n"
                + "click \"" + Selection + "United States/Btn\"\nuntil no Panel_GroupSelection(Clone)\nclick BtnApply\nuntil \"1 found\"\nscreen\n"
                + "click BtnFilters\nuntil Panel_GroupSearchFilter(Clone)/AnimateTransform/AnimateCanvas/BtnLocation\nwait 1s\nclick BtnLocation\n"
                + "until \"" + Selection + "Not set/Btn\"\nwait 1s\nclick \"" + Selection + "Not set/Btn\"\nuntil no Panel_GroupSelection(Clone)\nclick BtnApply\nuntil \"2 found\"\nscreen\n"
                + "click BtnFilters\nuntil Panel_GroupSearchFilter(Clone)/AnimateTransform/AnimateCanvas/BtnLocation\nwait 1s\nclick BtnAgeVerified\nwait 1s\nclick BtnApply\nuntil \"1 found\"\nscreen\n"
                + "click Container/g2/AgeVerified\nuntil Panel_TextTooltip(Clone)/TxtBody\nscreen\n"
                + "click g2/BtnView\nuntil BtnRequest\nwait 1s\nclick BtnRequest\nuntil \"Verify your age now?\"\nscreen\nclick Panel_GroupPopup(Clone)/AnimateTransform/AnimateCanvas/BtnRight\n"
                + "until \"coming soon\"\nscreen\nclick Panel_AgeVerification(Clone)/CloseButton\nuntil no Panel_AgeVerification(Clone)\nquit\n");
            string locations = ScreenAfter(output, "until: saw \"" + Selection + "United States/Btn\"");
            Assert.Contains("text \"Filter by location\"  @UGUI(Clone)/Canvas/Panel_GroupSelection(Clone)", locations);
            Assert.Contains("Panel_GroupSearchFilter(Clone)/AnimateTransform/AnimateCanvas/InputName/InputField", locations);
            string inUsa = ScreenAfter(output, "until: saw \"1 found\"");
            Assert.Contains("button \"Night Owls Request to join 1/50\"", inUsa);
            Assert.Contains("text \"1 found\"", inUsa);
            Assert.DoesNotContain("Beach Club", inUsa);
            string anywhere = ScreenAfter(output, "until: saw \"2 found\"");
            Assert.Contains("button \"Night Owls Request to join 1/50\"", anywhere);
            Assert.Contains("button \"Beach Club Open 1/50\"", anywhere);
            string restricted = ScreenAfter(output, "until: saw \"Panel_TextTooltip(Clone)/TxtBody\"");
            Assert.Contains("button \"Night Owls Request to join 1/50\"", restricted);
            Assert.DoesNotContain("Beach Club", restricted);
            // The age-restricted group's badge (GroupSearchCell.OnAgeVerifiedPressed) tells what it means.
            Assert.Contains("text \"Only age-verified players can join this group.\"  @UGUI(Clone)/Canvas/Panel_TextTooltip(Clone)/TxtBody", restricted);
            // A09: asking to join it offers to verify his age; the ID and face capture ways (State_AgeVerification) are coming soon.
            Assert.Contains("text \"Only age-verified players can ask to join this group. Verify your age now?\"", ScreenAfter(output, "until: saw \"Verify your age now?\""));
            Assert.Contains("text \"Verifying your age with an ID document or a face scan is coming soon.\"  @UGUI(Clone)/Canvas/Panel_AgeVerification(Clone)/ComingSoon/TxtInfo", ScreenAfter(output, "until: saw \"coming soon\""));
            Assert.Contains("until: gone \"Panel_AgeVerification(Clone)\"", output);
        }
    }
}
