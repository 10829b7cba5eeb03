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
    }
}
