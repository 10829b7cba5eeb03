using System;
using System.Collections.Generic;
using GARRAREX.Async;
using LiteDB;

namespace GARRAREX.Utils
{
	/// <summary>
	/// A LiteDB collection with the future-returning calls the reader services use, the LiteDB
	/// counterpart of SQLiteAsyncWrapper. Each call runs at once on the caller's thread and hands
	/// back its settled future; a database error rejects it.
	/// </summary>
	public class LiteDBAsyncCollection<T> : IDisposable
	{
		private readonly LiteDatabase m_DB;
		private readonly ILiteCollection<T> m_Collection;

		public LiteDBAsyncCollection(string lConnectionString, string lCollectionName)
		{
			m_DB = new LiteDatabase(lConnectionString);
			m_Collection = m_DB.GetCollection<T>(lCollectionName);
		}

		public Future<int> Upsert(List<T> lItems, Action<Future<int>> lCallback = null)
		{
			Future<int> lFuture = Future<int>.Create(lCallback);
			try
			{
				lFuture.Resolve(m_Collection.Upsert(lItems));
			}
			catch (Exception lException)
			{
				lFuture.Reject(lException);
			}
			return lFuture;
		}

		public Future<T> FindOne(BsonExpression lQuery, Action<Future<T>> lCallback = null)
		{
			Future<T> lFuture = Future<T>.Create(lCallback);
			try
			{
				lFuture.Resolve(m_Collection.FindOne(lQuery));
			}
			catch (Exception lException)
			{
				lFuture.Reject(lException);
			}
			return lFuture;
		}

		public Future<int> DeleteMany(BsonExpression lQuery, Action<Future<int>> lCallback = null)
		{
			Future<int> lFuture = Future<int>.Create(lCallback);
			try
			{
				lFuture.Resolve(m_Collection.DeleteMany(lQuery));
			}
			catch (Exception lException)
			{
				lFuture.Reject(lException);
			}
			return lFuture;
		}

		public void Dispose()
		{
			m_DB.Dispose();
		}
	}
}
