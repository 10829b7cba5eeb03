using System.Threading.Tasks;
using SmartFoxClientAPI;
using Xunit;

namespace Tests.Pets006
{
	/// <summary>
	/// N01 photo mode: in a room, the live drawer's camera cell (cell_Snapshot) enters photo mode (State_PhotoMode over the
	/// legacy orbit camera, Panel_PhotoMode_Front), the first time with its information page; Back leaves it for the room.
	/// </summary>
	public class PhotoModeTests
	{
		const string Drawer = "Panel_LiveDrawer(Clone)/Drawer/ContentArea/SquaredButtons/Container/";
		const string Front = "UGUI(Clone)/Canvas/Panel_PhotoMode_Front(Clone)/";

		[Fact]
		public async Task TheDrawersCameraCellEntersPhotoMode_BackLeavesIt()
		{
			await using GameServer server = await GameServer.StartAsync();
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Snapshot\nclick " + Drawer + "cell_Snapshot/Button\nuntil InfoPanel/BtnBack 60s\nscreen\n");
			string info = PlayerRun.LastScreen(await player.SeenAsync("game states: State_PhotoMode\n"));
			Assert.Contains("button \"Got it\"  @" + Front + "InfoPanel/BtnBack", info);
			Assert.Contains("button \"Take Photo\" (disabled)  @" + Front + "CanvasGroupBR/BtnTakePhoto", info);

			player.Send("click InfoPanel/BtnBack\nuntil no InfoPanel/BtnBack 60s\nscreen\n");
			string photo = PlayerRun.LastScreen(await player.SeenAsync("game states: State_PhotoMode\n", 2));
			Assert.Contains("button \"Pose\"  @" + Front + "CanvasGroupBL/BtnDance", photo);
			Assert.Contains("button \"Camera\"  @" + Front + "CanvasGroupBR/BtnStyle", photo);
			Assert.Contains("button \"Take Photo\"  @" + Front + "CanvasGroupBR/BtnTakePhoto", photo);
			Assert.DoesNotContain("Panel_LiveDrawer(Clone)", photo);

			// Pose opens the drawer's animations page over photo mode (the drawer shown while its page is open); its back
			// returns to photo mode.
			player.Send("click CanvasGroupBL/BtnDance\nuntil DanceItemPicker_Category_Poses/Btn 60s\nscreen\n");
			string seen = await player.SeenAsync("game states: State_PhotoMode\n", 3);
			Assert.Contains("until: saw \"DanceItemPicker_Category_Poses/Btn\"", seen);
			string poses = PlayerRun.LastScreen(seen);
			Assert.Contains("button \"Poses\"  @UGUI(Clone)/Canvas/Panel_LiveDrawer(Clone)/Drawer/ContentArea/DanceItemPicker/", poses);
			Assert.DoesNotContain("CanvasGroupBL/BtnDance", poses);

			string output = player.End("click DanceItemPicker/BtnBack\nuntil CanvasGroupBL/BtnBack 60s\nclick CanvasGroupBL/BtnBack\nuntil \"game states: none (app state Live)\" 60s\nuntil " + Drawer + "cell_Snapshot 60s\nscreen\nquit\n");
			Assert.Contains("until: saw \"CanvasGroupBL/BtnBack\"", output);
			string room = PlayerRun.LastScreen(output);
			Assert.Contains("[Main] AppState PhotoMode -> Live", output);
			Assert.Contains(Drawer + "cell_Snapshot/Button", room);
			Assert.DoesNotContain("Panel_PhotoMode_Front(Clone)/CanvasGroupBR", room);
		}
		/// <summary>
		/// N01's Hide Avakins (the restricted entry EnhancedPhotoMode), with another user in the room: the drawer's page lists
		/// the others by name, each cell hiding or showing that avatar.
		/// </summary>
		[Fact]
		public async Task HideAvakinsListsTheOthersInTheRoom()
		{
			await using GameServer server = await GameServer.StartAsync();
			SmartFoxClient friend = Start006.JoinRoomTests.JoinArea1(server, "1002");
			try
			{
				string output = PlayerRun.Run(server, PlayerRun.LogIn + PlayerRun.InRoom + "until NameTag_1002/TxtName\n"
					// Photo mode lists the avatars standing when it starts: the friend's is there once the context menu offers him.
					+ "until Panel_ContextMenu(Clone)/Panel/Main/BtnCenter/Name/TxtTitle\nclick " + Drawer + "cell_Snapshot/Button\n"
					+ "until InfoPanel/BtnBack 60s\nclick InfoPanel/BtnBack\nuntil no InfoPanel/BtnBack 60s\nclick CanvasGroupBL/BtnHideAvakin\nuntil \"Hide avatars\" 60s\nscreen\nquit\n", "--deeplink avakinlife://area/1");
				Assert.Contains("until: saw \"Hide avatars\"", output);
				string hide = PlayerRun.LastScreen(output);
				Assert.Contains("text \"Hide avatars\"  @UGUI(Clone)/Canvas/Panel_LiveDrawer(Clone)/Drawer/ContentArea/Animations/TitleBar/TitleText", hide);
				Assert.Contains("Animations/RTScroller/Scroller/Scroller/Container/cell_1002/Btn", hide);
			}
			finally
			{
				friend.Disconnect();
			}
		}

