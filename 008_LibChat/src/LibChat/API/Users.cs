/*
 * Keeps static tables that map marketplace ids and chat ids to chat users, loads them from the
 * cache, and fills them from enabled-check requests. The constructor records the cache and
 * instance that the static members use, so it must run before InitializeCache, and InitializeCache
 * before ResolveUserId. EnabledCheck batches ids, queries the batches concurrently, resolves the
 * returned chat ids to users, adds new ones to both tables and writes the tables back to the
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LibChat.Caching;
using Newtonsoft.Json.Linq;

namespace LibChat.API
{
    using Chat.Api.Pub;
    using Chat.Api.Pub.Client;
    using Chat.Obj;
    using Google.Protobuf.Collections;
    using Google.Protobuf.WellKnownTypes;

    /// <summary>
    /// Maps marketplace (dratavan) ids to chat users. The tables are static and shared, and static
    /// methods use the last constructed instance.
    /// </summary>
    public class Users
    {
        internal static Users Instance;
        private ILibChatConnection _connection;

        private static ChatCacheProvider _cache;
        /// <summary>
        /// Keyed by marketplace id and read by ResolveUserId, so InitializeCache must have filled
        /// it before any lookup.
        /// </summary>
        internal static Dictionary<string, ChatUser> _externalToUserId;
        /// <summary>
        /// Keyed by chat user id.
        /// </summary>
        private static Dictionary<string, ChatUser> _internalToUserId;

        /// <summary>
        /// EnabledCheck sets this to the same dictionary as the static external table;
        /// InitializeCache loads it with a separate cache read.
        /// </summary>
        public Dictionary<string, ChatUser> ExternalToUserId;

        internal Users(ILibChatConnection connection, ChatCacheProvider cache)
        {
            _connection = connection;
            _cache = cache;
            Instance = this;
        }

        /// <summary>
        /// Each table falls back to an empty dictionary when the cache has none.
        /// </summary>
        internal static async Task InitializeCache()
        {
            _externalToUserId =
                await _cache.GetCacheItem<Dictionary<string, ChatUser>>(CachingConstants.CacheType.ExternalReferenceTable)
                ?? new Dictionary<string, ChatUser>();

            _internalToUserId =
                await _cache.GetCacheItem<Dictionary<string, ChatUser>>(CachingConstants.CacheType.InternalReferenceTable)
                ?? new Dictionary<string, ChatUser>();

            Instance.ExternalToUserId = await _cache.GetCacheItem<Dictionary<string, ChatUser>>(CachingConstants.CacheType.ExternalReferenceTable)
                                        ?? new Dictionary<string, ChatUser>();
        }

        /// <summary>
        /// Sends one resolve request for all the given ids and returns the raw results.
        /// </summary>
        internal async Task<RepeatedField<Chat.Api.Pub.User.Resolve_Resp.Types.Result>> ResolveExternalIdAsync(List<string> userIds)
        {
            var require = new Request();
            require.UserResolve = new Chat.Api.Pub.User.Resolve_Req();
            require.UserResolve.UserIds.AddRange(userIds);
            var response = await _connection.SendMessage(require);
            return response.UserResolve.Results;
        }

        /// <summary>
        /// Returns chat user ids for the enabled dratavan ids, in request order with blanks
        /// dropped. It empties the list it is given.
        /// </summary>
        public async Task<List<string>> EnabledCheck(List<string> dratavanIds)
        {
            var chunks = new List<List<string>>();

            // Builds batches of at most 100: 250 ids give batches of 100, 100 and 50.
            while (dratavanIds.Count != 0)
            {
                chunks.Add(new List<string>(dratavanIds.Take(100))); //cut it some slack at 100
                dratavanIds.RemoveRange(0, Math.Min(dratavanIds.Count, 100));
            }

            var tasks = chunks.Select(x =>
            {
                var require = new Request();
                require.ClientEnabledCheck = new EnabledCheck_Req();
                require.ClientEnabledCheck.Externals.AddRange(x.Select(id => new Chat.Obj.User.Types.External()
                {
                    SouqaId = id
                }));

                // Sent through Instance's connection, which need not be this object's own.
                return Instance._connection.SendMessage(require);
            }).ToList();

            await Task.WhenAll(tasks);

            var userIdsToReturn = new List<string>();
            var userIdPerTask = new List<List<string>>();
            for (var index = 0; index < tasks.Count; index++)
            {
                var t = tasks[index];
                userIdPerTask.Add(new());
                // Blank ids become null so they can be dropped at the end; the per-batch lists
                // pass them on to ResolveUsers with the nulls still in.
                var user = t.Result.ClientEnabledCheck.Results.Select(x => string.IsNullOrWhiteSpace(x.UserId) ? null : x.UserId).ToList();
                userIdsToReturn.AddRange(user);
                userIdPerTask[index].AddRange(user);
            }

            var extReference = new List<KeyValuePair<string, ChatUser>>();
            var intReference = new List<KeyValuePair<string, ChatUser>>();
            var chatUsers = new List<ChatUser>();
            foreach (var l in userIdPerTask)
            {
                chatUsers.AddRange(await ChatUser.ResolveUsers(l));
            }

            foreach (var chatUser in chatUsers)
            {
                // Null users are skipped, and both reference lists grow together, so the loop
                // below can index them in step.
                if (chatUser != null)
                {
                    extReference.Add(new KeyValuePair<string, ChatUser>(chatUser.ExternalId, chatUser));
                    intReference.Add(new KeyValuePair<string, ChatUser>(chatUser.Id, chatUser));
                }
            }

            var ext = _externalToUserId;
            var intTable = _internalToUserId;

            for (int i = 0; i < extReference.Count; i++)
            {
                // An existing key keeps its first user, and later ones are ignored.
                if (!ext.ContainsKey(extReference[i].Key))
                {
                    ext.Add(extReference[i].Key, extReference[i].Value);
                }

                if (!intTable.ContainsKey(intReference[i].Key))
                {
                    intTable.Add(intReference[i].Key, intReference[i].Value);
                }
            }

            // Both tables are stored whole after every call.
            _cache.PutCacheItem(CachingConstants.CacheType.ExternalReferenceTable, ext);
            _cache.PutCacheItem(CachingConstants.CacheType.InternalReferenceTable, intTable);

            _externalToUserId = ext;
            _internalToUserId = intTable;

            ExternalToUserId = ext;

            return userIdsToReturn.Where(x => x != null).ToList();
        }

        /// <summary>
        /// Uses the cached mapping, or else one enabled-check request, and returns null when there
        /// is no successful result. A server answer is not added to the table. A null dratavanId
        /// makes ContainsKey throw.
        /// </summary>
        internal static async Task<string> ResolveUserId(string dratavanId)
        {
            if (_externalToUserId.ContainsKey(dratavanId))
            {
                return _externalToUserId[dratavanId].Id;
            }

            var require = new Request();
            require.ClientEnabledCheck = new EnabledCheck_Req();
            require.ClientEnabledCheck.Externals.Add(new Chat.Obj.User.Types.External() {SouqaId = dratavanId});

            var response = await Instance._connection.SendMessage(require);
            var result = response.ClientEnabledCheck.Results.FirstOrDefault();
            // The pattern also matches a null result, so an empty result list yields null.
            return result is not {Error: Chat.Api.Error.None} ? null : response.ClientEnabledCheck.Results.First().UserId;
        }
    }
}
