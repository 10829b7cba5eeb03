using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Norravik.Smartfox;
using Smartfox;
using SmartFoxClientAPI.Data;
using UnityEngine;

/// <summary>
/// LifeClient's room: the travel requests and their answers (the processors the scene's server
/// replies go to), the users of the room and their variables, the avatars' action controllers,
/// and the timers and screen blends around entering, switching and leaving.
/// </summary>
public partial class LifeClient
{
	public enum eSceneListResponse
	{
		Success,
		Partial,
		Failure,
	}

	public enum eDailyGemMode
	{
		ClientSide,
		ServerSide,
	}

	public delegate void SceneListCallback(List<Area> lAreas, eSceneListResponse lResponse, Dictionary<string, object> lJsonData, object lObject);
	public delegate void AreaCallback(Area lArea, bool lSuccess, string lError, string lErrorLocalised, Dictionary<string, object> lJsonData, object lObject);
	public delegate void CreateNodeChatGroupCallback(ChatGroup lGroup, bool lSuccess);

	/// <summary>Something that must be ready before the scene shows (see SetMessageHandlersSceneReady).</summary>
	public interface ISceneMessageHandler
	{
		IFuture OnSceneReady();
	}

	/// <summary>Seconds the server has to answer a join before it counts as failed.</summary>
	public float m_SceneEnterTimeout = 20f;

	/// <summary>The user variable that carries a player's avatar config (its JSON) to the others in the room.</summary>
	public const string AVATAR_CONFIG_VARIABLE = "ac";

	/// <summary>Screen blends run (a debug switch, off unless set: the drawer refuses apartment editing while it is on); off, BlendScreen calls back at once.</summary>
	public static bool BlendEnabled;

	public Area m_CurrentArea;
	public Action<LifeUserData> UserDataChangeCallback;
	public event Action OnSceneRefreshReadyEvent;

	public LiveAvatarContainer LiveAvatar { get; set; }
	public eDailyGemMode DailyGemMode { get; private set; }
	public bool ActorsReady { get; set; }

	private readonly LifeGamePlayData m_GamePlayData = new LifeGamePlayData();
	private readonly Dictionary<string, LifeUserData> m_UserDataCollection = new Dictionary<string, LifeUserData>();
	private readonly Dictionary<string, ActionController> m_ActionControllerCollection = new Dictionary<string, ActionController>();
	private readonly Dictionary<string, ActorController> m_ActorControllerCollection = new Dictionary<string, ActorController>();
	private readonly List<ISceneMessageHandler> m_MessageHandlers = new List<ISceneMessageHandler>();
	private readonly Dictionary<string, List<ServerVariable>> m_UserVariableBindings = new Dictionary<string, List<ServerVariable>>();
	private readonly Dictionary<string, Action<Hashtable>> m_UserVariableListeners = new Dictionary<string, Action<Hashtable>>();
	private readonly Queue<Dictionary<string, object>> m_PendingActionData = new Queue<Dictionary<string, object>>();

	private Area m_RefreshedArea;
	private bool m_RefreshScene;
	private bool m_SceneReady;
	private bool m_JoinInProgress;
	private int m_DispatchPauses;
	private bool m_Blending;
	private Coroutine m_WaitForRefreshCoroutine;
	private object m_RefreshScenePopup;

	private SceneListCallback m_SceneListCallback;
	private object m_SceneListCallbackObject;
	private int m_SceneListExpectedCount = -1;

	private AreaCallback m_SceneEnteredCallback;
	private object m_SceneEnteredCallbackObject;
	private Brivator.Timer m_SceneEnteredTimer;
	private Brivator.Timer m_StateRecievedTimer;

	private Action<object> m_RoomSwitchedCallback;
	private object m_RoomSwitchedCallbackObject;
	private Brivator.Timer m_RoomSwitchTimeOut;