		/// <summary>
		/// N02: Take Photo shows the shot (Panel_PhotoSnapshot_Screenshot: filters, text styles); a caption typed is checked
		/// by the server (sift: a refused one is masked) and Save writes the PNG to the gallery folder (here the player's data folder).
		/// </summary>
		[Fact]
		public async Task TakeAPhotoWithACaption_SaveItToTheGallery()
		{
			await using GameServer server = await GameServer.StartAsync();
			using PlayerRun player = PlayerRun.Start(server, "--deeplink avakinlife://area/1");
			player.Send(PlayerRun.LogIn + PlayerRun.InRoom + "until " + Drawer + "cell_Snapshot\nclick " + Drawer + "cell_Snapshot/Button\nuntil InfoPanel/BtnBack 60s\n"
				+ "click InfoPanel/BtnBack\nuntil no InfoPanel/BtnBack 60s\nclick BtnTakePhoto\nuntil BtnTextLeft 60s\nclick UI/BtnTextLeft\nuntil CaptionInput 60s\n"
				+ "type CaptionInput Sunny day\nuntil \"Sunny day\" 60s\nscreen\n");
			string shot = PlayerRun.LastScreen(await player.SeenAsync("game states: State_PhotoMode [State_PhotoSnapshot]"));
			const string Shot = "UGUI(Clone)/Canvas/Panel_PhotoSnapshot_Screenshot(Clone)/";
			Assert.Contains("text \"Caption\"  @" + Shot + "UI/Txt_TextFilter", shot);
			Assert.Contains("input \"Sunny day\"  @" + Shot + "CaptionGo/CaptionInput", shot);
			Assert.Contains("text \"No filter\"  @" + Shot + "UI/UIFilters/TxtFilter", shot);

			// A caption holding a word the server's check refuses is masked whole.
			player.Send("retype CaptionInput a rudeword\nuntil \"input \\\"**********\\\"\" 60s\nscreen\n");
			Assert.Contains("input \"**********\"  @" + Shot + "CaptionGo/CaptionInput", PlayerRun.LastScreen(await player.SeenAsync("input \"**********\"  @")));
			// The filters' > shows the next of the PhotoFilters entry's filters.
			player.Send("click UIFilters/BtnFilterRight\nuntil \"text \\\"1976\\\"\" 60s\nscreen\n");
			Assert.Contains("text \"1976\"  @" + Shot + "UI/UIFilters/TxtFilter", PlayerRun.LastScreen(await player.SeenAsync("text \"1976\"  @")));

			// A second shot named in its name field is saved under that name.
			string output = player.End("click BtnSave\nuntil \"Photo saved\" 60s\nscreen\nclick BtnTakePhoto\nuntil UI/SnapshotNameInput 60s\n"
				+ "type SnapshotNameInput Beach\nclick BtnSave\nuntil no Panel_PhotoSnapshot_Screenshot(Clone) 60s\nquit\n");
			Assert.Contains("CAPTURE: OnMediaSavedCallback: successful: True", output);
			Assert.DoesNotContain("Panel_Effects.SpawnXp", output);
			string saved = PlayerRun.LastScreen(output);
			Assert.Contains("text \"Photo saved\"", saved);
			Assert.Contains("game states: State_PhotoMode\n", saved);
			// Saved under the default title's plain text, in the pictures folder or else the player's data folder.
			string pictures = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
			Assert.NotEmpty(System.IO.Directory.GetFiles(string.IsNullOrEmpty(pictures) ? System.IO.Path.Combine(player.Root, "persistent") : pictures, "Snapshot-*.png"));
			Assert.NotEmpty(System.IO.Directory.GetFiles(string.IsNullOrEmpty(pictures) ? System.IO.Path.Combine(player.Root, "persistent") : pictures, "Beach-*.png"));
		}
	}

	/// <summary>Photo mode's Portrait looks through the portrait virtual camera, and photo mode again through the landscape one; a cinema mode with no look-at target snaps.</summary>
	[Collection("Engine")]
	public class PhotoCameraTests
	{
		[Fact]
		public void ThePortraitFlagPicksThePortraitCamera()
		{
			UnityEngine.EngineLoop.Reset();
			var photo = new UnityEngine.GameObject("CAM_LIVE").AddComponent<CameraSystem2.CameraModePhoto>();
			var landscape = new UnityEngine.GameObject("CAM_V_LIVE_PHOTO").AddComponent<CameraSystem2.CameraVirtual>();
			var portrait = new UnityEngine.GameObject("CAM_V_LIVE_PHOTO_PORTRAIT").AddComponent<CameraSystem2.CameraVirtual>();
			const System.Reflection.BindingFlags Field = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
			typeof(CameraSystem2.CameraModePhoto).GetField("m_photoVirtualCamera", Field).SetValue(photo, landscape);
			typeof(CameraSystem2.CameraModePhoto).GetField("m_photoPortraitVirtualCamera", Field).SetValue(photo, portrait);

			photo.SetPortraitMode(true);
			Assert.Same(portrait, photo.GetActiveVirtualCamera());
			Assert.True(portrait.enabled);
			Assert.False(landscape.enabled);
			photo.SetPortraitMode(false);
			Assert.Same(landscape, photo.GetActiveVirtualCamera());
			Assert.True(landscape.enabled);
			Assert.False(portrait.enabled);
			// A cinema mode that tracks no look-at target snaps too.
			new UnityEngine.GameObject("CAM_CINEMA").AddComponent<CameraSystem2.CameraModeSimpleCinema>().Snap();
		}
	}
}
