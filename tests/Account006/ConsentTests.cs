using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A06: an account with terms still to accept logs in; the login answers 451 with the consents, the game walks
    /// them (State_LoginGDPR, Panel_Consent with the terms' text from the CDN). Rejecting sends the login again without
    /// the consent, so it is asked again; accepting sends it with the login, which then goes on to the front end.
    /// </summary>
    public class ConsentTests
    {
        [Fact]
        public async Task RejectedTermsAreAskedAgainAndAcceptedOnesLetTheLoginGoOn()
        {
            await using GameServer server = await GameServer.StartAsync();
            string login = PlayerRun.LogIn.Replace("player@example.com", "consent@example.com").Replace("password1", "password4");
            string output = PlayerRun.Run(server, login + "until \"Terms of Service (server stand-in)\"\nscreen\nclick RejectButton\n"
                + "until State_LoginUser]\nuntil \"State_LoginGDPR [State_Consent]\"\nclick PrivacyPolicyButton\nuntil \"Privacy Policy (server stand-in)\"\nscreen\n"
                + "click Panel_LegalText(Clone)/BackButton\nuntil no Panel_LegalText(Clone)\nclick AcceptButton\n" + PlayerRun.FrontEnd + "screen\nquit\n");
            Assert.Contains("State_LoginViaEmail > State_LoginGDPR [State_Consent]]", output);
            Assert.Contains("button \"Accept\"  @UGUI(Clone)/Canvas/Panel_Consent(Clone)/AcceptButton", output);
            Assert.Contains("text \"Terms of Service\"  @UGUI(Clone)/Canvas/Panel_Consent(Clone)/TitleText", output);
            // The privacy policy opens from the terms, in the legal text over them.
            Assert.Contains("State_LoginGDPR [State_Consent]] > State_LegalText", output);
            Assert.Equal(2, output.Split("Pushing Panel : Panel_Consent").Length - 1);
            Assert.Contains("game states: State_Bootup > State_FrontEnd", PlayerRun.LastScreen(output));
        }

        /// <summary>
        /// A02/O01: in French (picked in the settings, then a new start on the same device) the consent's
        /// texts, which the CDN holds in English alone, show the English ones in their place: the terms in the consent,
        /// each button its text; Accept lets the login go on.
        /// </summary>
        [Fact]
        public async Task InALanguageWithoutTermsOfItsOwnTheEnglishTermsShow()
        {
            await using GameServer server = await GameServer.StartAsync();
            string root = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
            string device = "--root \"" + root + "\"";
            const string Terms = "to keep your account to yourself.\\n\"  @UGUI(Clone)/Canvas/";
            string legal = PlayerRun.LogIn.Replace("player@example.com", "consent@example.com").Replace("password1", "password4")
                + "until \"Terms of Service (server stand-in)\"\nscreen\nclick TermsButton\nuntil \"" + Terms.Replace("\"", "\\\"") + "Panel_LegalText\"\nscreen\n"
                + "click Panel_LegalText(Clone)/BackButton\nuntil no Panel_LegalText(Clone)\nclick PrivacyPolicyButton\nuntil \"Privacy Policy (server stand-in)\"\nscreen\n"
                + "click Panel_LegalText(Clone)/BackButton\nuntil no Panel_LegalText(Clone)\n";
            // The player picks French in the settings and logs out.
            PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + Settings006.SettingsTests.ToTheSettings
                + "click Settings_Language/BtnArrow\nuntil LanguageSettings_French\nclick LanguageSettings_French/BtnCheckmark\n"
                + "until ButtonHolder/Confirm\nclick ButtonHolder/Confirm\nuntil \"State_Settings [PageState_General]\"\nclick NavButtonView_Tab_Account\nuntil Settings_UnlinkMarketplace/BtnButton\n"
                + "click Settings_Logout/BtnArrow\nuntil \"button \\\"Logout\\\"  @UGUI(Clone)/Canvas/Panel_Popup\"\nclick Logout\nuntil \"State_Login [State_LoginWelcome]\" 90s\nquit\n", device);
            string french = PlayerRun.Run(server, legal + "click AcceptButton\n" + PlayerRun.FrontEnd + "screen\nquit\n", device);
            Directory.Delete(root, true);
            string[] screens = french.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("cdn/legal/terms_fr.txt finished with status Success_Downloaded", french);
            Assert.Contains("cdn/legal/privacy_fr.txt finished with status Success_Downloaded", french);
            // The consent shows the terms (not "The game could not start (error 3)"), its buttons the terms and the privacy policy.
            Assert.Contains(Terms + "Panel_Consent(Clone)/Scroller/Container/Cell(Clone)/Text", screens[0]);
            Assert.Contains(Terms + "Panel_LegalText(Clone)/Scroller/Container/Cell(Clone)/Text", screens[1]);
            Assert.Contains("text \"Privacy Policy (server stand-in)\\n\\nThe server stand-in keeps", screens[2]);
            Assert.Contains("text \"Conditions d'utilisation\"  @UGUI(Clone)/Canvas/Panel_Consent(Clone)/TitleText", french);
            Assert.Contains("game states: State_Bootup > State_FrontEnd", PlayerRun.LastScreen(french));
        }
    }
}
