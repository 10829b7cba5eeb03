/*
 * Loads the shop item database once per session through static state. Load starts a download or
 * queues the caller; DatabaseDownloaded hands the bytes to the shop service; DatabaseLoadCallback
 * checks default items, purges the cached file of a differing stored version and records the new
 * one; a final step sends per-bundle version and texture format data to the asset generator before
 * READY. Every outcome disposes the telemetry timer, invokes the queued callbacks once and clears
 * them, so after FAILED a later Load starts a fresh attempt.
 */
using Cysharp.Text;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.Telemetry;
using GARRAREX.Utils.Extensions;
using Brivator;
using System;
using System.Collections.Generic;
using UnityEngine;
using LogService = GARRAREX.LogService;
using static GARRAREX.Services;
using Services = GARRAREX.Services;

public class DatabaseLoader
{
	/// <summary>
	/// States advance IDLE, LOADING_SDB, DECODING_SDB, FINALIZING, READY; FINALIZING is pinned to
	/// 4, so READY is 5, FAILED is 6 and no member has the value 3.
	/// </summary>
	public enum eState
	{
		IDLE,
		LOADING_SDB,
		DECODING_SDB,
		FINALIZING = 4,
		READY,
		FAILED
	}

	private static readonly Timeline m_Timeline = TelemetrySystem.Timeline(nameof(DatabaseLoader));
	private static IDisposable s_Timer = null;
	/// <summary>
	/// Multicast delegate: callers arriving during a load are combined into it, and all of them
	/// receive the single result.
	/// </summary>
	private static Action<bool> m_Callback = null;
	private static Dictionary<string, object> m_FilterData;
	private static byte[] m_Database;
	private static string m_databaseURL;

	private static eState s_State = eState.IDLE;
	public static eState State { get => s_State; set => s_State = value; }

	public static bool IsReady()
	{
		return s_State == eState.READY;
	}

	public static bool HasFailed()
	{
		return s_State == eState.FAILED;
	}

	/// <summary>
	/// Returns true only when this call started a download. While loading, the callback is queued;
	/// when READY it runs at once with true and is not stored; from IDLE or FAILED a new attempt
	/// replaces any earlier callbacks.
	/// </summary>
	public static bool Load(Action<bool> callback)
	{
		bool process = false;

		switch (s_State)
		{
			case eState.IDLE:
			case eState.FAILED:
				s_State = eState.LOADING_SDB;
				m_Callback = callback;
				LoadDatabase();
				process = true;
				break;

			case eState.LOADING_SDB:
			case eState.DECODING_SDB:
			case eState.FINALIZING:
				m_Callback += callback;
				break;

			case eState.READY:
				callback(true);
				break;
		}

		return process;
	}

	private static string GetDatabaseURL(string version)
	{
		return GetDatabaseURL(version, Localisation.GetLanguage);
	}

	private static string GetDatabaseURL(string version, Localisation.Language language)
	{
		// Example: version 12 gives asset_db/Database12/Life followed by the language and .db2,
		// resolved through Globals.ContentDataURL.
		return Globals.ContentDataURL(ZString.Format("asset_db/Database{0}/Life{1}.db2", version, language));
	}

	private static void LoadDatabase()
	{
		m_databaseURL = GetDatabaseURL(Globals.DatabaseVersion);
		s_Timer = m_Timeline.NewEvent("DatabaseLoader.LoadDatabase", "url", m_databaseURL);

		var RO = ResourceOptions.Default().SetAllChannelMask().SetBehaviour(ResourceOptions.Behaviour.CRITIAL);
		// A non-negative version pins the request to that version; exactly -1 instead forces CDN
		// read mode.
		if (Globals.DatabaseVersionInteger > -1)
		{
			RO.SetVersion(Globals.DatabaseVersionInteger);
		}

		if (Globals.DatabaseVersionInteger == -1)
		{
			RO.SetReadMode(ResourceOptions.ReadMode.CDN);
		}
		RO.SetEnableLogging(true);

		LogService.Log(ZString.Format("Main: Loading Base Database : {0}", m_databaseURL));
		ResourceManager.Get<byte[]>(m_databaseURL, RO, DatabaseDownloaded);
	}

