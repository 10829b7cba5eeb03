using System;
using System.Collections;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using Norravik.Smartfox.Networking;
using Smartfox;
using UnityEngine;

/// <summary>
/// LifeClient's connection to SmartFox: which server (environment), the SmartFoxConnection that
/// logs in and joins, what its status changes mean for the client, the extension responses that
/// belong to the room's NetActors, chat arriving from the room, and what the client tells the
/// server (its actions and notifications).
/// </summary>
public partial class LifeClient : MonoBehaviour
{
	public enum eSFSEnvironment
	{
		WebDriven,
		Local,
		Test,
		Development,
		Staging,
		Live,
		Custom,
	}

	public enum eClientState
	{
		Offline,
		Connecting,
		Connected,
		EnteringScene,
		InScene,
		SwitchingRoom,
	}

	private const string DEBUGVU_PAGE = "LifeClient";

	/// <summary>Set once the UDP side channel has answered (see NetworkUDPManager).</summary>
	public static bool UdpCallbackMade;

	public Dictionary<string, LifeServer> m_ServerConfigs = new Dictionary<string, LifeServer>();
	public eSFSEnvironment m_SFSEnvironment = eSFSEnvironment.WebDriven;
	public bool m_useSSL = true;

	private SmartFoxConnection m_Connection;
	private LifeServer m_TargetServer;
	private readonly List<Action> m_NextFrameActions = new List<Action>();

	/// <summary>Raised when the connection to SmartFox is gone (lost, refused or closed).</summary>
	public event Action OnDisconnected;

	public eClientState ClientState { get; set; } = eClientState.Offline;

	/// <summary>Logged in to the zone (the server has authorised this client).</summary>
	public bool IsOnline => m_Connection != null && m_Connection.IsAuthorized();

	public bool IsDebugInfoEnabled { get; set; }

	public LifeLanguages LanguageSelection { get; } = new LifeLanguages();

	public LifeChatSystem ChatSystem { get; private set; } = new LifeChatSystem();

	/// <summary>The actors of the room the client is in.</summary>
	public NetActorSystem NetActorSystem { get; private set; }

	public SmartFoxConnection Connection => m_Connection;

	private SmartFoxWrapper SmartFoxWrapper => Services.SmartFoxWrapper;

	/// <summary>"local", "test", "dev", "staging", "live" or "custom", any case; else WebDriven.</summary>
	public static eSFSEnvironment GetSFSType(string lEnvironment)
	{
		switch ((lEnvironment ?? string.Empty).Trim().ToLowerInvariant())
		{
			case "local":
				return eSFSEnvironment.Local;
			case "test":
				return eSFSEnvironment.Test;
			case "dev":
			case "development":
				return eSFSEnvironment.Development;
			case "staging":
				return eSFSEnvironment.Staging;
			case "live":
				return eSFSEnvironment.Live;
			case "custom":
				return eSFSEnvironment.Custom;
			default:
				return eSFSEnvironment.WebDriven;
		}
	}

	/// <summary>
	/// Points the client at a server: a connection to another one is closed, and a new
	/// SmartFoxConnection takes its place with the client's callbacks and processors.
	/// </summary>
	public void SetServerConfig(LifeServer lServer)
	{
		if (lServer == null)
			return;

		if (m_Connection != null)
		{
			if (m_TargetServer == lServer)
				return;
			m_Connection.Disconnect();
		}

		m_TargetServer = lServer;
		m_Connection = new SmartFoxConnection(lServer);
		m_Connection.SetLanguages(LanguageSelection);
		m_Connection.SetStatusCB(OnConnectionStatus);
		m_Connection.SetUserJoinedCB(OnUserJoined);
		m_Connection.SetUserLeftCB(OnUserLeft);
		m_Connection.SetProcessor("create_actors", OnNetActorMessage);
		m_Connection.SetProcessor("data_actors", OnNetActorMessage);
		m_Connection.SetProcessor("destroy_actors", OnNetActorMessage);
		m_Connection.SetProcessor("pqa", OnRemoteQueuedActions);
		m_Connection.SetProcessor("ch", OnChatHistory);
		m_Connection.SetProcessor("udp", lJsonData => Services.NetworkUDPManager.OnUdpCallback(lJsonData));
		// The room's voice channel ("channel") and the answers to voice token asks (their "Valmetix_NonceKey"), named for
		// the notifications they answer.
		m_Connection.SetProcessor("VoiceRoom", Valmetix.VoiceChat.OnChannel);
		m_Connection.SetProcessor("VoiceAsk", Valmetix.VoiceChat.OnChannel);
		SetSceneProcessors(m_Connection);
	}

