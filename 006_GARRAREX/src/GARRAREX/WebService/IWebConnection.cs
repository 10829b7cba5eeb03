using System;

namespace GARRAREX.WebService
{
	/// <summary>The states of the game's web socket, in the order a connection goes through them.</summary>
	public enum WebConnectionState
	{
		NONE,
		IDLE,
		BEGIN_CONNECTING,
		CONNECTING,
		CONNECTED,
		/// <summary>Connected while the application is paused.</summary>
		CONNECTEDINACTIVE,
		/// <summary>Lost; waiting for the reconnection delay before connecting again.</summary>
		DOWNTIME,
	}

	/// <summary>A binary message connection to the web API (BestHTTPWebConnection over a web socket).</summary>
	public interface IWebConnection
	{
		event Action OnConnect;
		event Action OnDisconnect;
		event Action<WebConnectionState> OnStateChange;
		event Action<byte[]> OnReceive;

		WebConnectionState CurrentState { get; }

		void LoadConfiguration(Uri lURI, WebSocketClient.ReconnectionParameters lReconnectionParams, WebSocketClient.PingParameters lPingParams);
		void Connect();
		void Update();
		void Disconnect();
		void Send(byte[] lData);
	}
}
