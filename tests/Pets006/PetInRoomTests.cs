using System.Collections.Generic;
using System.Threading.Tasks;
using SmartFoxClientAPI;
using Tests.Room006;
using Tests.Travel006;
using Xunit;

namespace Tests.Pets006
{
	/// <summary>
	/// M01 the pet in a room: the player's favourite petkin comes into the room with him (the room's "petkin" NetActor,
	/// owned by him), which the room's other user is sent too; the player's client builds it and links it to his avatar.
	/// </summary>
	public class PetInRoomTests
	{
		[Fact]
		public async Task ThePlayersFavouritePetComesIntoTheRoomWithHim_ForTheOtherUserToo()
		{
			await using GameServer server = await GameServer.StartAsync();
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

				// He leaves: the pet goes with him.
				player.End("quit\n");
				Sfs.PumpUntil(other, () => { lock (heard) return heard.Exists(h => (string)h["r"] == "destroy_actors" && Newtonsoft.Json.JsonConvert.SerializeObject(h).Contains("petkin_1001")); });
			}
			finally
			{
				other.Disconnect();
			}
		}
	}
}
