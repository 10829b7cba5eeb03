using System;
using BestHTTP.WebSocket;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;
#if UNITY_EDITOR
using UnityEngine;
#endif
namespace GARRAREX.WebService
{
	//Client implementation using BestHTTP
	public class BestHTTPWebConnection : IWebConnection
	{
		WebSocket m_WebSocket;
		WebConnectionState m_CurrentState;

		int m_ConsecutiveConnectionAttemptCount;
		float m_ReconnectionDelayTimer;
		WebConnectionState m_StateBeforePause;

		public event Action OnConnect;
		public event Action OnDisconnect;
		public event Action<WebConnectionState> OnStateChange;

		public event Action<byte[]> OnReceive;

		public WebConnectionState CurrentState
		{
			get => m_CurrentState;
			private set
			{
				if (m_CurrentState != value)
				{
					m_CurrentState = value;
					OnStateChange?.Invoke(m_CurrentState);
				}
			}
		}

		bool m_Enabled;
		Uri m_Endpoint;

		WebSocketClient.ReconnectionParameters m_ReconnectionParameters;
		WebSocketClient.PingParameters m_PingParameters;

		public BestHTTPWebConnection()
		{
			Services.MonoBehaviourEvents.OnApplicationPauseEvent += OnApplicationPause;

			CurrentState = WebConnectionState.IDLE;
			m_Enabled = false;
			m_Endpoint = null;
		}

		public void LoadConfiguration(Uri lURI, WebSocketClient.ReconnectionParameters lReconnectionParams, WebSocketClient.PingParameters lPingParams)
		{
			m_Enabled = true;
			m_Endpoint = lURI;

			m_ReconnectionParameters = lReconnectionParams;
			m_PingParameters = lPingParams;
		}

		public void Connect()
		{
			if (m_Enabled && m_Endpoint != null)
			{
				CurrentState = WebConnectionState.BEGIN_CONNECTING;
			}
		}

		void InitializeWebSocket()
		{
			try
			{
				m_WebSocket = new WebSocket(m_Endpoint);

				WebRequest.InjectSystemHeaders(m_WebSocket.InternalRequest);

				m_WebSocket.PingFrequency = m_PingParameters.PingInterval;
				m_WebSocket.StartPingThread = m_PingParameters.Enabled;

				m_WebSocket.OnOpen = OnWebSocketOpen;
				m_WebSocket.OnClosed = OnWebSocketClosed;
				m_WebSocket.OnError = OnWebSocketError;
				m_WebSocket.OnBinary = OnWebSocketBinary;

				m_WebSocket.Open();
				CurrentState = WebConnectionState.CONNECTING;
			}
			catch (Exception lException)
			{
				LogService.LogError(lException);
				CurrentState = WebConnectionState.IDLE;
			}
		}

		public void Update()
		{
			try
			{
				switch (CurrentState)
				{
					case WebConnectionState.BEGIN_CONNECTING:
						{
							++m_ConsecutiveConnectionAttemptCount;
							InitializeWebSocket();
							break;
						}
					case WebConnectionState.CONNECTED:
						{
							m_ConsecutiveConnectionAttemptCount = 0;
							break;
						}
					case WebConnectionState.DOWNTIME:
						{
							m_ReconnectionDelayTimer -= UnityEngine.Time.deltaTime;
							if (m_ReconnectionDelayTimer < 0.0f)
							{
								CurrentState = WebConnectionState.BEGIN_CONNECTING;
							}
							break;
						}
				}
			}
			catch (Exception lException)
			{
				LogService.LogError(lException);
				CurrentState = WebConnectionState.IDLE;
			}
		}

		void OnNetworkError()
		{
			m_ReconnectionDelayTimer = m_ReconnectionParameters.CalculateInterval(m_ConsecutiveConnectionAttemptCount);

			CurrentState = WebConnectionState.DOWNTIME;
		}

		public void Disconnect()
		{
			if (CurrentState != WebConnectionState.IDLE && CurrentState != WebConnectionState.NONE)
			{
				if (m_WebSocket != null)
				{
					m_WebSocket.OnClosed = null;
					m_WebSocket.OnError = null;
					m_WebSocket.Close();
				}
				CurrentState = WebConnectionState.IDLE;
			}
		}

		public void Send(byte[] lData)
		{
			m_WebSocket.Send(lData);
		}

		void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				m_StateBeforePause = CurrentState;
				CurrentState = WebConnectionState.CONNECTEDINACTIVE;
			}
			else
			{
				CurrentState = m_StateBeforePause;
			}
			LogService.Log(ZString.Format("WebConnection App Pause : {0} New State : {1}", pause, CurrentState));
		}

		void OnWebSocketOpen(WebSocket lWebSocket)
		{
			LogService.Log("WebConnection::Connected");

			CurrentState = WebConnectionState.CONNECTED;

			OnConnect?.Invoke();
		}

		void OnWebSocketClosed(WebSocket lWebSocket, UInt16 lCode, String lMessage)
		{
			LogService.Log("WebConnection::Closed");
			OnNetworkError();
		}

		void OnWebSocketError(WebSocket lWebSocket, string message)
		{
			OnNetworkError();
		}

		void OnWebSocketErrorDesc(WebSocket lWebSocket, string lReason)
		{
			OnNetworkError();
		}

		void OnWebSocketBinary(WebSocket lWebSocket, byte[] lData)
		{
			if (OnReceive != null)
			{
				OnReceive.AttemptInvoke(lData);
			}
		}
	}
}
