using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// The new login (State_LoginStart, Panel_LoginStart), which the served LoginFlow entry turns on in place of the
    /// welcome (GameWeb:LoginFlow:ShowNewLogin): it asks the age first (the slider the AgeGatingPanelConfig asks for).
    /// An age under the age consent's required age is turned away; an age over it, the terms accepted with New Avakin
    /// and the privacy choices, runs the sign-up, whose register carries the consents and the age (the server keeps
    /// them, so the account's next login is not asked again). Log In leads to the e-mail login and the front end.
    /// </summary>
    public class NewLoginTests
    {
        const string Start = "until Panel_LoginStart(Clone)/ExistingUserButton 90s\nuntil no Panel_LoadingScreen(Clone)\n";

        [Fact]
        public async Task TheNewLoginTurnsAwayAYoungAgeSignsUpAnOlderOneAndLogsInByEmail()
        {
            await using GameServer server = await GameServer.StartAsync("--GameWeb:LoginFlow:ShowNewLogin=true");
            string signUp = PlayerRun.Run(server, Start + "drag SliderAge 10\nclick NewUserButton\nuntil \"not old enough\"\nscreen\nclick BtnRight\n"
                + "drag SliderAge 20\nclick NewUserButton\nuntil Panel_Vendors(Clone)/MainView/BtnAcceptAll\nclick BtnAcceptAll\nuntil State_NewUserSelection]\n"
                + "click male_00/Button\nuntil \"input \\\"Avakin\"\nretype Username/CanvasGroup/InputField Skylark\nuntil \"Let's go\\\"  @\"\nclick BtnContinue\nuntil UsernameConfirmationGo/UsernameTxt\nwait 1s\nclick BtnContinue\n"
                + PlayerRun.FrontEnd + "until Panel_NewUserReward(Clone)/BtnContinue\nscreen\nquit\n");
            string turnedAway = PlayerRun.LastScreen(signUp, "=== screen: scene 'LoginNew'");
            Assert.Contains("text \"Sorry, you are not old enough to play. Please come back later.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)", turnedAway);
            Assert.Contains("game states: State_Bootup > State_Login [State_LoginStart]", turnedAway);
            Assert.Contains("game states: State_Bootup > State_FrontEnd > State_NewUserReward", PlayerRun.LastScreen(signUp));
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                StubServer.Game.Account account = data.Accounts.Values.Single(a => a.Username == "Skylark");
                Assert.Equal(20, account.ClaimedAge);
                Assert.Empty(data.MissingConsents(account));
            }

            string logIn = PlayerRun.Run(server, Start + "click ExistingUserButton\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\nuntil EmailInputField/InputField\n"
                + "type EmailInputField/InputField player@example.com\ntype PasswordInputField/InputField password1\nclick SubmitButton\n" + PlayerRun.FrontEnd + "screen\nquit\n");
            Assert.Contains("clicked UGUI(Clone)/Canvas/Panel_LoginChoice(Clone)/BtnEmail", logIn);
            Assert.Contains("game states: State_Bootup > State_FrontEnd", PlayerRun.LastScreen(logIn));
        }
    }
}