	partial void SetSceneProcessors(SmartFoxConnection lConnection)
	{
		lConnection.SetProcessor("rr", OnRequestSceneResponse);
		lConnection.SetProcessor("rf", OnRequestSceneResponse);
		lConnection.SetProcessor("ri", OnRequestSceneResponse);
		lConnection.SetProcessor("rrr", OnRequestSceneResponse);
		lConnection.SetProcessor("ad", OnSceneAreaDataRecieved);
		lConnection.SetProcessor("rl", OnPotentialSceneDataRecieved);
		lConnection.SetProcessor("srs", OnSceneRoomSwitched);
		lConnection.SetProcessor("rk", OnSceneKick);
		lConnection.SetProcessor("rs", OnSceneRefresh);
		lConnection.SetProcessor("io", OnInteractionOfferedReceived);
		lConnection.SetProcessor("if", OnInteractionFinalisedReceived);
		lConnection.SetProcessor("chg", lJsonData => SFSRequest.Complete(lJsonData));
		lConnection.SetProcessor("crx", OnChatReactions);
		SetAuxDataProcessors(lConnection);
	}

	partial void OnSceneStatus(StatusEvent lEvent)
	{
		switch (lEvent)
		{
			case StatusEvent.ENTERING_SCENE:
				m_SceneReady = false;
				m_JoinInProgress = false;
				ActorsReady = true;
				m_SceneNavigationMethods.Clear();
				PublishAvatarConfig();
				RefreshUserData();
				PrepareRoomMusic();
				break;
			case StatusEvent.FAILED_TO_ACQUIRE_TOKEN:
			case StatusEvent.FAILED_TO_CONNECT:
			case StatusEvent.LOGIN_FAILED:
			case StatusEvent.ALREADY_LOGGED_IN:
			case StatusEvent.CONNECTION_LOST:
				// A join that the connection's failure ends is reported with the failure's name.
				if (m_JoinInProgress)
				{
					m_JoinInProgress = false;
					ConnectionEvents.SendFailure(lEvent.ToString().ToLowerInvariant());
				}
				// A connection lost in a room (an app state past the front end) ends it as a failed room
				// switch does (OnSceneRoomSwitched): the client leaves, and the front end comes back once
				// the player confirms.
				else if (lEvent == StatusEvent.CONNECTION_LOST && Services.Main.AppState > Main.eAppState.Frontend)
				{
					Disconnect().Forget();
					PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.SfsErrorConnectionFailedTitle.Localise(), LocalisationKeys.SfsErrorConnectionFailedDesc.Localise(), () => Services.Main.ExitScene(Services.Main.EnterFrontend).Forget());
				}
				break;
			case StatusEvent.DISCONNECTED:
			case StatusEvent.LEFT_SCENE:
				m_SceneReady = false;
				m_UserDataCollection.Clear();
				DestroyRemoteAvatars();
				SFSRequest.FailAll();
				break;
		}
	}

	partial void OnSceneUserJoined(string lUserId)
	{
		if (int.TryParse(lUserId, out int id))
		{
			User user = SmartFoxWrapper.CurrentRoom?.GetUser(id);
			if (user != null)
			{
				UpdateUserData(user, user.GetVariables());
				CreateRemoteAvatar(user);
			}
		}
	}

	partial void OnSceneUserLeft(string lSouqaId)
	{
		if (lSouqaId != Services.User.SouqaID && GetActionController(lSouqaId) is ActionController left)
		{
			// Gone at once from the context menu (its interaction unregisters as it is disabled), not at the frame's end.
			left.gameObject.SetActive(false);
			Destroy(left.gameObject);
		}
		m_UserDataCollection.Remove(lSouqaId);
		m_ActionControllerCollection.Remove(lSouqaId);
		if (m_UserVariableBindings.TryGetValue(lSouqaId, out var bindings))
		{
			foreach (var binding in bindings)
				binding.SetValue(null);
		}
	}

	partial void GetLiveAvatarTransform(ref Transform lTransform)
	{
		if (LiveAvatar != null)
			lTransform = LiveAvatar.transform;
	}

	partial void OnSceneRemoteActions(string lSouqaId, LifeAction[] lActions)
	{
		if (m_DispatchPauses > 0 || !m_SceneReady)
		{
			var data = new Dictionary<string, object> { { "u", lSouqaId }, { "actions", lActions } };
			m_PendingActionData.Enqueue(data);
			return;
		}
		if (m_ActionControllerCollection.TryGetValue(lSouqaId, out ActionController controller) && controller != null)
			controller.QueueAction(lActions);
	}

	/// <summary>Asks the server for areas (see SmartFoxConnection.RequestSceneList); the answer goes to lCallback.</summary>
	public void RequestSceneList(string lScenePath, string lFilter, int lLimit, int lOffset, SceneListCallback lCallback, object lObject = null, bool lIncludeHidden = false)
	{
		m_SceneListCallback = lCallback;
		m_SceneListCallbackObject = lObject;
		m_SceneListExpectedCount = -1;
		var friends = new List<string>(Brivator.FriendsManager.FriendsCount);
		foreach (var friend in Brivator.FriendsManager.FriendsList)
			friends.Add(friend.SouqaID);
		m_Connection?.RequestSceneList(lScenePath, lFilter, lLimit, lOffset, lIncludeHidden, friends.ToArray());
	}

	/// <summary>Asks the server for the areas with these ids; the answer goes to lCallback (Partial when some are missing).</summary>
	public void RequestSceneDetails(int[] lAreaIds, SceneListCallback lCallback, object lObject = null)
	{
		m_SceneListCallback = lCallback;
		m_SceneListCallbackObject = lObject;
		m_SceneListExpectedCount = lAreaIds.Length;
		m_Connection?.RequestSceneDetails(lAreaIds, false);
	}

	/// <summary>
	/// Travels: the connection logs in if it must and sends the join; the answer ("ad", or an
	/// error) goes to lCallback, or a failure after m_SceneEnterTimeout seconds; then the
	/// apartment loads the area entered (Apartment.EnterArea).
	/// </summary>
	public void EnterScene(JoinData lJoinData, AreaCallback lCallback, object lObject = null)
	{
		// The traveller hears first; then the apartment loads the area entered, or reports the failure.
		m_SceneEnteredCallback = (lArea, lSuccess, lError, lErrorLocalised, lJsonData, lCallbackObject) =>
		{
			lCallback?.Invoke(lArea, lSuccess, lError, lErrorLocalised, lJsonData, lCallbackObject);
			Services.Apartment.EnterArea(lArea, lSuccess);
		};
		m_SceneEnteredCallbackObject = lObject;
		if (m_SceneEnteredTimer != null)
			m_SceneEnteredTimer.Remove();
		m_SceneEnteredTimer = new Brivator.Timer(m_SceneEnterTimeout, new Brivator.Timer.OnTimeElapsedDelegate(OnSceneEnterTimeout), Brivator.Timer.eMode.TimeDelta);
		m_SceneEnteredTimer.Start();
		ClientState = eClientState.EnteringScene;
		m_JoinInProgress = true;
		m_Connection.JoinArea(lJoinData, false);
	}

	public void SetMessageHandler(ISceneMessageHandler lHandler)
	{
		if (lHandler != null && !m_MessageHandlers.Contains(lHandler))
			m_MessageHandlers.Add(lHandler);
	}

	public void PauseDispatch()
	{
		m_DispatchPauses++;
	}

	public void ResumeDispatch()
	{
		if (m_DispatchPauses > 0)
			m_DispatchPauses--;
		if (m_DispatchPauses == 0)
			DispatchActionData();
	}

	/// <summary>Hands on the other players' actions held while the scene was not ready or dispatch paused.</summary>
	private void DispatchActionData()
	{
		while (m_DispatchPauses == 0 && m_SceneReady && m_PendingActionData.Count > 0)
		{
			var data = m_PendingActionData.Dequeue();
			OnSceneRemoteActions((string)data["u"], (LifeAction[])data["actions"]);
		}
	}

	/// <summary>Asks for every player's last actions and every actor of the room.</summary>
	private void RequestAllActionData()
	{
		SmartFoxWrapper.SendXt("me", "naa");
	}

	private void RequestAllMasterSyncActionData()
	{
		SmartFoxWrapper.SendXt("me", "pqa_all");
	}

	private void RequestInteractionDefs()
	{
		SmartFoxWrapper.SendXt("me", "idef");
	}

	private void GetAreaAuxDataField()
	{
		if (m_CurrentArea != null)
			SmartFoxWrapper.SendXt("me", "aux", new Hashtable { { "id", m_CurrentArea.areaId } });
	}

	public ActionController GetActionController(string lSouqaId)
	{
		return lSouqaId != null && m_ActionControllerCollection.TryGetValue(lSouqaId, out ActionController controller) ? controller : null;
	}

	public bool TryGetActionController(string lSouqaId, out ActionController lController)
	{
		lController = GetActionController(lSouqaId);
		return lController != null;
	}

	/// <summary>The room's action controllers, the player's own first (photo mode's hide list skips the first as the player's).</summary>
	public ActionController[] GetAllActionControllers()
	{
		return m_ActionControllerCollection.OrderBy(pair => pair.Key != Services.User.SouqaID).Select(pair => pair.Value).ToArray();
	}

	public ActorController GetActorController(string lName)
	{
		return lName != null && m_ActorControllerCollection.TryGetValue(lName, out ActorController controller) ? controller : null;
	}

	public ICollection<ActorController> GetAllActorControllers() => m_ActorControllerCollection.Values;

	/// <summary>The user's avatar in the room; null when they have none here.</summary>
	public GameObject GetUser(string lSouqaId)
	{
		ActionController controller = GetActionController(lSouqaId);
		return controller != null ? controller.gameObject : null;
	}

	public LifeUserData GetUserData(string lSouqaId)
	{
		return lSouqaId != null && m_UserDataCollection.TryGetValue(lSouqaId, out LifeUserData data) ? data : null;
	}

	public LifeUserData GetLocalUserData() => GetUserData(Services.User.SouqaID);

	/// <summary>A user variable of a user in the room, as T; lDefault when unset or of another kind.</summary>
	public T GetUserVar<T>(string lSouqaId, string lKey, T lDefault)
	{
		User user = SmartFoxWrapper.CurrentRoom?.GetUser(lSouqaId);
		if (user == null)
			return lDefault;
		var variables = new Dictionary<string, object>();
		foreach (DictionaryEntry entry in user.GetVariables())
			variables[entry.Key.ToString()] = entry.Value;
		variables.GetValidEntry(lKey, out T value, lDefault);
		return value;
	}

	/// <summary>A server variable following a user variable of a user in the room.</summary>
	public ServerVariable CreateUserVariableBinding(string lSouqaId, string lKey)
	{
		var binding = new ServerVariable(lKey);
		if (!m_UserVariableBindings.TryGetValue(lSouqaId, out var bindings))
			m_UserVariableBindings[lSouqaId] = bindings = new List<ServerVariable>();
		bindings.Add(binding);
		User user = SmartFoxWrapper.CurrentRoom?.GetUser(lSouqaId);
		if (user != null)
			binding.SetValue(user.GetVariables()[lKey]);
		return binding;
	}

	public void DestroyServerVariable(ServerVariable lVariable)
	{
		if (lVariable == null)
			return;
		foreach (var bindings in m_UserVariableBindings.Values)
			bindings.Remove(lVariable);
		lVariable.Dispose();
	}

	/// <summary>lListener hears the changed variables of that user.</summary>
	public void RegisterUserVariableListener(string lSouqaId, Action<Hashtable> lListener)
	{
		m_UserVariableListeners.TryGetValue(lSouqaId, out Action<Hashtable> listeners);
		m_UserVariableListeners[lSouqaId] = listeners + lListener;
	}

	public void DeregisterUserVariableListener(string lSouqaId, Action<Hashtable> lListener)
	{
		if (m_UserVariableListeners.TryGetValue(lSouqaId, out Action<Hashtable> listeners))
			m_UserVariableListeners[lSouqaId] = listeners - lListener;
	}

	/// <summary>The sender's display name: the room's record of them, else the message's "n".</summary>
	public string ExtractUserName(string lSouqaId, Dictionary<string, object> lData)
	{
		LifeUserData data = GetUserData(lSouqaId);
		if (data != null && !string.IsNullOrEmpty(data.DisplayName))
			return data.DisplayName;
		lData.GetValidEntry("n", out string name, lSouqaId);
		return name;
	}

	/// <summary>The version of a feature a user's client has ("ft" variable); 0 when unknown.</summary>
	public int GetUserFeatureVersion(string lSouqaId, string lFeature)
	{
		var features = GetUserVar<Dictionary<string, object>>(lSouqaId, "ft", null);
		if (features == null)
			return 0;
		features.GetValidEntry(lFeature, out int version, 0);
		return version;
	}

	/// <summary>Reads every user of the room again, as if they had all just changed.</summary>
	public void TriggerSFSUserChanged()
	{
		RefreshUserData();
	}

	private void RefreshUserData()
	{
		Room room = SmartFoxWrapper.CurrentRoom;
		if (room == null)
			return;
		foreach (User user in room.Users)
		{
			UpdateUserData(user, user.GetVariables());
			CreateRemoteAvatar(user);
		}
	}

	/// <summary>The others in the room build the player's avatar from its config, set as a user variable.</summary>
	private void PublishAvatarConfig()
	{
		Brivator.AvakinConfig config = Services.User.CurrentConfig?.Config;
		if (config != null)
			SmartFoxWrapper.Client.SetUserVariables(new Hashtable { { AVATAR_CONFIG_VARIABLE, config.CreateJsonAvakin(true, true) } });
	}

	/// <summary>The avatar config another user of the room publishes (the default avakin without one).</summary>
	private static Brivator.AvakinConfig PublishedConfig(User lUser)
	{
		var config = new Brivator.AvakinConfig(new Brivator.AvakinConfigJson(lUser.GetVariables()[AVATAR_CONFIG_VARIABLE] as string));
		config.SetState(Brivator.AvakinConfig.VisibilityState.Reset);
		return config;
	}

	/// <summary>
	/// Builds the avatar of another user of the room from the config they publish (the default
	/// avakin without one), under the scene's actors, and gives it its controller and name tag.
	/// </summary>
	private void CreateRemoteAvatar(User lUser)
	{
		string souqaId = lUser.GetName();
		if (souqaId == Services.User.SouqaID || GetActionController(souqaId) != null)
			return;
		string nickName = GetUserData(souqaId)?.DisplayName ?? souqaId;
		// The avatar is the room's at once, built in place: what comes with its user (his pet) finds and links to it,
		// and it goes with him (or the room) as the others do, built or not.
		GameObject avakin = Brivator.Avakin.CreateFromConfig(Brivator.AvakinController.eAvatarType.RemoteNonPlayer, PublishedConfig(lUser), souqaId, QualityOptions.LiveAvakinOthers, "Default", 25, null, false, "avakin_" + souqaId);
		avakin.name = "Avakin_" + souqaId;
		avakin.transform.SetParent(Services.Main.GetActorObjectsRoot());
		ActionController controller = avakin.GetOrAddComponent<ActionController>();
		controller.AvakinController = avakin.GetComponent<Brivator.AvakinController>();
		controller.AnimationController = avakin.GetOrAddComponent<AnimationController>();
		controller.NickName = nickName;
		RegisterActionController(souqaId, controller);
		AddAvakinInteractions(avakin, souqaId, nickName);
	}

	/// <summary>The other users' avatars go with the room.</summary>
	private void DestroyRemoteAvatars()
	{
		foreach (ActionController controller in GetAllActionControllers())
		{
			if (controller != null && controller.SouqaId != Services.User.SouqaID)
			{
				m_ActionControllerCollection.Remove(controller.SouqaId);
				Destroy(controller.gameObject);
			}
		}
	}

	private void UpdateUserData(User lUser, Hashtable lChanged)
	{
		string souqaId = lUser.GetName();
		if (!m_UserDataCollection.TryGetValue(souqaId, out LifeUserData data))
		{
			data = new LifeUserData(souqaId);
			m_UserDataCollection.Add(souqaId, data);
		}
		data.Controller = GetActionController(souqaId);
		data.Update(lUser.GetVariables());
		// A new look another user publishes (his outfit saved) dresses his avatar again.
		if (lChanged != null && lChanged.ContainsKey(AVATAR_CONFIG_VARIABLE) && souqaId != Services.User.SouqaID && data.Controller != null && data.Controller.AvakinController != null)
		{
			data.Controller.AvakinController.SetConfig(PublishedConfig(lUser), true);
		}

		if (m_UserVariableBindings.TryGetValue(souqaId, out var bindings))
		{
			foreach (var binding in bindings)
			{
				if (lChanged.ContainsKey(binding.Key))
					binding.SetValue(lUser.GetVariables()[binding.Key]);
			}
		}
		if (m_UserVariableListeners.TryGetValue(souqaId, out Action<Hashtable> listeners))
			listeners?.Invoke(lChanged);
		UserDataChangeCallback?.Invoke(data);
	}

	/// <summary>The client is the game's LifeClient service while it lives.</summary>
	private void Awake()
	{
		ServiceLocator.Instance.RegisterInstance(this);
	}

	private void Start()
	{
		Services.SmartFoxWrapper.OnUserVariablesUpdate += UpdateUserData;
	}

	private void OnDestroy()
	{
		if (Services.Ref.SmartFoxWrapper.Exists)
		{
			Services.SmartFoxWrapper.OnUserVariablesUpdate -= UpdateUserData;
			m_Connection?.Disconnect();
		}
		ServiceLocator.Instance.UnregisterInstance(this);
	}

	private void OnStateTimerExpired(Brivator.Timer lTimer)
	{
		lTimer?.Remove();
		m_StateRecievedTimer = null;
		// The room's actors should have come by now: ask for them again.
		if (IsOnline && ClientState != eClientState.InScene)
			RequestAllActionData();
	}

	private void TransitionRoomSwitchTimeOut(Brivator.Timer lTimer)
	{
		lTimer?.Remove();
		m_RoomSwitchTimeOut = null;
		if (ClientState != eClientState.SwitchingRoom)
			return;
		LogService.LogError("Hub", "Room Transition: no answer to the room switch");
		ClientState = eClientState.InScene;
		m_RoomSwitchedCallback = null;
		m_RoomSwitchedCallbackObject = null;
		BlendScreen();
	}

	private void RefreshScenePopupCallback()
	{
		m_RefreshScenePopup = null;
	}

	private void DismissLoadingScreen()
	{
		if (Services.UIManager.IsActive<Panel_LoadingScreen>())
			Services.UIManager.Pop<Panel_LoadingScreen>();
	}

	/// <summary>
	/// Fades the screen in (lFadeIn) or out over lDuration seconds, then calls lOnDone; with blends
	/// off, lOnDone runs at once.
	/// </summary>
	private void BlendScreen(bool lFadeIn = true, float lDuration = 1f, Action lOnDone = null)
	{
		if (!BlendEnabled || lDuration <= 0f)
		{
			lOnDone?.Invoke();
			return;
		}
		StartCoroutine(Blend(lDuration, lOnDone));
	}

	private IEnumerator Blend(float lDuration, Action lOnDone)
	{
		m_Blending = true;
		yield return new WaitForSeconds(lDuration);
		m_Blending = false;
		lOnDone?.Invoke();
	}

	private async UniTask WaitForFadeOut()
	{
		while (m_Blending)
			await UniTask.Yield();
	}

	/// <summary>Leaves the room and the server.</summary>
	public async UniTask Disconnect()
	{
		ClientState = eClientState.Offline;
		m_Connection?.Disconnect();
		NetActorSystem?.OnDisconnect();
		// The connection's events are unhooked before it closes, so its DISCONNECTED is taken here: the
		// room's users go, their avatars with them (and their entries of the context menu).
		OnSceneStatus(StatusEvent.DISCONNECTED);
		await UniTask.Yield();
		OnDisconnected?.Invoke();
	}
}

