/*
 * Drives the game client through text scripts that PlayerRun runs against a GameServer started for
 * each fact, then checks the screen dumps the scripts take and the server's state through the
 * group endpoints. Each script is one string of newline-ended steps: clicks on UI paths, waits for
 * text or objects to appear or go away, short pauses, screen dumps and a final quit. GroupTests
 * supplies shared steps, such as creating the group or inviting the newcomer. In most facts the
 * scripts run one after another, each building on what the server kept from the last; the revoke
 * fact keeps two games running at once. Players are told apart by the ids in the list paths: 1001
 * for the owner, 1002 for the friend and 1006 for the newcomer.
 */
using System;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Groups006
{
    /// <summary>
    /// J05 and J04 through the friend picker (State_GroupUserSelect): the owner invites a friend from the list of his
    /// friends; with another member in the group, leaving asks him to hand the group over, and the member picked becomes
    /// its owner while he leaves. J04 settings: the group page's Edit (State_GroupSettings) changes and saves them. J03/J04
    /// join requests: a group that requires approval takes the newcomer's request, which its owner accepts; an invitation
    /// sent is cancelled from the sent invites, and leaves the Pending list of the invitee's running game.
    /// </summary>
    public class GroupManageTests
    {
        /// <summary>
        /// Path prefix of the user picker's panel, shared by its title, its list and its confirm
        /// button.
        /// </summary>
        const string Select = "Panel_GroupUserSelect(Clone)/AnimateTransform/AnimateCanvas/";

        [Fact]
        public async Task TheOwnerInvitesAFriendFromHisFriends()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Creates the group, opens the management page's invite panel and then the friends
            // picker, and picks the friend's row (id 1002). The script then waits for the 1/1
            // selection count, confirms, and waits for the picker to close and the sent notice to
            // show.
            string owner = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\n" + GroupTests.ToTheNameStep
                + GroupTests.CreateSunsetCrew
                + "click Manage\nuntil Panel_GroupManagement(Clone)/BtnInvite\nwait 1s\nclick Panel_GroupManagement(Clone)/BtnInvite\nuntil BtnFriendCode\nwait 1s\n"
                + "click Panel_GroupInviteUsers(Clone)/AnimateTransform/AnimateCanvas/BtnInvite\nuntil Container/1002/Btn\nwait 1s\nscreen\n"
                + "click Container/1002/Btn\nuntil \"text \\\"1/1\\\"\"\nscreen\nclick " + Select + "BtnAdd\nuntil no Panel_GroupUserSelect(Clone)\nuntil \"Invites sent\"\nscreen\nquit\n");

            // The picker lists the player's friend; picked, the Invite button sends the invitation.
            string picker = GroupTests.ScreenAfter(owner, "until: saw \"Container/1002/Btn\"");
            // In the dump taken before the pick, the friend is listed and Invite is disabled; in
            // the dump taken after the pick, with 1/1 shown, Invite is enabled.
            Assert.Contains("text \"Invite friends\"  @UGUI(Clone)/Canvas/" + Select + "TxtTitle", picker);
            Assert.Contains("button \"Friend Available\"  @UGUI(Clone)/Canvas/" + Select + "ScrollerRect/Scroller/Scroller/Container/1002/Btn", picker);
            Assert.Contains("button \"Invite\" (disabled)  @UGUI(Clone)/Canvas/" + Select + "BtnAdd", picker);
            Assert.Contains("button \"Invite\"  @UGUI(Clone)/Canvas/" + Select + "BtnAdd", GroupTests.ScreenAfter(owner, "until: saw \"text \"1/1\"\""));
            string sent = PlayerRun.LastScreen(owner);
            // The last dump is taken after the picker closed: the notice shows, and the state
            // stack is back on the management page.
            Assert.Contains("text \"Invites sent\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", sent);
            Assert.Contains("State_GroupMenu > State_GroupManagement]]", sent);

            // The friend holds the invitation to the group.
            string friend = await Chat006.MailTests.Login(server, "friend@example.com", "password2");
            (HttpStatusCode status, JsonObject list) = await Chat006.MailTests.Call(server, "grp/1/invite/1/user_list", null, friend);
            Assert.Equal(HttpStatusCode.OK, status);
            JsonArray invitations = list["invitations"].AsArray();
            Assert.Single(invitations);
            Assert.Equal("Sunset Crew", (string)invitations[0]["clan"]["name"]);
            Assert.Equal(1001, (long)invitations[0]["invitation"]["sender_id"]);
        }

        [Fact]
        public async Task TheOwnerLeavingHandsTheGroupToTheMemberHePicks()
        {
            await using GameServer server = await GameServer.StartAsync();
            // The first run has the owner create the group and invite the newcomer; the second has
            // the newcomer accept, so the group has two members when the owner leaves.
            PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\n" + GroupTests.ToTheNameStep
                + GroupTests.CreateSunsetCrew + GroupTests.InviteTheNewcomer + "quit\n");
            PlayerRun.Run(server, GroupTests.LogInAs("newcomer@example.com", "password6") + GroupTests.TheNewcomerAccepts + "quit\n");

            // Leaving asks for confirmation and then opens the picker in its hand-over mode. The
            // owner picks the newcomer's row (1006), confirms with Make owner, and lands on the
            // groups screen for players without a group.
            string owner = PlayerRun.Run(server, PlayerRun.LogIn + GroupTests.AgainToTheGroup
                + "click Manage\nuntil Container/1006/Btn\nwait 1s\nclick Leave group\nuntil " + GroupTests.Popup + "BtnRight\nwait 1s\nclick " + GroupTests.Popup + "BtnRight\n"
                + "until " + Select + "ScrollerRect/Scroller/Scroller/Container/1006/Btn\nwait 1s\nscreen\nclick " + Select + "ScrollerRect/Scroller/Scroller/Container/1006/Btn\n"
                + "until \"text \\\"1/1\\\"\"\nclick " + Select + "BtnAdd\nuntil State_GroupNew\nuntil \"Beach Club\"\nscreen\nquit\n");

            // The picker lists the other members (not the owner) to be the new owner.
            string picker = GroupTests.ScreenAfter(owner, "until: saw \"" + Select + "ScrollerRect/Scroller/Scroller/Container/1006/Btn\"");
            Assert.Contains("text \"Choose the new owner\"  @UGUI(Clone)/Canvas/" + Select + "TxtTitle", picker);
            Assert.Contains("button \"Newcomer", picker);
            // The owner's own row (1001) is missing, so he cannot hand the group to himself.
            Assert.DoesNotContain(Select + "ScrollerRect/Scroller/Scroller/Container/1001/Btn", picker);
            Assert.Contains("button \"Make owner\" (disabled)  @UGUI(Clone)/Canvas/" + Select + "BtnAdd", picker);
            // Handed over, the player has left: the groups screen is the one for a player without a group.
            Assert.Contains("State_Groups [State_GroupNew [State_GroupSearch]]", PlayerRun.LastScreen(owner));

            string newcomer = await Chat006.MailTests.Login(server, "newcomer@example.com", "password6");
            (HttpStatusCode status, JsonObject group) = await Chat006.MailTests.Call(server, "grp/1/group/1/current", null, newcomer);
            Assert.Equal(HttpStatusCode.OK, status);
            // The server shows the newcomer as the owner, and the old owner's current group
            // answers with the role NOT_A_MEMBER.
            Assert.Equal(1006, (long)group["clan"]["owner_id"]);
            string player = await Chat006.MailTests.Login(server, "player@example.com", "password1");
            (_, JsonObject none) = await Chat006.MailTests.Call(server, "grp/1/group/1/current", null, player);
            Assert.Equal("NOT_A_MEMBER", (string)none["role"]);
        }

        [Fact]
        public async Task TheOwnerEditsTheGroupsSettings()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Settings = "Panel_GroupSettings(Clone)/AnimateTransform/AnimateCanvas/";
            const string Languages = "Panel_GroupSelection(Clone)/PanelParent/Scroller/Scroller/Container/";
            // Opens the settings from the group's main page, retypes the description, toggles the
            // privacy and picks a language from the selection list. The script then waits for Save
            // to be enabled, saves, and waits for the main page to show the new description and
            // language.
            string owner = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\n" + GroupTests.ToTheNameStep
                + GroupTests.CreateSunsetCrew + "click Panel_GroupMain(Clone)/BtnEdit\nuntil " + Settings + "BtnSave\nwait 1s\nscreen\n"
                + "retype " + Settings + "DescriptionInputField/InputField Sunset lovers welcome\nclick " + Settings + "BtnPrivate\n"
                + "click " + Settings + "LanguageFlag\nuntil \"" + Languages + "Français/Btn\"\nwait 1s\nclick \"" + Languages + "Français/Btn\"\nuntil no Panel_GroupSelection(Clone)\n"
                + "until \"button \\\"Save\\\"  @\"\nscreen\nclick " + Settings + "BtnSave\nuntil no Panel_GroupSettings(Clone)\nuntil \"Sunset lovers welcome\"\n"
                + "until \"text \\\"Français\\\"  @UGUI(Clone)/Canvas/Panel_GroupMain\"\nscreen\nquit\n");

            // The settings show the group as it is, with nothing to save yet; changed, Save is offered.
            string settings = GroupTests.ScreenAfter(owner, "until: saw \"" + Settings + "BtnSave\"");
            // The first dump shows the settings unchanged, with the description the group was
            // created with and Save disabled.
            Assert.Contains("input \"Friends who meet at sunset\"  @UGUI(Clone)/Canvas/" + Settings + "DescriptionInputField/InputField", settings);
            Assert.Contains("button \"Save\" (disabled)  @UGUI(Clone)/Canvas/" + Settings + "BtnSave", settings);
            Assert.Contains("button \"Save\"  @UGUI(Clone)/Canvas/" + Settings + "BtnSave", GroupTests.ScreenAfter(owner, "until: saw \"button \"Save\"  @\""));
            // Saved, the group's page shows the new description; the server keeps it and the privacy.
            string page = PlayerRun.LastScreen(owner);
            Assert.Contains("text \"Sunset lovers welcome\"  @UGUI(Clone)/Canvas/Panel_GroupMain(Clone)/TxtDescription", page);
            // The language picked from the settings' list (Panel_GroupSelection) is the group's.
            Assert.Contains("text \"Français\"  @UGUI(Clone)/Canvas/Panel_GroupMain(Clone)/FlagLanguage/txtFlag", page);
            // After saving, the settings state is gone from the stack.
            Assert.DoesNotContain("State_GroupSettings", page);
            string player = await Chat006.MailTests.Login(server, "player@example.com", "password1");
            (_, JsonObject group) = await Chat006.MailTests.Call(server, "grp/1/group/1/current", null, player);
            // The server keeps the new description, and the privacy button turned the group
            // PRIVATE.
            Assert.Equal("Sunset lovers welcome", (string)group["clan"]["description"]);
            Assert.Equal("PRIVATE", (string)group["clan"]["privacy"]);
        }

        [Fact]
        public async Task TheOwnerApprovesARequestToJoin()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Inserts a click on the approval option before the options page's Next step, so that
            // the group is created requiring approval; if the shared step text had no such line,
            // Replace would leave the script unchanged.
            string withApproval = GroupTests.CreateSunsetCrew.Replace("click Panel_GroupCreateOptions(Clone)/BtnNext\n",
                "click BtnApprove\nclick Panel_GroupCreateOptions(Clone)/BtnNext\n");
            PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\n" + GroupTests.ToTheNameStep + withApproval + "quit\n");
            string player = await Chat006.MailTests.Login(server, "player@example.com", "password1");
            (_, JsonObject created) = await Chat006.MailTests.Call(server, "grp/1/group/1/current", null, player);
            // The group's id is read from the server because the newcomer's search list keys its
            // rows by it.
            string id = (string)created["clan"]["id"];
            // The newcomer finds the group, opens it and sends a join request, which the script
            // confirms by waiting for the cancel button.
            string asks = PlayerRun.Run(server, GroupTests.LogInAs("newcomer@example.com", "password6")
                + "click GroupsCell\nuntil \"Sunset Crew\"\nscreen\nclick Container/" + id + "/BtnView\nuntil BtnRequest\nwait 1s\nclick BtnRequest\nuntil BtnCancel\nscreen\nquit\n");
            // The owner opens the received-requests tab and the newcomer's details, clicks Accept
            // request and confirms in the popup, then looks for the newcomer on the members tab.
            string owner = PlayerRun.Run(server, PlayerRun.LogIn + GroupTests.AgainToTheGroup
                + "click Manage\nuntil Panel_GroupManagement(Clone)/BtnInvite\nwait 1s\nclick received/Button\nuntil Container/1006/Btn\nwait 1s\nscreen\n"
                + "click Container/1006/Btn\nuntil State_FriendsDetails\nuntil \"Accept request\"\nwait 1s\nscreen\nclick Accept request\nuntil " + GroupTests.Popup + "BtnRight\nwait 1s\nscreen\n"
                + "click " + GroupTests.Popup + "BtnRight\nuntil no State_FriendsDetails\nclick members/Button\nuntil \"Newcomer Member\"\nscreen\nquit\n");
            // The newcomer's request is sent (he may cancel it); the owner finds it under the join requests.
            Assert.Contains("button \"Cancel request\"", GroupTests.ScreenAfter(asks, "until: saw \"BtnCancel\""));
            string received = GroupTests.ScreenAfter(owner, "until: saw \"Container/1006/Btn\"");
            Assert.Contains("button \"Newcomer\"  @UGUI(Clone)/Canvas/Panel_GroupManagement(Clone)/ScrollerRect/Scroller/Scroller/Container/1006/Btn", received);
            string details = GroupTests.ScreenAfter(owner, "until: saw \"Accept request\"");
            Assert.Contains("text \"Newcomer\"  @UGUI(Clone)/Canvas/Panel_FriendsDetail(Clone)/AnimateTran/InfoRect/TxtName", details);
            Assert.Contains("button \"Decline request\"", details);
            // Accepted, he is a member of the group.
            Assert.Contains("button \"Newcomer Member\"  @UGUI(Clone)/Canvas/Panel_GroupManagement(Clone)/ScrollerRect/Scroller/Scroller/Container/1006/Btn", PlayerRun.LastScreen(owner));
            string newcomer = await Chat006.MailTests.Login(server, "newcomer@example.com", "password6");
            (_, JsonObject group) = await Chat006.MailTests.Call(server, "grp/1/group/1/current", null, newcomer);
            Assert.Equal(id, (string)group["clan"]["id"]);
            // Two members: the owner and the accepted newcomer.
            Assert.Equal(2, (int)group["meta"]["member_count"]);
        }

        /// <summary>
        /// J04: the owner declines a request to join: it leaves his list and the server, the newcomer is no member and
        /// holds no request any more.
        /// </summary>
        [Fact]
        public async Task TheOwnerDeclinesARequestToJoin()
        {
            await using GameServer server = await GameServer.StartAsync();
            // Uses the same approval setup and join request as the accept fact, this time without
            // screen dumps on the newcomer's side.
            string withApproval = GroupTests.CreateSunsetCrew.Replace("click Panel_GroupCreateOptions(Clone)/BtnNext\n",
                "click BtnApprove\nclick Panel_GroupCreateOptions(Clone)/BtnNext\n");
            PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\n" + GroupTests.ToTheNameStep + withApproval + "quit\n");
            string player = await Chat006.MailTests.Login(server, "player@example.com", "password1");
            (_, JsonObject created) = await Chat006.MailTests.Call(server, "grp/1/group/1/current", null, player);
            string id = (string)created["clan"]["id"];
            PlayerRun.Run(server, GroupTests.LogInAs("newcomer@example.com", "password6")
                + "click GroupsCell\nuntil \"Sunset Crew\"\nclick Container/" + id + "/BtnView\nuntil BtnRequest\nwait 1s\nclick BtnRequest\nuntil BtnCancel\nquit\n");
            // Declines from the newcomer's details, takes a dump of the confirmation popup,
            // confirms, and waits for the newcomer's row to leave the received list.
            string owner = PlayerRun.Run(server, PlayerRun.LogIn + GroupTests.AgainToTheGroup
                + "click Manage\nuntil Panel_GroupManagement(Clone)/BtnInvite\nwait 1s\nclick received/Button\nuntil Container/1006/Btn\nwait 1s\n"
                + "click Container/1006/Btn\nuntil State_FriendsDetails\nuntil \"Decline request\"\nwait 1s\nclick Decline request\nuntil " + GroupTests.Popup + "BtnRight\nwait 1s\nscreen\n"
                + "click " + GroupTests.Popup + "BtnRight\nuntil no State_FriendsDetails\nuntil no Container/1006/Btn\nscreen\nquit\n");
            // Asked to confirm, then gone from the requests.
            string asked = GroupTests.ScreenAfter(owner, "until: saw \"" + GroupTests.Popup + "BtnRight\"");
            Assert.Contains("text \"Decline Newcomer's request?\"", asked);
            Assert.Contains("button \"Decline\"  @UGUI(Clone)/Canvas/" + GroupTests.Popup + "BtnRight", asked);
            // The run's output records that the newcomer's row went away.
            Assert.Contains("until: gone \"Container/1006/Btn\"", owner);
            (_, JsonObject requests) = await Chat006.MailTests.Call(server, "grp/1/join_request/1/owner_list", new JsonObject { ["clan_id"] = id }, player);
            Assert.Empty(requests["requests"].AsArray());
            string newcomer = await Chat006.MailTests.Login(server, "newcomer@example.com", "password6");
            (_, JsonObject group) = await Chat006.MailTests.Call(server, "grp/1/group/1/current", null, newcomer);
            Assert.Equal("NOT_A_MEMBER", (string)group["role"]);
            (_, JsonObject held) = await Chat006.MailTests.Call(server, "grp/1/join_request/1/user_list", null, newcomer);
            Assert.Empty(held["requests"].AsArray());
        }

        /// <summary>J01's group link: a link to the groups' Pending tab opens it, with the invitation waiting there; J03: he rejects it.</summary>
        [Fact]
        public async Task AGroupLinkOpensThePendingInvitationWhichIsRejected()
        {
            await using GameServer server = await GameServer.StartAsync();
            PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\n" + GroupTests.ToTheNameStep
                + GroupTests.CreateSunsetCrew + GroupTests.InviteTheNewcomer + "quit\n");
            // The deeplink opens the groups screen on its Pending tab, with up to 30 seconds
            // allowed for that state. The newcomer then opens the invitation, rejects it,
            // confirms, and waits for it to leave the list.
            string newcomer = PlayerRun.Run(server, GroupTests.LogInAs("newcomer@example.com", "password6")
                + "deeplink avakinlife://groups/Pending\nuntil State_GroupPending 30s\nuntil \"Sunset Crew Invited\"\nscreen\n"
                + "click BtnView\nuntil BtnReject\nwait 1s\nscreen\nclick BtnReject\nuntil " + GroupTests.Popup + "BtnRight\nwait 1s\nclick " + GroupTests.Popup + "BtnRight\n"
                + "until no \"Sunset Crew Invited\"\nscreen\nquit\n");
            string pending = GroupTests.ScreenAfter(newcomer, "until: saw \"Sunset Crew Invited\"");
            // The state stack shows the Pending tab inside the screen for players without a group.
            Assert.Contains("State_Groups [State_GroupNew [State_GroupPending]]", newcomer);
            Assert.Contains("button \"Sunset Crew Invited 1/50\"  @UGUI(Clone)/Canvas/Panel_GroupPending(Clone)", pending);
            // J03: the invitation's details reject it; it leaves the list and the server.
            Assert.Contains("until: gone \"Sunset Crew Invited\"", newcomer);
            string token = await Chat006.MailTests.Login(server, "newcomer@example.com", "password6");
            (_, JsonObject list) = await Chat006.MailTests.Call(server, "grp/1/invite/1/user_list", null, token);
            // The rejected invitation is no longer on the server.
            Assert.Empty(list["invitations"].AsArray());
        }

        [Fact]
        public async Task TheOwnerRevokesAnInvitation()
        {
            await using GameServer server = await GameServer.StartAsync();
            using PlayerRun ownerRun = PlayerRun.Start(server);
            // Send starts the script without a quit, so the owner's game keeps running once the
            // invitation is sent; the await on the sent notice holds the test until that point.
            ownerRun.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click GroupsCell\nuntil \"Beach Club\"\n" + GroupTests.ToTheNameStep
                + GroupTests.CreateSunsetCrew + GroupTests.InviteTheNewcomer);
            await ownerRun.SeenAsync("until: saw \"Invite sent!\"");
            // The newcomer's game runs with the invitation under Pending while the owner cancels it.
            using PlayerRun newcomerRun = PlayerRun.Start(server);
            // The newcomer's game starts only after the invitation exists, and the owner acts only
            // after the newcomer's list shows it, so the later removal is seen by a running game.
            newcomerRun.Send(GroupTests.LogInAs("newcomer@example.com", "password6") + "deeplink avakinlife://groups/Pending\nuntil State_GroupPending 30s\nuntil \"Sunset Crew Invited\"\n");
            await newcomerRun.SeenAsync("until: saw \"Sunset Crew Invited\"");
            // End sends the rest of the owner's script: the sent tab, the newcomer's row, Cancel
            // invite and its confirmation, then a wait for the row to go away. It returns the
            // run's whole output.
            string owner = ownerRun.End("click sent/Button\nuntil Container/1006/Btn\nwait 1s\nscreen\nclick Container/1006/Btn\nuntil \"Cancel invite\"\nwait 1s\nclick Cancel invite\n"
                + "until " + GroupTests.Popup + "BtnRight\nuntil \"Cancel Newcomer's invitation?\"\nscreen\nwait 1s\nclick " + GroupTests.Popup + "BtnRight\nuntil no Container/1006/Btn\nscreen\nquit\n");
            // The invitation sent is listed under the sent invites; cancelled, it is gone, and the newcomer holds none.
            Assert.Contains("button \"Newcomer\"  @UGUI(Clone)/Canvas/Panel_GroupManagement(Clone)/ScrollerRect/Scroller/Scroller/Container/1006/Btn",
                GroupTests.ScreenAfter(owner, "until: saw \"Container/1006/Btn\""));
            // The cancel asks first, in words (it showed the keys GroupsCancelInviteTitle and GroupsCancelInviteBody).
            string asked = GroupTests.ScreenAfter(owner, "until: saw \"Cancel Newcomer's invitation?\"");
            // Both texts are checked in one assert with the dump as the message, so a failure
            // prints the whole screen.
            Assert.True(asked.Contains("text \"Cancel Newcomer's invitation?\"") && asked.Contains("text \"They will no longer be able to join through this invitation.\""), asked);
            Assert.Contains("until: gone \"Container/1006/Btn\"", owner);
            // His running game drops it from Pending without a new login (the revoke's presence hint, GroupInvite, has it read his invitations again).
            string pending = newcomerRun.End("until no \"Sunset Crew Invited\" 30s\nscreen\nquit\n");
            Assert.Contains("until: gone \"Sunset Crew Invited\"", pending);
            Assert.Contains("State_GroupPending", PlayerRun.LastScreen(pending));
            string newcomer = await Chat006.MailTests.Login(server, "newcomer@example.com", "password6");
            (_, JsonObject list) = await Chat006.MailTests.Call(server, "grp/1/invite/1/user_list", null, newcomer);
            // The server no longer holds any invitation for the newcomer.
            Assert.Empty(list["invitations"].AsArray());
        }
    }
}
