using Assets.Scripts;
using Norravik.Smartfox.Networking;
using BrunoMikoski.DebugTools;
using Cysharp.Threading.Tasks;
using DeepLinking.Routing;
using static DeepLinking.Service;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.Tech;
using Google.Protobuf;
#if !UNITY_IOS
using Google.Protobuf.Collections;
#endif
using Pathfinding;
using SmartFoxClientAPI.Protocol;
using SmartFoxClientAPI.Util;
using SmartFoxClientAPI.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class LifeClient : MonoBehaviour
{
	#region Request Scene Room Switch
	private void RequestSceneRoomSwitch(int lRoomIndex, Action<System.Object> lCallback = null, System.Object lObject = null)
	{
		LogService.Log("Hub", $"Room Transition: RequestSceneRoomSwitch - RoomIndex:({lRoomIndex}) Callback:({lCallback}), Object:({lObject})");
		if (IsOnline && ClientState == eClientState.InScene)
		{
			new SpacesRoomTransition(Services.Apartment.ShortName, Services.Apartment.AreaId, "Start").Send();
			
			m_GamePlayData.m_RoomIndex = lRoomIndex;
			ClientState = eClientState.SwitchingRoom;
			SmartFoxWrapper.SendXt("me", "srs", new Hashtable() {
				{
					"r",
					lRoomIndex
				}
			});

			m_RoomSwitchedCallback = (object a) => {  };
			m_RoomSwitchedCallback = lCallback ?? m_RoomSwitchedCallback;
			m_RoomSwitchedCallbackObject = lObject;
			m_RoomSwitchTimeOut = new Brivator.Timer(5.0f, new Brivator.Timer.OnTimeElapsedDelegate(TransitionRoomSwitchTimeOut), Brivator.Timer.eMode.TimeDelta);
		}
		else
		{
			LogService.LogError($"Error : LifeClient : RequestSceneRoomSwitch Failed - LoggedIn:({IsOnline}) ClientState:({ClientState})");
			BlendScreen();
		}
	}
	#endregion
	
	public void RequestKickUser(string lSouqaId)
	{
		if (IsOnline)
		{
			var username = "";
			if (m_UserDataCollection.ContainsKey(lSouqaId))
			{
				username = m_UserDataCollection[lSouqaId].DisplayName;
			}
			SmartFoxWrapper.SendXt("me", "rk", new Hashtable { { "f", lSouqaId }, { "d", username } });
		}
	}

	private void OnSceneKick(Dictionary<string, System.Object> lJsonData)
	{
		if (lJsonData.ContainsKey("s"))
		{
			lJsonData.GetValidEntry("d", out string username);
			var kickSuccessMessage = LocalisationKeys.SfsAdminKickSuccess.LocaliseWithReplacement("<c_username>", username);
			PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, "", kickSuccessMessage);
		}
		else
		{
			HandleSceneKick(lJsonData).Forget();
		}
	}

	private async UniTaskVoid HandleSceneKick(Dictionary<string, System.Object> lJsonData)
	{
		if (!lJsonData.GetValidEntry("m", out string message))
		{
			message = null;
		}

		bool blendTransition = true;
		if (lJsonData.GetValidEntry("blend", out bool blend))
		{
			blendTransition = blend;
		}

		string deeplinkUrl = null;
		if (lJsonData.GetValidEntry("url", out string deepLink))
		{
			deeplinkUrl = deepLink;
		}

		bool showKickPopup = true;
		if (lJsonData.GetValidEntry("show", out bool show))
		{
			showKickPopup = show;
		}

		string origin = "SceneKick from admin";
		if (lJsonData.GetValidEntry("o", out string o))
		{
			origin = o;
		}

		int message_id = 0;
		if (lJsonData.GetValidEntry("mid", out int mid))
		{
			message_id = mid;
		}

		BlendScreen(true, 0.1f);
		await WaitForFadeOut();
		OnSceneKickFadeOutCallback(message, showKickMsg: showKickPopup, blendTransition, deeplinkUrl);
	}

	private void OnSceneKickFadeOutCallback(string kickSceneMessage, bool showKickMsg, bool blendTransition, string deeplinkUrl)
	{
		if (!showKickMsg)
		{
			OnSceneKickFinalise(blendTransition, deeplinkUrl);
			return;
		}

		if (Services.Ref.AvaBeatsManager.Exists)
		{
			Services.AvaBeatsManager.QuitRadio();
		}
		
		PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, string.Empty, string.IsNullOrEmpty(kickSceneMessage) ? LocalisationKeys.SfsAdminKick.Localise() : kickSceneMessage, () => OnSceneKickFinalise(blendTransition, deeplinkUrl));
	}

	private void OnSceneKickFinalise(bool blendTransition, string deeplinkUrl)
	{
		if (blendTransition)
		{
			BlendScreen(true, 0.1f);
		}

		if (deeplinkUrl != null)
		{
			var sceneJoinData = AreaHandler.FromDeeplink(deeplinkUrl);
			if (sceneJoinData != null)
			{
				sceneJoinData.TravelIntentContext = TravelIntentUtils.Context.kicked;
				State_BeginTraveling.PushNew(sceneJoinData);
				return;
			}
		
			Services.DeepLinkingService.ProcessDeepLinkAsync(deeplinkUrl);

			return;
		}
		
		Services.GameStateManager.TerminateAll();
		TravelIntentUtils.CurrentContext = TravelIntentUtils.Context.kicked;
		Services.Main.ExitScene(OnSceneExitFinished).Forget();
	}
	
	#region Start Scene Initialisation
	public IEnumerator SetMessageHandlersSceneReady()
	{
		var futures = new IFuture[m_MessageHandlers.Count];
		for (var i = 0; i < m_MessageHandlers.Count; i++)
		{
			futures[i] = m_MessageHandlers[i].OnSceneReady();
		}

		yield return FutureMonitor.WaitFor(Condition.CreateFutureCondition(futures));
	}

	public void SignalSceneReady()
	{
		LogService.Log(DEBUGVU_PAGE, "SignalSceneReady");

		if (!IsOnline)
			return;

		try
		{
			ActionController controller = null;
			m_SceneReady = true;
			foreach (var kvp in m_ActionControllerCollection)
			{
				controller = kvp.Value;

				//Add Actions to Hierarchy
				Services.Main.AddGameObjectToActorObjectsHierarchy(controller.gameObject);

				//Show the Actor Name TAGS
				if (m_UserDataCollection.ContainsKey(kvp.Key))
				{
					controller.NameTag.FadeIn(1.0f).Forget();
				}
			}

			DispatchActionData();
		}
		catch (Exception e)
		{
			LogService.LogError(e.Message + " : " + e.StackTrace);
		}
		
		ClientState = eClientState.InScene;
		ResumeDispatch();
		
		RequestChatHistory();
		RequestInteractionDefs();
		GetAreaAuxDataField();
		Services.InteractionSyncManager.SceneReady = true;
	}
	#endregion
	
	#region Recieved Scene Harmony Data
	private void OnPotentialSceneDataRecieved(Dictionary<string, System.Object> lJsonData)
	{
		Services.UIManager.Pop<Panel_Popup>();

		var areaList = new List<Area>();
		if (lJsonData.GetValidEntry("sc", out Dictionary<string, System.Object>[] jsonScenes))
		{
			for (int i = 0; i < jsonScenes.Length; ++i)
			{
				areaList.Add(Area.GenerateAreaFromSmartFox(jsonScenes[i]));
			}
		}

		lJsonData.GetValidEntry("ec", out int errorCode, 0);

		var cb = m_SceneListCallback;
		var callbackObject = m_SceneListCallbackObject;
		m_SceneListCallback = (a, b, c, d) => {  };
		m_SceneListCallbackObject = null;
		var response = (errorCode == 0 ? eSceneListResponse.Success : eSceneListResponse.Failure);
		if (m_SceneListExpectedCount > -1)
		{
			if (areaList.Count != m_SceneListExpectedCount)
			{
				response = eSceneListResponse.Partial;
			}
			m_SceneListExpectedCount = -1;
		}
		DismissLoadingScreen();
		cb?.Invoke(areaList, response, lJsonData, callbackObject);
	}

	private void OnRequestSceneResponse(Dictionary<string, System.Object> lJsonData)
	{
		if (!lJsonData.GetValidEntry("s", out int success, 0))
		{
			return;
		}

		var error = "none";
		string errorLocalisedString = null;
		lJsonData.GetValidEntry("e", out error, "none");
		lJsonData.GetValidEntry("el", out errorLocalisedString);

		if (success == 1)
		{
			switch (error)
			{
				case "full_room":
				{
					PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, "", LocalisationKeys.SfsAdminSceneFullReRouting.Localise());
					return;
				}
				case "blocked_user":
				{
					PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, "", LocalisationKeys.SfsAdminSceneBlockedUserReRouting.Localise());
					return;
				}
			}
			return;
		}

		var cb = m_SceneEnteredCallback;
		var callbackObject = m_SceneEnteredCallbackObject;
		m_SceneEnteredCallback = (a, b, c, d, e, f) => {  };
		m_SceneEnteredCallbackObject = null;
		if (m_SceneEnteredTimer != null)
		{
			m_SceneEnteredTimer.Remove();
			m_SceneEnteredTimer = null;
		}
		cb?.Invoke(null, false, error, errorLocalisedString, lJsonData, callbackObject);
	}
	
	private void OnSceneAreaDataRecieved(Dictionary<string, System.Object> lJsonData)
	{
		m_CurrentArea = Area.GenerateAreaFromSmartFox(lJsonData);
		m_GamePlayData.m_AreaId = m_CurrentArea.areaId;
		m_GamePlayData.m_OwnerSouqaID = m_CurrentArea.ownerId;

		lJsonData.GetValidEntry("age_ms", out long age, 0L);
		m_CurrentArea.age = age;

		if (lJsonData.GetValidEntry("ri", out int ri, 0))
		{
			m_GamePlayData.m_RoomIndex = ri;
			Services.Apartment.SetRoom(ri);
		}

		var dailyGemMode = "client";
		lJsonData.GetValidEntry("daily_gems_mode", out dailyGemMode, "client");
		switch (dailyGemMode)
		{
			case "server":
				DailyGemMode = eDailyGemMode.ServerSide;
				break;
			case "client":
			default:
				DailyGemMode = eDailyGemMode.ClientSide;
				break;
		}

		if (lJsonData.GetValidEntry("re", out string re))
		{
			m_GamePlayData.m_Region = re;
		}

		if (m_CurrentArea.header != null)
		{
			m_GamePlayData.SetInviteData(m_CurrentArea.header);
		}

		if (m_CurrentArea.header.shopItem != null)
		{
			m_GamePlayData.m_ShopItemId = m_CurrentArea.header.shopItem.ID;
		}

		m_GamePlayData.m_Requester = Services.User.SouqaID;
		if (m_CurrentArea.header.accessLevel != GARRAREX.WebService.WebServices.eAreaAccessLevel.Private || m_CurrentArea.IsOwned())
		{
			Brivator.Hub.SetGamePlayData(m_GamePlayData.ToWebServicesJSON());
		}
		else
		{
			Brivator.Hub.SetGamePlayData(null);
		}

		if (m_SceneEnteredTimer != null)
		{
			m_SceneEnteredTimer.Remove();
			m_SceneEnteredTimer = null;
		}

		if (m_StateRecievedTimer != null)
		{
			m_StateRecievedTimer.Remove();
			m_StateRecievedTimer = null;
		}

		m_StateRecievedTimer = new Brivator.Timer(4.0f, new Brivator.Timer.OnTimeElapsedDelegate(OnStateTimerExpired), Brivator.Timer.eMode.TimeDelta);
		m_StateRecievedTimer.Start();
		
		AreaCallback cb = m_SceneEnteredCallback;
		var callbackObject = m_SceneEnteredCallbackObject;
		m_SceneEnteredCallback = (a, b, c, d, e, f) => {  };
		m_SceneEnteredCallbackObject = null;
		cb?.Invoke(m_CurrentArea, true, "", null, lJsonData, callbackObject);
		Services.Stats.AddToSet(Stats.eKeys.DiffScenes.ToString(), m_CurrentArea.header.scenePath);
		
		if (Brivator.FriendsManager.IsFriend(m_CurrentArea.ownerId))
		{
			Services.Stats.Increase(Stats.eKeys.ApartJoins.ToString(), 1);
		}
	}
	#endregion

	#region Room Switching
	private void OnSceneRoomSwitched(Dictionary<string, System.Object> lJsonData)
	{
		lJsonData.GetValidEntry("s", out int success, 0);
		if (success == 0)
		{
			LogService.LogError("Hub", "Scene room switch was not successful! Check that the active rooms for this apartment are correct.");
			Disconnect().Forget();
			PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.SfsErrorConnectionFailedTitle.Localise(), LocalisationKeys.SfsErrorConnectionFailedDesc.Localise(), () => Services.Main.ExitScene(Services.Main.EnterFrontend).Forget());
		}
		else
		{
			LogService.Log("Hub", "Room Transition: OnSceneRoomSwitched");
			if (m_CurrentArea.header.accessLevel != GARRAREX.WebService.WebServices.eAreaAccessLevel.Private || m_CurrentArea.IsOwned())
			{
				Brivator.Hub.SetGamePlayData(m_GamePlayData.ToWebServicesJSON());
			}
			else
			{
				Brivator.Hub.SetGamePlayData(null);
			}
			
			StartCoroutine(WaitForScanBeforeRoomSwitch());
		}
	}

	private IEnumerator WaitForScanBeforeRoomSwitch()
	{
		LogService.Log("Hub", "Room Transition: WaitForScanBeforeRoomSwitch - Start");
		while (AstarPath.active.isScanning || NetActorSystem.IsPathfindingMarkedForScan)
		{
			yield return null;
		}
		LogService.Log("Hub", "Room Transition: WaitForScanBeforeRoomSwitch - Finished");
		var cb = m_RoomSwitchedCallback;
		m_RoomSwitchedCallback = (object a) => {  };
		var callbackObject = m_RoomSwitchedCallbackObject;
		m_RoomSwitchedCallbackObject = null;
		if (cb != null)
		{
			cb.AttemptInvoke(callbackObject);
		}
		else
		{
			LogService.Log("Hub", "Room Transition: m_RoomSwitchedCallback is null", UnityEngine.Color.red);
			BlendScreen();
		}
	}
	#endregion

	#region Refreshing Scene
	private void OnSceneRefresh(Dictionary<string, System.Object> lJsonData)
	{
		StartCoroutine(OnSceneRefreshCoroutine(lJsonData));
	}
	
	private IEnumerator OnSceneRefreshCoroutine(Dictionary<string, System.Object> lJsonData)
	{
		m_RefreshScene = false;
		if (lJsonData.GetValidEntry("s", out string scene) && scene.Equals("private"))
		{
			BlendScreen(false, 1.0f, OnSceneRefreshAccessKick);
			yield break;
		}

		if (lJsonData.ContainsKey("a") == true && lJsonData["a"] is Dictionary<string, System.Object>)
		{
			if (Services.Ref.AvaBeatsManager.Exists)
			{
				Services.AvaBeatsManager.HideAvaBeatsStationsUI();
			}
			m_RefreshedArea = Area.GenerateAreaFromSmartFox((Dictionary<string, object>)lJsonData["a"]);
			if (m_RefreshedArea.header.activeRooms.Length != Services.Apartment.HeaderData.activeRooms.Length)
			{
				Services.Apartment.HeaderData.activeRooms = m_RefreshedArea.header.activeRooms;
				Services.Apartment.UpdateInteractionNodes();
			}
			var currentLayout = m_CurrentArea.GetLayoutDataAsJsonString();
			var refreshedLayout = m_RefreshedArea.GetLayoutDataAsJsonString();
			if (currentLayout.Equals(refreshedLayout) == false)
			{
				if (m_RefreshedArea.IsOwned() == false)
				{
					if (PlayerLocationHandler.IsInDressingRoom() == false)
					{
						BlendScreen(false, 1.0f, OnSceneRefreshReady);
					}
					else
					{
						if (m_WaitForRefreshCoroutine == null)
						{
							m_WaitForRefreshCoroutine = StartCoroutine(WaitForRefreshReady());
						}
					}
				}
				else
				{
					yield return Services.Shop.RefreshApartmentFurnitureList(m_RefreshedArea);
				}
				m_CurrentArea = m_RefreshedArea;
			}
		}
		GetAreaAuxDataField();
	}

	private IEnumerator WaitForRefreshReady()
	{
		var refreshing = false;
		var done = false;
		
		System.Action onMovedToScene = () =>
		{
			refreshing = true;
		};
		
		System.Action onMovedToDressingRoom = () =>
		{
			refreshing = false;
		};
		
		Main.MovedPlayerToSceneEventHandler += onMovedToScene;
		Main.MovedPlayerToDressingRoomEventHandler += onMovedToDressingRoom;
		
		while (done == false)
		{
			while (refreshing == false)
			{
				yield return null;
			}

			yield return null;
			
			if (refreshing)
			{
				done = true;
			}
		}
		Main.MovedPlayerToSceneEventHandler -= onMovedToScene;
		Main.MovedPlayerToDressingRoomEventHandler -= onMovedToDressingRoom;
		
		m_WaitForRefreshCoroutine = null;
		OnSceneRefreshReady();
	}
	
	private void OnSceneRefreshReady()
	{
		if (IsOnline && m_RefreshedArea.areaId == m_GamePlayData.m_AreaId)
		{
			if (!Services.UIManager.IsActive<Panel_LoadingScreen>() && m_RefreshScenePopup == null)
			{
				m_RefreshScenePopup = PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, string.Empty, Brivator.Localisation.GetText("SFSInfoRefreshScene"), RefreshScenePopupCallback);
			}

			var sceneConfigData = m_RefreshedArea.layoutDict;
			Services.Main.m_SceneConfigData = sceneConfigData;
			
			//The level config data is shared, we need to tell the scene manager the latest layout
			Services.Apartment.SetZoneData(Services.Main.m_SceneConfigData, OnSceneRefreshZoneLoadedCallback);
			
			//Signal to all the controllers they need to reset their states
			foreach (var kvp in m_ActionControllerCollection)
			{
				kvp.Value.Reset();
			}

			foreach (var kvp in m_ActorControllerCollection)
			{
				kvp.Value.Reset();
			}

			Services.Main.ForceResetLiveAvakin();

			RequestAllActionData();
			RequestAllMasterSyncActionData();

			if (m_RefreshedArea != null)
			{
				m_CurrentArea = m_RefreshedArea;
				m_RefreshedArea = null;
			}

			if (PhotoModeHelper.HasInstance)
			{
				PhotoModeHelper.Instance.PathIndicator = null;
			}
			Services.GameStateManager.PopExact<State_PhotoMode>();
			Services.GameStateManager.PopExact<State_PhotoViewer>();
			OnSceneRefreshReadyEvent?.Invoke();
		}
		else
		{
			if (m_RefreshedArea != null)
			{
				m_CurrentArea = m_RefreshedArea;
				m_RefreshedArea = null;
			}
			BlendScreen(true, 0.1f);
		}
	}

	private void OnSceneRefreshAccessKick()
	{
		PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, string.Empty, Brivator.Localisation.GetText("SFSAdminPrivateScene"), () =>
		{
			BlendScreen(true, 0.1f);
			Services.Main.ExitScene(OnSceneExitFinished).Forget();
		});
	}
	
	public void OnSceneRefreshZoneLoadedCallback()
	{
		Services.Apartment.ApplyUserObjectIndexing();

		PetkinManager.GeneratePetkins();

		PlacementSystem.SetColliderVisibilityAndTriggerState(PlacementSystem.eColliderVisibility.CollidersExcludeFloor, true);
		
		//Scan the Level and complete the actions
		if (!AstarPath.active.isScanning)
		{
			AstarPath.OnLatePostScan += OnSceneRefreshScanFinished;
			Services.Apartment.RunPathFindingScan();
		}
		else
		{
			AstarPath.OnLatePostScan += OnSceneRefreshWaitScanFinished;
		}
		
		if (Services.Ref.UILiveHUD.Exists)
		{
			Services.UILiveHUD.OnSceneRefreshed();
		}

		if (Services.Ref.AvaBeatsManager.Exists)
		{
			Services.AvaBeatsManager.RefreshSpawnCount();
		}

		Services.Main.ExitLoading();
	}

	private void OnSceneRefreshWaitScanFinished(AstarPath lPath)
	{
		LogService.Log(DEBUGVU_PAGE, "Path Scan Finished and waiting");
		AstarPath.OnLatePostScan -= OnSceneRefreshWaitScanFinished;
		AstarPath.OnLatePostScan += OnSceneRefreshScanFinished;
		Services.Apartment.RunPathFindingScan();
	}
	
	private void OnSceneRefreshScanFinished(AstarPath lPath)
	{
		LogService.Log(DEBUGVU_PAGE, "Path Scan Finished");
		AstarPath.OnLatePostScan -= OnSceneRefreshScanFinished;
		Services.Apartment.ApplySceneRoom();
		PlacementSystem.SetColliderVisibilityAndTriggerState(PlacementSystem.eColliderVisibility.Interaction, true);
		BlendScreen(true, 1.0f);
	}
	#endregion
	
	#region Entering Scene
	private void OnSceneEnterTimeout(Brivator.Timer lTimer)
	{
		if (lTimer != null)
		{
			lTimer.Remove();
			lTimer = null;
		}
		
		ClientState = eClientState.InScene;
		AreaCallback cb = m_SceneEnteredCallback;
		var callbackObject = m_SceneEnteredCallbackObject;
		m_SceneEnteredCallback = (a, b, c, d, e, f) => {  };
		m_SceneEnteredCallbackObject = null;
		if (m_SceneEnteredTimer != null)
		{
			m_SceneEnteredTimer.Remove();
			m_SceneEnteredTimer = null;
		}
		cb?.Invoke(null, false, "", null, null, callbackObject);
	}

	private static void OnSceneExitFinished()
	{
		Services.Main.EnterFrontend();
	}
	#endregion

	public bool CreateNodeChatGroup(ChatGroup chatGroup, CreateNodeChatGroupCallback lCallBack)
	{
		var result = false;
		if (IsOnline)
		{
			var request = new SFSRequest(eSFSRequestType.CREATE_NODE_CHAT_GROUP, (lRequestType, lResult, lJSON) =>
			{
				if (lCallBack != null)
					lCallBack(chatGroup, lResult == eSFSCallbackResult.OK);
			});

			SmartFoxWrapper.SendXt("chat", "chg", new Hashtable
			{
				{
					"rID",
					request.requestID
				},
				{
					"ID",
					chatGroup.ID
				},
				{
					"nds",
					chatGroup.SeatIDList()
				},
				{ 
					"t",
					"n"		//"node"
				}
			});

			result = true;
		}

		return result;
	}

	public void SendChatMsg(string lMsg)
	{
		SendChatMsg(lMsg, "");
	}
	
	public void SendChatMsg(string lMsg, string lNodeGroupChatID)
	{
		if (IsOnline && ClientState == eClientState.InScene)
		{
			if (!Brivator.Commands.SlashCommands.HandleTextBasedActions(ref lMsg))
			{
				if (Services.Ref.UIManager.Exists && GARRAREX.Services.UIManager.EmojiHandler != null && GARRAREX.Services.UIManager.EmojiHandler.IsInitialized && GARRAREX.Services.UIManager.EmojiHandler.IsEnabled)
				{
					lMsg = GARRAREX.Services.UIManager.EmojiHandler.ConvertEmoticons(lMsg);
				}
				
				if (Globals.ClientSideChatFiltering)
				{
					lMsg = Brivator.ProfanityFilter.Censor(lMsg);
				}
				
				var msgJson = new Dictionary<string, System.Object>()
				{
					{ "n", Services.User.Nickname },	//nickname
					{ "m", lMsg },	//message
					{ "h", GARRAREXMath.ColorToInt(LifeSettings.ChatColour) },	//head color
					{ "c", GARRAREXMath.ColorToInt(LifeSettings.ChatColour) },	//text color
					{ "cg", lNodeGroupChatID }, //node chat id
					{ "o", ToDoubleArray(LiveAvatar.transform.position) }, //position
					{ "r", ToDoubleArray(LiveAvatar.transform.eulerAngles) } //rotation | track anchor player for conversation engagement
				};

				Services.GARRAREXMetrics.IncrementAppMetric(Brivator.Metrics.UAMetricTypes.ChatMessages);
		  
				Valmetix.VoiceMemo.AddTo(msgJson);

				SmartFoxWrapper.Send(LifeCompression.EncodeBase64(ChatMsgJsonWriter.Serialize(msgJson)));
			}
		}
	}
	
	public void SendPrivateChatMsg(string lMsg, string lUsername)
	{
		if (IsOnline && ClientState == eClientState.InScene)
		{
			if (!Brivator.Commands.SlashCommands.HandleTextBasedActions(ref lMsg))
			{
				if (PrivacySettings.PrivateMessageCanWeSendReceiveMessage(lUsername) == false)
				{
					return;
				}

				if (Services.Ref.UIManager.Exists && GARRAREX.Services.UIManager.EmojiHandler != null && GARRAREX.Services.UIManager.EmojiHandler.IsInitialized && GARRAREX.Services.UIManager.EmojiHandler.IsEnabled)
				{
					lMsg = GARRAREX.Services.UIManager.EmojiHandler.ConvertEmoticons(lMsg);
				}
				
				if (Globals.ClientSideChatFiltering)
				{
					lMsg = Brivator.ProfanityFilter.Censor(lMsg);
				}
				
				var msgJson = new Dictionary<string, System.Object>()
				{
					{ "n", Services.User.Nickname },	//nickname
					{ "m", lMsg },	//message
					{ "h", GARRAREXMath.ColorToInt(LifeSettings.ChatColour) },	//head color
					{ "c", GARRAREXMath.ColorToInt(LifeSettings.ChatColour) },	//text color
					{ "o", ToDoubleArray(LiveAvatar.transform.position)}, //position
					{ "r", ToDoubleArray(LiveAvatar.transform.eulerAngles) } //rotation | track anchor player for conversation engagement
				};

				var user = SmartFoxWrapper.CurrentRoom.GetUser(lUsername);
				if (user != null)
				{
					Services.GARRAREXMetrics.IncrementAppMetric(Brivator.Metrics.UAMetricTypes.ChatMessages);
					
					Valmetix.VoiceMemo.AddTo(msgJson);

					lMsg  = LifeCompression.EncodeBase64(ChatMsgJsonWriter.Serialize(msgJson));
					SmartFoxWrapper.SendPrivate(lMsg, user.GetId());
				}
			}
		}
	}
	
	public void RequestChatHistory()
	{
		if (IsOnline)
		{
			if (ClientState == eClientState.InScene || ClientState == eClientState.SwitchingRoom)
			{
				SmartFoxWrapper.SendXt("chat", "ch");
			}
		}
	}
}
