using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AvaBeatsDataModel;
using Music.AvaBeats;
using SmartFoxClientAPI;
using StubServer.SmartFox;
using Tests.Travel006;
using Xunit;

namespace Tests.Music006
{
	/// <summary>
	/// N04, music in a room: in his own loft the owner (dj@example.com, a developer, whose settings allow streaming
	/// content) opens the music player (the debug panel's Music/Show Music Player (Owner), the game's one way to it):
	/// the catalog's playlists and tracks; he plays a playlist, rewinds it, picks a track, skips, shuffles, repeats and pauses, and
	/// the screen follows each. A visitor in the loft (a second SmartFox client) gets each sync point the owner sends
	/// (the area's aux data "avabeats"), and one who comes later asks the area for it and gets the last; a visitor's own
	/// value for the area is not taken.
	/// </summary>
	public class MusicPlayerTests
	{
		const string Panel = "@UGUI(Clone)/Canvas/Panel_MusicPlayer(Clone)/";
		const string Cells = Panel + "Scroller/Scroller/Container/";

		const string DjLogIn = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
			+ "until EmailInputField/InputField\ntype EmailInputField/InputField dj@example.com\ntype PasswordInputField/InputField password10\n"
			+ "click SubmitButton\n";

		const string ListenerLogIn = "until \"State_Login [State_LoginWelcome]\" 90s\nclick Log In\nuntil Panel_LoginChoice(Clone)/BtnEmail\nclick Email\n"
			+ "until EmailInputField/InputField\ntype EmailInputField/InputField listener@example.com\ntype PasswordInputField/InputField password11\n"
			+ "click SubmitButton\n";

		/// <summary>From the front end into the owner's loft, then the debug panel's music player.</summary>
		const string ToTheMusicPlayer = "click Panel_Frontend2(Clone)/ApartmentsCell\nuntil TravelSceneInfo/btnEnter\nclick btnEnter\n" + PlayerRun.InRoom
			+ "until \"Debug panel\" 60s\nclick Debug panel\nuntil \"Close debug panel\" 60s\nclick Music/Show Music Player (Owner)\n"
			+ "until \"Party Hits/BtnPlay\" 60s\nclick Close debug panel\n";

		/// <summary>Sends the commands (ending with a screen print) and gives back the screen they end on.</summary>
		static async Task<string> Screen(PlayerRun player, string commands, int screens)
		{
			player.Send(commands + "screen\n");
			return PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'", screens));
		}

		/// <summary>The sync points in the room's "aux" messages heard so far, in order.</summary>
		static List<AvaBeatsSyncPoint> SyncPoints(List<Dictionary<string, object>> heard)
		{
			lock (heard)
			{
				return heard.Where(m => (m["r"] as string) == "aux" && m["d"] is Dictionary<string, object> d && d.ContainsKey("avabeats"))
					.Select(m => (AvaBeatsSyncPoint)ObjectSerialization.StringToObject((string)((Dictionary<string, object>)m["d"])["avabeats"]))
					.ToList();
			}
		}

		/// <summary>Pumps the visitor until a sync point heard meets the condition; gives back the last that does.</summary>
		static AvaBeatsSyncPoint Heard(SmartFoxClient visitor, List<Dictionary<string, object>> heard, System.Func<AvaBeatsSyncPoint, bool> condition)
		{
			Sfs.PumpUntil(visitor, () => SyncPoints(heard).Any(condition));
			return SyncPoints(heard).Last(condition);
		}

