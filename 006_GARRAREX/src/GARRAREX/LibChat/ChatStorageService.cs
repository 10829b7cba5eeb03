using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Async;
using LibChat.Exceptions;
using LiteDB;
using UnityEngine;

/// <summary>
/// The chat cache kept on the device (a LiteDB file under the persistent data path): the
/// primary entries (reference tables, ids, version) read at start, and per thread its object,
/// its data and its history. Lookups answer through a Future (a missing entry fails with
/// NotFoundInCacheException) and release the awaiting TaskCompletionSource; writes and deletes
/// run as coroutines.
/// </summary>
public class ChatStorageService
{
	private const string FileName = "chat_cache.db";
	private const string PrimaryCollection = "primary";
	private const string ThreadCollection = "thread";
	private const string ThreadDataCollection = "thread_data";
	private const string ThreadHistoryCollection = "thread_history";

	/// <summary>One stored entry: its key and its JSON.</summary>
	public class ChatCacheEntry
	{
		[BsonId]
		public string Id { get; set; }
		public string Value { get; set; }

		public ChatCacheEntry()
		{
		}

		public ChatCacheEntry(string id, string value)
		{
			Id = id;
			Value = value;
		}
	}

	private LiteDatabase m_Database;

	/// <summary>Opens the store; the callback hears whether it opened.</summary>
	public ChatStorageService(Action<Future> onInitialised)
	{
		OpenAsync(Future.Create(onInitialised)).Forget();
	}

	/// <summary>Opens the store on the next frame, so the caller holds the service when the callback runs.</summary>
	private async UniTaskVoid OpenAsync(Future future)
	{
		await UniTask.Yield();
		try
		{
			m_Database = new LiteDatabase(Path.Combine(Application.persistentDataPath, FileName));
			future.Complete();
		}
		catch (Exception exception)
		{
			LogService.LogError("Chat", "ChatStorageService: " + exception.Message);
			m_Database = null;
			future.Reject(exception);
		}
	}

	private ILiteCollection<ChatCacheEntry> Collection(string name)
	{
		return m_Database?.GetCollection<ChatCacheEntry>(name);
	}

	public void ReadPrimaryEntries(Action<Future<List<ChatCacheEntry>>> callback)
	{
		Future<List<ChatCacheEntry>> future = Future<List<ChatCacheEntry>>.Create(callback);
		ILiteCollection<ChatCacheEntry> collection = Collection(PrimaryCollection);
		if (collection == null)
		{
			future.Reject(new InvalidOperationException("chat storage is not open"));
			return;
		}
		future.Resolve(new List<ChatCacheEntry>(collection.FindAll()));
	}

	public Future<ChatCacheEntry> LookUpPrimaryEntry(string key, TaskCompletionSource<bool> tcs) => LookUp(PrimaryCollection, key, tcs);
	public Future<ChatCacheEntry> LookUpThreadEntry(string key, TaskCompletionSource<bool> tcs) => LookUp(ThreadCollection, key, tcs);
	public Future<ChatCacheEntry> LookUpThreadDataEntry(string key, TaskCompletionSource<bool> tcs) => LookUp(ThreadDataCollection, key, tcs);
	public Future<ChatCacheEntry> LookUpThreadHistoryEntry(string key, TaskCompletionSource<bool> tcs) => LookUp(ThreadHistoryCollection, key, tcs);

	private Future<ChatCacheEntry> LookUp(string collectionName, string key, TaskCompletionSource<bool> tcs)
	{
		Future<ChatCacheEntry> future = Future<ChatCacheEntry>.Create(null);
		try
		{
			ChatCacheEntry entry = string.IsNullOrEmpty(key) ? null : Collection(collectionName)?.FindById(key);
			if (entry != null)
			{
				future.Resolve(entry);
			}
			else
			{
				future.Reject(new NotFoundInCacheException());
			}
		}
		catch (Exception exception)
		{
			future.Reject(exception);
		}
		tcs?.TrySetResult(future.IsSuccess);
		return future;
	}

	public IEnumerator SetPrimaryEntry(ChatCacheEntry entry) => Set(PrimaryCollection, entry);
	public IEnumerator SetThreadEntry(ChatCacheEntry entry) => Set(ThreadCollection, entry);
	public IEnumerator SetThreadDataEntry(ChatCacheEntry entry) => Set(ThreadDataCollection, entry);
	public IEnumerator SetThreadHistoryEntry(ChatCacheEntry entry) => Set(ThreadHistoryCollection, entry);

	private IEnumerator Set(string collectionName, ChatCacheEntry entry)
	{
		if (entry != null && !string.IsNullOrEmpty(entry.Id))
		{
			Collection(collectionName)?.Upsert(entry);
		}
		yield break;
	}

	public IEnumerator DeleteThreadEntry(string threadId) => Delete(ThreadCollection, threadId);
	public IEnumerator DeleteThreadDataEntry(string threadId) => Delete(ThreadDataCollection, threadId);
	public IEnumerator DeleteThreadHistoryEntry(string threadId) => Delete(ThreadHistoryCollection, threadId);

	private IEnumerator Delete(string collectionName, string key)
	{
		if (!string.IsNullOrEmpty(key))
		{
			Collection(collectionName)?.Delete(key);
		}
		yield break;
	}

	/// <summary>Bytes the store's file takes.</summary>
	public long UsedSize
	{
		get
		{
			string path = Path.Combine(Application.persistentDataPath, FileName);
			return File.Exists(path) ? new FileInfo(path).Length : 0;
		}
	}

	/// <summary>Bytes of the drive the store lives on.</summary>
	public long TotalSize
	{
		get
		{
			try
			{
				return new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).TotalSize;
			}
			catch (Exception)
			{
				return 0;
			}
		}
	}

	/// <summary>Empties the store and closes it.</summary>
	public void CleanUp()
	{
		if (m_Database == null)
		{
			return;
		}
		foreach (string name in new[] { PrimaryCollection, ThreadCollection, ThreadDataCollection, ThreadHistoryCollection })
		{
			m_Database.DropCollection(name);
		}
		m_Database.Dispose();
		m_Database = null;
	}
}
