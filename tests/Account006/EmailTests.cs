using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// The e-mail jobs that start from the settings' account page: the verify/change e-mail popup (State_VerifyEmail).
    /// </summary>
    public class EmailTests
    {
        const string Popup = "UGUI(Clone)/Canvas/Panel_VerifyEmail(Clone)/Content/";

        /// <summary>From the front end, or the top bar once the popup has replaced it, to the e-mail popup by this row.</summary>
        static string ToThePopup(string row) => AccountSettingsTests.ToTheAccountPage + "click " + row + "/BtnArrow\nuntil Panel_VerifyEmail\n";

        /// <summary>
        /// A14: the front end's E-mail settings (State_EmailVerificationSettings) tell an account with an address that it
        /// has one when it asks to link one. From the account page, the popup shows the current address; a malformed new one is marked, one another account holds is
        /// refused by the server, a free one is taken ("E-mail address changed"); the marketing opt-in alone is saved;
        /// the Verify row's popup asks the server for the validation mail and closes. A second change the same day is refused
        /// with the served cooldown (one change a day) and the date the server gives.
        /// </summary>
        [Fact]
        public async Task TheAddressIsChangedToAFreeOneAndTheOptInSaved()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
                + "click EmailVerificationSettingsRect/Btn\nuntil Panel_EmailVerificationSettings\nclick LinkEmailRectT/Btn\nuntil \"already has an e-mail\"\nscreen\n"
                + "click Panel_EmailVerificationSettings(Clone)/BtnClose\nuntil no Panel_EmailVerificationSettings\n"
                + ToThePopup("Settings_ChangeEmail") + "screen\n"
                + "type NewEmailSection/InputField bad-address\nuntil \"can't be used\"\nscreen\n"
                + "retype NewEmailSection/InputField friend@example.com\nuntil \"\\\"Save changes\\\"  @\"\nclick ChangeEmailButton\nuntil Panel_Popup(Clone)/RTPopup\nscreen\n"
                + "click BtnRight\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "retype NewEmailSection/InputField player2@example.com\nuntil \"\\\"Save changes\\\"  @\"\nclick ChangeEmailButton\nuntil \"E-mail address changed\"\nuntil no Panel_VerifyEmail\n"
                + ToThePopup("Settings_ChangeEmail") + "screen\nclick ToggleSwitchSection/Toggle/Button\nuntil \"\\\"Save changes\\\"  @\"\nclick ChangeEmailButton\n"
                + "until \"Marketing preference saved\"\nuntil no Panel_VerifyEmail\n"
                + ToThePopup("Settings_ChangeEmail") + "type NewEmailSection/InputField player3@example.com\nuntil \"\\\"Save changes\\\"  @\"\nclick ChangeEmailButton\nuntil Panel_Popup(Clone)/RTPopup\nscreen\n"
                + "click BtnRight\nuntil no Panel_Popup(Clone)/RTPopup\nclick " + Popup + "BtnClose\nuntil no Panel_VerifyEmail\n"
                + ToThePopup("Settings_ValidateEmail") + "click VerifyEmailButton\nuntil no Panel_VerifyEmail\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            // The front end's e-mail settings: an account with an address is told so when it asks to link one.
            Assert.Contains("button \"Verify or change my e-mail\"  @UGUI(Clone)/Canvas/Panel_EmailVerificationSettings(Clone)/VerifyChangeEmailRectT/Btn", screens[0]);
            Assert.Contains("text \"This account already has an e-mail address.\"", screens[0]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_EmailVerificationSettings", screens[0]);
            screens = screens.Skip(1).ToArray();
            Assert.Contains("input \"player@example.com\"  @" + Popup + "CurrentEmailSection/InputField", screens[0]);
            Assert.Contains("game states: State_Bootup > State_VerifyEmail", screens[0]);
            Assert.Contains("text \"This e-mail address can't be used.\"  @" + Popup + "NewEmailSection/HintError/Root/Text", screens[1]);
            Assert.Contains("button \"Save changes\" (disabled)", screens[1]);
            Assert.Contains("text \"This e-mail address is already in use.\"", screens[2]);
            Assert.Contains("until: saw \"E-mail address changed\"", output);
            // Opened again, the popup shows the changed address as the current one.
            Assert.Contains("input \"player2@example.com\"  @" + Popup + "CurrentEmailSection/InputField", screens[3]);
            Assert.Contains("until: saw \"Marketing preference saved\"", output);
            Assert.DoesNotContain("Panel_VerifyEmail", screens[5]);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal("player2@example.com", data.Accounts[1001].Email);
                Assert.True(data.Accounts[1001].AllowEmailMarketing);
                string until = System.DateTimeOffset.FromUnixTimeSeconds(data.Accounts[1001].EmailChangedAt + 86400).ToLocalTime().ToString("f");
                Assert.Contains("text \"You can change your e-mail address 1 times in a while. Try again after " + until + ".\"", screens[4]);
            }
        }

        /// <summary>A new account ("Rookie", made by the sign-up: no e-mail, no password) on its front end.</summary>
        internal const string SignUp = "until \"State_Login [State_LoginWelcome]\" 90s\nclick New Avakin\nuntil State_NewUserSelection]\nclick male_00/Button\nuntil \"input \\\"Avakin\"\n"
            + "retype Username/CanvasGroup/InputField Rookie\nuntil \"Let's go\\\"  @\"\nclick BtnContinue\nuntil UsernameConfirmationGo/UsernameTxt\nclick BtnContinue\n"
            + PlayerRun.FrontEnd + "until Panel_NewUserReward(Clone)/BtnContinue\nclick Panel_NewUserReward(Clone)/BtnContinue\n"
            + "until \"button \\\"Tap to continue\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem\" 90s\nclick Panel_AwardItem(Clone)/ContinueButton\nuntil no Panel_AwardItem(Clone)\n"
            + "until Panel_DailyBonus(Clone)/BtnExit\nclick BtnExit\nuntil no Panel_DailyBonus(Clone)\nuntil Panel_Frontend2(Clone)/TravelCell\n";

        /// <summary>
        /// A13: an account made by the sign-up has no e-mail, so its account page offers Link e-mail (PageState_LinkEmailAddress):
        /// the address typed twice, then a password typed twice; an address another account holds is refused (the
        /// failure popup, back to the address), a free one is linked with the password ("E-mail and password saved"). The
        /// front end's E-mail settings open their own link form for it (State_LinkEmail). After a logout, the linked
        /// account logs in by its e-mail with no guest account's overwrite question. It is signed up after an e-mail account's
        /// logout (the shopper's, from the Settings pressed over his offer): the login screen holds none of his panels, and the
        /// new account has none of his address.
        /// </summary>
        [Fact]
        public async Task AnAccountWithoutAnEmailLinksAFreeAddressAndAPassword()
        {
            await using GameServer server = await GameServer.StartAsync();
            const string Field = "PageView_InputFieldForm(Clone)/InputFieldsHolder/InputFieldView(Clone)/InputField#";
            const string Confirm = "wait 5\nuntil \"\\\"Button\\\"  @UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_InputFieldForm(Clone)/ConfirmButton/Button\"\n"
                + "click PageView_InputFieldForm(Clone)/ConfirmButton/Button\n";
            using PlayerRun player = PlayerRun.Start(server);
            player.Send(Tests.Shop006.OfferTests.LogInAsShopper + "until Panel_OnDemand(Clone)/CategoryParent/IAPv2/TxtTitle 90s\n"
                + "click BtnSettings/Btn\nuntil Panel_Settings\nclick NavButtonView_Tab_Account\n");
            // The account page fills again when the marketplace link's status comes in; a press during that reload is lost.
            await player.SeenAsync("Marketplace account link status");
            string output = player.End("until Settings_Logout/BtnArrow\nclick Settings_Logout/BtnArrow\nuntil Panel_Popup(Clone)/RTPopup\nclick Logout\n"
                + "until \"State_Login [State_LoginWelcome]\" 90s\nscreen\n" + SignUp
                + "click EmailVerificationSettingsRect/Btn\nuntil Panel_EmailVerificationSettings\nclick LinkEmailRectT/Btn\nuntil Panel_LinkEmail(Clone)/Content/LinkEmailButton\nscreen\n"
                + "click Panel_LinkEmail(Clone)/Content/BtnClose\nuntil no Panel_LinkEmail\nclick Panel_EmailVerificationSettings(Clone)/BtnClose\nuntil no Panel_EmailVerificationSettings\n"
                + "click BtnSettings/Btn\nuntil Panel_Settings\nclick NavButtonView_Tab_Account\nuntil Settings_LinkEmail\nwait 1s\nscreen\n"
                + "click Settings_LinkEmail/BtnArrow\nuntil PageState_LinkEmailAddress\ntype " + Field + "1 friend@example.com\ntype " + Field + "2 friend@example.com\nscreen\n"
                + Confirm + "until \"Choose a password\"\ntype " + Field + "1 rookiepass1\ntype " + Field + "2 rookiepass1\n" + Confirm
                + "until Panel_Popup(Clone)/RTPopup\nscreen\nclick BtnRight\nuntil no Panel_Popup(Clone)/RTPopup\nclick Back\nuntil \"Your e-mail address\"\n"
                + "retype " + Field + "1 rookie@example.com\nretype " + Field + "2 rookie@example.com\n"
                + Confirm + "until \"Choose a password\"\ntype " + Field + "1 rookiepass1\ntype " + Field + "2 rookiepass1\n" + Confirm
                + "until \"E-mail and password saved\"\nuntil no PageState_LinkEmailAddress\nscreen\n"
                + "click Settings_Logout/BtnArrow\nuntil Panel_Popup(Clone)/RTPopup\nclick Logout\nuntil \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nscreen\n"
                + "click Email\nuntil EmailInputField/InputField\ntype EmailInputField/InputField rookie@example.com\ntype PasswordInputField/InputField rookiepass1\nclick SubmitButton\n"
                + "until Panel_Consent(Clone)/AcceptButton\nclick AcceptButton\nuntil EnterAgeTransform/ContinueButton\ntype AgeSlider 20\nclick EnterAgeTransform/ContinueButton\n" + PlayerRun.FrontEnd + "quit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            // The shopper logged out: the login screen holds none of his panels (his offer and the settings over it stayed).
            Assert.Contains("game states: State_Bootup > State_Login [State_LoginWelcome]", screens[0]);
            Assert.DoesNotContain("Panel_OnDemand", screens[0]);
            Assert.DoesNotContain("Panel_Settings", screens[0]);
            screens = screens.Skip(1).ToArray();
            // The front end's E-mail settings offer the same link (State_LinkEmail): the address, a password, Save.
            Assert.Contains("input \"\"  @UGUI(Clone)/Canvas/Panel_LinkEmail(Clone)/Content/PasswordSection/InputField", screens[0]);
            Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_EmailVerificationSettings > State_LinkEmail", screens[0]);
            screens = screens.Skip(1).ToArray();
            // Signed up after the shopper's logout, the account has none of his address (it offered Verify and Change e-mail).
            Assert.Contains("text \"Link an e-mail address\"", screens[0]);
            Assert.DoesNotContain("Settings_ValidateEmail", screens[0]);
            Assert.Contains("text \"New e-mail address\"  @UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_InputFieldForm(Clone)/InputFieldsHolder/InputFieldView(Clone)/TxtLabel", screens[1]);
            Assert.Contains("text \"By saving, you agree to the Terms of Service and the Privacy Policy.\"  @UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_InputFieldForm(Clone)/InputFieldsHolder/TermsOfServicePrivacyPolicySection(Clone)/TMP", screens[1]);
            Assert.Contains("text \"The e-mail and password could not be saved.\"", screens[2]);
            Assert.Contains("State_Settings [PageState_Account > PageState_LinkEmailAddress]", screens[2]);
            Assert.Contains("until: saw \"E-mail and password saved\"", output);
            Assert.Contains("State_Settings [PageState_Account]" + System.Environment.NewLine, screens[3]);
            // The account now has the address: the page offers changing it in place of linking one.
            Assert.Contains("Settings_ChangeEmail/BtnArrow", screens[3]);
            Assert.DoesNotContain("Settings_LinkEmail", screens[3]);
            // Linked, it is no guest any more: after a logout the login's choice offers no Guest, and the e-mail login
            // asks no question about overwriting a guest account (the kept guest token went with the link).
            Assert.Contains("game states: State_Bootup > State_Login [State_LoginWelcome > State_LoginChoice]", screens[4]);
            Assert.DoesNotContain("Panel_LoginChoice(Clone)/BtnGuest", screens[4]);
            string login = output.Substring(output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_LoginViaEmail(Clone)/SubmitButton"));
            Assert.DoesNotContain("guest account that is not linked", login);
            Assert.Contains("until: saw \"State_Bootup > State_FrontEnd\"", login);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                StubServer.Game.Account account = data.Accounts.Values.Single(a => a.Username == "Rookie");
                Assert.Equal("rookie@example.com", account.Email);
                Assert.True(account.CheckPassword("rookiepass1"));
            }
        }
    }
}