	private static void DatabaseDownloaded(Future<byte[]> lResult)
	{
		LogService.Log("DatabaseLoader::DatabaseDownloaded - Entry");

		if (lResult.IsSuccess)
		{
			s_State = eState.DECODING_SDB;

			// The bytes stay referenced in m_Database after the resource manager's hold on them is
			// released.
			m_Database = lResult.Get();
			ResourceManager.Release(m_Database);

			LogService.Log("DatabaseLoader::DatabaseDownloaded - calling Services.Shop.DatabaseBundleCallback");

			Services.Shop.DatabaseBundleCallback(DatabaseLoadCallback, m_Database, m_databaseURL);
		}
		else
		{
			LogService.Log("DatabaseLoader::DatabaseDownloaded Failed");

			s_State = eState.FAILED;

			s_Timer.Dispose();
			m_Callback.AttemptInvoke(false);
			m_Callback = null;
		}
	}

	private static void DatabaseLoadCallback(bool success)
	{
		LogService.Log(ZString.Format("DatabaseLoader::DatabaseLoadCallback({0})", success));

		// A successful decode still fails the load when default items are missing.
		if (success && !AvakinConfigJson.ValidateDefaultItems())
		{
			LogService.LogError("Missing default items, failing DB load.");
			success = false;
		}
		
		if (success)
		{
			s_State = eState.FINALIZING;

			// -1 marks no stored version, so a first run skips the purge but still stores the
			// current version.
			int CachedDBVersion = -1;
			if (PlayerPrefManager.HasKey(PlayerPrefKeys.DBVersion))
			{
				CachedDBVersion = PlayerPrefManager.GetInt(PlayerPrefKeys.DBVersion, 0);
			}

			// Example: stored 11 and current 12 purge the cached file for version 11, then store
			// 12; equal versions go straight to the asset version step. Both paths reach READY
			// through DatabaseUpgradeCallback.
			if (Globals.DatabaseVersionInteger != CachedDBVersion)
			{
				if (CachedDBVersion > -1)
				{
					PurgeDatabase(CachedDBVersion.ToString());
				}

				DatabaseUpgradeCallback();
				PlayerPrefManager.Set(PlayerPrefKeys.DBVersion, Globals.DatabaseVersionInteger, true);
			}
			else
			{
				DatabaseUpgradeCallback();
			}
		}
		else
		{
			LogService.Log("DatabaseLoader::DatabaseLoadCallback Failed");

			s_State = eState.FAILED;

			s_Timer.Dispose();
			m_Callback.AttemptInvoke(false);
			m_Callback = null;
		}
	}

	private static void DatabaseUpgradeCallback()
	{
		PassAvakinAssetVersionDataToPlugin(() =>
		{
			// Runs only after the item scan finishes, so READY means the generator already has the
			// version data.
			s_State = eState.READY;

			s_Timer.Dispose();
			m_Callback.AttemptInvoke(true);
			m_Callback = null;
		});
	}

	private static bool IsAvakinType(ShopItem item)
	{
		return item.Type == ShopItemIndex.AvakinType.Index();
	}

	static void PassAvakinAssetVersionDataToPlugin(Action callback)
	{

		var lVersionData = new Dictionary<string, int>();
		var textureFormatData = new Dictionary<string, UInt32>();
		Services.Shop.GetItemsAsync(true, true, IsAvakinType, true, future =>
		{
			var shopItems = future.Get();

			// Keys join bundle name and category with a dot, e.g. bundle b1 in category c gives
			// b1.c; items lacking either are skipped, and versions of zero or less and zero
			// formats are left out of their maps.
			for (int i = 0; i < shopItems.Count; i++)
			{
				ShopItem item = shopItems[i];
				if (!string.IsNullOrEmpty(item.BundleName) && !string.IsNullOrEmpty(item.CategoryAsString))
				{
					string bundleCategory = ZString.Format("{0}.{1}", item.BundleName, item.CategoryAsString);

					if (item.FileVersion > 0)
					{
						lVersionData[bundleCategory] = item.FileVersion;
					}

					if (item.BundleFormats != 0)
					{
						textureFormatData[bundleCategory] = item.BundleFormats;
					}
				}
			}

			Services.AvakinApi.AvakinGenerator.InitializeAssetVersionData(lVersionData, textureFormatData);

			callback.AttemptInvoke();
		});
	}

	/// <summary>
	/// The URL uses the current language, so only that language's cached file for the old version
	/// is purged.
	/// </summary>
	private static void PurgeDatabase(string lDBVersion)
	{
		string url = GetDatabaseURL(lDBVersion);
		ResourceManager.Purge<byte[]>(url);
	}
}