		[Fact]
		public async Task TheOwnerPlaysSkipsShufflesRepeatsAndPauses_AndTheVisitorsGetEachSyncPoint()
		{
			await using GameServer server = await GameServer.StartAsync();
			var heard = new List<Dictionary<string, object>>();
			SmartFoxClient visitor = null, late = null;
			try
			{
				using (PlayerRun player = PlayerRun.Start(server))
				{
					string player0 = await Screen(player, DjLogIn + PlayerRun.ToTheFrontEnd + ToTheMusicPlayer, 1);
					Assert.Contains("game states: State_MusicPlayer", player0);
					Assert.Contains("text \"Music\"  " + Panel + "TxtTitle", player0);
					Assert.Contains("button \"Party Hits Pop\"  " + Cells + "Party Hits/BtnSelect", player0);
					// The loft's radio cues the first playlist's first track.
					Assert.Contains("text \"Sunset Drive\"  " + Panel + "TxtSongName", player0);
					Assert.Contains("button \"Playing Sunset Drive Lia Moon 2:00\"  " + Cells + "chill_01/Btn", player0);
					visitor = Sfs.Join(server, "1002", 3091, heard);

					// A playlist played: its first track, shown as playing; the visitor gets it.
					string party = await Screen(player, "click Party Hits/BtnPlay\nuntil \"text \\\"Jump Around Town\\\"\"\n", 2);
					Assert.Contains("text \"Party Hits\"  " + Panel + "TxtPlaylist", party);
					Assert.Contains("text \"DJ Avi\"  " + Panel + "TxtArtist", party);
					Assert.Contains("text \"1:40\"  " + Panel + "Scrubber/TextTrackLength", party);
					Assert.Contains("button \"Pause\"  " + Panel + "OwnerControls/BtnPlay", party);
					Assert.Contains("button \"Playing Jump Around Town DJ Avi 1:40\"  " + Cells + "party_01/Btn", party);
					AvaBeatsSyncPoint playing = Heard(visitor, heard, p => p.songId == "party_01");
					Assert.Equal(AvaBeatsSyncPoint.StreamState.PLAY, playing.streamState);
					Assert.Equal("party", playing.stationID);
					Assert.Equal(3091, playing.areaID);
					Assert.Equal("1091", playing.sender);

					// Seek: Previous on a playlist's first track (not shuffled) rewinds it to its start; the visitor gets
					// the new position.
					string rewound = await Screen(player, "until \"text \\\"0:02\\\"  " + Panel + "Scrubber/TextTrackTime\"\nclick BtnPrevious\n"
						+ "until \"text \\\"0:00\\\"  " + Panel + "Scrubber/TextTrackTime\"\n", 3);
					Assert.Contains("text \"Jump Around Town\"  " + Panel + "TxtSongName", rewound);
					Sfs.PumpUntil(visitor, () => SyncPoints(heard).Count(p => p.songId == "party_01") >= 2);
					Assert.True(SyncPoints(heard).Last(p => p.songId == "party_01").streamPos < 1.5f);
					// The scrubber dragged to 1:00 and let go: the track seeks there, and the visitor gets the new position.
					player.Send("drag Scrubber/SliderTrack 60\n");
					Sfs.PumpUntil(visitor, () => SyncPoints(heard).Any(p => p.songId == "party_01" && p.streamPos >= 59f));

					// A track of another playlist picked, then the next one.
					string next = await Screen(player, "click Chill Lounge/BtnSelect\nuntil chill_02/Btn\nclick chill_02/Btn\nuntil \"text \\\"Palm Shade\\\"\"\n"
						+ "click BtnNext\nuntil \"text \\\"Night Swim\\\"\"\n", 4);
					Assert.Contains("text \"Chill Lounge\"  " + Panel + "TxtPlaylist", next);
					Assert.Contains("button \"Playing Night Swim Deep Coast 1:35\"  " + Cells + "chill_03/Btn", next);
					Assert.Equal("chill", Heard(visitor, heard, p => p.songId == "chill_02").stationID);
					Assert.Equal(AvaBeatsSyncPoint.StreamState.PLAY, Heard(visitor, heard, p => p.songId == "chill_03").streamState);

					// Shuffle and repeat on: the visitor's sync points carry the shuffle's seed and the repeat.
					string controls = await Screen(player, "click BtnShuffle\nuntil \"Shuffle on\"\nclick BtnRepeat\nuntil \"Repeat on\"\n", 5);
					Assert.Contains("button \"Shuffle Shuffle on\"  " + Panel + "OwnerControls/BtnShuffle", controls);
					Assert.Contains("button \"Repeat Repeat on\"  " + Panel + "OwnerControls/BtnRepeat", controls);
					Assert.True(Heard(visitor, heard, p => p.shuffleSeed > 0).songId == "chill_03");
					Assert.True(Heard(visitor, heard, p => p.repeat && p.shuffleSeed > 0).songId == "chill_03");

					// Paused once the track plays (its time has left 0:00): the play button comes back and the visitor is told to
					// stop.
					string paused = await Screen(player, "until no \"text \\\"0:00\\\"  " + Panel + "Scrubber/TextTrackTime\"\nclick OwnerControls/BtnPlay\nuntil \"button \\\"Play\\\"  " + Panel + "OwnerControls/BtnPlay\"\n", 6);
					Assert.Contains("text \"Night Swim\"  " + Panel + "TxtSongName", paused);
					AvaBeatsSyncPoint stopped = Heard(visitor, heard, p => p.streamState == AvaBeatsSyncPoint.StreamState.STOP && p.songId == "chill_03");
					Assert.True(stopped.repeat);
					// Paused where the track was (its time had left 0:00), not at its start.
					Assert.True(stopped.streamPos >= 1f);

					// The visitor is no owner: the zone does not take a value he sets for the area.
					visitor.SendXtMessage("me", "saux", new System.Collections.Hashtable { { "id", 3091 }, { "f", "avabeats" }, { "v", ObjectSerialization.ObjectToString(new AvaBeatsSyncPoint()) }, { "b", true } });

					// A visitor who comes later asks the area for its aux data: the last sync point, paused on the track.
					var answers = new List<Dictionary<string, object>>();
					late = Sfs.Join(server, "1001", 3091, answers);
					late.SendXtMessage("me", "aux", new System.Collections.Hashtable { { "id", 3091 } });
					AvaBeatsSyncPoint caught = Heard(late, answers, p => true);
					Assert.Equal(AvaBeatsSyncPoint.StreamState.STOP, caught.streamState);
					Assert.Equal("chill_03", caught.songId);

					// Played again, then the loft left for the front end (the player closed, the drawer's Exit): the music
					// stops with the room (no heartbeat of its sync points goes on from the front end).
					player.Send("click OwnerControls/BtnPlay\nuntil \"button \\\"Pause\\\"  " + Panel + "OwnerControls/BtnPlay\"\nclick Panel_MusicPlayer(Clone)/BtnClose\nuntil no Panel_MusicPlayer(Clone)\n"
						+ "click Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/cell_Exit/Button\nuntil ButtonHolder/Ok\nclick ButtonHolder/Ok\n"
						+ "until Panel_Frontend2(Clone)/ApartmentsCell 60s\nscreen\n");
					string left = await player.SeenAsync("=== screen: scene 'Main'", 7);
					int paused6 = left.LastIndexOf("=== screen: scene 'Main'", left.LastIndexOf("=== screen: scene 'Main'") - 1);
					Assert.Contains("StopStreaming", left.Substring(paused6));
					// The room's other users go with it: no avatar of theirs is left behind.
					player.Send("tree\n");
					Assert.DoesNotContain("Avakin_1002", PlayerRun.LastScreen(await player.SeenAsync("scene 'DontDestroyOnLoad'"), "scene 'Main'"));
					player.End("quit\n");
				}
			}
			finally
			{
				visitor?.Disconnect();
				late?.Disconnect();
			}
		}

