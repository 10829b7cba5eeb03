using System.Collections.Generic;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;
using Tests.Travel006;
using Xunit;

namespace Tests.Room006
{
	/// <summary>
	/// In a room, from the live HUD's drawer (its front page's buttons): a mood set by the player (F03) is saved and
	/// reaches the other user in the room (a second SmartFox client) as the player's "mood" user variable; a dance
	/// the player owns, played from the dance picker (F02), reaches the other user as an "anim" action and is kept as a favourite.
	/// </summary>
	public class LiveHudTests
	{
		const string Drawer = "Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/";

		static int MoodOf(SmartFoxClient other, string user)
		{
			User player = other.GetActiveRoom().GetUser(user);
			return player?.GetVariable("mood") is object mood ? System.Convert.ToInt32(mood) : -1;
		}

		[Fact]
		public async Task TheMoodPageSetsAMood_ThatTheOtherUserInTheRoomSees()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient other = Sfs.Join(server, "1002", 1);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Mood\nclick " + Drawer + "cell_Mood/Button\nuntil cell_Happy\nscreen\n");
				string moods = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				// The drawer's front page gave way to the mood page: back, then one button a mood.
				Assert.Contains(Drawer + "cell_Back/Button", moods);
				Assert.Contains(Drawer + "cell_Surprised/Button", moods);
				Assert.DoesNotContain(Drawer + "cell_Exit/Button", moods);
				Sfs.PumpUntil(other, () => MoodOf(other, "1001") == 0);

				player.Send("click " + Drawer + "cell_Happy/Button\n");
				Sfs.PumpUntil(other, () => MoodOf(other, "1001") == 3);

				// Back returns to the front page, whose Exit asks before leaving (its text, not its key).
				string output = player.End("click " + Drawer + "cell_Back/Button\nuntil " + Drawer + "cell_Exit\nclick " + Drawer + "cell_Exit/Button\n"
					+ "until PopupBodyView_Message(Clone)/TxtMain\nscreen\nquit\n");
				Assert.Contains(Drawer + "cell_Mood/Button", PlayerRun.LastScreen(output));
				Assert.Contains("text \"Are you sure you want to leave?\"  @UGUI(Clone)/Canvas/Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBodyView_Message(Clone)/TxtMain", PlayerRun.LastScreen(output));
			}
			finally
			{
				other.Disconnect();
			}
		}
	

		[Fact]
		public async Task TheDancePickerPlaysAnOwnedDance_ThatTheOtherUserSees_AndKeepsItAsAFavourite()
		{
			await using GameServer server = await GameServer.StartAsync();
			StubServer.Game.GameData data = StubServer.Game.GameWebModule.Of(server.App).Data;
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				const string Picker = "Panel_LiveDrawer(Clone)/Drawer/ContentArea/DanceItemPicker/";
				const string Cells = Picker + "RTScroller/Scroller/Scroller/Container/EnhancedGridCell(Clone)/";
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Pose\nclick " + Drawer + "cell_Pose/Button\nuntil DanceItemPicker_Category_Poses\nscreen\n");
				string categories = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
				// The picker's categories (the configuration's DanceItemPicker tree).
				Assert.Contains("text \"Animations\"  @UGUI(Clone)/Canvas/" + Picker + "TxtTitle", categories);
				Assert.Contains("button \"Dances\"  @UGUI(Clone)/Canvas/" + Cells + "DanceItemPicker_Category_Dances/Btn", categories);

				// A search lists what matches; its Clear empties the field and the whole list (Salsa, Hug) returns.
				player.Send("type " + Picker + "SearchController/Input sal\nuntil DanceItemPicker_Item_Salsa\nscreen\n");
				string searched = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 2));
				Assert.DoesNotContain("DanceItemPicker_Item_Hug", searched);
				Assert.Contains("button \"Clear\"  @UGUI(Clone)/Canvas/" + Picker + "SearchController/BtnClear", searched);
				player.Send("click " + Picker + "SearchController/BtnClear\nuntil DanceItemPicker_Item_Hug\nscreen\n");
				string cleared = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 3));
				Assert.Contains("input \"\"  @UGUI(Clone)/Canvas/" + Picker + "SearchController/Input", cleared);
				Assert.Contains("button \"Salsa\"  @UGUI(Clone)/Canvas/" + Cells + "DanceItemPicker_Item_Salsa", cleared);
				Assert.Contains("button \"Hug\"  @UGUI(Clone)/Canvas/" + Cells + "DanceItemPicker_Item_Hug", cleared);
				player.Send("click " + Picker + "BtnBack\nuntil DanceItemPicker_Category_Poses\n");

				// Dances: the folders, the player's own dance (the seed's Salsa) under "My dances"; pressed, it plays to the room.
				player.Send("click DanceItemPicker_Category_Dances/Btn\nuntil DanceItemPicker_Item_Salsa\nclick DanceItemPicker_Item_Salsa\nuntil " + Picker + "BtnFavourite\nscreen\n");
				string dances = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 4));
				Assert.Contains("text \"No favourites yet\"", dances);
				Assert.Contains("button \"My dances\"", dances);
				Assert.Contains("button \"Add to favourites\"  @UGUI(Clone)/Canvas/" + Picker + "BtnFavourite", dances);
				Dictionary<string, object> played = null;
				Sfs.PumpUntil(other, () =>
				{
					lock (heard) played = heard.Find(h => (string)h["r"] == "pqa" && h["actions"] is IList<object> actions && actions.Count > 0
						&& actions[0] is Dictionary<string, object> action && (string)action["a"] == "anim");
					return played != null;
				});
				var anim = (Dictionary<string, object>)((Dictionary<string, object>)((IList<object>)played["actions"])[0])["p"];
				Assert.Equal("1001", played["u"]);
				Assert.Equal("dance_salsa_01-bundle", anim["anim"]);

				// Favoured: the button turns, the Favourites folder lists it, and the user entry is saved on the server.
				player.Send("click " + Picker + "BtnFavourite\nuntil \"Remove from favourites\"\nscreen\n");
				string favoured = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", 5));
				Assert.DoesNotContain("No favourites yet", favoured);
				Assert.Equal(2, favoured.Split("DanceItemPicker_Item_Salsa").Length - 1);
				// The save reaches the server after the button turns.
				Assert.True(System.Threading.SpinWait.SpinUntil(() => { lock (data.Lock) return data.Accounts[1001].UserEntries.ToJsonString().Contains("dance_salsa_01"); }, 10000));

				// Back goes up a level (the categories), then out to the drawer's front page.
				string output = player.End("click " + Picker + "BtnBack\nuntil DanceItemPicker_Category_Poses\nclick " + Picker + "BtnBack\nuntil " + Drawer + "cell_Exit\nscreen\nquit\n");
				Assert.DoesNotContain(Picker, PlayerRun.LastScreen(output));
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
