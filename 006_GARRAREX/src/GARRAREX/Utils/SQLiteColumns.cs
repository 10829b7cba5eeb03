using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using SQLite;

namespace GARRAREX.Utils
{
	/// <summary>
	/// A row type that fills itself one column at a time, by column name, from a query's result.
	/// </summary>
	public interface IColumnReadable
	{
		void ReadColumn(string propertyName, object value);
	}

	/// <summary>
	/// A row type that writes itself as one "(?, ...)" group of a multi-row INSERT, with its values
	/// bound in NumValues consecutive slots, and gives the conflict clause that closes the INSERT.
	/// </summary>
	public interface IColumnWriteable
	{
		int NumValues { get; }

		void GetValues(StringBuilder lBuilder, ref object[] lParamsArray, int lIndex);

		void GetUpsert(StringBuilder lBuilder);
	}

	/// <summary>
	/// The column-wise reading and the per-connection lock that the wrappers use, over the
	/// sqlite-net-pcl connection and command.
	/// </summary>
	public static class SQLiteColumnExtensions
	{
		private static readonly ConditionalWeakTable<SQLiteConnection, object> s_SyncObjects = new ConditionalWeakTable<SQLiteConnection, object>();

		// sqlite-net prepares a command and binds its arguments in a private method.
		private static readonly MethodInfo s_Prepare = typeof(SQLiteCommand).GetMethod("Prepare", BindingFlags.Instance | BindingFlags.NonPublic);
		private static readonly FieldInfo s_Connection = typeof(SQLiteCommand).GetField("_conn", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// One lock object per connection, shared by every wrapper over that connection.
		/// </summary>
		public static object SyncObject(this SQLiteConnection lDB)
		{
			return s_SyncObjects.GetValue(lDB, lKey => new object());
		}

		/// <summary>
		/// Runs the command and yields one new T per row, each column handed to ReadColumn under
		/// its name. A column the mapping knows is read as its property's type; any other column as
		/// SQLite stored it. The statement is finalised once the rows are read or the reading stops.
		/// </summary>
		public static IEnumerable<T> ExecuteColumnReadQuery<T>(this SQLiteCommand lCommand, TableMapping lMap) where T : IColumnReadable, new()
		{
			SQLiteConnection connection = (SQLiteConnection)s_Connection.GetValue(lCommand);
			SQLitePCL.sqlite3_stmt stmt = (SQLitePCL.sqlite3_stmt)s_Prepare.Invoke(lCommand, null);
			try
			{
				int columnCount = SQLite3.ColumnCount(stmt);
				string[] names = new string[columnCount];
				for (int i = 0; i < columnCount; i++)
				{
					names[i] = SQLite3.ColumnName16(stmt, i);
				}

				while (true)
				{
					SQLite3.Result result = SQLite3.Step(stmt);
					if (result == SQLite3.Result.Done)
					{
						break;
					}
					if (result != SQLite3.Result.Row)
					{
						throw SQLiteException.New(result, SQLite3.GetErrmsg(connection.Handle));
					}

					T row = new T();
					for (int i = 0; i < columnCount; i++)
					{
						TableMapping.Column column = lMap?.FindColumn(names[i]);
						row.ReadColumn(column != null ? column.PropertyName : names[i], ReadColumn(stmt, i, column?.ColumnType));
					}
					yield return row;
				}
			}
			finally
			{
				SQLite3.Finalize(stmt);
			}
		}

		private static object ReadColumn(SQLitePCL.sqlite3_stmt lStmt, int lIndex, Type lType)
		{
			SQLite3.ColType colType = SQLite3.ColumnType(lStmt, lIndex);
			if (colType == SQLite3.ColType.Null)
			{
				return null;
			}

			Type type = lType != null ? (Nullable.GetUnderlyingType(lType) ?? lType) : null;
			if (type == null)
			{
				switch (colType)
				{
					case SQLite3.ColType.Integer:
						return SQLite3.ColumnInt64(lStmt, lIndex);
					case SQLite3.ColType.Float:
						return SQLite3.ColumnDouble(lStmt, lIndex);
					case SQLite3.ColType.Blob:
						return SQLite3.ColumnByteArray(lStmt, lIndex);
					default:
						return SQLite3.ColumnString(lStmt, lIndex);
				}
			}

			if (type == typeof(string))
			{
				return SQLite3.ColumnString(lStmt, lIndex);
			}
			if (type == typeof(int))
			{
				return SQLite3.ColumnInt(lStmt, lIndex);
			}
			if (type == typeof(long))
			{
				return SQLite3.ColumnInt64(lStmt, lIndex);
			}
			if (type == typeof(bool))
			{
				return SQLite3.ColumnInt(lStmt, lIndex) == 1;
			}
			if (type == typeof(double))
			{
				return SQLite3.ColumnDouble(lStmt, lIndex);
			}
			if (type == typeof(float))
			{
				return (float)SQLite3.ColumnDouble(lStmt, lIndex);
			}
			if (type == typeof(byte[]))
			{
				return SQLite3.ColumnByteArray(lStmt, lIndex);
			}
			return Convert.ChangeType(SQLite3.ColumnString(lStmt, lIndex), type);
		}
	}
}
