using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.WebService;

namespace GARRAREX
{
	/// <summary>
	/// The player's user entries: small documents by key that the server keeps for him (tutorial
	/// progress, metric counts, profile flags, …). Pull reads them all into the cache; Set changes
	/// one in the cache; Push sends the changed ones.
	/// </summary>
	[ServiceImplementation]
	public class UserEntryService
	{
		public enum Options
		{
			Default,
		}

		/// <summary>One entry: its key and its document (null when the stored value is not a document).</summary>
		public class UserEntry
		{
			public string Key { get; }
			public Dictionary<string, object> ValueAsDocument { get; }

			public UserEntry(string key, Dictionary<string, object> document)
			{
				Key = key;
				ValueAsDocument = document;
			}
		}

		/// <summary>A list of favourites of one kind ("item", …) as an entry stores it.</summary>
		public class UserEntryFavourite
		{
			public string Type { get; }
			public string[] Ids { get; }

			public UserEntryFavourite(string type, string[] ids)
			{
				Type = type;
				Ids = ids ?? Array.Empty<string>();
			}
		}

		readonly Dictionary<string, UserEntry> m_Cache = new Dictionary<string, UserEntry>();
		readonly HashSet<string> m_Modified = new HashSet<string>();

		public bool TryGetCache(string key, out UserEntry entry)
		{
			return m_Cache.TryGetValue(key, out entry);
		}

		/// <summary>Sets the entry in the cache for the next Push; callback gets true once it is set.</summary>
		public void Set(string key, Options options, Dictionary<string, object> document, Action<bool> callback = null)
		{
			m_Cache[key] = new UserEntry(key, document);
			m_Modified.Add(key);
			callback?.Invoke(true);
		}

		/// <summary>Reads every entry from the server into the cache; entries set and not pushed yet stay as set.</summary>
		public async UniTask Pull()
		{
			IWebRequest request = await WebServices.UserEntriesGet(null).ToUniTask();
			Take(request);
		}

		/// <summary>The entry of this key from the server (null in the future when there is none).</summary>
		public Future<UserEntry> Get(string key)
		{
			Future<UserEntry> future = Future<UserEntry>.Create();
			WebServices.UserEntriesGet(key).OnFinished += request =>
			{
				if (!request.IsSuccess)
				{
					future.Reject(new Exception($"user entry {key}: {request.StatusCode}"));
					return;
				}
				Take(request);
				future.Resolve(m_Cache.TryGetValue(key, out UserEntry entry) ? entry : null);
			};
			return future;
		}

		/// <summary>Sends the entries set since the last push; the callback is told whether the server took them.</summary>
		public void Push(Action<bool> callback = null)
		{
			if (m_Modified.Count == 0)
			{
				callback?.Invoke(true);
				return;
			}
			var entries = new Dictionary<string, object>();
			foreach (string key in m_Modified)
			{
				entries[key] = m_Cache[key].ValueAsDocument;
			}
			m_Modified.Clear();
			WebServices.UserEntriesSet(entries).OnFinished += request =>
			{
				if (!request.IsSuccess)
				{
					m_Modified.UnionWith(entries.Keys);
				}
				callback?.Invoke(request.IsSuccess);
			};
		}

		void Take(IWebRequest request)
		{
			if (!request.IsSuccess || request.ResponseData == null || !(request.ResponseData.TryGetValue("entries", out object value) && value is Dictionary<string, object> entries))
			{
				return;
			}
			foreach (KeyValuePair<string, object> entry in entries)
			{
				if (!m_Modified.Contains(entry.Key))
				{
					m_Cache[entry.Key] = new UserEntry(entry.Key, entry.Value as Dictionary<string, object>);
				}
			}
		}
	}
}
