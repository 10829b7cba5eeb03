/*
 * Sends chat requests for one thread over the injected connection, tagging each with a tracking id
 * that is kept in a shared set. Posts go out one at a time: while a post is in flight, later posts
 * wait in a queue that is drained once the current send and its four-second countdown finish. A
 * new post first becomes a local temporary message and raises a created event. If that entry is
 * still present when the countdown ends, it is flagged as timed out and a timeout event fires.
 * InjectDependencies must run before any other call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chat.Api.Pub;
using Google.Protobuf;
using LibChat.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ThirdParty.LibChat.API.Events.EventTypes.Events;

namespace LibChat.API
{
	public class ThreadMessageDispatcher
	{
		/// <summary>
		/// Total wait before a pending post counts as timed out. The countdown advances in 1000 ms
		/// steps, so a value that is not a multiple of 1000 rounds up to the next whole second.
		/// </summary>
		private const int TEMPORARY_MESSAGE_TIMEOUT_IN_MS = 4000;
		private Thread _thread;
		private ILibChatConnection _connection;
		private Logging _logger;

		/*
		 * PRIVATE FIELDS
		 */

		private readonly ConcurrentQueue<Request> _messageQueue = new ConcurrentQueue<Request>();
		/// <summary>
		/// Tracking ids of requests sent from here; RemoveTemporaryMessage takes them out again.
		/// </summary>
		private readonly HashSet<string> _messageTrackers = new HashSet<string>();
		/// <summary>
		/// True while one post is being sent and its countdown runs; posts arriving meanwhile are
		/// queued instead of sent.
		/// </summary>
		private volatile bool _isSendingMessage;

		/*
		 * INTERNAL STUFF.
		 */

		[JsonIgnore] public readonly Dictionary<string, TemporaryPostMessage> TemporaryPostMessages = new Dictionary<string, TemporaryPostMessage>();

		public void InjectDependencies(Thread thread, ILibChatConnection connection, Logging logger)
		{
			_thread = thread;
			_connection = connection;
			_logger = logger;
		}

		/// <summary>
		/// Posts a text message to a thread.
		/// </summary>
		public async Task PostMessage(JObject message, bool newMessage = true, string existingMessageTrackingId = "")
		{
			// A null CanPost counts as permitted; only an explicit false drops the post silently.
			if (!(_thread.CanPost ?? true)) return;

			if (!message.TryGetValue("version", out var _)) throw new Exception("Message must contain a version!");


			// A repost reuses its old id so it maps to the same temporary entry rather than
			// creating a second one.
			var trackingId = newMessage ? Guid.NewGuid().ToString() : existingMessageTrackingId;
			if (newMessage) await CreateTemporaryPostMessage(trackingId, message, _thread.Messages.Count);

			var req = new Request
			{
				MessagePost = new Chat.Api.Pub.Message.Post_Req
				{
					ThreadId = _thread.Id,
					Payload = ByteString.CopyFromUtf8(message.ToString(Formatting.None)),
					TrackingId = trackingId
				}
			};

			if (!_isSendingMessage)
			{
				_isSendingMessage = true;

				_messageTrackers.TryAdd(trackingId);

				try
				{
					await _connection.SendMessage(req, _thread);
					// Awaited inside the guarded block, so the send slot stays taken for the full
					// timeout (about 4 s) even when the send itself returns quickly.
					await StartTemporaryMessageTimeoutCountdown(trackingId).ConfigureAwait(false);
				}
				catch (Exception e)
				{
					_logger.LogMessage(Logging.LogLevel.Error, "There was an exception when trying to send a message: " + e.Message);
				}

				_isSendingMessage = false;

				//Read the queue
				if (_messageQueue.Any() && _messageQueue.TryDequeue(out var nextMessage)) await this.PostMessage(nextMessage);
			}
			else _messageQueue.Enqueue(req);
		}

		private async Task PostMessage(Request req)
		{

			if (!_isSendingMessage)
			{
				_isSendingMessage = true;

				_messageTrackers.TryAdd(req.MessagePost.TrackingId);

				try
				{
					await _connection.SendMessage(req, _thread);
					await StartTemporaryMessageTimeoutCountdown(req.MessagePost.TrackingId).ConfigureAwait(false);
				}
				catch (Exception e)
				{
					_logger.LogMessage(Logging.LogLevel.Error, "There was an exception when trying to send a message: " + e.Message);
				}

				_isSendingMessage = false;

				//Read the queue
				if (_messageQueue.Any())
					if (_messageQueue.TryDequeue(out var checkedReq))
						await this.PostMessage(checkedReq);
			}
			else _messageQueue.Enqueue(req);
		}

		/// <summary>
		/// Update a single message (specified by a TSN (which is available from the @messages for all messages))
		/// </summary>
		public async Task<Response> UpdateMessage(ulong Tsn, JObject message)
		{
			// Returns null instead of a response when editing is explicitly disallowed.
			if (!(_thread.CanEdit ?? true)) return null;

			if (!message.TryGetValue("version", out var _)) throw new Exception("Message must contain a version!");

			var trackingId = Guid.NewGuid().ToString();
			var req = new Request
			{
				MessageReplace = new Chat.Api.Pub.Message.Replace_Req
				{
					ThreadId = _thread.Id,
					Payload = ByteString.CopyFromUtf8(message.ToString(Formatting.None)),
					TrackingId = trackingId,
					Target = Tsn
				}
			};

			_messageTrackers.TryAdd(trackingId);
			return await _connection.SendMessage(req, _thread);
		}

		// ReSharper disable once InconsistentNaming
		/// <summary>
		/// Deletes a single message (from a TSN)
		/// </summary>
		public async Task<Response> DeleteMessage(ulong Tsn)
		{
			var trackingId = Guid.NewGuid().ToString();
			var req = new Request
			{
				MessageDelete = new Chat.Api.Pub.Message.Delete_Req
				{
					ThreadId = _thread.Id,
					TrackingId = trackingId,
					Target = Tsn
				}
			};

			_messageTrackers.TryAdd(trackingId);
			return await _connection.SendMessage(req, _thread);
		}

		/// <summary>
		/// supplements a single message (specified by a TSN (which is available from the @messages for all messages))
		/// </summary>
		public async Task SupplementMessage(ulong Tsn, JObject message)
		{
			if (!(_thread.CanSupplement ?? true)) return;

			if (!message.TryGetValue("version", out var _)) throw new Exception("Message must contain a version!");

			var trackingId = Guid.NewGuid().ToString();

			var req = new Request
			{
				MessageSupplement = new Chat.Api.Pub.Message.Supplement_Req
				{
					ThreadId = _thread.Id,
					Payload = ByteString.CopyFromUtf8(message.ToString(Formatting.None)),
					TrackingId = trackingId,
					Target = Tsn
				}
			};

			_messageTrackers.TryAdd(trackingId);
			await _connection.SendMessage(req, _thread);
		}

		private async Task CreateTemporaryPostMessage(string trackingId, JObject messageData, int messageCount)
		{
			// The placeholder Tsn sits just after the known messages and any earlier pending
			// posts: with 10 messages and 2 pending entries it is 13. At is whole seconds since
			// the Unix epoch multiplied by 1e9, with the fraction dropped before multiplying, so
			// 1.7 s gives 1000000000.
			var temporaryPostMessage = new TemporaryPostMessage
			{
				TrackingId = trackingId,
				Data = messageData,
				User = await ChatUser.ResolveUser(_connection.SessionData.UserId),
				TimedOut = false,
				At = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds * 1000000000,
				MessageType = MessageType.TemporaryPost,
				Tsn = messageCount + TemporaryPostMessages.Count + 1
			};

			// Add throws on a duplicate key; callers only reach here with a freshly generated
			// GUID.
			TemporaryPostMessages.Add(trackingId, temporaryPostMessage);

			LibChatEventSubscriptionRouter.TriggerEvent(new TemporaryPostCreatedOrUpdatedEvent(_thread.Id, EventType.TemporaryPostCreated));
		}

		public async Task RepostTemporaryMessage(string trackingId)
		{
			if (TemporaryPostMessages.ContainsKey(trackingId))
			{
				// Passing newMessage as false skips creating another temporary entry and restarts
				// the countdown for this id.
				await this.PostMessage(TemporaryPostMessages[trackingId].Data, false, trackingId);
			}
		}

		public void RemoveTemporaryMessage(string trackingId)
		{
			// Dictionary lookups throw on a null key, so a null id returns early.
			if (trackingId == null) return;

			if (_messageTrackers.Contains(trackingId))
			{
				_messageTrackers.Remove(trackingId);
			}

			if (TemporaryPostMessages.ContainsKey(trackingId))
			{
				_logger.LogMessage(Logging.LogLevel.Info, "Sam: We just removed a temporary message with the tracking id " + trackingId);
				TemporaryPostMessages.Remove(trackingId);
			}
		}

		private async Task StartTemporaryMessageTimeoutCountdown(string trackingId)
		{
			if (TemporaryPostMessages.ContainsKey(trackingId))
			{
				// Reset so that a repost of a previously timed-out entry shows as pending again.
				TemporaryPostMessages[trackingId].TimedOut = false;
				LibChatEventSubscriptionRouter.TriggerEvent(new TemporaryPostCreatedOrUpdatedEvent(_thread.Id, EventType.TemporaryPostCreated));
			}

			var currentTime = 0;

			while (currentTime < TEMPORARY_MESSAGE_TIMEOUT_IN_MS)
			{
				currentTime += 1000;
				await Task.Delay(1000);
			}

			// Still present means nothing removed the entry during the wait, so it is marked timed
			// out.
			if (TemporaryPostMessages.ContainsKey(trackingId))
			{
				_logger.LogMessage(Logging.LogLevel.Error, "There was a timeout when waiting for a deliver response from the temporary message with the tracking id: " + trackingId);
				TemporaryPostMessages[trackingId].TimedOut = true;
				LibChatEventSubscriptionRouter.TriggerEvent(new TemporaryPostMessageTimedOutEvent(_thread.Id, EventType.TemporaryPostTimedOut, trackingId));
			}
		}
	}
}
