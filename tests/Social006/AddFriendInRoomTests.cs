using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Tests.Travel006;
using Xunit;

namespace Tests.Social006
{
	/// <summary>
	/// I02 in a room, with two players there who are not his friends: the context menu's popup's Add friend sends the
	/// first a request ("Friend request sent"); the menu's right arrow turns to the other, whose profile (the popup's
	/// Profile) shows his level (I07, from his XP) and offers Add friend, which sends him one (the profile then shows
	/// "Request sent"). The server keeps both.
	/// </summary>
	public class AddFriendInRoomTests
	{
		[Fact]
		public async Task ThePopupsAddFriendAndTheProfilesAddFriendSendRequests()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient newcomer = Sfs.Join(server, "1006", 1);
			SmartFoxClient reporter = Sfs.Join(server, "1032", 1);
			try
			{
				string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\n"
					+ "until Container/Cell(Clone)\nclick Container/Cell(Clone)#2\nuntil \"Friend request sent\"\nscreen\nclick Panel_ContextMenu(Clone)/Panel/Main/BtnRight\nuntil Panel_ContextMenu(Clone)/Panel/Main/BtnLeft\n"
					+ "press space\nuntil Container/Cell(Clone)\nclick Container/Cell(Clone)#1\nuntil Panel_Profile2(Clone)/DetailPanel/BtnAddFriend\n"
					+ "until \"text \\\"6\\\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/ProfileCardWidget/TxtLevel\"\nuntil no Panel_Spinner(Clone)\nclick DetailPanel/BtnAddFriend\n"
					+ "until BtnPending/Label\nscreen\nquit\n", "--deeplink avakinlife://area/1");

				Assert.Contains("text \"Friend request sent\"  @UGUI(Clone)/Canvas/Panel_Overlay(Clone)/UxElement/Text", output);
				string profile = PlayerRun.LastScreen(output);
				Assert.Contains("text \"Request sent\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/BtnPending/Label", profile);
				Assert.DoesNotContain("DetailPanel/BtnAddFriend", profile);
				// I07: his level, from his XP (1000: level 6).
				Assert.Contains("text \"6\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/DetailPanel/ProfileCardWidget/TxtLevel", profile);
				// I07: his outfit in his profile's stream.
				Assert.Contains("text \"Outfit\"  @UGUI(Clone)/Canvas/Panel_Profile2(Clone)/StreamPanel/Content/Outfit/TxtTitle", profile);

				string me = await FriendActionsTests.Session(server, "player@example.com", "password1");
				(_, JsonObject list) = await FriendActionsTests.Call(server, "social/1/friend/1/list", null, me);
				string[] asked = list["friends"].AsArray().Where(f => (string)f["state"] == "request").Select(f => (string)f["souqa_id"]).OrderBy(id => id).ToArray();
				Assert.Equal(new[] { "1006", "1032" }, asked);
			}
			finally
			{
				newcomer.Disconnect();
				reporter.Disconnect();
			}
		}

		/// <summary>
		/// I03 in a room: the newcomer there has asked the player; the popup's friend entry offers to accept him ("Accept
		/// friend"), which makes them friends and says so.
		/// </summary>
		[Fact]
		public async Task ThePopupsAcceptFriendAcceptsARequestFromAPlayerThere()
		{
			await using GameServer server = await GameServer.StartAsync();
			string asker = await FriendActionsTests.Session(server, "newcomer@example.com", "password6");
			Assert.Equal(System.Net.HttpStatusCode.OK, (await FriendActionsTests.Call(server, "social/1/friend/1/request", new { user_ids = new[] { "1001" } }, asker)).Item1);
			SmartFoxClient newcomer = Sfs.Join(server, "1006", 1);
			try
			{
				string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\npress space\n"
					+ "until \"Accept friend\"\nclick Container/Cell(Clone)#2\nuntil \"You are now friends with\"\nscreen\nquit\n", "--deeplink avakinlife://area/1");
				Assert.Contains("until: saw \"You are now friends with\"", output);
				(_, JsonObject list) = await FriendActionsTests.Call(server, "social/1/friend/1/list", null, asker);
				Assert.Equal("friend", (string)list["friends"].AsArray().Single(f => (string)f["souqa_id"] == "1001")["state"]);
			}
			finally
			{
				newcomer.Disconnect();
			}
		}
	}
}