public partial class LifeClient
{
	private Action<ActionController> m_NewActionControllerListeners;

	/// <summary>lListener hears of each avatar controller that joins the room from now on.</summary>
	public void AddNewActionControllerListener(Action<ActionController> lListener)
	{
		m_NewActionControllerListeners += lListener;
	}

	public void RemoveNewActionControllerListener(Action<ActionController> lListener)
	{
		m_NewActionControllerListeners -= lListener;
	}

	/// <summary>An avatar of the room now has its controller (its user's data points at it) and its name tag.</summary>
	public void RegisterActionController(string lSouqaId, ActionController lController)
	{
		if (string.IsNullOrEmpty(lSouqaId) || lController == null)
			return;
		lController.SouqaId = lSouqaId;
		// Each avatar of the room carries its name tag (on the name tags panel, opened with the first).
		if (lController.NameTag == null)
		{
			Panel_NameTags nameTags = Services.UIManager.Get<Panel_NameTags>() ?? Services.UIManager.Push<Panel_NameTags>(null, eShowType.SHOW, eLetterboxStyle.NONE, string.Empty, false);
			lController.NameTag = nameTags.CreateNameTag(lSouqaId, lController.NickName, lController.transform, false, lController.ProcessedNickName);
		}
		m_ActionControllerCollection[lSouqaId] = lController;
		if (m_UserDataCollection.TryGetValue(lSouqaId, out LifeUserData data))
			data.Controller = lController;
		m_NewActionControllerListeners?.Invoke(lController);
	}

	/// <summary>The player's own avatar takes its place among the room's controllers.</summary>
	public void SetActionControllers()
	{
		if (LiveAvatar != null && LiveAvatar.Action != null)
			RegisterActionController(Services.User.SouqaID, LiveAvatar.Action);
	}

	public void ResumeActionControllers()
	{
		foreach (var controller in m_ActionControllerCollection.Values)
		{
			if (controller != null)
				controller.Resume();
		}
	}

	/// <summary>The player's avatar stops what it does and what it was to do.</summary>
	public void StopAvatar()
	{
		if (LiveAvatar != null && LiveAvatar.Action != null)
			LiveAvatar.Action.ResetBehaviour();
	}

	/// <summary>The user's controller once it exists, or null after lTimeout seconds.</summary>
	public async UniTask<ActionController> AwaitActionController(string lSouqaId, float lTimeout)
	{
		float end = Time.realtimeSinceStartup + lTimeout;
		ActionController controller;
		while ((controller = GetActionController(lSouqaId)) == null && Time.realtimeSinceStartup < end)
			await UniTask.Yield();
		return controller;
	}

	public UniTask<ActionController> WaitForActionController(string lSouqaId, float lTimeout)
	{
		return AwaitActionController(lSouqaId, lTimeout);
	}
}
