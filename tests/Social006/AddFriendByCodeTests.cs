using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Social006
{
    /// <summary>
    /// I02, I03 and I06 as two people do them, one after the other on one server: the player opens Friends, Invite
    /// (State_FriendOptions), shares the invite link (no share sheet here), "Add by friend code", and types codes: a code nobody has is refused, his own code too,
    /// the newcomer's code sends a request (the Pending tab lists him, his details offer Cancel). The newcomer logs in,
    /// finds the player's request under Pending and accepts it from its details; both then list each other as friends.
    /// </summary>
    public class AddFriendByCodeTests
    {
        const string ToTheCodePage = "click BtnFriends/Btn\nuntil BtnInvite\nclick Invite\nuntil InitialPage/QuickLinkButton\nscreen\n"
            + "click SocialMediaButton\nwait 1s\nclick QuickLinkButton\nuntil AddViaCodePage/AddQuickLinkInput\n";

        [Fact]
        public async Task ARequestByFriendCodeIsAcceptedByTheOtherAccountAndBothListEachOther()
        {
            await using GameServer server = await GameServer.StartAsync();

            string sender = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click Panel_Frontend2(Clone)/Items/Cell_Invite\n" + ToTheCodePage
                + "type AddQuickLinkInput zzz999999\nclick AddQuickLinkButton\nuntil \"Something went wrong\"\n"
                + "retype AddQuickLinkInput f00001001\nclick AddQuickLinkButton\nuntil \"That is your own friend code\"\n"
                + "retype AddQuickLinkInput f00001006\nclick AddQuickLinkButton\nuntil \"Friend request sent\"\nscreen\n"
                + "press escape\nuntil QuickLinkButton\npress escape\nuntil BtnInvite\nclick BtnPending/Button\nuntil Container/1006/Btn\n"
                + "click Container/1006/Btn\nuntil \"Request sent\"\nscreen\nquit\n");
            // The invite page shows the player's own code; the code typed is grouped as the game groups it.
            Assert.Contains("text \"F00001001\"  @UGUI(Clone)/Canvas/Panel_FriendOptions(Clone)/InitialPage/TxtFriendCode", sender);
            // I06: the invite link goes to the share sheet, which this machine lacks (it says so).
            Assert.Contains("NativeShare: no share sheet here, not shared: Come and play with me! avakinlife://frontend?referrer=1001", sender);
            // The front end's Invite Friends (Panel_Frontend2.OnBtnInviteFriends) shares the same link first.
            Assert.Equal(2, sender.Split("NativeShare: no share sheet here, not shared: Come and play with me!").Length - 1);
            Assert.Contains("until: saw \"Something went wrong\"", sender);
            Assert.Contains("until: saw \"That is your own friend code\"", sender);
            string sent = FriendsListTests.ScreenAfter(sender, "until: saw \"Friend request sent\"");
            Assert.Contains("input \"F00-001-006\"", sent);
            string details = PlayerRun.LastScreen(sender);
            Assert.Contains("text \"Newcomer\"  @UGUI(Clone)/Canvas/Panel_FriendsDetail(Clone)/AnimateTran/InfoRect/TxtName", details);
            Assert.Contains("button \"Cancel\"", details);
            Assert.DoesNotContain("button \"Accept\"", details);

            string receiver = PlayerRun.Run(server, Groups006.GroupTests.LogInAs("newcomer@example.com", "password6")
                + "click BtnFriends/Btn\nuntil BtnInvite\nclick BtnPending/Button\nuntil Container/1001/Btn\nclick Container/1001/Btn\n"
                + "until \"button \\\"Accept\\\"\"\nscreen\nclick Accept\nuntil \"No friend requests\"\nclick BtnFriend/Button\nuntil Container/1001/Btn\nscreen\nquit\n");
            string request = FriendsListTests.ScreenAfter(receiver, "until: saw \"button \"Accept\"\"");
            Assert.Contains("text \"Player\"  @UGUI(Clone)/Canvas/Panel_FriendsDetail(Clone)/AnimateTran/InfoRect/TxtName", request);
            Assert.Contains("text \"Wants to be your friend\"", request);
            // Each row tells when the friend was last seen (his game's last call to the server).
            Assert.Matches(@"button ""Player \d+m""  @UGUI\(Clone\)/Canvas/Panel_Friends\(Clone\)/ScrollerRect/Scroller/Scroller/Container/1001/Btn", PlayerRun.LastScreen(receiver));

            // The player's second login of the day: no daily bonus, no market feed.
            string again = PlayerRun.Run(server, PlayerRun.LogIn + Avatar006.EditStyleTests.AgainToTheFrontEnd + "click BtnFriends/Btn\nuntil Container/1006/Btn\nscreen\nquit\n");
            string friends = PlayerRun.LastScreen(again);
            Assert.Matches(@"button ""Newcomer \d+m""  @UGUI\(Clone\)/Canvas/Panel_Friends\(Clone\)/ScrollerRect/Scroller/Scroller/Container/1006/Btn", friends);
            Assert.Contains("Container/1002/Btn", friends);
        }

        [Fact]
        public async Task ResettingMyFriendCodeFromTheSettingsGivesANewCodeAndWaitsADayForTheNext()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Page = "@UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_ResetFriendCode(Clone)/";
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click BtnSettings/Btn\nuntil NavButtonView_Tab_Account\n"
                + "click NavButtonView_Tab_Account\nuntil Settings_ResetFriendCode/BtnArrow\nuntil Settings_UnlinkMarketplace/BtnButton\nclick Settings_ResetFriendCode/BtnArrow\nuntil TxtCurrentFriendCode\nscreen\n"
                + "click BtnReset\nuntil \"Reset your friend code?\"\nclick BtnLeft\nuntil \"Your friend code is reset.\"\nuntil \"You can reset it again in\"\nscreen\nquit\n");

            Assert.Contains("text \"Your friend code: F00001001\"  " + Page + "TxtCurrentFriendCode", FriendsListTests.ScreenAfter(output, "until: saw \"TxtCurrentFriendCode\""));
            string reset = PlayerRun.LastScreen(output);
            Assert.Contains("text \"Your friend code is reset.\"", reset);
            Assert.DoesNotContain("F00001001", reset);
            Assert.Contains("text \"Your friend code: ", reset);
            Assert.Contains("button \"Reset friend code\" (disabled)  " + Page + "BtnReset", reset);
            // A day to wait, in hours.
            Assert.Matches(@"text ""You can reset it again in (24h 0m|23h 59m)\.""", reset);
        }
    }
}
