using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using SmartFoxClientAPI;
using SmartFoxClientAPI.Data;
using UnityEngine;

/// <summary>
/// The game's one SmartFox connection. It owns the SmartFoxClient, turns the client's callbacks into
/// the events SmartFoxConnection and the rest of the game hook, and pumps the client's event queue
/// from Update, so every event arrives on the main thread.
/// </summary>
public class SmartFoxWrapper : MonoBehaviour
{
	public delegate void ErrorCB(eSFSError lError, string lMessage);
	public delegate void AdminMessageCB(string lMessage);

	/// <summary>
	/// Set by whoever measures start-up; called once a connection opens, with the time it took.
	/// </summary>
	public static Action<TimeSpan> OnConnectionFinished;

	private static SmartFoxWrapper s_Instance;

	/// <summary>Seconds between heartbeats while logged in.</summary>
	private const float HEARTBEAT_INTERVAL = 30f;

	public ErrorCB m_OnError;
	public AdminMessageCB m_OnAdminMessageCallback;

	public event EventHandler OnConnected;
	public event EventHandler<LoginEventArgs> OnLoggedIn;
	public event EventHandler<EnterRoomEventArgs> OnEnterRoom;
	public event EventHandler<LeaveRoomEventArgs> OnLeaveRoom;
	public event EventHandler<StringEventArgs> OnReceivedMessage;
	public event EventHandler<PrivateMsgEventArgs> OnReceivedPrivateMessage;
	public event EventHandler<ResponseEventArgs> OnReceivedExtensionResponse;
	public event EventHandler<DrainingEventArgs> OnDrainingChanged;
	/// <summary>Variables of a user in the room changed (the changed ones; null values were removed).</summary>
	public event Action<User, Hashtable> OnUserVariablesUpdate;
	/// <summary>Variables of the room changed.</summary>
	public event Action<Room, Hashtable> OnRoomVariablesUpdate;

	/// <summary>The extension that heartbeats ("hb") are sent to; none while null or empty.</summary>
	public string HeartBeatExtension;

	private SmartFoxClient m_Client;
	private Stopwatch m_ConnectTimer;
	private bool m_LoggedIn;
	private float m_NextHeartBeat;

	public SmartFoxClient Client
	{
		get
		{
			if (m_Client == null)
			{
				m_Client = new SmartFoxClient();
				HookClient(m_Client);
			}
			return m_Client;
		}
	}

	/// <summary>This client's SmartFox user id; -1 until logged in.</summary>
	public int ID => Client.myUserId;

	/// <summary>The room joined last; null when in none.</summary>
	public Room CurrentRoom => Client.GetActiveRoom();

	public bool IsConnected => Client.IsConnected;

	public static Room GetRoom(int lRoomId)
	{
		return s_Instance != null ? s_Instance.Client.GetRoom(lRoomId) : null;
	}

	/// <summary>The wrapper is the game's SmartFox service while it lives.</summary>
	private void Awake()
	{
		s_Instance = this;
		GARRAREX.ServiceLocator.Instance.RegisterInstance(this);
	}

