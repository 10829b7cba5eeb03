/*
 * Keeps a process-wide table of chat users keyed by Id, seeded from the cache and extended by
 * asking the user service about ids it does not hold. InjectCache must run before InitializeCache,
 * and InitializeCache must run before ResolveUsers or the internal constructor, because both read
 * the static table. ResolveUsers answers from the table first, resolves the remaining ids in one
 * batch, and then writes a snapshot of the whole table back to the cache.
 */
namespace LibChat.API
{
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Chat.Obj;

    using LibChat.Caching;

    using Newtonsoft.Json;


    public class ChatUser
    {
        private static ConcurrentDictionary<string, ChatUser> Users;

        private static ChatCacheProvider _cache;

        /// <summary>
        ///     The JalviRo Id
        /// </summary>
        [JsonProperty]
        public string Id { get; set; }

        /// <summary>
        ///     The External Id
        /// </summary>
        [JsonProperty]
        public string ExternalId { get; set; }

        internal static void InjectCache(ChatCacheProvider cache)
        {
            _cache = cache;
        }

        /// <summary>
        /// Fetches the current internal reference table from cache
        /// </summary>
        internal static async Task InitializeCache()
        {
            var cache = await _cache.GetCacheItem<Dictionary<string, ChatUser>>(CachingConstants.CacheType.InternalReferenceTable);
            // A missing cache entry starts an empty table rather than leaving it null.
            Users = new ConcurrentDictionary<string, ChatUser>(cache ?? new Dictionary<string, ChatUser>());
        }

        ///<summary>
        ///This default constructor is needed for the Newtonsoft Json deserializer
        ///</summary>
        [JsonConstructor]
        public ChatUser()
        {
        }

        internal static async Task<ChatUser> ResolveUser(string id)
        {
            var list = new List<string> { id };
            var resolvedUsers = await ResolveUsers(list);

            // Null comes back when the id is null or could not be resolved.
            return resolvedUsers != null && resolvedUsers.Any() ? resolvedUsers[0] : null;
        }

        internal static async Task<List<ChatUser>> ResolveUsers(List<string> ids)
        {
            var ret = new List<ChatUser>();
            var missingIds = new List<string>();

            // Null ids are skipped. Hits come first in input order, resolved users are appended
            // after them, and unresolved ids are left out, e.g. [a, x, b] with a and b cached and
            // x resolved gives [a, b, x].
            foreach (var id in ids)
            {
                if (id != null)
                {
                    if (Users.TryGetValue(id, out var user))
                    {
                        ret.Add(user);
                    }
                    else
                    {
                        missingIds.Add(id);
                    }
                }
            }

            // When every id was cached, there is no service call and no cache write.
            if (!missingIds.Any())
            {
                return ret;
            }

            var resolveExternalIdResponse = LibChat.API.Users.Instance.ResolveExternalIdAsync(missingIds);
            await resolveExternalIdResponse;

            foreach (var userToBeAdded in resolveExternalIdResponse.Result)
            {
                if (userToBeAdded.Resolution != null)
                {
                    // The constructor already adds the new user to the table.
                    var chatUser = new ChatUser(userToBeAdded.Resolution.UserId, userToBeAdded.Resolution.External.SouqaId);
                    Users.TryAdd(chatUser.Id, chatUser);
                    ret.Add(chatUser);
                }
            }

            // Copies the table into a plain Dictionary, the shape InitializeCache reads back.
            var newUsers = Users.ToDictionary(entry => entry.Key, entry => entry.Value);
            _cache.PutCacheItem(CachingConstants.CacheType.InternalReferenceTable, newUsers);

            return ret;
        }

        internal ChatUser(string id, string externalId)
        {
            Id = id;
            // An empty external id is stored as null.
            if (string.IsNullOrEmpty(externalId))
            {
                ExternalId = null;
            }
            else
            {
                ExternalId = externalId;
            }
            Users.TryAdd(id, this);
        }


        /// <summary>
        /// The hash depends on Id alone.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
