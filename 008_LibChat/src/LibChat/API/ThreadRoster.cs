using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chat.Api.Pub;
using Chat.Api.Pub.Client;
using Chat.Api.Pub.Roster;
using Chat.Obj;
using LibChat.Extensions;
using Newtonsoft.Json;

namespace LibChat.API
{
	public class ThreadRoster
	{
		internal ILibChatConnection _connection;
		internal Thread _thread;
		internal LibChatOptions _options;
		private Logging _logger;

		/// <summary>
		/// Static and keyed by thread id, so it is shared by every roster instance. The add methods
		/// here only read and remove entries.
		/// </summary>
		internal static readonly Dictionary<string, HashSet<string>> GroupAddIds = new Dictionary<string, HashSet<string>>();
		internal readonly List<string> RemovedUsersBeforeRosterBeenFetched = new List<string>();
		internal DateTime RosterLastChanged { get; set; }
		[JsonIgnore] public Dictionary<ChatUser, RosterInfo> Roster { get; private set; } = new Dictionary<ChatUser, RosterInfo>();
		internal bool RosterBeenFetched;


		public void InjectDependencies(ILibChatConnection connection, Thread thread, LibChatOptions options, Logging logger)
		{
			_connection = connection;
			_thread = thread;
			_options = options;
			_logger = logger;
		}

