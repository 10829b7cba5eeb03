using System;
using Cysharp.Threading.Tasks;

namespace GARRAREX.WebService
{
	/// <summary>
	/// The game's message socket: Envelope messages over an IWebConnection. A request envelope gets
	/// an id and its answer (the envelope with the same id) resolves the request's future; other
	/// envelopes go to the subscribers of their payload case (WebSocketClient.Envelope.cs).
	/// </summary>
	public partial class WebSocketClient
	{
		/// <summary>Reconnection delay: Base seconds doubled per failed attempt, up to Max.</summary>
		public struct ReconnectionParameters
		{
			public float Base;
			public float Max;

			public float CalculateInterval(int attempts)
			{
				float interval = Base * (float)Math.Pow(2, Math.Max(0, attempts - 1));
				return Math.Min(interval, Max);
			}
		}

		/// <summary>Web socket pings: Enabled, every PingInterval milliseconds.</summary>
		public struct PingParameters
		{
			public bool Enabled;
			public int PingInterval;
		}

		public IWebConnection BaseConnection { get; private set; }

		public WebSocketClient(IWebConnection connection)
		{
			BaseConnection = connection;
			Initialise();
			PlayerLoopHelper.AddAction(PlayerLoopTiming.Update, Update);
		}

		/// <summary>Hooks the envelope reader to the connection.</summary>
		partial void Initialise();

		partial void ExpirePendingRequests();

		bool Update()
		{
			BaseConnection.Update();
			ExpirePendingRequests();
			return true;
		}
	}
}
