/*
 * Entry implements the two interfaces SQLiteWrapper uses to build a multi-row upsert and to fill
 * rows from a query. GetValues appends one "(?, ?, ?)" group per row and writes that row's values
 * at index × 3 in a shared parameter array. GetUpsert appends the conflict clause, and ReadColumn
 * maps each column name back to a property. The test upserts into an in-memory table and reads the
 * rows back.
 */
using System.Collections.Generic;
using System.Text;
using GARRAREX.Utils;
using SQLite;
using Xunit;

namespace Tests.Core006
{
    /// <summary>
    /// The cache tables of the reader services: rows written as one multi-row upsert and read back
    /// column by column through sqlite-net.
    /// </summary>
    public class SQLiteWrapperTests
    {
        [Table("Entries")]
        public class Entry : IColumnReadable, IColumnWriteable
        {
            public int Id { get; set; }
            public string Text { get; set; }
            public long TTL { get; set; }

            /// <summary>
            /// Three placeholders per row; this is also the stride between rows in the shared
            /// parameter array.
            /// </summary>
            public int NumValues => 3;

            public void ReadColumn(string propertyName, object value)
            {
                switch (propertyName)
                {
                    case "Id": Id = (int)value; break;
                    case "Text": Text = (string)value; break;
                    // TTL is cast to long because the test stores 5000000000, which is too big for
                    // an int.
                    case "TTL": TTL = (long)value; break;
                }
            }

            public void GetValues(StringBuilder lBuilder, ref object[] lParamsArray, int lIndex)
            {
                lBuilder.Append("(?, ?, ?)");
                // For the row at index 1 the slots are 3, 4 and 5.
                lParamsArray[lIndex * NumValues + 0] = Id;
                lParamsArray[lIndex * NumValues + 1] = Text;
                lParamsArray[lIndex * NumValues + 2] = TTL;
            }

            public void GetUpsert(StringBuilder lBuilder)
            {
                // "excluded" is the row that failed to insert, so a repeated Id updates Text and
                // TTL in place instead of adding a row.
                lBuilder.Append(" ON CONFLICT(Id) DO UPDATE SET Text=excluded.Text, TTL=excluded.TTL");
            }
        }

        [Fact]
        public void UpsertKeepsOneRowPerKeyAndReadsColumnsBackTyped()
        {
            // ":memory:" gives a private database that is thrown away when the connection is
            // disposed.
            using var db = new SQLiteConnection(":memory:");
            db.Execute("CREATE TABLE Entries (Id INTEGER PRIMARY KEY, Text TEXT, TTL INTEGER)");
            SQLiteWrapper<Entry> table = SQLiteWrapper<Entry>.Wrap(db, "Entries");

            // An empty list writes nothing and returns 0.
            Assert.Equal(0, table.ReplaceOrInsert(new List<Entry>()));
            // The quotes in Text need no escaping because values go in as parameters.
            Assert.Equal(2, table.ReplaceOrInsert(new List<Entry>
            {
                new Entry { Id = 1, Text = "a \"quoted\" text", TTL = 10 },
                new Entry { Id = 2, Text = "b", TTL = 20 },
            }));
            // Id 1 already exists, so this updates that row instead of adding a third.
            table.ReplaceOrInsert(new List<Entry> { new Entry { Id = 1, Text = "new", TTL = 5000000000 } });

            // Both rows pass TTL > 15: row 1 now has 5000000000 and row 2 has 20.
            List<Entry> rows = table.Find("SELECT * FROM Entries WHERE TTL > ? ORDER BY Id", 15);
            Assert.Equal(2, rows.Count);
            Assert.Equal(1, rows[0].Id);
            Assert.Equal("new", rows[0].Text);
            Assert.Equal(5000000000L, rows[0].TTL);
            Assert.Equal("b", rows[1].Text);
        }
    }
}
