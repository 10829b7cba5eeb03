/*
 * Pairs each outgoing request with its answer by id, and passes every other incoming envelope to
 * the subscribers of its payload case. SendRequest numbers the request, records its future and
 * deadline in m_Pending, then sends it. OnReceive parses the bytes and either resolves the
 * matching future or fans the envelope out. ExpirePendingRequests runs on each Update and rejects
 * overdue requests with a TimeoutException.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.WebService.Models.Pipeline;
using Google.Protobuf;

namespace GARRAREX.WebService
{
	public partial class WebSocketClient
	{
		class PendingRequest
		{
			public Future<Envelope> Future;
			public DateTime Deadline;
		}

		readonly Dictionary<string, PendingRequest> m_Pending = new Dictionary<string, PendingRequest>();
		readonly List<WebConnectionSubscriptionToken> m_Subscriptions = new List<WebConnectionSubscriptionToken>();
		long m_NextId;

		public WebConnectionSubscriptionToken Subscribe(Envelope.PayloadOneofCase payload, Action<Envelope> receiver)
		{
			var token = new WebConnectionSubscriptionToken(payload, receiver);
			m_Subscriptions.Add(token);
			return token;
		}

		public void Unsubscribe(WebConnectionSubscriptionToken token)
		{
			m_Subscriptions.Remove(token);
		}

		/// <summary>Sends the envelope; the callback gets its answer, or a TimeoutException after lTimeout milliseconds.</summary>
		public void SendRequest(Envelope request, int timeout, Action<Future<Envelope>> callback)
		{
			Future<Envelope> future = Future<Envelope>.Create(callback);
			// When not connected, the future is rejected at once, and no id is used up or
			// recorded.
			if (BaseConnection.CurrentState != WebConnectionState.CONNECTED)
			{
				future.Reject(new InvalidOperationException("web socket not connected"));
				return;
			}
			// Pre-increment from zero makes the first id "1". The id is set before serialising so
			// that the answer can echo it.
			request.Id = (++m_NextId).ToString();
			// The entry goes in before Send, so an answer that arrives quickly still finds it.
			m_Pending[request.Id] = new PendingRequest { Future = future, Deadline = DateTime.UtcNow.AddMilliseconds(timeout) };
			BaseConnection.Send(request.ToByteArray());
		}

		void OnReceive(byte[] data)
		{
			Envelope envelope;
			try
			{
				envelope = Envelope.Parser.ParseFrom(data);
			}
			catch (InvalidProtocolBufferException exception)
			{
				LogService.LogError(exception);
				return;
			}

			// An envelope with no id, or with an id no longer pending (for example one already
			// expired), falls through to the subscribers.
			if (!string.IsNullOrEmpty(envelope.Id) && m_Pending.TryGetValue(envelope.Id, out PendingRequest pending))
			{
				m_Pending.Remove(envelope.Id);
				pending.Future.Resolve(envelope);
				return;
			}

			// Iterating a copy lets a receiver Subscribe or Unsubscribe during dispatch.
			foreach (WebConnectionSubscriptionToken subscription in m_Subscriptions.ToArray())
			{
				if (subscription.Payload == envelope.PayloadCase)
				{
					subscription.Receiver(envelope);
				}
			}
		}

		partial void Initialise()
		{
			BaseConnection.OnReceive += OnReceive;
		}

		partial void ExpirePendingRequests()
		{
			if (m_Pending.Count > 0)
			{
				DateTime now = DateTime.UtcNow;
				// A copy is iterated because removing from the dictionary while enumerating it
				// would throw.
				foreach (KeyValuePair<string, PendingRequest> pending in new List<KeyValuePair<string, PendingRequest>>(m_Pending))
				{
					if (pending.Value.Deadline < now)
					{
						m_Pending.Remove(pending.Key);
						pending.Value.Future.Reject(new TimeoutException());
					}
				}
			}
		}
	}

	/// <summary>One subscriber of a payload case; Unsubscribe takes it back.</summary>
	public class WebConnectionSubscriptionToken
	{
		public Envelope.PayloadOneofCase Payload { get; }
		public Action<Envelope> Receiver { get; }

		public WebConnectionSubscriptionToken(Envelope.PayloadOneofCase payload, Action<Envelope> receiver)
		{
			Payload = payload;
			Receiver = receiver;
		}
	}
}
