using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ChatClient;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.Groups.Chat
{
	/// <summary>
	/// One group's chat channel as the game keeps it: the channel's events in time order, the
	/// messages sent and not yet confirmed, the last event the player has seen (for the unread
	/// count), and the requests for older events. It tells its owner what changed.
	/// </summary>
	public class ChannelEventHolder
	{
		private const string LastSeenKeyFormat = "group_chat_last_seen_{0}";

		private readonly IChannel m_Channel;
		private readonly IFieldLogger m_Logger;
		private readonly Action<eEventUpdate> m_OnEventUpdate;
		private readonly Action m_OnUnreadCountChange;
		private readonly List<SentMessageTracker> m_Trackers = new List<SentMessageTracker>();
		private string m_LastSeenKey;
		private DateTime m_LastSeen;
		private bool m_Read;

		/// <summary>True while a screen shows the conversation (its events count as seen).</summary>
		public bool IsSubscribed { get; private set; }

		/// <summary>True while the channel's events are read: from the start until the first read is in, then while older ones are asked for.</summary>
		public bool LoadingHistoricalEvents { get; private set; } = true;

		/// <summary>False once a request for older events brought nothing.</summary>
		public bool AllowHistoricalRequest { get; private set; } = true;

		/// <summary>
		/// The channel's events, oldest first (a new list each time); those of one second (the times are whole
		/// seconds) by their ids, which the server gives in order.
		/// </summary>
		public List<IEvent> GetEvents => m_Channel.GetEvents().OrderBy(e => e.Root.Timestamp).ThenBy(e => e.Root.ID, StringComparer.Ordinal).ToList();

		/// <summary>The messages sent and not confirmed yet, as events.</summary>
		public List<IEvent> MessageTrackers => m_Trackers.Cast<IEvent>().ToList();

		public IEvent GetNewestEvent => m_Channel.GetEvents().OrderBy(e => e.Root.Timestamp).LastOrDefault();

		public ChannelEventHolder(IChannel channel, IFieldLogger logger, Action<eEventUpdate> onEventUpdate, Action onUnreadCountChange)
		{
			m_Channel = channel;
			m_Logger = logger;
			m_OnEventUpdate = onEventUpdate;
			m_OnUnreadCountChange = onUnreadCountChange;
			m_Channel.EventReceivedAsync += OnEventReceivedAsync;
		}

		public async UniTask ChannelSubscribeAsync()
		{
			await m_Channel.SubscribeAsync();
		}

		/// <summary>Reads the channel's events once joined.</summary>
		public async UniTask Initialise()
		{
			ChannelInfo info = await m_Channel.GetInfoAsync();
			m_LastSeenKey = ZString.Format(LastSeenKeyFormat, info != null ? info.ID : string.Empty);
			// No event shows before this read: one that a slow server answers after the client's limit is asked again.
			while (true)
			{
				try
				{
					await m_Channel.UpdateEvents();
					break;
				}
				catch (TimeoutException exception)
				{
					m_Logger.Log(LogLevel.Warn, "UpdateEvents timed out", exception);
				}
			}
			await UniTask.SwitchToMainThread();
			m_LastSeen = long.TryParse(PlayerPrefs.GetString(m_LastSeenKey, "0"), out long ticks) ? new DateTime(ticks, DateTimeKind.Utc) : DateTime.MinValue;
			m_Read = true;
			LoadingHistoricalEvents = false;
			Raise(eEventUpdate.Full);
			m_OnUnreadCountChange.AttemptInvoke();
		}

		public void Subscribe()
		{
			IsSubscribed = true;
		}

		public void Unsubscribe()
		{
			IsSubscribed = false;
		}

		/// <summary>Events from others newer than the last one seen.</summary>
		public int GetUnreadCount()
		{
			string player = Services.User.UserID.ToString();
			return m_Channel.GetEvents().Count(e => e.Root.Timestamp > m_LastSeen && e.Root.UserID != player);
		}

		/// <summary>The newest event counts as seen.</summary>
		public void SetLastSeenEvent()
		{
			IEvent newest = GetNewestEvent;
			if (newest == null || newest.Root.Timestamp <= m_LastSeen)
			{
				return;
			}
			m_LastSeen = newest.Root.Timestamp;
			if (m_LastSeenKey != null)
			{
				PlayerPrefs.SetString(m_LastSeenKey, m_LastSeen.Ticks.ToString());
			}
			m_OnUnreadCountChange.AttemptInvoke();
		}

		public async UniTask RequestHistoricalEvents()
		{
			if (LoadingHistoricalEvents || !AllowHistoricalRequest)
			{
				return;
			}
			LoadingHistoricalEvents = true;
			int before = m_Channel.GetEvents().Count();
			try
			{
				await m_Channel.RequestHistoricalEventsAsync();
			}
			catch (Exception exception)
			{
				m_Logger.Log(LogLevel.Warn, "RequestHistoricalEvents failed", exception);
			}
			await UniTask.SwitchToMainThread();
			LoadingHistoricalEvents = false;
			AllowHistoricalRequest = m_Channel.GetEvents().Count() > before;
			Raise(eEventUpdate.Historical);
		}

		/// <summary>Shows the message at once and sends it; a refused message is dropped again.</summary>
		public void SendMessage(string message)
		{
			if (string.IsNullOrWhiteSpace(message))
			{
				return;
			}
			var tracker = new SentMessageTracker(Guid.NewGuid().ToString("N"), message);
			m_Trackers.Add(tracker);
			Raise(eEventUpdate.SentMessage);
			SendAsync(tracker).Forget();
		}

		private async UniTaskVoid SendAsync(SentMessageTracker tracker)
		{
			bool sent = false;
			try
			{
				MessageDeliveryResult[] results = await m_Channel.SendMessagesAsync(new IMessage[] { new TextMessage(tracker.Root.MessageID, tracker.Message) });
				sent = results != null && results.Length > 0 && results.All(r => r.Status != MessageDeliveryResult.DeliveryStatus.FilteredOut);
			}
			catch (Exception exception)
			{
				m_Logger.Log(LogLevel.Warn, "SendMessage failed", exception);
			}
			await UniTask.SwitchToMainThread();
			if (!sent)
			{
				tracker.Failed = true;
				m_Trackers.Remove(tracker);
				Raise(eEventUpdate.RefreshEvents);
			}
		}

		private Task OnEventReceivedAsync(EventReceivedEventArgs args)
		{
			HandleEventAsync().Forget();
			return Task.CompletedTask;
		}

		private async UniTaskVoid HandleEventAsync()
		{
			await UniTask.SwitchToMainThread();
			// A sent message's own event replaces its tracker.
			var messageIds = new HashSet<string>(m_Channel.GetEvents().Select(e => e.Root.MessageID).Where(id => id != null));
			m_Trackers.RemoveAll(t => messageIds.Contains(t.Root.MessageID));
			// An event before the channel's first read is shown with it, by the full build that the read raises.
			if (!m_Read)
				return;
			Raise(eEventUpdate.ReceivedEvent);
			if (IsSubscribed)
			{
				SetLastSeenEvent();
			}
			else
			{
				m_OnUnreadCountChange.AttemptInvoke();
			}
		}

		/// <summary>Debug: marks a random message of the conversation deleted, to test how a deleted message shows.</summary>
		public void HackDeleteRandomMessage()
		{
			List<MessageEvent> messages = m_Channel.GetEvents().OfType<MessageEvent>().Where(m => !m.Deleted).ToList();
			if (messages.Count == 0)
			{
				return;
			}
			messages[UnityEngine.Random.Range(0, messages.Count)].Deleted = true;
			Raise(eEventUpdate.RefreshEvents);
		}

		public async UniTask Shutdown(bool leaveGroup)
		{
			m_Channel.EventReceivedAsync -= OnEventReceivedAsync;
			if (leaveGroup)
			{
				if (m_LastSeenKey != null)
				{
					PlayerPrefs.DeleteKey(m_LastSeenKey);
				}
				await m_Channel.UnsubscribeAsync();
			}
			await m_Channel.ShutdownAsync();
		}

		private void Raise(eEventUpdate update)
		{
			m_OnEventUpdate.AttemptInvoke(update);
		}
	}
}