		/// <summary>The owner pauses a track, then the game goes to the background: the track stays paused.</summary>
		[Fact]
		public async Task APausedTrackStaysPausedWhenTheGameGoesToTheBackground()
		{
			await using GameServer server = await GameServer.StartAsync();
			using PlayerRun player = PlayerRun.Start(server);
			player.Send(DjLogIn + PlayerRun.ToTheFrontEnd + ToTheMusicPlayer + "click Party Hits/BtnPlay\nuntil \"button \\\"Pause\\\"  " + Panel + "OwnerControls/BtnPlay\"\n"
				+ "until no \"text \\\"0:00\\\"  " + Panel + "Scrubber/TextTrackTime\"\nclick OwnerControls/BtnPlay\nuntil \"button \\\"Play\\\"  " + Panel + "OwnerControls/BtnPlay\"\npause\nwait 1\nscreen\n");
			string background = PlayerRun.LastScreen(await player.SeenAsync("=== screen: scene 'Main'"));
			Assert.Contains("button \"Play\"  " + Panel + "OwnerControls/BtnPlay", background);
			player.End("resume\nquit\n");
		}

		/// <summary>A sync point the owner sends (broadcast to his room) as the game sends it.</summary>
		static void SendSyncPoint(SmartFoxClient owner, string station, string song, AvaBeatsSyncPoint.StreamState state, float position)
		{
			var point = new AvaBeatsSyncPoint { streamState = state, songId = song, areaID = 3091, stationID = station, streamPos = position, sender = "1091", volume = 10 };
			owner.SendXtMessage("me", "saux", new System.Collections.Hashtable { { "id", 3091 }, { "f", "avabeats" }, { "v", ObjectSerialization.ObjectToString(point) }, { "b", true } });
		}

