using System.Threading.Tasks;
using AvaBeatsDataModel;
using Music.AvaBeats;
using SmartFoxClientAPI;
using Tests.Travel006;
using Xunit;

namespace Tests.Music006
{
	/// <summary>
	/// N04, the request radio: no client starts it; the area's aux data names its station ("playlist", holding a sync
	/// point of the "requests" station) as its server would write it, here through the loft owner's SmartFox client
	/// (the one whose values the zone takes for the area). A visitor (listener@example.com) in the loft hears it: his
	/// game's radio (Valmetix.Radio, installed at boot) plays the station's track from the configuration's
	/// `avabeats_channels` at the sync point's position, and stops when the station goes off air (an empty one).
	/// </summary>
	public class RequestRadioTests
	{
		const string ListenerLogIn = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
			+ "until EmailInputField/InputField\ntype EmailInputField/InputField listener@example.com\ntype PasswordInputField/InputField password11\n"
			+ "click SubmitButton\n";

		/// <summary>Sets the loft's "playlist" value (broadcast to the room): the station's sync point, or off air with none.</summary>
		static void SetStation(SmartFoxClient owner, string text)
		{
			owner.SendXtMessage("me", "saux", new System.Collections.Hashtable { { "id", 3091 }, { "f", "playlist" },
				{ "v", new System.Collections.Hashtable { { "stationID", text } } }, { "b", true } });
		}

		[Fact]
		public async Task TheVisitorsRadioPlaysTheRequestStationsTrack_AndStopsOffAir()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient owner = Sfs.Join(server, "1091", 3091);
			try
			{
				string link = "--deeplink avakinlife://scene?extra_data=" + System.Uri.EscapeDataString("{\"Section\":\"Area\",\"Friend\":\"1091\",\"SFSAddr\":\"127.0.0.1:" + server.SmartFoxPort + "\"}");
				using (PlayerRun player = PlayerRun.Start(server, link))
				{
					player.Send(ListenerLogIn + PlayerRun.InRoom + "until NameTag_1091/TxtName\nscreen\n");
					Assert.Contains("NameTag_1091", PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'")));

					var point = new AvaBeatsSyncPoint { streamState = AvaBeatsSyncPoint.StreamState.Open, songId = "party_01", areaID = 3091,
						stationID = "requests", streamPos = 5f, sender = "1091", timestamp = System.DateTime.UtcNow.Ticks };
					SetStation(owner, ObjectSerialization.ObjectToString(point));
					string playing = await player.SeenAsync("[Valmetix.Radio] playing party_01 at ");
					Assert.Contains("[Valmetix.Radio] Open party_01 5.000s", playing);
					Assert.Contains("[Valmetix.Radio] loading party_01 from http://127.0.0.1:", playing);
					Assert.Contains("/cdn/content/music/party_01.mp3", playing);

					SetStation(owner, "");
					string off = await player.SeenAsync("[Valmetix.Radio] off");
					Assert.Contains("[Valmetix.Radio] off", off);
					player.End("quit\n");
				}
			}
			finally
			{
				owner.Disconnect();
			}
		}

		/// <summary>
		/// The radio's rules: the station's standby song (the first of its songs) is no track to play, and a sync point of
		/// another area is ignored; neither loads a stream.
		/// </summary>
		[Fact]
		public async Task TheStandbySongAndAnotherAreasStationPlayNothing()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient owner = Sfs.Join(server, "1091", 3091);
			try
			{
				string link = "--deeplink avakinlife://scene?extra_data=" + System.Uri.EscapeDataString("{\"Section\":\"Area\",\"Friend\":\"1091\",\"SFSAddr\":\"127.0.0.1:" + server.SmartFoxPort + "\"}");
				using (PlayerRun player = PlayerRun.Start(server, link))
				{
					player.Send(ListenerLogIn + PlayerRun.InRoom + "until NameTag_1091/TxtName\nscreen\n");
					Assert.Contains("NameTag_1091", PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'")));

					var standby = new AvaBeatsSyncPoint { songId = "chill_01", areaID = 3091, stationID = "requests", sender = "1091" };
					SetStation(owner, ObjectSerialization.ObjectToString(standby));
					Assert.Contains("[Valmetix.Radio] Standby chill_01", await player.SeenAsync("[Valmetix.Radio] Standby chill_01"));

					var elsewhere = new AvaBeatsSyncPoint { songId = "party_01", areaID = 1, stationID = "requests", sender = "1091" };
					SetStation(owner, ObjectSerialization.ObjectToString(elsewhere));
					string output = await player.SeenAsync("[Valmetix.Radio] ignored area 1, here is 3091");
					Assert.Contains("[Valmetix.Radio] ignored area 1, here is 3091", output);
					Assert.DoesNotContain("[Valmetix.Radio] loading", player.End("wait 1s\nquit\n"));
				}
			}
			finally
			{
				owner.Disconnect();
			}
		}
	}
}
