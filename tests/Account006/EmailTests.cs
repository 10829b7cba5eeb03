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
        /// A14: the popup shows the current address; a malformed new one is marked, one another account holds is
        /// refused by the server, a free one is taken ("E-mail address changed"); the marketing opt-in alone is saved;
        /// the Verify row's popup asks the server for the validation mail and closes.
        /// </summary>
        [Fact]
        public async Task TheAddressIsChangedToAFreeOneAndTheOptInSaved()
        {
            await using GameServer server = await GameServer.StartAsync();
            string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + ToThePopup("Settings_ChangeEmail") + "screen\n"
                + "type NewEmailSection/InputField bad-address\nuntil \"can't be used\"\nscreen\n"
                + "retype NewEmailSection/InputField friend@example.com\nuntil \"\\\"Save changes\\\"  @\"\nclick ChangeEmailButton\nuntil Panel_Popup(Clone)/RTPopup\nscreen\n"
                + "click BtnRight\nuntil no Panel_Popup(Clone)/RTPopup\n"
                + "retype NewEmailSection/InputField player2@example.com\nuntil \"\\\"Save changes\\\"  @\"\nclick ChangeEmailButton\nuntil \"E-mail address changed\"\nuntil no Panel_VerifyEmail\n"
                + ToThePopup("Settings_ChangeEmail") + "click ToggleSwitchSection/Toggle/Button\nuntil \"\\\"Save changes\\\"  @\"\nclick ChangeEmailButton\n"
                + "until \"Marketing preference saved\"\nuntil no Panel_VerifyEmail\n"
                + ToThePopup("Settings_ValidateEmail") + "click VerifyEmailButton\nuntil no Panel_VerifyEmail\nscreen\nquit\n");
            string[] screens = output.Split("=== screen: ").Skip(2).ToArray();
            Assert.Contains("input \"player@example.com\"  @" + Popup + "CurrentEmailSection/InputField", screens[0]);
            Assert.Contains("game states: State_Bootup > State_VerifyEmail", screens[0]);
            Assert.Contains("text \"This e-mail address can't be used.\"  @" + Popup + "NewEmailSection/HintError/Root/Text", screens[1]);
            Assert.Contains("button \"Save changes\" (disabled)", screens[1]);
            Assert.Contains("text \"This e-mail address is already in use.\"", screens[2]);
            Assert.Contains("until: saw \"E-mail address changed\"", output);
            Assert.Contains("until: saw \"Marketing preference saved\"", output);
            Assert.DoesNotContain("Panel_VerifyEmail", screens[3]);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal("player2@example.com", data.Accounts[1001].Email);
                Assert.True(data.Accounts[1001].AllowEmailMarketing);
            }
        }
    }
}