	/// <summary>The scene's processors ("rr", "ad", "rl", "srs", "rk", …), set where the scene is handled.</summary>
	partial void SetSceneProcessors(SmartFoxConnection lConnection);

	/// <summary>What the scene does with a status of the connection.</summary>
	partial void OnSceneStatus(StatusEvent lEvent);

	partial void OnSceneUserJoined(string lUserId);

	partial void OnSceneUserLeft(string lSouqaId);

	public void OnPlatformDataChanged(Action lCallback)
	{
		if (m_Connection != null)
			m_Connection.OnPlatformDataChanged(lCallback);
		else
			lCallback?.Invoke();
	}

	public Hashtable GetPlatformData()
	{
		return m_Connection != null ? m_Connection.GetPlatformData() : new Hashtable();
	}

	/// <summary>The chat languages offered (the configuration's "SFSLanguages": "languages", "max_count"), then those picked on this device.</summary>
	public void LoadSettings()
	{
		if (Services.Configuration.GetValue("SFSLanguages", out Dictionary<string, object> languages) && languages.GetValidEntry("languages", out Dictionary<string, object>[] entries))
		{
			languages.GetValidEntry("max_count", out int maxCount, 1);
			LanguageSelection.Load(entries, maxCount);
		}
		LanguageSelection.SetSelection(PlayerPrefs.GetString("sfs_languages", string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
	}

	/// <summary>Keeps the chat languages (on this device) and the player's settings.</summary>
	public void SaveSettings()
	{
		PlayerPrefs.SetString("sfs_languages", string.Join(",", LanguageSelection.Selection));
		PlayerPrefs.Save();
		LifeSettings.SaveSettings();
	}

	/// <summary>
	/// The key a challenge number stands for: the number's bits mixed (the 32-bit finaliser of
	/// MurmurHash3), the same on client and server.
	/// </summary>
	public static uint sk(int lValue)
	{
		uint h = unchecked((uint)lValue);
		h ^= h >> 16;
		h = unchecked(h * 0x85ebca6b);
		h ^= h >> 13;
		h = unchecked(h * 0xc2b2ae35);
		h ^= h >> 16;
		return h;
	}

	/// <summary>[x, y, z] (numbers of any kind) as a vector; zero when it is not one.</summary>
	public static Vector3 GetVector3(object lValue)
	{
		if (lValue is IList list && list.Count >= 3)
		{
			try
			{
				return new Vector3(Convert.ToSingle(list[0]), Convert.ToSingle(list[1]), Convert.ToSingle(list[2]));
			}
			catch (Exception)
			{
			}
		}
		return Vector3.zero;
	}

	public static double[] ToDoubleArray(Vector3 lVector)
	{
		return new double[] { lVector.x, lVector.y, lVector.z };
	}

	private void Update()
	{
		RunNextFrameActions();
	}

	/// <summary>Runs the action during the next Update.</summary>
	public void ExecuteNextFrame(Action lAction)
	{
		if (lAction != null)
			m_NextFrameActions.Add(lAction);
	}

	private void RunNextFrameActions()
	{
		if (m_NextFrameActions.Count == 0)
			return;
		var actions = m_NextFrameActions.ToArray();
		m_NextFrameActions.Clear();
		foreach (var action in actions)
			action();
	}

	/// <summary>
	/// Sends the player's own actions to the server ("me"/"pqa"), which passes them to the
	/// others in the room and runs what they refer to ("ref").
	/// </summary>
	public void PostQueueAction(LifeAction[] lActions)
	{
		if (!IsOnline || lActions == null || lActions.Length == 0)
			return;

		var list = new List<Dictionary<string, object>>(lActions.Length);
		foreach (var action in lActions)
		{
			if (action != null)
				list.Add(action.ToJson());
		}
		SmartFoxWrapper.SendXt("me", "pqa", new Hashtable { { "actions", list } });
	}

	/// <summary>Tells the server that the reference happened here, where the player stands.</summary>
	public void NotifyRemote(string lRef, Dictionary<string, object> lPayload = null)
	{
		Notify(lRef, lPayload, true, false);
	}

	public void NotifyRemoteNoPos(string lRef, Dictionary<string, object> lPayload = null)
	{
		Notify(lRef, lPayload, false, false);
	}

	public void NotifyRemotePosRot(string lRef, Dictionary<string, object> lPayload = null)
	{
		Notify(lRef, lPayload, true, true);
	}

	private void Notify(string lRef, Dictionary<string, object> lPayload, bool lWithPosition, bool lWithRotation)
	{
		if (string.IsNullOrEmpty(lRef))
			return;

		var action = new LifeAction
		{
			m_Action = "nop",
			m_Ref = lRef,
			m_Params = lPayload ?? new Dictionary<string, object>(),
		};
		Transform avatar = LiveAvatarTransform();
		if (avatar != null)
		{
			if (lWithPosition)
				action.m_Origin = avatar.position;
			if (lWithRotation)
				action.m_EulerRotation = avatar.eulerAngles;
		}
		action.ForceUid();
		PostQueueAction(new[] { action });
	}

	/// <summary>Where the player's avatar is, when it is in the scene.</summary>
	partial void GetLiveAvatarTransform(ref Transform lTransform);

	private Transform LiveAvatarTransform()
	{
		Transform transform = null;
		GetLiveAvatarTransform(ref transform);
		return transform;
	}

	private void OnConnectionStatus(StatusEvent lEvent, ServerParams lParams)
	{
		LogService.Log(DEBUGVU_PAGE, $"SmartFox status {lEvent}");
		switch (lEvent)
		{
			case StatusEvent.ACQUIRING_LOGIN_TOKEN:
			case StatusEvent.CONNECTING:
				ClientState = eClientState.Connecting;
				break;
			case StatusEvent.AUTHORIZED:
				ClientState = eClientState.Connected;
				break;
			case StatusEvent.ENTERING_SCENE:
				ClientState = eClientState.EnteringScene;
				NetActorSystem?.OnDisconnect();
				NetActorSystem = new NetActorSystem(transform);
				NetActorSystem.Debug = IsDebugInfoEnabled;
				NetActorSystem.OnConnect();
				ChatSystem.ResetConversation();
				break;
			case StatusEvent.LEFT_SCENE:
				ClientState = eClientState.Connected;
				NetActorSystem?.OnDisconnect();
				break;
			case StatusEvent.DISCONNECTED:
				ClientState = eClientState.Offline;
				NetActorSystem?.OnDisconnect();
				OnDisconnected?.Invoke();
				break;
		}
		OnSceneStatus(lEvent);
	}

	private void OnUserJoined(string lUserId)
	{
		OnSceneUserJoined(lUserId);
		RoomMusicUsersChanged();
	}

	private void OnUserLeft(string lSouqaId)
	{
		ChatSystem.OnUserLeft(lSouqaId);
		OnSceneUserLeft(lSouqaId);
		RoomMusicUsersChanged();
	}

	private void OnNetActorMessage(Dictionary<string, object> lJsonData)
	{
		NetActorSystem?.OnMessageRecieved(lJsonData);
	}

	/// <summary>Another player's queued actions ({u, actions}), for their avatar.</summary>
	partial void OnSceneRemoteActions(string lSouqaId, LifeAction[] lActions);

	private void OnRemoteQueuedActions(Dictionary<string, object> lJsonData)
	{
		if (!lJsonData.GetValidEntry("u", out string user) || !lJsonData.GetValidEntry("actions", out Dictionary<string, object>[] list))
			return;
		var actions = new LifeAction[list.Length];
		for (int i = 0; i < list.Length; ++i)
			actions[i] = new LifeAction(list[i]);
		OnSceneRemoteActions(user, actions);
	}

	private void OnChatHistory(Dictionary<string, object> lJsonData)
	{
		if (!lJsonData.GetValidEntry("h", out Dictionary<string, object>[] history))
			return;
		foreach (var line in history)
		{
			if (line.GetValidEntry("u", out string user) && line.GetValidEntry("m", out string message))
				ChatSystem.OnPublicMessage(user, message);
		}
	}

	public void SFSOnReceivedMsg(object lSender, StringEventArgs lEvent)
	{
		ChatSystem.OnPublicMessage(lEvent.Sender?.GetName(), lEvent.Message);
	}

	public void SFSOnReceivedPrivateMsg(object lSender, PrivateMsgEventArgs lEvent)
	{
		ChatSystem.OnPrivateMessage(lEvent.Sender?.GetName(), lEvent.Message);
	}

	public void SFSOnAdminMessageCallback(string lMessage)
	{
		ChatSystem.OnAdminMessage(lMessage);
	}
}
