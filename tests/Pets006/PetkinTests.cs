using System.Threading.Tasks;
using Xunit;

namespace Tests.Pets006
{
	/// <summary>
	/// M01 pet care: the front end's favourite petkin (the seeded player's "Pup") opens its tab (State_PetkinTab), whose
	/// care and name the server keeps (avapet get/set).
	/// </summary>
	public class PetkinTests
	{
		const string Tab = "UGUI(Clone)/Canvas/Panel_PetkinTab(Clone)/";
		const string OpenTab = "click PetkinFEContainer\nuntil Panel_PetkinTab(Clone)/BtnFeed 60s\n";

		[Fact]
		public async Task FeedWaterAndRenameThePet_KeptAfterANewStart()
		{
			await using GameServer server = await GameServer.StartAsync();
			using (PlayerRun player = PlayerRun.Start(server))
			{
				player.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + OpenTab + "screen\n");
				string fresh = PlayerRun.LastScreen(await player.SeenAsync("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_PetkinTab"));
				Assert.Contains("text \"Sad\"  @" + Tab + "TxtMood", fresh);
				Assert.Contains("button \"Feed\"  @" + Tab + "BtnFeed", fresh);

				player.Send("click BtnFeed\nclick BtnWater\nuntil TxtWaterTimer 60s\nscreen\n");
				string cared = PlayerRun.LastScreen(await player.SeenAsync("> State_PetkinTab\n", 2));
				Assert.Contains("button \"Feed\" (disabled)  @" + Tab + "BtnFeed", cared);
				Assert.Contains("button \"Water\" (disabled)  @" + Tab + "BtnWater", cared);
				Assert.Contains("button \"Affection\"  @" + Tab + "BtnAffection", cared);

				string output = player.End("type IFName Rex\nclick BtnBack\nuntil no Panel_PetkinTab 60s\nquit\n");
				Assert.Contains("until: gone \"Panel_PetkinTab\"", output);
			}

			// A blank name typed over it is not saved: Back closes the tab and the pet keeps its name.
			string again = PlayerRun.LastScreen(PlayerRun.Run(server, PlayerRun.LogIn + Avatar006.EditStyleTests.AgainToTheFrontEnd + OpenTab + "until TxtFeedTimer 60s\n"
				+ "retype IFName\nclick BtnBack\nuntil no Panel_PetkinTab 60s\n" + OpenTab + "until TxtFeedTimer 60s\nuntil \"input \\\"Rex\\\"\" 60s\nscreen\nquit\n"));
			Assert.Contains("input \"Rex\"  @" + Tab + "IFName", again);
			Assert.Contains("button \"Feed\" (disabled)  @" + Tab + "BtnFeed", again);
			Assert.Contains("text \"Content\"  @" + Tab + "TxtMood", again);
		}

		[Fact]
		public async Task ANameTheServerRefuses_IsShownAsRefused_AndNotKept()
		{
			await using GameServer server = await GameServer.StartAsync();
			string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + OpenTab
				+ "type IFName Rex!!\nclick BtnBack\nuntil \"can't be used\" 60s\nscreen\nclick Overlay\nclick BtnBack\nuntil no Panel_PetkinTab 60s\n"
				+ OpenTab + "screen\nclick RTBtnInfo\nuntil \"Keep your pet happy\" 60s\nquit\n");
			Assert.Contains("until: saw \"can't be used\"", output);
			Assert.Contains("text \"That name can't be used for your pet.\"  @UGUI(Clone)/Canvas/Panel_Speech(Clone)", output);
			Assert.Contains("until: gone \"Panel_PetkinTab\"", output);
			// Info opens the tab's tutorial, its first page; the pet's model comes from the platform's Petkin folder.
			Assert.Contains("until: saw \"Keep your pet happy\"", output);
			Assert.DoesNotContain("failed to create petkin", output);
			string reopened = PlayerRun.LastScreen(output);
			Assert.Contains("input \"\"  @" + Tab + "IFName", reopened);
			Assert.Contains("game states: State_Bootup > State_FrontEnd [State_FrontEndDisplay] > State_PetkinTab", reopened);
		}
	}
}