		/// <summary>
		///     Updates a single user (by user id) inside the roster dictionary of the thread. This function exists to update
		///     a single user inside the roster if we don't need to update the entire roster after receiving a message event.
		/// </summary>
		public void UpdateUserMembership((ChatUser, AuthLevel) chatUserTuple, long cursorTsn)
		{
			// The cursor time here is whole seconds since the Unix epoch.
			var rosterInfo = new RosterInfo(new Cursor(cursorTsn, (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds), chatUserTuple.Item2);

			if (!Roster.ContainsKey(chatUserTuple.Item1))
				Roster.Add(chatUserTuple.Item1, rosterInfo);
			else
				Roster[chatUserTuple.Item1] = rosterInfo;
		}

		/// <summary>
		///     This is called when we receive a roster change event, this is so we can not call MakeThreadActive if we receive
		///     a roster change while a thread is active.
		/// </summary>
		public void SetRosterLastChangedTime(DateTime lastChangedValue)
		{
			RosterLastChanged = lastChangedValue;
		}

		/// <summary>
		/// Removals are applied before additions, so a user listed in both ends up in the roster.
		/// </summary>
		internal async Task UpdateRoster(List<string> removed, Dictionary<string, AuthLevel> added, long tsn)
		{
			var removedUsers = await ChatUser.ResolveUsers(removed);
			foreach (var user in removedUsers.AsEnumerable().Where(user => Roster.ContainsKey(user)))
				Roster.Remove(user);

			var addedUsers = await ChatUser.ResolveUsers(added.Keys.ToList());
			foreach (var user in addedUsers)
			{
				if (!Roster.ContainsKey(user))
				{
					Roster.Add(
						user,
						new RosterInfo(new Cursor(tsn, (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds),
						added[user.Id]));
				}
				else Roster[user] = new RosterInfo(Roster[user].Cursor, added[user.Id]);
			}

			LibChatEventSubscriptionRouter.TriggerEvent(new RosterChangeEvent(_thread.Id, EventType.RosterChange, added, removed));
		}

		/// <summary>
		///     A thread cannot contain multiple DM or ANN threads, since no more then 2 users can be in a DM and only 1 person
		///     can be in an ANN, on the other hand you can have multiple groups.
		///     WARNING: this is a blocking function that waits until a GroupAdd/GroupRemove message is confirmed
		/// </summary>
		public async Task GroupAddRangeAsync(List<string> dratavanIds)
		{
			if (_thread.ThreadType != ThreadType.Group)
				throw new Exception("Thread is not of type: GROUP");

			await GroupAddAsyncInternal(dratavanIds);

			// The thread's entry is cleared only when the add returns normally; after a timeout
			// exception it stays in place.
			if (GroupAddIds.ContainsKey(_thread.Id))
				GroupAddIds.Remove(_thread.Id);
		}

		public async Task GroupChangeUserAuthLevelAsync(List<(string, AuthLevel)> dratavanIdsToAuthLevel)
		{
			if (_thread.ThreadType != ThreadType.Group)
				throw new Exception("Thread is not of type: GROUP");

			await GroupChangeOwnershipAsyncInternal(dratavanIdsToAuthLevel);
		}

		private async Task GroupAddAsyncInternal(List<string> dratavanId)
		{
			if (_thread.ThreadType != ThreadType.Group)
				throw new Exception("Thread is not of type: GROUP");

			var userIds = new List<string>(dratavanId.Count);
			for (var i = 0; i < dratavanId.Count; i++)
				userIds.Add(await Users.ResolveUserId(dratavanId[i]));

			var req = new Request
			{
				ClientGroupAdd = new GroupAdd_Req()
			};
			req.ClientGroupAdd.UserIds.AddRange(userIds);
			req.ClientGroupAdd.ThreadId = _thread.Id;

			// The set is created before the request is sent, so confirmations have somewhere to
			// land. An existing set for the thread is kept.
			GroupAddIds.TryAdd(_thread.Id, new HashSet<string>());

			await _connection.SendMessage(req, _thread);
			var found = false;

			// The loop waits up to GroupAddPollingCount × 100 ms, e.g. 50 polls ≈ 5 s. With a
			// count of 0 there is no polling and the call throws.
			for (var i = 0; i != _options.GroupAddPollingCount; i++)
			{
				// The loop walks backwards because confirmed ids are removed from userIds during
				// the walk.
				for (var j = userIds.Count - 1; j >= 0; j--)
				{
					var key = userIds[j];
					if (!GroupAddIds[_thread.Id].Contains(key)) continue;

					found = true;
					GroupAddIds[_thread.Id].Remove(key);
					userIds.Remove(key);
				}

				if (userIds.Count == 0)
				{
					break;
				}

				await Task.Delay(100);
			}

			// The call throws only when no id was confirmed. If only some ids were confirmed, it
			// returns normally.
			if (!found) throw new Exception("User not added to thread (Service timed out)");
		}

		private async Task GroupChangeOwnershipAsyncInternal(List<(string, AuthLevel)> dratavanIdsToAuthLevel)
		{
			if (_thread.ThreadType != ThreadType.Group)
				throw new Exception("Thread is not of type: GROUP");

			var operations = new List<GroupAuth_Req.Types.Operation>();

			foreach (var dratavanIdToLevel in dratavanIdsToAuthLevel)
			{
				var userId = await Users.ResolveUserId(dratavanIdToLevel.Item1);
				operations.Add(new GroupAuth_Req.Types.Operation
				{
					UserId = userId,
					Level = dratavanIdToLevel.Item2.ConvertToProtoAuthLevel()
				});
			}

			var req = new Request
			{
				ClientGroupAuth = new GroupAuth_Req
				{
					ThreadId = _thread.Id
				}
			};

			req.ClientGroupAuth.Operations.AddRange(operations);

			await _connection.SendMessage(req, _thread);

			// Only users already in the local roster are updated, keeping their cursor. The
			// response is not inspected first.
			foreach (var operation in operations)
			{
				var searchUser = await ChatUser.ResolveUser(operation.UserId);
				if (Roster.ContainsKey(searchUser)) Roster[searchUser] = new RosterInfo(Roster[searchUser].Cursor, operation.Level.ConvertToAuthLevel());
			}
		}

		public async Task GroupRemoveRangeAsync(List<string> dratavanIds)
		{
			if (_thread.ThreadType != ThreadType.Group)
				throw new Exception("Thread is not of type: GROUP");

			await GroupRemoveAsync(dratavanIds);
		}

		private async Task GroupRemoveAsync(List<string> dratavanId)
		{
			if (_thread.ThreadType != ThreadType.Group)
				throw new Exception("Thread is not of type: GROUP");

			var userIds = new List<string>(dratavanId.Count);
			for (var i = 0; i < dratavanId.Count; i++)
				userIds.Add(await Users.ResolveUserId(dratavanId[i]));

			var req = new Request
			{
				ClientGroupRemove = new GroupRemove_Req
				{
					ThreadId = _thread.Id
				}
			};
			req.ClientGroupRemove.UserIds.AddRange(userIds);

			await _connection.SendMessage(req, _thread);
			// Local entries are removed once the send returns, whatever the response contains.
			foreach (var userId in userIds)
			{
				var chatUser = await ChatUser.ResolveUser(userId);
				if (Roster.ContainsKey(chatUser))
					Roster.Remove(chatUser);
			}
		}

		/// <summary>
		///     Gets the roster of a thread.
		/// </summary>
		public async Task GetRosterAsync()
		{
			// The roster is cleared before the request, so it stays empty when the request fails.
			Roster.Clear();

			var req = new Request
			{
				RosterMembers = new Members_Req
				{
					ThreadId = _thread.Id
				}
			};

			var resp = await _connection.SendMessage(req, _thread);
			if (resp.Error == Chat.Api.Error.None)
			{
				foreach (var user in resp.RosterMembers.Members)
				{
					var authLevel = user.Opts.Auth.ConvertToAuthLevel();

					var outVal = Roster;
					// TryAdd keeps the first entry if the service lists a user twice. A missing
					// cursor becomes (0, 0).
					outVal.TryAdd(await ChatUser.ResolveUser(user.UserId),
						user.Cursor == null ? new RosterInfo(new Cursor(0, 0), authLevel) : new RosterInfo(new Cursor((long)user.Cursor.Tsn, (long)user.Cursor.At), authLevel));
				}

				RosterBeenFetched = true;
			}
			else if (resp.Error == Chat.Api.Error.Notfound)
			{
				//This can happen after switching environment, or if a DM was accepted by a user.
				//(I think the issue is that it's a lazy loaded DM conversation (e.g. the thread exists, but not the conversation itself (thus the thread id can't be found)))
				if (_thread.ThreadType == ThreadType.DirectMessage)
				{
					//It apparently might take the user sessions a while to be reloaded on an environment change
					await _connection.Threads.DeleteDmThreadByThreadId(_thread.Id);
					// This returns without setting RosterBeenFetched, because the thread itself is
					// being deleted.
					return;
				}

				_logger.LogMessage(Logging.LogLevel.Error, "There was an error when try to request the roster for the thread: " + _thread.Id);
				return;
			}

			// Error codes other than Success and Notfound also reach this point and mark the
			// roster as fetched, even though it is empty.
			RosterBeenFetched = true;
			if (!RemovedUsersBeforeRosterBeenFetched.Any()) return;

			var removedUsers = await ChatUser.ResolveUsers(RemovedUsersBeforeRosterBeenFetched);
			// TryAdd leaves users already returned by the service unchanged; the others get a zero
			// cursor and User level.
			foreach (var removedUser in removedUsers)
				Roster.TryAdd(removedUser, new RosterInfo(new Cursor(0, 0), AuthLevel.User));
		}
	}
}
