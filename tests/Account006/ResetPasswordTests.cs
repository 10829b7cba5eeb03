using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A04: the e-mail login's "Forgotten password?" opens the reset panel (State_LoginResetPassword); an address no
    /// account has is refused with the game's failure popup, a known one shows the panel's success text.
    /// </summary>
    public class ResetPasswordTests
    {
        const string ToTheResetPanel = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
            + "until BtnPasswordForgotten\nclick BtnPasswordForgotten\nuntil State_LoginResetPassword]\n";

        [Fact]
        public async Task AnUnknownAddressIsRefusedAndAKnownOneIsSentTheResetMail()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, ToTheResetPanel
                + "type BodyPanel/EmailInputField/InputField nobody@example.com\nclick ConfirmButton/Button\nuntil Panel_Popup(Clone)/RTPopup\nuntil \"could not reset the password\"\nscreen\nclick Ok\n"
                + "retype BodyPanel/EmailInputField/InputField player@example.com\nclick ConfirmButton/Button\nuntil \"sent an e-mail\"\nscreen\nquit\n");
            Assert.Contains("text \"We could not reset the password. Check the e-mail address and try again.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)", output);
            string sent = PlayerRun.LastScreen(output, "=== screen: scene 'LoginNew'");
            Assert.Contains("text \"We have sent an e-mail to player@example.com with a link to reset your password.\"  @UGUI(Clone)/Canvas/Panel_LoginResetPassword(Clone)/BodyPanel/TxtConfirm", sent);
            Assert.DoesNotContain("Panel_Popup(Clone)/RTPopup", sent);
        }
    }
}
