using System.Threading.Tasks;
using Xunit;

namespace Tests.Account006
{
    /// <summary>
    /// A08: an account with the age consent still to give logs in; the login's 451 walks it to the age gate
    /// (State_LoginGDPR [State_AgeGating], the slider the restricted entries' AgeGatingPanelConfig asks for). An age
    /// under the consent's required age is turned away (the locked popup; the gate stays locked on that device); an
    /// age over it is sent with the next login, which goes on to the front end, and the server keeps it.
    /// </summary>
    public class AgeGateTests
    {
        const string ToTheGate = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
            + "until EmailInputField/InputField\ntype EmailInputField/InputField age@example.com\ntype PasswordInputField/InputField password5\n"
            + "click SubmitButton\nuntil \"State_LoginGDPR [State_AgeGating]\"\n";

        [Fact]
        public async Task AnAgeUnderTheLimitIsTurnedAwayAndAnAgeOverItLetsTheLoginGoOn()
        {
            await using GameServer server = await GameServer.StartAsync();
            string young = PlayerRun.Run(server, ToTheGate + "type AgeSlider 10\nclick EnterAgeTransform/ContinueButton\nuntil \"not old enough\"\nscreen\n"
                + "click BtnRight\nwait 1s\nclick EnterAgeTransform/ContinueButton\nwait 1s\nscreen\nquit\n");
            string turnedAway = PlayerRun.LastScreen(young.Substring(0, young.LastIndexOf("=== screen")), "=== screen: scene 'LoginNew'");
            Assert.Contains("text \"Sorry, you are not old enough to play. Please come back later.\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)", turnedAway);
            Assert.Contains("State_LoginGDPR [State_AgeGating]]", turnedAway);
            // Locked: the entry view is gone, so there is no Continue to press.
            string locked = PlayerRun.LastScreen(young, "=== screen: scene 'LoginNew'");
            Assert.DoesNotContain("EnterAgeTransform/ContinueButton", locked);
            // The lock's time left: under a day.
            Assert.Matches("text \"23:59:[0-5][0-9]\"  @UGUI\\(Clone\\)/Canvas/Panel_AgeGating\\(Clone\\)/LockedTransform/TimerText", locked);
            Assert.Contains("State_LoginGDPR [State_AgeGating]]", locked);

            string old = PlayerRun.Run(server, ToTheGate + "type AgeSlider 20\nclick EnterAgeTransform/ContinueButton\n" + PlayerRun.FrontEnd + "quit\n");
            Assert.Contains("until: saw \"State_Bootup > State_FrontEnd\"", old);
            StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
            lock (data.Lock)
            {
                Assert.Equal(20, data.Accounts[1005].ClaimedAge);
                Assert.Contains("age.1", data.Accounts[1005].Consents);
            }
        }
    }
}
