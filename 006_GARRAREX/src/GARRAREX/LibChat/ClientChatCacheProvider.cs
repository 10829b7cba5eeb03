/*
 * Caches chat data in two in-memory layers in front of a ChatStorageService. Init asks the service
 * for the primary entries, fills m_LocalCache with their parsed JSON, and invokes the callback
 * whether or not the read succeeded, so Init must run before any lookup. Get checks m_LocalCache
 * first, then the thread LRU for Thread entries. Otherwise it waits on a TaskCompletionSource that
 * the service completes, then reads the returned Future. Put serialises the value to JSON, updates
 * the matching memory layer and starts a coroutine on the LibChatManager to persist it, while
 * Delete and the purge methods remove data from one layer or the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Text;
using LibChat;
using LibChat.API;
using LibChat.Caching;
using LibChat.Exceptions;
using GARRAREX.Async;
using GARRAREX.Containers;
using GARRAREX.Json;
using GARRAREX.Utils.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using static ChatStorageService;

namespace GARRAREX.LibChat
{
    public class ClientChatCacheProvider : ChatCacheProvider
    {
        /// <summary>
        /// Primary entries keyed by Id. Values start as JToken from Init and are replaced by typed
        /// objects on their first Get; Put stores objects directly.
        /// </summary>
        Dictionary<string, object> m_LocalCache = new Dictionary<string, object>();
        /// <summary>
        /// In-memory layer for Thread entries only, constructed with 20.
        /// </summary>
        LRUCache<string, object> m_LocalThreadCache = new LRUCache<string, object>(20);

        ChatStorageService _service;
        Action _initialisationComplete;

        LibChatManager m_Context;

        public ChatStorageService Service => _service;

        public void Init(LibChatManager context, ChatStorageService service, Action callback = null)
        {
            m_Context     = context;
            _service      = service;
            _initialisationComplete = callback;
            // The result of this read is handled by GetInitialLocalCache.
            _service.ReadPrimaryEntries(GetInitialLocalCache);
        }

        void GetInitialLocalCache(Future<List<ChatCacheEntry>> future)
        {
            // On a failed read the cache starts empty, but the caller is still notified so it is
            // not left waiting.
            if (!future.IsSuccess)
            {
                _initialisationComplete.AttemptInvoke();
                return;
            }

            var entries = future.Get();
            if (entries != null)
            {
                foreach (var entry in entries)
                {
                    // Dictionary.Add throws if two entries share an Id.
                    m_LocalCache.Add(entry.Id, JToken.Parse(entry.Value));
                }
            }

            _initialisationComplete.AttemptInvoke();
        }

        public T GetLocalItem<T>(string key) where T : class
        {
            m_LocalCache.TryGetValue(key, out var value);
            // Returns null when the key is missing or the stored object is not a T, so a value
            // still held as a JToken reads as null unless T is compatible with JToken.
            return value as T;
        }

        /// <summary>
        /// Looks up the stored history for a thread and rebuilds each message as its concrete type,
        /// returning null on any failure.
        /// </summary>
        public override async Task<List<Message>> GetThreadHistory(string threadId, GetMessageDeserializationType GetMessageDeserializationType)
        {
            var tcs = new TaskCompletionSource<bool>();
            var future = _service.LookUpThreadHistoryEntry(threadId, tcs);

            // The service completes tcs, and the future is read only after that; a future that is
            // still not done counts as a miss.
            await tcs.Task;

            if (!future.IsDone)
            {
                return null;
            }

            if (!future.IsSuccess)
            {
                if (future.GetFailure() is NotFoundInCacheException)
                {
                    // A failure that is also a NotFoundException is only logged, not raised as a
                    // warning.
                    if(future.GetFailure() is NotFoundException)
                    {
                        LogService.Log("Chat", ZString.Format("Thread History - {0}: not found in cache", threadId));
                        return null;
                    }

                    LogService.LogWarning("Chat", ZString.Format("Chat Cache: Failed getting entry --> type: Thread History - key: {0}", threadId));
                    return null;
                }

                LogService.LogWarning(ZString.Format("Chat Cache: Failed getting entry --> type: Thread History - key: {0}", threadId));
                return null;
            }

            var jToken = JToken.Parse(future.Get().Value);

            var messages = new List<Message>();

            // The stored value is a JSON array. Each element's MessageType field is passed to the
            // supplied delegate, which picks the Message subtype the element is deserialised into.
            foreach (var message in jToken)
            {
                var messageData = message.ToString().GetJsonData();

                var type = (MessageType)messageData["MessageType"];

                var ret = GetMessageDeserializationType(type);

                var typedMessage = (Message)message.ToObject(ret);
                messages.Add(typedMessage);
            }
            return messages;
        }

        public override async Task<T> Get<T>(CachingConstants.CacheType cacheType, string key)
        {
            // A null key is replaced through ref by the type's default key from
            // CachingConstants.CacheMap, so every later step uses the mapped key.
            if (LocalCacheContains(cacheType, ref key, out T value))
                return value;

            // Placeholder future so the variable is assigned even if the switch throws.
            Future<ChatCacheEntry> future = Future<ChatCacheEntry>.Create(null);
            var tcs = new TaskCompletionSource<bool>();

            try
            {
                switch (cacheType)
                {
                    case CachingConstants.CacheType.ThreadData:
                        future = _service.LookUpThreadDataEntry(key, tcs);
                        break;

                    case CachingConstants.CacheType.Thread:
                        object localValue = m_LocalThreadCache.Get(key);
                        // An LRU hit returns before any storage lookup; a stored object that is
                        // not a T yields null.
                        if (localValue != null) return localValue as T;
                        future = _service.LookUpThreadEntry(key, tcs);
                        break;

                    case CachingConstants.CacheType.ExternalReferenceTable:
                    case CachingConstants.CacheType.InternalReferenceTable:
                    case CachingConstants.CacheType.ExternalId:
                    case CachingConstants.CacheType.UserId:
                    case CachingConstants.CacheType.Version:
                        future = _service.LookUpPrimaryEntry(key, tcs);
                        break;

                    case CachingConstants.CacheType.ThreadHistory:
                        future = _service.LookUpThreadHistoryEntry(key, tcs);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(cacheType), cacheType, null);
                }
            }
            catch (Exception ex)
            {
                LogService.LogError("Chat", ZString.Format("There was an exception when trying to retrieve from the client cache in LibChat {0}", ex));
                // Completes tcs so the await below does not wait forever after the lookup call
                // threw.
                tcs.SetResult(true);
            }

            if (future == null)
            {
                return default;
            }

            await tcs.Task;

            if (future != null && future.IsDone)
            {
                if (!future.IsSuccess)
                {
                    if (future.GetFailure() is NotFoundInCacheException)
                    {
                        LogService.Log("Chat", ZString.Format("{0} - {1}: not found in cache", cacheType, key));
                        return default(T);
                    }

                    LogService.LogWarning("Chat", ZString.Format("Chat Cache: Failed getting entry --> type: {0} - key: {1}", cacheType, key));
                    return default(T);
                }

                // Entries are stored as JSON strings and converted to T here.
                var cacheEntry = JToken.Parse(future.Get().Value).ToObject<T>();

                // Only Thread results are kept in memory after a storage read.
                if (cacheType == CachingConstants.CacheType.Thread)
                    m_LocalThreadCache.Add(key, cacheEntry);

                return cacheEntry;
            }

            return default(T);
        }

        bool LocalCacheContains<T>(CachingConstants.CacheType cacheType, ref string key, out T value)
        {
            if (key == null)
            {
                key = CachingConstants.CacheMap[cacheType];
            }

            if (m_LocalCache.ContainsKey(key))
            {
                var localCacheObj = m_LocalCache[key];

                if (localCacheObj is T)
                {
                    value = (T)localCacheObj;
                    return true;
                }

                // A JToken loaded by Init is converted once and written back, so later Gets return
                // the typed object directly.
                if (localCacheObj is JToken jToken)
                {
                    var converted = jToken.ToObject<T>();
                    m_LocalCache[key] = null;
                    m_LocalCache[key] = converted;
                    value = converted;
                    return true;
                }
            }

            value = default;
            return false;
        }

        public override void Put(CachingConstants.CacheType type, string key, object value)
        {
            // The value goes through JToken.FromObject before serialisation; Get parses this
            // string back.
            string serialisedObject = JsonConvert.SerializeObject(JToken.FromObject(value));

            var entry = new ChatCacheEntry(key, serialisedObject);

            switch (type)
            {
                case CachingConstants.CacheType.ThreadHistory:
                    m_Context.StartCoroutine(_service.SetThreadHistoryEntry(entry));
                    break;

                case CachingConstants.CacheType.ThreadData:
                    m_Context.StartCoroutine(_service.SetThreadDataEntry(entry));
                    break;

                case CachingConstants.CacheType.Thread:
                    // Thread values are cached in memory and persisted in the same call.
                    m_LocalThreadCache.Add(key, value);
                    m_Context.StartCoroutine(_service.SetThreadEntry(entry));
                    break;

                case CachingConstants.CacheType.ExternalReferenceTable:
                case CachingConstants.CacheType.InternalReferenceTable:
                case CachingConstants.CacheType.ExternalId:
                case CachingConstants.CacheType.UserId:
                case CachingConstants.CacheType.Version:
                    if (m_LocalCache.ContainsKey(key))
                    {
                        m_LocalCache.Remove(key);
                    }

                    // The memory layer holds the object as given, so LocalCacheContains returns it
                    // without JSON conversion.
                    m_LocalCache[key] = value;
                    m_Context.StartCoroutine(_service.SetPrimaryEntry(entry));
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// A key found in m_LocalCache is removed from memory only and nothing is deleted from
        /// storage; any other key is treated as a thread id.
        /// </summary>
        public override void Delete(string key)
        {
            if (m_LocalCache.ContainsKey(key))
            {
                m_LocalCache.Remove(key);

                return;
            }

            m_LocalThreadCache.Delete(key);
            m_Context.StartCoroutine(DeleteThread(key));
        }

        public override void PurgeMemoryCache()
        {
            // Only m_LocalCache is cleared; the thread LRU keeps its entries.
            m_LocalCache.Clear();
        }

        public override async Task PurgePersistedCache()
        {
            LogService.Log("Purging the persisted cache");
            var cs = new TaskCompletionSource<bool>();
            // The old service is cleaned up and replaced, and the task completes when the new
            // service invokes its callback; m_LocalCache is left unchanged.
            _service.CleanUp();
            _service = null;
            _service = new ChatStorageService((a) => { cs.SetResult(true); } );
            await cs.Task;
        }

        public override long GetUsedSize()
        {
            // Reports 0 when no service is set.
            return _service != null ? _service.UsedSize : 0;
        }

        public override long GetTotalSize()
        {
            return _service != null ? _service.TotalSize : 0;
        }

        IEnumerator DeleteThread(string threadId)
        {
            // Each deletion waits for the previous one, so the thread, data and history entries
            // are removed in that order.
            yield return m_Context.StartCoroutine(_service.DeleteThreadEntry(threadId));
            yield return m_Context.StartCoroutine(_service.DeleteThreadDataEntry(threadId));
            yield return m_Context.StartCoroutine(_service.DeleteThreadHistoryEntry(threadId));
        }
    }
}
