using System.Threading.Tasks;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;
using Tests.Travel006;
using Xunit;

namespace Tests.Room006
{
	/// <summary>
	/// In a room, from the live HUD's drawer (its front page's buttons): a mood set by the player (F03) is saved and
	/// reaches the other user in the room (a second SmartFox client) as the player's "mood" user variable.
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

				// Back returns to the front page.
				string output = player.End("click " + Drawer + "cell_Back/Button\nuntil " + Drawer + "cell_Exit\nscreen\nquit\n");
				Assert.Contains(Drawer + "cell_Mood/Button", PlayerRun.LastScreen(output));
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
