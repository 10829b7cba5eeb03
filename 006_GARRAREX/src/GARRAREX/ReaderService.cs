using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Cysharp.Text;
using GARRAREX.Async;
using GARRAREX.Coroutines;
using GARRAREX.Utils;
using GARRAREX.WebService;
using LiteDB;
using SQLite;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// A service that reads entries from the server and keeps them in a local cache, LiteDB or
	/// SQLite as the configuration's db type says. Look-ups that miss the cache are queued in
	/// m_RequestQueue; the subclass's batch loop (started once the service is registered) fetches
	/// them and purges expired rows. Rows carry their expiry time: a "ttl" field (LiteDB) or a TTL
	/// column (SQLite), in Unix seconds.
	/// </summary>
	public abstract class ReaderService<TEntry, TRequest> : IOnServiceRegistered, IOnServiceUnregistered
		where TEntry : IColumnReadable, IColumnWriteable, new()
	{
		public enum DatabaseType
		{
			LiteDB,
			SQLite
		}

		protected const int DefaultDatabaseVersion = 1;
		protected const string DefaultDBType = "SQLite";

		protected readonly List<TRequest> m_RequestQueue = new List<TRequest>();
		protected LiteDBAsyncCollection<TEntry> m_AsyncCollection;
		protected SQLiteAsyncWrapper<TEntry> m_AsyncCollectionSQLite;
		private SQLiteConnection m_SQLiteConnection;
		private Routine m_LookUpRoutine;

		protected DatabaseType BackingDB { get; private set; }

		protected abstract long DefaultTTLINSeconds { get; }
		protected abstract float DefaultPurgeInterval { get; }
		protected abstract float WaitTimeToCollectBatch { get; }
		protected abstract int DefaultLookupLimit { get; }
		protected abstract string ConnectionStringValue { get; }
		protected abstract string AsyncCollectionName { get; }
		protected abstract string ConnectionStringValueSQLite { get; }
		protected abstract string AsyncCollectionNameSQLite { get; }
		protected abstract string SQLiteInitialisationString { get; }

		/// <summary>"LiteDB" or "SQLite" (any case); anything else is SQLite.</summary>
		protected virtual string DBType => DefaultDBType;

		protected abstract int GetRequiredDBVersion();
		protected abstract string ConnectionStringSQLite(int lEnvironment);
		protected abstract void UpdateDBIfNeeded(Future<int> version);
		protected abstract int GetLookupLimit();
		protected abstract IEnumerator WebRequestLookUpCoroutine();
		protected abstract IEnumerator WebRequestLookUpCoroutine(List<TRequest> lRequestList);

		/// <summary>
		/// Opens the cache of the current web environment (one file each, under the persistent
		/// data path) and starts the look-up loop.
		/// </summary>
		public void OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
		{
			int lEnvironment = (int)WebServices.Environment.EnvironmentType;
			BackingDB = string.Equals(DBType, DatabaseType.LiteDB.ToString(), StringComparison.OrdinalIgnoreCase) ? DatabaseType.LiteDB : DatabaseType.SQLite;
			if (BackingDB == DatabaseType.LiteDB)
			{
				string lPath = Path.Combine(Application.persistentDataPath, ZString.Format(ConnectionStringValue, lEnvironment));
				m_AsyncCollection = new LiteDBAsyncCollection<TEntry>(lPath, AsyncCollectionName);
			}
			else
			{
				string lPath = Path.Combine(Application.persistentDataPath, ConnectionStringSQLite(lEnvironment));
				m_SQLiteConnection = new SQLiteConnection(lPath);
				m_AsyncCollectionSQLite = SQLiteAsyncWrapper<TEntry>.Wrap(m_SQLiteConnection, AsyncCollectionNameSQLite);
				InitSQLiteTables(lCreated => m_AsyncCollectionSQLite.VersionCheck(UpdateDBIfNeeded));
			}

			m_LookUpRoutine = CoroutineService.StartCoroutine(WebRequestLookUpCoroutine());
		}

		public void OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
		{
			CoroutineService.StopAndClear(ref m_LookUpRoutine);
			m_AsyncCollection?.Dispose();
			m_AsyncCollection = null;
			m_AsyncCollectionSQLite?.Dispose();
			m_AsyncCollectionSQLite = null;
			m_SQLiteConnection?.Dispose();
			m_SQLiteConnection = null;
		}

		/// <summary>Creates the SQLite table when it is not there yet.</summary>
		protected Future<int> InitSQLiteTables(Action<Future<int>> lCallback)
		{
			return m_AsyncCollectionSQLite.ExecuteCommand(SQLiteInitialisationString, lCallback);
		}

		/// <summary>Deletes the cached rows whose expiry time has passed.</summary>
		protected void PurgeExpired()
		{
			long lNow = UnixTime.Now();
			if (BackingDB == DatabaseType.LiteDB)
			{
				m_AsyncCollection?.DeleteMany(Query.LT("ttl", lNow));
			}
			else
			{
				m_AsyncCollectionSQLite?.DeleteLT("TTL", lNow);
			}
		}
	}
}
