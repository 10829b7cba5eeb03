using System;

namespace GARRAREX.WebService
{
	public static partial class WebServices
	{
		static WebSocketClient s_WebSocket;

		/// <summary>
		/// The message socket, made on first use at the environment's "ws/1/pipeline/1/connect"
		/// (ws:// beside the API endpoint), and connected.
		/// </summary>
		public static WebSocketClient WebSocket
		{
			get
			{
				if (s_WebSocket == null)
				{
					var connection = new BestHTTPWebConnection();
					var builder = new UriBuilder(new Uri(new Uri(Environment.APIEndpoint), "ws/1/pipeline/1/connect"));
					builder.Scheme = builder.Scheme == "https" ? "wss" : "ws";
					connection.LoadConfiguration(builder.Uri,
						new WebSocketClient.ReconnectionParameters { Base = 1f, Max = 30f },
						new WebSocketClient.PingParameters { Enabled = true, PingInterval = 10000 });
					s_WebSocket = new WebSocketClient(connection);
					connection.Connect();
				}
				return s_WebSocket;
			}
		}
	}
}
