/*
 * Drives one player run from developer login into the debug panel's item picker editor. There it
 * ticks off one category, switches to exclude-all, ticks one tag from the SHOPSUBTYPE dropdown and
 * asks for the output. The captured output is then cut just before chosen click lines, so
 * LastScreen returns the screen printed before that click. Each cut is checked in turn: the
 * category list, the opened tag dropdown, and the final output fields.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Debug006
{
	/// <summary>
	/// X08: the debug panel's UI/Item Picker Editor (State_ItemPickerEditor beside the item picker): a category ticked off
	/// is disabled, a tag of the item database (by its prefix's dropdown) is excluded, and the output gives both lists as
	/// comma-separated text.
	/// </summary>
	public class ItemPickerEditorTests
	{
		/// <summary>
		/// Every asserted element lives under this panel path; each assertion appends the part
		/// below PanelRect.
		/// </summary>
		const string Editor = "@UGUI(Clone)/Canvas/Panel_ItemPickerEditor(Clone)/PanelRect/";

		[Fact]
		public async Task ACategoryDisabledAndATagExcluded_AreOutputAsLists()
		{
			await using GameServer server = await GameServer.StartAsync();
			// The debug panel is closed before BtnCategories is clicked, and each until waits up
			// to 60 seconds for its element or text before the next command runs.
			string output = PlayerRun.Run(server, DebugPanelTests.DeveloperLogIn + PlayerRun.ToTheFrontEnd + "until \"Debug panel\" 60s\nclick Debug panel\n"
				+ "until \"Close debug panel\" 60s\nclick UI/Item Picker Editor\nuntil Panel_ItemPickerCategories 60s\nclick Close debug panel\n"
				+ "click BtnCategories\nuntil Container/AvakinOutfit/Tick 60s\nscreen\nclick Container/AvakinOutfit/Button\nuntil no Container/AvakinOutfit/Tick 60s\n"
				+ "click BtnBack\nuntil InnerButtons/BtnExcludeAll 60s\nclick BtnExcludeAll\nuntil Container/SHOPSUBTYPE/Button 60s\nclick Container/SHOPSUBTYPE/Button\n"
				+ "until Container/SHOPSUBTYPE_formal/Button 60s\nscreen\nclick Container/SHOPSUBTYPE_formal/Button\nuntil Container/SHOPSUBTYPE_formal/Tick 60s\n"
				+ "click BtnBack\nuntil InnerButtons/BtnOutput 60s\nclick BtnOutput\nuntil OutputPanel/InputDisabledCategory 60s\nscreen\nquit\n");
			// Cutting at the AvakinOutfit click leaves its Tick still present, so this screen
			// shows the category ticked.
			string categories = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ItemPickerEditor(Clone)/PanelRect/Filters/Scroller/Scroller/Container/AvakinOutfit", StringComparison.Ordinal)));
			Assert.Contains("text \"Disabled Category\"  " + Editor + "Filters/TxtFilterName", categories);
			Assert.Contains("button \"AvakinOutfit\"  " + Editor + "Filters/Scroller/Scroller/Container/AvakinOutfit/Button", categories);
			Assert.Contains("text \"Ticked\"  " + Editor + "Filters/Scroller/Scroller/Container/AvakinOutfit/Tick", categories);
			// This screen comes after the dropdown opened and before SHOPSUBTYPE_formal was
			// ticked, so it lists sibling tags under the exclude-all heading.
			string tags = PlayerRun.LastScreen(output.Substring(0, output.IndexOf("clicked UGUI(Clone)/Canvas/Panel_ItemPickerEditor(Clone)/PanelRect/Filters/Scroller/Scroller/Container/SHOPSUBTYPE_formal", StringComparison.Ordinal)));
			Assert.Contains("text \"Excluded Tags - ALL\"  " + Editor + "Filters/TxtFilterName", tags);
			Assert.Contains("button \"SHOPSUBTYPE_casual\"  " + Editor + "Filters/Scroller/Scroller/Container/SHOPSUBTYPE_casual/Button", tags);
			Assert.Contains("button \"BRANDS\"  " + Editor + "Filters/Scroller/Scroller/Container/BRANDS/Button", tags);
			string result = PlayerRun.LastScreen(output);
			Assert.Contains("input \"AvakinOutfit\"  " + Editor + "OutputPanel/InputDisabledCategory", result);
			Assert.Contains("input \"SHOPSUBTYPE_formal\"  " + Editor + "OutputPanel/InputExcludedTags", result);
			// No restricted tag was set, so that field prints empty quotes.
			Assert.Contains("input \"\"  " + Editor + "OutputPanel/InputRestrictedTags", result);
		}
	}
}
