using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X01: a developer account (the seed's developer@example.com, the profile's flags.admin) gets the debug panel; its
	/// actions are those the game's Benchmark registers for the app state, and pressing one runs it.
	/// </summary>
	public class DebugPanelTests
	{
		internal const string DeveloperLogIn = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
			+ "until EmailInputField/InputField\ntype EmailInputField/InputField developer@example.com\ntype PasswordInputField/InputField password9\n"
			+ "click SubmitButton\n";

		[Fact]
		public async Task ADeveloperOpensTheDebugPanel_AndRunsAnAction()
		{
			await using GameServer server = await GameServer.StartAsync();
			string output = PlayerRun.Run(server, DeveloperLogIn + PlayerRun.ToTheFrontEnd + "until \"Debug panel\" 60s\nclick Debug panel\n"
				+ "until \"Close debug panel\" 60s\nscreen\nclick Spinner/PRINT Spinner Stack\nwait 5\n"
				+ "click Ads/Ads Age Gate\nuntil \"Are you old enough to be shown adverts?\" 60s\nclick PopupBottomView_LeftRightButtons(Clone)/BtnRight\n"
				+ "until no State_AdsAgeGate 60s\nclick UI/Blur Background/Show Panel\nuntil Panel_BlurBackground(Clone)/CloseButtonController/BtnClose 60s\n"
				+ "click Panel_BlurBackground(Clone)/CloseButtonController/BtnClose\nuntil no Panel_BlurBackground(Clone)/CloseButtonController 60s\n"
				+ "click Minigame/Community Goals\nuntil \"minutes left\" 60s\nclick AudioMob/Play Rewarded Test\nclick Rewards/Reward Spin (Advert)\n"
				+ "until \"button \\\"Watch a video to spin\\\" (disabled)  @UGUI(Clone)/Canvas/Panel_RewardSpinner(Clone)/actionButton\" 60s\nwait 1s\nclick Panel_RewardSpinner(Clone)/closeButton\nuntil no Panel_RewardSpinner(Clone) 60s\n"
				+ "click Rewards/Panel Award Item\nuntil \"text \\\"Gift\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/TitleText\" 60s\nclick Rewards/Panel Award Shop Items\n"
				+ "until \"text \\\"Award top 1\\\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/ShopItemUI/single/TxtName\" 60s\n"
				+ "click Shop Items/Show Single Item\nuntil Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/qEmZsGUIbroM/Btn 60s\n"
				+ "click Shop Items/Shop Item Preview\nuntil \"text \\\"Preview top 1\\\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer\" 60s\nclick UI/Force App Updated\nclick Developer/Login\nuntil Panel_LoginWelcome(Clone)/BtnLoginChoice 60s\n"
				+ DeveloperLogIn + "until Panel_Frontend2(Clone)/UpdateRect/BtnInfo 90s\nclick Panel_Frontend2(Clone)/UpdateRect/BtnUpdate\n"
				+ "click Panel_Frontend2(Clone)/UpdateRect/BtnInfo\nuntil Panel_Changelog(Clone) 60s\nquit\n");
			Assert.Contains("Debug Panel will be initialized:True", output);
			Assert.Contains("until: saw \"Are you old enough to be shown adverts?\"", output);
			Assert.Contains("until: gone \"State_AdsAgeGate\"", output);
			Assert.Contains("until: gone \"Panel_BlurBackground(Clone)/CloseButtonController\"", output);
			Assert.Contains("until: saw \"minutes left\"", output);
			Assert.Contains("until: saw \"Panel_LoginWelcome(Clone)/BtnLoginChoice\"", output);
			// L07 from the panel: AudioMob's test advert finds no fill; the wheel made an advert wheel offers a video that never loads.
			Assert.Contains("Ad fill unavailable. Closing AudioMob panel.", output);
			Assert.Contains("AudioMob rewarded test: False", output);
			Assert.Contains("until: saw \"button \"Watch a video to spin\" (disabled)  @UGUI(Clone)/Canvas/Panel_RewardSpinner(Clone)/actionButton\"", output);
			// The award panels and the item picker show the items of the item database that the actions name by id.
			Assert.Contains("until: saw \"text \"Gift\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/TitleText\"", output);
			Assert.Contains("until: saw \"text \"Award top 1\"  @UGUI(Clone)/Canvas/Panel_AwardItem(Clone)/ShopItemUI/single/TxtName\"", output);
			Assert.Contains("until: saw \"Panel_ItemPickerItems(Clone)/ItemScroller/Scroller/Container/qEmZsGUIbroM/Btn\"", output);
			// Shop Item Preview opens the item viewer on the first of the 29 items it names.
			Assert.Contains("until: saw \"text \"Preview top 1\"  @UGUI(Clone)/Canvas/Panel_ShopItemViewer\"", output);
			// UI/Force App Updated: the next front end shows the update banner; its Update opens the store's link
			// (Panel_Frontend2.OnBtnUpdate), its What's new the changelog (OnBtnInfo).
			Assert.Contains("Application.OpenURL: ", output.Substring(output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Frontend2(Clone)/UpdateRect/BtnUpdate", System.StringComparison.Ordinal)));
			Assert.Contains("until: saw \"Panel_Changelog(Clone)\"", output);
			string panel = PlayerRun.LastScreen(output);
			Assert.Contains("[debugPanel(Clone)] (IMGUI)", panel);
			Assert.Contains("button \"Spinner/PRINT Spinner Stack\"", panel);
			Assert.Contains("button \"AssetValidator/Furniture\"", panel);
			Assert.Contains("button \"MysteryBox/Register Mock API\"", panel);
			// The action prints the stack right after the click (the crash reporter's once-a-second line may come between).
			Assert.Matches("clicked IMGUI \"Spinner/PRINT Spinner Stack\" \\(on the next frame\\)\n(\\[CrashReporter\\][^\n]*\n)?Spinner stack:", output);
		}

		[Fact]
		public async Task InARoom_TheWelcomeMessageActionShowsItsPanel()
		{
			await using GameServer server = await GameServer.StartAsync();
			string output = PlayerRun.Run(server, DeveloperLogIn + PlayerRun.InRoom + "until \"Debug panel\" 60s\nclick Debug panel\n"
				+ "until \"Close debug panel\" 60s\nclick Developer/Show Welcome Message\nuntil \"Welcome to the debug space!\" 60s\n"
				+ "until \"text \\\"Unknown\\\"  @UGUI(Clone)/Canvas/Panel_Welcome\" 60s\nquit\n",
				"--deeplink avakinlife://area/1");
			Assert.Contains("until: saw \"Welcome to the debug space!\"", output);
			Assert.Contains("until: saw \"text \"Unknown\"  @UGUI(Clone)/Canvas/Panel_Welcome\"", output);
		}

		[Fact]
		public async Task APlayerWhoIsNoDeveloper_HasNoDebugPanel()
		{
			await using GameServer server = await GameServer.StartAsync();
			string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "screen\nquit\n");
			Assert.Contains("Debug Panel will be initialized:False", output);
			Assert.DoesNotContain("[debugPanel", PlayerRun.LastScreen(output));
		}
	}
}