	private void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
		GARRAREX.ServiceLocator.Instance.UnregisterInstance(this);
		m_Client?.Disconnect();
	}

	private void Update()
	{
		ProcessEvents();
	}

	/// <summary>Hands the client's queued events to the handlers; Update calls it every frame.</summary>
	public void ProcessEvents()
	{
		Client.ProcessEventQueue();

		if (m_LoggedIn && !string.IsNullOrEmpty(HeartBeatExtension) && Time.realtimeSinceStartup >= m_NextHeartBeat)
		{
			m_NextHeartBeat = Time.realtimeSinceStartup + HEARTBEAT_INTERVAL;
			Client.SendXtMessage(HeartBeatExtension, "hb", new Hashtable());
		}
	}

	/// <summary>
	/// Starts connecting; the outcome comes as OnConnected or m_OnError(ConnectionFailed). Returns
	/// false, with nothing started, when there is no host or port to connect to. The stand-in client
	/// speaks one plain protocol, so BlueBox, SSL and the alternative SSL setting only pick the port
	/// (done by the caller).
	/// </summary>
	public bool Connect(string lHost, int lPort, bool lBlueBox, int lSendTimeout, bool lUseSSL, bool lUseAlternateSSL, bool lDebug)
	{
		if (string.IsNullOrEmpty(lHost) || lPort <= 0)
			return false;

		if (Client.IsConnected)
			Client.Disconnect();

		m_LoggedIn = false;
		if (lSendTimeout > 0)
			Client.sendTimeout = lSendTimeout;
		m_ConnectTimer = Stopwatch.StartNew();
		Client.Connect(lHost, lPort);
		return true;
	}

	public void LoginToZone(string lZone, string lUserName, string lPassword, Dictionary<string, string> lParams)
	{
		Client.Login(lZone, lUserName, lPassword, lParams);
	}

	/// <summary>
	/// Closes the connection without an error event. Unless forced, the server is told first
	/// (logout), so it sees a goodbye and not a dropped socket.
	/// </summary>
	public void Disconnect(bool lForced)
	{
		if (!lForced && m_LoggedIn)
			Client.Logout();
		m_LoggedIn = false;
		Client.Disconnect();
	}

	public void SendXt(string lExtension, string lCommand, Hashtable lData = null, string lFormat = "json", int lRoomId = -1)
	{
		Client.SendXtMessage(lExtension, lCommand, lData ?? new Hashtable(), lFormat, lRoomId);
	}

	/// <summary>A public message to the current room.</summary>
	public void Send(string lMessage)
	{
		Client.SendPublicMessage(lMessage);
	}

	public void SendPrivate(string lMessage, int lUserId)
	{
		Client.SendPrivateMessage(lMessage, lUserId);
	}

	private void HookClient(SmartFoxClient lClient)
	{
		lClient.OnConnection = OnClientConnection;
		lClient.OnConnectionLost = OnClientConnectionLost;
		lClient.OnLogin = OnClientLogin;
		lClient.OnJoinRoom = lRoom => OnEnterRoom?.Invoke(this, new EnterRoomEventArgs(lRoom.GetId(), ID, lRoom, lClient.myUserName));
		lClient.OnJoinRoomError = lError => m_OnError?.Invoke(eSFSError.JoinFailed, lError);
		lClient.OnUserEnterRoom = (lRoomId, lUser) => OnEnterRoom?.Invoke(this, new EnterRoomEventArgs(lRoomId, lUser.GetId(), lClient.GetRoom(lRoomId), lUser.GetName()));
		lClient.OnUserLeaveRoom = (lRoomId, lUserId, lName) => OnLeaveRoom?.Invoke(this, new LeaveRoomEventArgs(lRoomId, lUserId, lName));
		lClient.OnPublicMessage = (lMessage, lSender, lRoomId) => OnReceivedMessage?.Invoke(this, new StringEventArgs(lMessage, lSender, lRoomId));
		lClient.OnPrivateMessage = (lMessage, lSender, lRoomId, lUserId) => OnReceivedPrivateMessage?.Invoke(this, new PrivateMsgEventArgs(lMessage, lSender, lRoomId));
		lClient.OnExtensionResponse = (lData, lType) => OnReceivedExtensionResponse?.Invoke(this, new ResponseEventArgs(lType, lData));
		lClient.OnAdminMessage = lMessage => m_OnAdminMessageCallback?.Invoke(lMessage);
		lClient.OnDraining = lIsDraining => OnDrainingChanged?.Invoke(this, new DrainingEventArgs(lIsDraining));
		lClient.OnUserVariablesUpdate = (lUser, lChanged) => OnUserVariablesUpdate?.Invoke(lUser, lChanged);
		lClient.OnRoomVariablesUpdate = (lRoom, lChanged) => OnRoomVariablesUpdate?.Invoke(lRoom, lChanged);
	}

	private void OnClientConnection(bool lSuccess, string lError)
	{
		if (!lSuccess)
		{
			m_OnError?.Invoke(eSFSError.ConnectionFailed, lError);
			return;
		}

		if (m_ConnectTimer != null)
		{
			OnConnectionFinished?.Invoke(m_ConnectTimer.Elapsed);
			m_ConnectTimer = null;
		}
		OnConnected?.Invoke(this, EventArgs.Empty);
	}

	private void OnClientConnectionLost()
	{
		m_LoggedIn = false;
		m_OnError?.Invoke(eSFSError.ConnectionLost, null);
	}

	private void OnClientLogin(bool lSuccess, string lName, string lError, string lAddress)
	{
		if (!lSuccess)
		{
			// A refused login leaves no use for the socket; the error carries the server's reason.
			Client.Disconnect();
			m_OnError?.Invoke(eSFSError.LoginFailed, lError);
			return;
		}

		m_LoggedIn = true;
		m_NextHeartBeat = Time.realtimeSinceStartup + HEARTBEAT_INTERVAL;
		OnLoggedIn?.Invoke(this, new LoginEventArgs(lName, lAddress));
	}
}
