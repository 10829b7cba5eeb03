/*
 * Keeps contest leaderboards fetched from the web service in a local cache, stored in LiteDB or
 * SQLite depending on BackingDB. LookUp reads a contest's cached row and resolves the caller's
 * future straight away when the row exists and its TTL is still ahead of UnixTime.Now(). Otherwise
 * it appends a Request to m_RequestQueue. A coroutine loop waits 0.4 seconds between passes and
 * takes up to 16 live requests per pass. For each one it fetches the contest's leaderboard, builds
 * a row holding both the global and the friend lists, and upserts the rows. It then resolves the
 * waiting futures and periodically calls PurgeExpired.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cysharp.Text;
using JsonFx.Json;
using JsonReader = JsonFx.Json.JsonReader;
using JsonWriter = JsonFx.Json.JsonWriter;
using LiteDB;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Contests;
using GARRAREX.Coroutines;
using GARRAREX.Utils;
using GARRAREX.WebService;
using SQLite;
using UnityEngine;

namespace GARRAREX
{
	[ServiceImplementationAttribute]
	public class FashionLeaderboardService :
		ReaderService<FashionLeaderboardService.FashionLeaderboardEntry, FashionLeaderboardService.Request>
	{
		#region Backing Interface Impl

		/// <summary>
		/// Seconds added to UnixTime.Now() to set a row's expiry when the config key
		/// fashion_leaderboard_service.default_ttl is absent.
		/// </summary>
		protected override long DefaultTTLINSeconds { get { return 60; } }
		/// <summary>
		/// In seconds, the same scale as Time.time, so the loop purges roughly every 300 seconds.
		/// </summary>
		protected override float DefaultPurgeInterval { get { return 5 * 60; } }
		protected override float WaitTimeToCollectBatch { get { return .4f; } }
		/// <summary>
		/// Caps how many queued requests one batch pass takes; GetLookupLimit returns this value.
		/// </summary>
		protected override int DefaultLookupLimit { get { return 16; } }
		/// <summary>
		/// The {0} slot takes the environment number, as ConnectionStringSQLite does for the SQLite
		/// name; for example, environment 2 gives fashion_leaderboard_2.sdb there.
		/// </summary>
		protected override string ConnectionStringValue { get { return "fashion_leaderboard_{0}.db"; } }
		protected override string AsyncCollectionName { get { return "FashionLeaderboard"; } }

		protected override string ConnectionStringValueSQLite { get { return "fashion_leaderboard_{0}.sdb"; } }
		protected override string AsyncCollectionNameSQLite { get { return "FashionLeaderboardCache"; } }
		/// <summary>
		/// The four columns must match NumValues and the order used by both GetValues methods. The
		/// unique constraint on ContestID is what lets GetUpsert's ON CONFLICT(ContestID) clause
		/// turn a second write for a contest into an update.
		/// </summary>
		protected override string SQLiteInitialisationString
		{
			get
			{
				return
					"CREATE TABLE IF NOT EXISTS \"FashionLeaderboardCache\" " +
						"(\"ContestID\" integer primarykey unique not null, " +
						"\"GlobalEntries\" string, " +
						"\"FriendEntries\" string, " +
						"\"TTL\" integer);";
			}
		}

		protected override string DBType
		{
			get
			{
				// This is read on every access, so db_type falls back to DefaultDBType whenever
				// the section is missing or its db_type is null.
				Services.Configuration.GetValue("FashionResultService", out ConfigurationClasses.FashionResultService config);
				return config?.db_type ?? DefaultDBType;
			}
		}

		/// <summary>
		/// One cached row per contest. LiteDB stores the two lists directly through their BsonField
		/// properties, while the SQLite path moves them as JSON text through the Accessor
		/// properties.
		/// </summary>
		[SQLite.TableAttribute("FashionLeaderboardCache")]
		public class FashionLeaderboardEntry : IColumnReadable, IColumnWriteable
		{
			#region LiteDB fields

			/// <summary>
			/// Gets or sets the contest ID.
			/// </summary>
			[BsonId(false)] public int ContestID { get; set; }



			/// <summary>
			/// Gets or sets the global leaderboard entries.
			/// </summary>
			[SQLite.Ignore, BsonField("global")] public List<FashionLeaderboardUserEntry> GlobalEntries_ { get; set; }

			/// <summary>
			/// Gets or sets the Entries.
			/// </summary>
			/// <value>The JSON string.</value>
			public string GlobalEntries { get; set; }

			/// <summary>
			/// Gets or sets the Entries.
			/// </summary>
			/// <value>The JSON accessor.</value>
			public string GlobalEntriesAccessor
			{
				// Serialises the current list on every get; the setter replaces the list with a
				// new one built from a deserialised array.
				get { return JsonWriter.Serialize(GlobalEntries_); }
				set { GlobalEntries_ = JsonReader.Deserialize<FashionLeaderboardUserEntry[]>(value).ToList(); }
			}


			/// <summary>
			/// Gets or sets the friend leaderboard entries.
			/// </summary>
			[SQLite.Ignore, BsonField("friend")] public List<FashionLeaderboardUserEntry> FriendEntries_ { get; set; }

			/// <summary>
			/// Gets or sets the Entries.
			/// </summary>
			/// <value>The JSON string.</value>
			public string FriendEntries { get; set; }

			/// <summary>
			/// Gets or sets the Entries.
			/// </summary>
			/// <value>The JSON accessor.</value>
			public string FriendEntriesAccessor
			{
				get { return JsonWriter.Serialize(FriendEntries_); }
				set { FriendEntries_ = JsonReader.Deserialize<FashionLeaderboardUserEntry[]>(value).ToList(); }
			}


			/// <summary>
			/// Holds an absolute Unix time of expiry, not a duration; LookUp treats the row as
			/// stale once TTL &lt;= UnixTime.Now().
			/// </summary>
			[BsonField("ttl")] public long TTL { get; set; }

			/// <summary>
			/// Gets the number of values. This must be the same as the number of columns in SQLiteInitialisationString
			/// </summary>
			public int NumValues => 4;
			#endregion

			public FashionLeaderboardEntry()
			{

			}

			/// <summary>
			/// Copies each board's entries into storable user entries, and keeps the Leaderboard
			/// objects so that Get can return them without rebuilding. A null EntryList leaves the
			/// matching list empty.
			/// </summary>
			public FashionLeaderboardEntry(int id, Leaderboard global, Leaderboard friend, long ttl)
			{
				ContestID = id;
				TTL = ttl;
				GlobalEntries_ = new List<FashionLeaderboardUserEntry>();
				FriendEntries_ = new List<FashionLeaderboardUserEntry>();

				m_Global = global;
				m_Friend = friend;

				if (global.EntryList != null)
				{
					for (int i = 0; i < global.EntryList.Count; i++)
						GlobalEntries_.Add(new FashionLeaderboardUserEntry(global.EntryList[i]));
				}
				if (friend.EntryList != null)
				{
					for (int i = 0; i < friend.EntryList.Count; i++)
						FriendEntries_.Add(new FashionLeaderboardUserEntry(friend.EntryList[i]));
				}
			}

			private Leaderboard m_Global;
			private Leaderboard m_Friend;

			/// <summary>
			/// Rows read back from a store come through the parameterless constructor, so m_Global
			/// and m_Friend start null and are built from the stored lists on the first call. The
			/// friend board runs RemoveOldFriends on every call, and any other type string returns
			/// null.
			/// </summary>
			public Leaderboard Get(string type)
			{
				if (type == "global_leaderboard")
				{
					if (m_Global == null)
					{
						m_Global = new Leaderboard(ContestID, GlobalEntries_);
					}
					return m_Global;
				}
				else if (type == "friend_leaderboard")
				{
					if (m_Friend == null)
					{
						m_Friend = new Leaderboard(ContestID, FriendEntries_);
					}
					m_Friend.RemoveOldFriends();
					return m_Friend;
				}
				return null;
			}

			/// <summary>
			/// The casts expect the store to hand back int, string and long values; column names
			/// not listed here are ignored.
			/// </summary>
			public void ReadColumn(string propertyName, object value)
			{
				switch (propertyName)
				{
					case "ContestID":
						ContestID = (int) value;
						break;
					case "GlobalEntries":
						GlobalEntriesAccessor = (string) value;
						break;
					case "FriendEntries":
						FriendEntriesAccessor = (string) value;
						break;
					case "TTL":
						TTL = (long) value;
						break;
				}
			}

			/// <summary>
			/// Doubles every double quote so the JSON can sit inside a double-quoted SQL literal;
			/// for example, {"a":1} becomes {""a"":1}. A null value stays null.
			/// </summary>
			private static string EscapeSqlString(string value)
			{
				return value?.Replace("\"", "\"\"");
			}

			public string GetValues()
			{
				// Produces an inline row literal, such as (5, "[...]", "[...]", 1000) for contest
				// 5 with a TTL of 1000.
				return ZString.Format("({0}, \"{1}\", \"{2}\", {3})", ContestID, EscapeSqlString(GlobalEntriesAccessor), EscapeSqlString(FriendEntriesAccessor), TTL);
			}

			/// <summary>
			/// Writes placeholders and fills this row's four parameter slots starting at lIndex *
			/// NumValues; row 2, for example, fills slots 8 to 11. The array must therefore hold
			/// NumValues slots per row.
			/// </summary>
			public void GetValues(StringBuilder lBuilder, ref object[] lParamsArray, int lIndex)
			{
				lBuilder.Append("(?, ?, ?, ?)");
				int actualIndex = lIndex * NumValues;
				lParamsArray[actualIndex + 0] = ContestID;
				lParamsArray[actualIndex + 1] = GlobalEntriesAccessor;
				lParamsArray[actualIndex + 2] = FriendEntriesAccessor;
				lParamsArray[actualIndex + 3] = TTL;
			}

			public void GetUpsert(StringBuilder lBuilder)
			{
				// Appended after an insert so that a row with an existing ContestID overwrites its
				// three data columns.
				lBuilder.Append(" ON CONFLICT(ContestID) DO UPDATE SET GlobalEntries=excluded.GlobalEntries, FriendEntries=excluded.FriendEntries, TTL=excluded.TTL");
			}
		}

		public class FashionLeaderboardUserEntry
		{
			[BsonField("rank")] public int Rank { get; set; }
			[BsonField("userid")] public long UserID { get; set; }
			[BsonField("entryid")] public long EntryID { get; set; }
			[BsonField("imageid")] public string ImageUUID { get; set; }
			[BsonField("score")] public int Score { get; set; }
			[BsonField("percentscore")] public int PercentScore { get; set; }
			[BsonField("stars")] public float Stars { get; set; }
			[BsonField("signature")] public string Signature { get; set; }
			[BsonField("items")] public List<string> ItemIDs { get; set; }
			[BsonField("client")] public string ClientData { get; set; }

			public FashionLeaderboardUserEntry()
			{
				
			}
			/// <summary>
			/// A field-by-field copy of the entry; ItemIDs is a list, so this assignment shares the
			/// same list instance rather than copying it.
			/// </summary>
			public FashionLeaderboardUserEntry(LeaderboardEntry entry)
			{
				Rank = entry.Rank;
				UserID = entry.UserID;
				EntryID = entry.EntryID;
				ImageUUID = entry.ImageUUID;
				Score = entry.Score;
				PercentScore = entry.PercentScore;
				Stars = entry.Stars;
				Signature = entry.Signature;
				ItemIDs = entry.ItemIDs;
				ClientData = entry.ClientData;
			}
		}

		/// <summary>
		/// Output is set only when the fetch succeeds, and Result is the future that LookUp
		/// returned to the caller.
		/// </summary>
		public class Request
		{
			public int Id;
			public FashionLeaderboardEntry Output;
			public Future<FashionLeaderboardEntry> Result;
		}

		protected override int GetRequiredDBVersion()
		{
			// A missing config section falls back to DefaultDatabaseVersion; otherwise db_version
			// decides.
			Services.Configuration.GetValue("FashionResultService", out ConfigurationClasses.FashionResultService config);
			if (config == null)
			{
				return DefaultDatabaseVersion;
			}
			return config.db_version;
		}

		protected override string ConnectionStringSQLite(int lEnvironment)
		{
			return ZString.Format(ConnectionStringValueSQLite, lEnvironment);
		}

		protected override void UpdateDBIfNeeded(Future<int> version)
		{
			// On a version mismatch the cache table is dropped and recreated, so every contest is
			// fetched again on its next LookUp.
			if (version.Get() != GetRequiredDBVersion())
			{
				// ClearDB
				m_AsyncCollectionSQLite.ExecuteCommand(ZString.Format("DROP TABLE IF EXISTS {0}", AsyncCollectionNameSQLite), null);
				InitSQLiteTables(null);
			}
		}

		protected override int GetLookupLimit()
		{
			return DefaultLookupLimit;
		}

		protected override IEnumerator WebRequestLookUpCoroutine()
		{
			float lPurgeInterval = DefaultPurgeInterval;
			float lPurgeTime = Time.time + lPurgeInterval;
			var lWaitToCollectedRequests = new WaitForSeconds(WaitTimeToCollectBatch);
			while (true)
			{
				yield return lWaitToCollectedRequests;
				var lookupCount = GetLookupLimit();
				var collectedRequests = new List<Request>();
				// RemoveAt followed by i-- keeps the index on the element that slid into place.
				// Cancelled requests are dropped even after the cap is reached, while surplus live
				// requests stay queued; with 20 live requests, for example, 16 are taken and 4
				// wait for the next pass.
				for (int i = 0; i < m_RequestQueue.Count; i++)
				{
					if (m_RequestQueue[i].Result.IsCancelled)
					{
						m_RequestQueue.RemoveAt(i--);
						continue;
					}

					if (collectedRequests.Count >= lookupCount)
						continue;

					collectedRequests.Add(m_RequestQueue[i]);
					m_RequestQueue.RemoveAt(i--);
				}

				if (collectedRequests.Count > 0)
				{
					// Waits for the batch to finish, so this loop has one batch in flight at a
					// time.
					yield return CoroutineService.StartCoroutine(WebRequestLookUpCoroutine(collectedRequests));
				}

				// Checked only after each pass, so a purge can run late by the wait plus the batch
				// time.
				if (Time.time > lPurgeTime)
				{
					lPurgeTime = Time.time + lPurgeInterval;
					PurgeExpired();
				}
			}
		}

		protected override IEnumerator WebRequestLookUpCoroutine(List<Request> lRequestList)
		{
			long lDefaultTTL;
			// The config value overrides DefaultTTLINSeconds when present.
			if (!Services.Configuration.GetValue("fashion_leaderboard_service.default_ttl", out lDefaultTTL))
			{
				lDefaultTTL = DefaultTTLINSeconds;
			}

			List<FashionLeaderboardEntry> results = new List<FashionLeaderboardEntry>(lRequestList.Count);

			for (int i = 0; i < lRequestList.Count; i++)
			{
				IWebRequest lWebRequest = WebServices.GetContestLeaderboardRequest(lRequestList[i].Id);

				// Requests are submitted one after another, each awaited before the next.
				yield return WebServices.SubmitRequest(lWebRequest, WebServices.eRequestChannel.Fashion).WaitForCompletionEnumerator();

				// A non-200 status or empty response adds no row and leaves Output null, so that
				// request's future is resolved with null below.
				if (lWebRequest.StatusCode == 200 && lWebRequest.ResponseData != null)
				{
					// Expiry is taken per response, so rows in one batch can differ slightly.
					long lTTL = UnixTime.Now() + lDefaultTTL;
					Request entry = lRequestList[i];
					int contestId = entry.Id;
					// Both boards are parsed from the same response, selected by their section
					// names.
					var globalLeaderboard = new Leaderboard(contestId, "global_leaderboard", lWebRequest.ResponseData);
					var friendLeaderboard = new Leaderboard(contestId, "friend_leaderboard", lWebRequest.ResponseData);
					FashionLeaderboardEntry lResult = new FashionLeaderboardEntry(contestId, globalLeaderboard, friendLeaderboard, lTTL);
					results.Add(lResult);
					entry.Output = lResult;
				}
			}

			if (BackingDB == DatabaseType.LiteDB)
			{
				Future<int> lAsyncUpsert = m_AsyncCollection.Upsert(results, null);
				yield return lAsyncUpsert;

				// A store failure is only logged; the futures below still resolve with the fetched
				// data.
				if (lAsyncUpsert.IsFailure)
					LogService.LogError(lAsyncUpsert.GetFailure());

				for (int i = 0; i < lRequestList.Count; i++)
				{
					Request lRequest = lRequestList[i];
					// Skips requests cancelled while their fetch was running.
					if (lRequest.Result.IsCancelled)
						continue;

					lRequest.Result.Resolve(lRequest.Output);
				}
			}
			else if (BackingDB == DatabaseType.SQLite)
			{
				
				Future<int> lAsyncUpsert = m_AsyncCollectionSQLite.ReplaceOrInsert(results, null, null);
				yield return lAsyncUpsert;

				if (lAsyncUpsert.IsFailure)
					LogService.LogError(lAsyncUpsert.GetFailure());

				for (int i = 0; i < lRequestList.Count; i++)
				{
					Request lRequest = lRequestList[i];
					if (lRequest.Result.IsCancelled)
						continue;

					lRequest.Result.Resolve(lRequest.Output);
				}
			}
		}

		/// <summary>
		/// Looks up the cached leaderboards of a contest, queueing a server request when they are missing.
		/// </summary>
		/// <param name="lContestId">The contest ID.</param>
		/// <param name="lCallback">The callback.</param>
		/// <returns>The leaderboard entry.</returns>
		public Future<FashionLeaderboardEntry> LookUp(int lContestId, Action<Future<FashionLeaderboardEntry>> lCallback = null)
		{
			// The callback is handed to the future at creation.
			Future<FashionLeaderboardEntry> lAsyncResult = Future<FashionLeaderboardEntry>.Create(lCallback);

			if (BackingDB == DatabaseType.LiteDB)
			{
				var lQuery = Query.EQ("_id", new BsonValue(lContestId));
				m_AsyncCollection.FindOne(lQuery, (lResult) =>
				{
					// A miss, an expired row or a failed read all queue the contest for the batch
					// loop.
					if (!lResult.IsSuccess || lResult.Get() == null || lResult.Get().TTL <= UnixTime.Now())
					{
						// A miss, an expired row or a failed read queues the contest for the batch
						// loop, which resolves this future later.
						m_RequestQueue.Add(new Request()
						{
							Id = lContestId,
							Result = lAsyncResult
						});
						return;
					}

					lAsyncResult.Resolve(lResult.Get());
				});
			}
			else if (BackingDB == DatabaseType.SQLite)
			{
				// The ? is bound to lContestId, the last argument.
				m_AsyncCollectionSQLite.FindOne("select * from FashionLeaderboardCache where ContestID = ? LIMIT 1", (lResult) =>
				{
					if (!lResult.IsSuccess || lResult.Get() == null || lResult.Get().TTL <= UnixTime.Now())
					{
						m_RequestQueue.Add(new Request()
						{
							Id = lContestId,
							Result = lAsyncResult
						});
						return;
					}

					lAsyncResult.Resolve(lResult.Get());
				}, lContestId);
			}

			// Returned before the lookup completes; it resolves from the store callback or later
			// from the batch loop.
			return lAsyncResult;
		}
		#endregion
	}
}
