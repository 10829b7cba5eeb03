using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Room006;
using Tests.Travel006;
using Xunit;

namespace Tests.Pets006
{
	/// <summary>
	/// M01 the pet in a room: the player's favourite petkin comes into the room with him (the room's "petkin" NetActor,
	/// owned by him, once his avatar is there), which the room's other user is sent too; the player's client builds it and
	/// links it to his avatar, by a link at launch as through travel, and the pet walks after the avatar when the keys walk it.
	/// </summary>
	public class PetInRoomTests
	{
		[Fact]
		public async Task ThePlayersFavouritePetComesIntoTheRoomWithHim_ForTheOtherUserToo()
		{
			await using GameServer server = await GameServer.StartAsync("--SmartFox:UdpAreas=1");
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");

				// The other user is sent the pet: the seeded player's Pup, owned by him.
				string pet = null;
				Sfs.PumpUntil(other, () =>
				{
					lock (heard) pet = heard.Find(h => (string)h["r"] == "create_actors" && Newtonsoft.Json.JsonConvert.SerializeObject(h).Contains("petkin_1001")) is { } h
						? Newtonsoft.Json.JsonConvert.SerializeObject(h) : null;
					return pet != null;
				});
				Assert.Contains("\"owner\":\"1001\"", pet);
				Assert.Contains("\"petkin_id\":\"petkin_pup_01\"", pet);

				// The player's client built the pet beside his avatar and says so (no error).
				Assert.False(Script.Notified(other, heard, "petkin/1001").ContainsKey("error"));

				// The pet follows his avatar: it stands where it came in until he walks forward, then walks after him.
				Dictionary<string, object> follow = Script.Notified(other, heard, "petkin/1001/follow");
				Assert.Null(follow["error"]);
				double startZ = Z(follow);
				player.Send(string.Concat(Enumerable.Repeat("press w\n", 90)) + "wait 1s\nwait 1s\nwait 1s\nscreen\n");
				await player.SeenAsync("=== screen: scene 'Main'");
				// The room's script asks the pet to follow him again; the pet answers with where it stands now.
				Assert.True(SmartFoxServer.For(server.App).Zone.SendActorActions("area_1_0", "petkin_1001", new JsonArray(
					Script.Action("navigation", "navigation_follow_target", new JsonObject { ["target"] = "1001", ["action_ref"] = "petkin/1001/where" }))));
				double walkedZ = Z(Script.Notified(other, heard, "petkin/1001/where"));
				Assert.True(walkedZ > startZ + 0.5, "the pet went from z " + startZ + " to " + walkedZ);

				// He leaves: the pet goes with him.
				Assert.DoesNotContain("failed to find ActionController", player.End("quit\n"));
				Sfs.PumpUntil(other, () => { lock (heard) return heard.Exists(h => (string)h["r"] == "destroy_actors" && Newtonsoft.Json.JsonConvert.SerializeObject(h).Contains("petkin_1001")); });

				// Through travel (a new start): Travel, Social, the Plaza, Enter, on the connection the menu opened, then on to the
				// Beach. In each room the pet comes to his avatar, finds it and links to it (his client made the avatar after the
				// join: the pet came with his avatar's init), is built and follows him; the rooms' replies hold no error.
				lock (heard) heard.Clear();
				SmartFoxZone zone = SmartFoxServer.For(server.App).Zone;
				const string Details = "@UGUI(Clone)/Canvas/Panel_TravelSocialSpots(Clone)/TravelSceneInfo/sceneName\"\n";
				using PlayerRun traveller = PlayerRun.Start(server);
				traveller.Send(PlayerRun.LogIn + PlayerRun.ToTheFrontEnd + "click Panel_Frontend2(Clone)/TravelCell\nuntil SocialItem/Btn\nclick Social\nuntil \"button \\\"Plaza\\\"\"\n"
					+ "click Plaza\nuntil \"text \\\"Plaza\\\"  " + Details + "click Enter\n" + PlayerRun.InRoom);
				Assert.False(Script.Notified(other, heard, "petkin/1001").ContainsKey("error"));
				Assert.Null(Script.Notified(other, heard, "petkin/1001/follow")["error"]);
				traveller.Send("click BtnTravel/Btn\nuntil SocialItem/Btn\nclick Social\nuntil \"button \\\"Beach\\\"\"\nclick Beach\nuntil \"text \\\"Beach\\\"  " + Details + "click Enter\n"
					+ "until Panel_Popup(Clone)/RTPopup/RTComponentHolder/PopupBottomView_ColoredButton(Clone)/ButtonHolder/Ok\nclick Ok\n");
				for (int i = 0; i < 600 && !zone.NotifiedIn("area_2_0").Any(n => (string)n["ref"] == "petkin/1001/follow"); i++)
					await Task.Delay(100);
				Assert.Contains(zone.NotifiedIn("area_2_0"), n => (string)n["ref"] == "petkin/1001" && n["p"]["error"] == null);
				Assert.DoesNotContain("failed to find ActionController", traveller.End("quit\n"));
				foreach (string room in new[] { "area_1_0", "area_2_0" })
					Assert.DoesNotContain(zone.NotifiedIn(room), n => n.ToJsonString().Contains("Failed to find ActionController"));
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task ThePetToldToFollowSomeoneNotInTheRoom_AnswersThatItFoundNoOne()
		{
			await using GameServer server = await GameServer.StartAsync();
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient other = Sfs.Join(server, "1002", 1, heard);
			try
			{
				using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				player.Send(PlayerRun.LogIn + PlayerRun.InRoom);
				await player.SeenAsync("until: saw \"Panel_NameTags(Clone)/CachedRT/NameTag_");
				Script.Notified(other, heard, "petkin/1001/follow");

				Assert.True(SmartFoxServer.For(server.App).Zone.SendActorActions("area_1_0", "petkin_1001", new JsonArray(
					Script.Action("navigation", "navigation_follow_target", new JsonObject { ["target"] = "9999", ["action_ref"] = "petkin/1001/nobody" }))));
				Assert.Contains("failed to find target", (string)Script.Notified(other, heard, "petkin/1001/nobody")["error"]);
				player.End("quit\n");
			}
			finally
			{
				other.Disconnect();
			}
		}

		[Fact]
		public async Task AnotherUsersPet_FindsHisAvatarInTheRoom_AndLinksToIt()
		{
			await using GameServer server = await GameServer.StartAsync();
			// The seeded player, with his Pup, is in the room when his friend's game comes in (his client placed his avatar, its init; his pet came to it).
			var ownerHeard = new List<Dictionary<string, object>>();
			SmartFoxClient owner = Sfs.Join(server, "1001", 1, ownerHeard);
			owner.SendXtMessage("me", "pqa", new System.Collections.Hashtable { { "actions", new System.Collections.ArrayList { new System.Collections.Hashtable { { "a", "init" } } } } });
			Sfs.PumpUntil(owner, () => { lock (ownerHeard) return ownerHeard.Exists(h => (string)h["r"] == "create_actors" && Newtonsoft.Json.JsonConvert.SerializeObject(h).Contains("petkin_1001")); });
			try
			{
				using PlayerRun friend = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
				friend.Send(PlayerRun.LogIn.Replace("player@example.com", "friend@example.com").Replace("password1", "password2") + PlayerRun.InRoom);
				// Her game builds his pet and links it to his avatar (it found none while his avatar was still being built,
				// so hiding him left his pet in view).
				string output = friend.End("until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nwait 1s\nquit\n");
				Assert.Contains("PetkinBundleAssetComponent initialising", output);
				Assert.DoesNotContain("failed to find ActionController", output);
			}
			finally
			{
				owner.Disconnect();
			}
		}

		/// <summary>How far forward the pet stands, as its answer gives its position.</summary>
		static double Z(Dictionary<string, object> answer) => System.Convert.ToDouble(((IList<object>)answer["pos"])[2]);
	}
}
