/*
 * Synchronous counterpart that ExecuteTransaction hands to its action. Find and ReplaceOrInsert
 * run on the calling thread and return their results directly, and each takes the lock on the
 * connection's SyncObject for its SQL.
 */
using System.Collections.Generic;
using System.Text;
using SQLite;

namespace GARRAREX.Utils
{
	public class SQLiteWrapper<T> where T : IColumnReadable, IColumnWriteable, new()
	{
		private readonly SQLiteConnection m_DB;
		private string m_TableName;

		private StringBuilder m_Builder;
		
		public string TableName => this.m_TableName;
		
		public static SQLiteWrapper<T> Wrap(SQLiteConnection lDB, string lTableName)
		{
			return new SQLiteWrapper<T>(lDB, lTableName);
		}

		private SQLiteWrapper(SQLiteConnection lDB, string lTableName)
		{
			m_DB = lDB;
			m_TableName = lTableName;

			m_Builder = new StringBuilder();
		}
		
		/// <summary>
		/// Both creating the command and copying every row into the List happen under the lock.
		/// </summary>
		public List<T> Find(string lQuery, params object[] lArgs)
		{
			lock(this.m_DB.SyncObject())
			{
				SQLiteCommand command = this.m_DB.CreateCommand(lQuery, lArgs);
			
				return new List<T>(command.ExecuteColumnReadQuery<T>(m_DB.GetMapping(typeof(T))));
			}
		}
		
		/// <summary>
		/// Same multi-row upsert as the async worker but always on m_TableName: the value array is
		/// itemCount times the first item's NumValues, and an empty list returns 0.
		/// </summary>
		public int ReplaceOrInsert(List<T> lItems)
		{
			int itemCount = lItems.Count;
			if(itemCount <= 0)
			{
				return 0;
			}
			
			m_Builder.Clear();
			m_Builder.AppendFormat("INSERT INTO {0} VALUES ", m_TableName);
			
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

			// Busy errors are logged and retried every second with no limit while the lock is
			// held; other SQLite errors are logged and leave -1.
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
	}
}
