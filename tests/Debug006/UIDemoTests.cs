using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X07: the debug panel's UI demos: the pangram test (a language's sample sentences, Next, Exit), the templates demo
	/// (Close), the Arabic text pages (Next page shows the emoji and localised texts, Close) and the date carousel (Reset
	/// sets the date ten years back, its wheels show it, a drag turns the year wheel and Select tells the date) and the scroller
	/// examples' menu (the layout example's lists show their cells and a drag scrolls the vertical one on; the drag example's
	/// lists show theirs; the horizontal tab list shows its tabs; the data request, sticky header and expandable examples).
	/// </summary>
	public class UIDemoTests
	{
		[Fact]
		public async Task ThePangramsTemplatesAndArabicDemos_OpenPageAndClose()
		{
			await using GameServer server = await GameServer.StartAsync();
			string output = PlayerRun.Run(server, DebugPanelTests.DeveloperLogIn + PlayerRun.ToTheFrontEnd + "until \"Debug panel\" 60s\nclick Debug panel\n"
				+ "until \"Close debug panel\" 60s\nclick UI/Test - Pangram Text\nuntil Panel_UITestPangrams(Clone)/Text 60s\nscreen\nretype FontSizeInputField 0\npress enter\n"
				+ "until \"input \\\"1\\\"  @UGUI(Clone)/Canvas/Panel_UITestPangrams(Clone)/FontSizeInputField\" 60s\nclick BtnTextNext\n"
				+ "until \"Pack my box\" 60s\nclick BtnFontSizeUp\nuntil \"input \\\"2\\\"  @UGUI(Clone)/Canvas/Panel_UITestPangrams(Clone)/FontSizeInputField\" 60s\n"
				+ "type LanguageDropdown French (fr)\nuntil \"Portez ce vieux whisky\" 60s\nclick BtnExit\nuntil no Panel_UITestPangrams 60s\n"
				+ "click UI/TemplatesDemo\nuntil Panel_UITemplatesDemo(Clone)/TxtTitle 60s\nclick Panel_UITemplatesDemo(Clone)/BtnClose\nuntil no Panel_UITemplatesDemo 60s\n"
				+ "click UI/ARABIC\nuntil Panel_Arabic(Clone)/Page1 60s\nclick BtnPage\nuntil Page2/EmojiTxt 60s\nscreen\nclick Panel_Arabic(Clone)/BtnClose\nuntil no Panel_Arabic 60s\n"
				+ "click Developer/CheckAssetBundles\nuntil Panel_ScrollerTestMenu(Clone)/BtnLayout 60s\nclick BtnLayout\n"
				+ "until Panel_SimpleLayoutExample(Clone)/VerticalScroller/ViewPort/Content/ScrollCell 60s\nscreen\ndrag VerticalScroller/ViewPort/Content 900\nwait 1s\nscreen\n"
				+ "click Panel_SimpleLayoutExample(Clone)/BtnBack\nuntil no Panel_SimpleLayoutExample 60s\nclick BtnDrag\n"
				+ "until Panel_DraggableScroller(Clone)/HorizontalScroller/ViewPort/Content/ScrollCell 60s\nclick Panel_DraggableScroller(Clone)/BtnBack\nuntil no Panel_DraggableScroller 60s\n"
				+ "click UI/Text Date Carousel\nuntil Panel_UIDateCarousel(Clone)/BtnSelect 60s\nclick BtnReset\nwait 1s\nscreen\ndrag YearScroller/Scroller 230\nwait 1s\nclick BtnSelect\nuntil \"Date Time Selected\" 60s\nscreen\n"
				+ "click UI/Test Horiz scroll\nuntil Panel_TabScrollTest(Clone)/Scroller/ViewPort/Content/ScrollCell 60s\nscreen\nquit\n");
			string pangrams = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_UITestPangrams(Clone)/BtnTextNext", StringComparison.Ordinal)));
			Assert.Contains("State_UITestPangrams", pangrams);
			Assert.Contains("text \"The quick brown fox jumps over the lazy dog.\"  @UGUI(Clone)/Canvas/Panel_UITestPangrams(Clone)/Text", pangrams);
			// The font size typed ends its edit (Panel_UITestPangrams.OnFontSizeChanged): below 1 it is raised to 1.
			Assert.Contains("until: saw \"input \"1\"  @UGUI(Clone)/Canvas/Panel_UITestPangrams(Clone)/FontSizeInputField\"", output);
			Assert.Contains("until: saw \"Pack my box\"", output);
			// The font size's + (Panel_UITestPangrams.IncrementFontSizeLongPressBegin) steps it on by one; the language picked shows its sentence.
			Assert.Contains("until: saw \"input \"2\"  @UGUI(Clone)/Canvas/Panel_UITestPangrams(Clone)/FontSizeInputField\"", output);
			Assert.Contains("until: saw \"Portez ce vieux whisky\"", output);
			Assert.Contains("until: gone \"Panel_UITestPangrams\"", output);
			Assert.Contains("until: gone \"Panel_UITemplatesDemo\"", output);
			string arabic = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_Arabic(Clone)/BtnClose", StringComparison.Ordinal)));
			Assert.Contains("text \"Some Item will be ready in 1h30m\"  @UGUI(Clone)/Canvas/Panel_Arabic(Clone)/Page2/LocalisationTxt", arabic);
			Assert.DoesNotContain("Panel_Arabic(Clone)/Page1", arabic);
			Assert.Contains("until: gone \"Panel_Arabic\"", output);
			string layoutOutput = output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_SimpleLayoutExample(Clone)/BtnBack", StringComparison.Ordinal));
			string layout = PlayerRun.LastScreen(layoutOutput.Substring(0, layoutOutput.IndexOf("dragged UGUI(Clone)/Canvas/Panel_SimpleLayoutExample(Clone)/VerticalScroller/ViewPort/Content up to 900", StringComparison.Ordinal)));
			const string firstCell = "text \"0\"  @UGUI(Clone)/Canvas/Panel_SimpleLayoutExample(Clone)/VerticalScroller/ViewPort/Content/ScrollCell/(Clone)/Title";
			Assert.Contains(firstCell, layout);
			Assert.Contains("text \"1\"  @UGUI(Clone)/Canvas/Panel_SimpleLayoutExample(Clone)/HorizontalScroller/ViewPort/Content/ScrollCell/(Clone)/Title", layout);
			string scrolled = PlayerRun.LastScreen(layoutOutput);
			Assert.DoesNotContain(firstCell, scrolled);
			Assert.Contains("/ScrollCell/(Clone)/Title", scrolled);
			Assert.Contains("until: gone \"Panel_SimpleLayoutExample\"", output);
			Assert.Contains("until: saw \"Panel_DraggableScroller(Clone)/HorizontalScroller/ViewPort/Content/ScrollCell\"", output);
			Assert.Contains("until: gone \"Panel_DraggableScroller\"", output);
			string wheels = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("dragged UGUI(Clone)/Canvas/Panel_UIDateCarousel(Clone)/DateCarousel/Layout/YearScroller/Scroller", StringComparison.Ordinal)));
			Assert.Contains("text \"" + DateTime.UtcNow.AddYears(-10).Year + "\"  @UGUI(Clone)/Canvas/Panel_UIDateCarousel(Clone)/DateCarousel/Layout/YearScroller/Scroller/Container/CarouselDate(Clone)/Txt", wheels);
			Assert.Contains("text \"" + DateTime.UtcNow.ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture) + "\"  @UGUI(Clone)/Canvas/Panel_UIDateCarousel(Clone)/DateCarousel/Layout/MonthScroller/Scroller/Container/CarouselDate(Clone)/Txt", wheels);
			Assert.Contains("text \"" + DateTime.UtcNow.AddYears(-10).Day.ToString("D2") + "\"  @UGUI(Clone)/Canvas/Panel_UIDateCarousel(Clone)/DateCarousel/Layout/DayScroller/Scroller/Container/CarouselDate(Clone)/Txt", wheels);
			// The year wheel dragged on by two cells and a bit snaps two years on.
			string date = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked IMGUI \"UI/Test Horiz scroll\"", StringComparison.Ordinal)));
			Assert.Contains("State_UIDateCarosuel", date);
			Assert.Contains("text \"Date Time Selected:\\n", date);
			Assert.Contains(" " + DateTime.UtcNow.AddYears(-8).Year + "\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", date);
			Assert.Contains("text \"TAB Super Long\"  @UGUI(Clone)/Canvas/Panel_TabScrollTest(Clone)/Scroller/ViewPort/Content/ScrollCell/TabCell(Clone)/Title", PlayerRun.LastScreen(output));
		}

		[Fact]
		public async Task TheScrollerExamples_RequestDataStickAHeaderAndExpandACategory()
		{
			await using GameServer server = await GameServer.StartAsync();
			const string vertical = "/VerticalScroller/ViewPort/Content/ScrollCell/";
			string output = PlayerRun.Run(server, DebugPanelTests.DeveloperLogIn + PlayerRun.ToTheFrontEnd + "until \"Debug panel\" 60s\nclick Debug panel\n"
				+ "until \"Close debug panel\" 60s\nclick Developer/CheckAssetBundles\nuntil Panel_ScrollerTestMenu(Clone)/BtnDataRequest 60s\nclick BtnDataRequest\n"
				+ "until Panel_DataRequestExample(Clone)/VerticalScroller/ViewPort/Content/ScrollCell 60s\nscreen\ndrag VerticalScroller/ViewPort/Content 5000\n"
				+ "until Requested49 60s\nscreen\ndrag VerticalScroller/ViewPort/Content 5000\nwait 1s\nclick Panel_DataRequestExample(Clone)/BtnBack\nuntil no Panel_DataRequestExample 60s\n"
				+ "click BtnStickyHeader\nuntil Panel_StickyHeaderExample(Clone)/VerticalScroller/ViewPort/Content/ScrollCell 60s\nclick DirectoryCell(Clone)/Btn#1\n"
				+ "until FileCell(Clone)/Btn 60s\ndrag VerticalScroller/ViewPort/Content 500\nwait 1s\nscreen\nclick Panel_StickyHeaderExample(Clone)/BtnBack\n"
				+ "until no Panel_StickyHeaderExample 60s\nclick BtnExpandable\nuntil Panel_ExpandableScrollExample(Clone)/VerticalScroller/ViewPort/Content/ScrollCell 60s\n"
				+ "click Clothes#1\nuntil VerticalScroller/ViewPort/Content/ScrollCell/ItemCell(Clone)/Title 60s\nscreen\nclick Clothes#1\n"
				+ "until no VerticalScroller/ViewPort/Content/ScrollCell/ItemCell(Clone)/Title 60s\nscreen\nquit\n");

			// Data request: the list's first page, then pulled past its end it asks for the next and jumps to its last item.
			string firstPage = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("dragged UGUI(Clone)/Canvas/Panel_DataRequestExample(Clone)", StringComparison.Ordinal)));
			Assert.Contains("text \"0\"  @UGUI(Clone)/Canvas/Panel_DataRequestExample(Clone)" + vertical + "(Clone)/Title", firstPage);
			Assert.DoesNotContain("Requested", firstPage);
			// Pulled past its end again while the pointer has not been let go, it asks for no other page.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "REQUESTING LOER!!"));
			string secondPage = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_DataRequestExample(Clone)/BtnBack", StringComparison.Ordinal)));
			Assert.Contains("text \"Requested49\"  @UGUI(Clone)/Canvas/Panel_DataRequestExample(Clone)" + vertical + "(Clone)/Title", secondPage);

			// Sticky header: directory 0 opened shows its files; scrolled on, its header stays in the view above them.
			string sticky = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_StickyHeaderExample(Clone)/BtnBack", StringComparison.Ordinal)));
			Assert.Contains("button \"0\"  @UGUI(Clone)/Canvas/Panel_StickyHeaderExample(Clone)/VerticalScroller/ViewPort/ScrollCell/DirectoryCell(Clone)/Btn", sticky);
			Assert.Contains("button \"2\"  @UGUI(Clone)/Canvas/Panel_StickyHeaderExample(Clone)" + vertical + "FileCell(Clone)/Btn", sticky);
			Assert.DoesNotContain("button \"0\"  @UGUI(Clone)/Canvas/Panel_StickyHeaderExample(Clone)" + vertical + "FileCell(Clone)/Btn", sticky);

			// Expandable: Clothes opens its six items after it, before PetKins; pressed again it closes them.
			string expanded = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("until: gone \"VerticalScroller/ViewPort/Content/ScrollCell/ItemCell(Clone)/Title\"", StringComparison.Ordinal)));
			string items = "text \"5\"  @UGUI(Clone)/Canvas/Panel_ExpandableScrollExample(Clone)" + vertical + "ItemCell(Clone)/Title";
			int clothes = expanded.IndexOf("button \"Clothes\"  @UGUI(Clone)/Canvas/Panel_ExpandableScrollExample(Clone)" + vertical, StringComparison.Ordinal);
			int petkins = expanded.IndexOf("button \"PetKins\"  @UGUI(Clone)/Canvas/Panel_ExpandableScrollExample(Clone)" + vertical, StringComparison.Ordinal);
			Assert.InRange(expanded.IndexOf(items, StringComparison.Ordinal), clothes + 1, petkins - 1);
			Assert.DoesNotContain(items, PlayerRun.LastScreen(output));
		}
	}
}
