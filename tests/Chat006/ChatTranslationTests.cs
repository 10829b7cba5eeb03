using System.Threading.Tasks;
using Xunit;

namespace Tests.Chat006
{
	/// <summary>
	/// H04: the chat settings (Settings, General, Chat): automatic translation and the languages the player knows. The
	/// language codes and names and the server's command are hidden strings, so the list shows the stand-in's text for them.
	/// </summary>
	public class ChatTranslationTests
	{
		[Fact]
		public async Task ChatSettings_TurnOnTranslation_AndPickAKnownLanguage()
		{
			await using GameServer server = await GameServer.StartAsync();
			const string Page = "@UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_Scroller(Clone)/Scroller/Container/";
			string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd
				+ "click BtnSettings/Btn\nuntil Settings_ValmetixChatSettings 30s\nclick Settings_ValmetixChatSettings/BtnArrow\nuntil ValmetixChat_KnownLanguages/BtnArrow\nscreen\n"
				+ "click ValmetixChat_AutoTranslate/ToggleWidget/Button\nwait 5\nclick ValmetixChat_KnownLanguages/BtnArrow\nuntil \"ValmetixKnown_6051,142/BtnCheckmark\"\n"
				+ "click \"ValmetixKnown_6051,142/BtnCheckmark\"\nwait 5\nclick BackButton\nuntil no ValmetixKnown_\nuntil \"button \\\"162,143\\\"\" 30s\nscreen\nquit\n");

			string settings = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Settings(Clone)/TweenTarget/ContentHolder/PageView_Scroller(Clone)/Scroller/Container/ValmetixChat_AutoTranslate")));
			Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_Settings [PageState_General > PageState_ChatSettings]", settings);
			Assert.Contains("text \"Translate chat automatically\"  " + Page + "ValmetixChat_AutoTranslate/TxtTitle", settings);
			Assert.Contains("text \"Languages I know\"  " + Page + "ValmetixChat_KnownLanguages/TxtTitle", settings);

			// The picked language is the one the page's caption names now.
			string picked = PlayerRun.LastScreen(output);
			Assert.Contains("button \"162,143\"  " + Page + "ValmetixChat_KnownLanguages/BtnArrow", picked);
		}
	}
}