		/// <summary>
		/// The visitor's side: the owner (a SmartFox client) plays a track in his loft, where a radio stands; a visitor
		/// (listener@example.com, a developer whose settings allow streaming content) follows him there (a friend's scene
		/// link), where the radio is counted; his game takes the owner's sync point and plays the track, which his music
		/// player (the debug panel's viewer) shows without the owner's controls; the owner's next track reaches him too.
		/// </summary>
		[Fact]
		public async Task TheVisitorsGameFollowsTheOwnersSyncPoints()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient owner = Sfs.Join(server, "1091", 3091);
			try
			{
				string link = "--deeplink avakinlife://scene?extra_data=" + System.Uri.EscapeDataString("{\"Section\":\"Area\",\"Friend\":\"1091\",\"SFSAddr\":\"127.0.0.1:" + server.SmartFoxPort + "\"}");
				using (PlayerRun player = PlayerRun.Start(server, link))
				{
					string room = await Screen(player, ListenerLogIn + PlayerRun.InRoom + "until NameTag_1091/TxtName\n", 1);
					Assert.Contains("NameTag_1091", room);
					SendSyncPoint(owner, "party", "party_02", AvaBeatsSyncPoint.StreamState.PLAY, 5f);
					string viewer = await Screen(player, "until \"Debug panel\" 60s\nclick Debug panel\nuntil \"Close debug panel\" 60s\n"
						+ "click Music/Show Music Player (Viewer)\nuntil Panel_MusicPlayer 60s\nclick Close debug panel\nuntil \"text \\\"Neon Floor\\\"\"\n", 2);
					Assert.Contains("game states: State_MusicPlayer", viewer);
					Assert.Contains("text \"Party Hits\"  " + Panel + "TxtPlaylist", viewer);
					Assert.Contains("text \"DJ Avi\"  " + Panel + "TxtArtist", viewer);
					Assert.DoesNotContain("OwnerControls", viewer);

					SendSyncPoint(owner, "chill", "chill_03", AvaBeatsSyncPoint.StreamState.PLAY, 1f);
					string next = await Screen(player, "until \"text \\\"Night Swim\\\"\"\n", 3);
					Assert.Contains("text \"Chill Lounge\"  " + Panel + "TxtPlaylist", next);
					Assert.Contains("text \"Deep Coast\"  " + Panel + "TxtArtist", next);
					string output = player.End("quit\n");
					Assert.Contains("DoCloudSync:PLAY", output);
				}
			}
			finally
			{
				owner.Disconnect();
			}
		}

		/// <summary>A timeline's clip of a preprocessed song: its behaviour reads the song's levels, so the graph starts.</summary>
		[Fact]
		public void AProcessedAudioClipStartsWithTheSongsLevels()
		{
			var song = UnityEngine.ScriptableObject.CreateInstance<PreprocessedAudio>();
			song.audioClip = UnityEngine.AudioClip.Create("song", 44100, 1, 44100, false);
			var asset = UnityEngine.ScriptableObject.CreateInstance<AudioProcessedAsset>();
			asset.preprocessedAudio = new UnityEngine.Playables.ExposedReference<PreprocessedAudio> { defaultValue = song };
			UnityEngine.Playables.PlayableGraph graph = UnityEngine.Playables.PlayableGraph.Create();
			var playable = (UnityEngine.Playables.ScriptPlayable<AudioProcessedBehaviour>)asset.CreatePlayable(graph, new UnityEngine.GameObject("Song", typeof(UnityEngine.AudioSource)));
			graph.Play();
			Assert.Same(song.sampleData, playable.GetBehaviour().sampleData);
		}
}
}
