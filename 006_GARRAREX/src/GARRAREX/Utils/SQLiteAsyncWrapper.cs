/*
 * Runs SQLite work for one table through the task system. Each public method wraps a private
 * worker in a FuncTask or ActionTask, starts it with ExecuteOnMainThread and returns it as a
 * Future, which also feeds the optional callback. Every worker runs its SQL inside a lock on the
 * connection's SyncObject, so two workers on the same connection never execute SQL at once.
 * ReadAll, FindOne and Find create their SQLiteCommand when called; the other workers build their
 * SQL only when the task runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SQLite;
using GARRAREX.Async;
using GARRAREX.Async.Tasks;
using Cysharp.Text;

namespace GARRAREX.Utils
{
	public class SQLiteAsyncWrapper<T> : IDisposable where T : IColumnReadable, IColumnWriteable, new()
	{
		private readonly SQLiteConnection m_DB;
		/// <summary>
		/// Default table for the upsert, delete and clear workers; ReplaceOrInsert and Delete take
		/// a per-call table that replaces it for that call only.
		/// </summary>
		private string m_TableName;

		/// <summary>
		/// Reused by every ReplaceOrInsert and cleared at the start of each build, so it only holds
		/// the SQL of the latest upsert.
		/// </summary>
		private StringBuilder m_Builder;
		
		public string TableName => this.m_TableName;
		
		public static SQLiteAsyncWrapper<T> Wrap(SQLiteConnection lDB, string lTableName)
		{
			return new SQLiteAsyncWrapper<T>(lDB, lTableName);
		}

		private SQLiteAsyncWrapper(SQLiteConnection lDB, string lTableName)
		{
			m_DB = lDB;
			m_TableName = lTableName;

			m_Builder = new StringBuilder();
		}

		/// <summary>
		/// The Future's result is the count that Execute returns for the raw SQL; the label string
		/// only names the task.
		/// </summary>
		public Future<int> ExecuteCommand(string query, Action<Future<int>> lCallback = null)
		{
			FuncTask<string, int> task = new FuncTask<string, int>(ExecuteCommandInternal, query, "SQLite::Execute", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}

		public Future<int> ExecuteCommandList(List<string> queries, Action<Future<int>> lCallback = null)
		{
			FuncTask<List<string>, int> task = new FuncTask<List<string>, int>(ExecuteCommandListInternal, queries, "SQLite::ExecuteList", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}

		public Future<int> ReplaceOrInsert(List<T> lItems, string lOverrideTable = null, Action<Future<int>> lCallback = null)
		{
			FuncTask<List<T>, string, int> task = new FuncTask<List<T>, string, int>(ReplaceOrInsertInternal, lItems, lOverrideTable, "SQLite::Rinsert", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}

		public Future<int> Delete(string key, string tableId, string overrideTable = null, Action<Future<int>> callback = null)
		{
			FuncTask<string, string, string, int> task = new FuncTask<string, string, string, int>(DeleteEntry, key, tableId, overrideTable, "SQLite::Delete", callback);
			task.ExecuteOnMainThread();
			return task;
		}

		/// <summary>
		/// The command is created on the calling thread at call time, with no bound arguments; only
		/// its execution waits for the task.
		/// </summary>
		public Future<IEnumerable<T>> ReadAll(string lQuery, Action<Future<IEnumerable<T>>> lCallback = null)
		{
			SQLiteCommand command = this.m_DB.CreateCommand(lQuery);
			FuncTask<SQLiteCommand, IEnumerable<T>> task = new FuncTask<SQLiteCommand, IEnumerable<T>>(ExecuteReaderInternalCommand, command, "SQLite::ReadAll", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}

		/// <summary>
		/// lCallback comes before the params array, so a caller passing query arguments must also
		/// pass a callback, or null, in that position.
		/// </summary>
		public Future<T> FindOne(string lQuery, Action<Future<T>> lCallback = null, params object[] lArgs)
		{
			SQLiteCommand command = this.m_DB.CreateCommand(lQuery, lArgs);
			FuncTask<SQLiteCommand, T> task = new FuncTask<SQLiteCommand, T>(FindOneInternalCommand, command, "SQLite::FindOne", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}

		public Future<List<T>> Find(string lQuery, Action<Future<List<T>>> lCallback = null, params object[] lArgs)
		{
			SQLiteCommand command = this.m_DB.CreateCommand(lQuery, lArgs);
			FuncTask<SQLiteCommand, List<T>> task = new FuncTask<SQLiteCommand, List<T>>(FindInternalCommand, command, "SQLite::Find", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}

		/// <summary>
		/// Deletes rows of the default table whose lKey column is below lValue; lKey is pasted into
		/// the SQL text and lValue is bound.
		/// </summary>
		public Future<int> DeleteLT(string lKey, long lValue, Action<Future<int>> lCallback = null)
		{
			FuncTask<string, long, int> task = new FuncTask<string, long, int>(DeleteLTInternal, lKey, lValue, "SQLite::DeleteLT", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}

		public Future<int> Invalidate(string lKey, string lValue, Action<Future<int>> lCallback = null)
		{
			FuncTask<string, string, int> task = new FuncTask<string, string, int>(InvalidateInternal, lKey, lValue, "SQLite::Invalidate", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}

		public Future<int> Clear(Action<Future<int>> lCallback = null)
		{
			FuncTask<int> task = new FuncTask<int>(ClearInternal, "SQLite::Clear", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}
		
		public Future<int> VersionCheck(Action<Future<int>> lCallback = null)
		{
			FuncTask<int> task = new FuncTask<int>(VersionCheckInternal, "SQLite::VersionCheck", lCallback);
			task.ExecuteOnMainThread();
			return task;
		}
		
		private int ExecuteCommandInternal(string lQuery)
		{
			lock(this.m_DB.SyncObject())
			{
				return m_DB.Execute(lQuery);
			}
		}

		/// <summary>
		/// All statements run under one hold of the lock. An exception stops the loop, and
		/// statements already run stay applied because no transaction is opened here.
		/// </summary>
		private int ExecuteCommandListInternal(List<string> lQueries)
		{
			int total = 0;
			int count = lQueries.Count;
			lock (this.m_DB.SyncObject())
			{
				for (int i = 0; i < count; i++)
				{
					total = total + m_DB.Execute(lQueries[i]);
				}

				return total;
			}
		}

		/// <summary>
		/// Builds one multi-row INSERT with bound values. The array is sized itemCount times the
		/// first item's NumValues, so 3 items of 4 values give 12 slots. Each item gets the
		/// builder, the array and its index to add its part, and the first item's GetUpsert appends
		/// the closing clause. An empty list returns 0 before any SQL is built.
		/// </summary>
		private int ReplaceOrInsertInternal(List<T> lItems, string lOverrideTable = null)
		{
			int itemCount = lItems.Count;
			if (itemCount <= 0)
			{
				return 0;
			}

			m_Builder.Clear();
			m_Builder.AppendFormat("INSERT INTO {0} VALUES ", (lOverrideTable ?? m_TableName));
			
			int numValues = lItems[0].NumValues;
			object[] rawValues = new object[itemCount * numValues];
			
			for(int i = 0; i < itemCount; i++)
			{
				if(i != 0)
				{
					m_Builder.Append(", ");
				}
				lItems[i].GetValues(m_Builder, ref rawValues, i);
			}
			
			lItems[0].GetUpsert(m_Builder);
			int numberOfRows = -1;
			
			// On a Busy result the exception is logged, and the statement is recreated and retried
			// after one second, still under the lock and with no retry limit; any other
			// SQLiteException is logged and -1 is returned.
			lock(this.m_DB.SyncObject())
			{
				bool ExecuteQuery = false;
				do
				{
					if(ExecuteQuery)
					{
						ExecuteQuery = false;
						System.Threading.Thread.Sleep(1000);
					}
					
					SQLiteCommand query = this.m_DB.CreateCommand(m_Builder.ToString(), rawValues);
					try
					{
						numberOfRows = query.ExecuteNonQuery();
					}
					catch(SQLiteException lException)
					{
						UnityEngine.Debug.LogException(lException);
						if(lException.Result == SQLite.SQLite3.Result.Busy)
						{
							ExecuteQuery = true;
						}
					}				
				} while(ExecuteQuery == true);

				return numberOfRows;
				
			}
		}

		/// <summary>
		/// tableId names the column and is pasted into the SQL; only key is bound.
		/// </summary>
		private int DeleteEntry(string key, string tableId, string overrideTable = null)
		{
			lock(this.m_DB.SyncObject())
			{
				overrideTable ??= m_TableName;
				return m_DB.Execute(ZString.Format("delete from {0} where {1} = ?", overrideTable, tableId), key);
			}
		}

		/// <summary>
		/// Returns the enumerable from ExecuteColumnReadQuery as it is, unlike Find, which copies
		/// the rows into a List while the lock is held.
		/// </summary>
		private IEnumerable<T> ExecuteReaderInternalCommand(SQLiteCommand lCommand)
		{
			lock(this.m_DB.SyncObject())
			{
				return lCommand.ExecuteColumnReadQuery<T>(m_DB.GetMapping(typeof(T)));
			}
		}

		/// <summary>
		/// The action runs on a synchronous SQLiteWrapper over the same connection and table, and
		/// no transaction is opened here. A null label leaves the task label ending in the colon.
		/// </summary>
		public Future ExecuteTransaction<Arg>(Action<SQLiteWrapper<T>, Arg> lTransation, Arg lArg, Action<Future> lCallback = null, string lTaskLabel = null)
		{
			string taskLabel = ZString.Format("SQLite::ExecuteTransation:{0}", (lTaskLabel ?? String.Empty));
			ActionTask<SQLiteWrapper<T>, Arg> task = new ActionTask<SQLiteWrapper<T>, Arg>(lTransation, SQLiteWrapper<T>.Wrap(m_DB, TableName), lArg, taskLabel, lCallback);
			task.ExecuteOnMainThread();
			return task;
		}

		private T FindOneInternalCommand(SQLiteCommand lCommand)
		{
			lock(this.m_DB.SyncObject())
			{
				// The first row becomes the result; the loop below reads the rest to the end
				// before the lock is released.
				IEnumerator<T> iter = lCommand.ExecuteColumnReadQuery<T>(m_DB.GetMapping(typeof(T))).GetEnumerator();
				iter.MoveNext();
				T value = iter.Current;
				
				while(iter.MoveNext())
				{
					// Loop through to make sure SQLite doesn't get angry with me
				}
				
				return value;
			}
		}

		private List<T> FindInternalCommand(SQLiteCommand lCommand)
		{
			lock(this.m_DB.SyncObject())
			{
				return new List<T>(lCommand.ExecuteColumnReadQuery<T>(m_DB.GetMapping(typeof(T))));
			}
		}

		private int DeleteLTInternal(string lKey, long lValue)
		{
			lock(this.m_DB.SyncObject())
			{
				return m_DB.Execute(ZString.Format("delete from {0} where {1} < ?", m_TableName, lKey), lValue);
			}
		}

		private int InvalidateInternal(string lKey, string lValue)
		{
			lock(this.m_DB.SyncObject())
			{
				return m_DB.Execute(ZString.Format("delete from {0} where {1} in (?)", m_TableName, lKey), lValue);
			}
		}

		private int ClearInternal()
		{
			lock(this.m_DB.SyncObject())
			{
				return m_DB.Execute(ZString.Format("delete from {0}", m_TableName));
			}
		}
		
		/// <summary>
		/// sqlite_master is checked first, so a database without DBVersion yields 0 instead of a
		/// query on a missing table; otherwise the first row's Version is returned.
		/// </summary>
		private int VersionCheckInternal()
		{
			int tempVersion = 0;
			
			lock(this.m_DB.SyncObject())
			{
				// Check if version table exists
				if(!String.IsNullOrEmpty(m_DB.ExecuteScalar<string>("SELECT name FROM sqlite_master WHERE type='table' AND name='DBVersion';")))
				{
					tempVersion = m_DB.ExecuteScalar<int>("SELECT Version FROM DBVersion LIMIT 1");
				}
			}

			return tempVersion;
		}



		/// <summary>
		/// Disposes the connection given to Wrap, which any SQLiteWrapper made by
		/// ExecuteTransaction also uses.
		/// </summary>
		public void Dispose()
		{
			LogService.LogWarning("Disposing of m_DB");
			this.m_DB?.Dispose();
		}
	}
}
