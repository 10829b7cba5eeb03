using System;
using System.Collections.Generic;
using System.IO;
using GARRAREX;
using UnityEngine;

/// <summary>
/// Puts golem objects built on this device (asset bundles in the persistent "golem" folder) into the apartment
/// editor as shop items of their own category, next to the shop's. Refreshed once the item database is read.
/// </summary>
public class LocalGolemShopInjector
{
	private const string LocalGolemFolder = "golem";

	/// <summary>
	/// The shop items made from the local golem bundles; empty when there are none.
	/// </summary>
	public List<ShopItem> LocalShopItems { get; } = new List<ShopItem>();

	/// <summary>
	/// The item picker category that lists LocalShopItems; null while there are none.
	/// </summary>
	public ItemPickerCategory LocalGolemCategory { get; private set; }

	public event Action<List<ShopItem>> LocalGolemAssetsRefreshed;

	public event Action LocalGolemAssetsRefreshFailed;

	/// <summary>
	/// Refreshes the registered injector's items (called when the item database has loaded).
	/// </summary>
	public static void Initialise()
	{
		ServiceLocator.Instance.GetInstance<LocalGolemShopInjector>()?.Refresh();
	}

	/// <summary>
	/// Reads the local golem folder again: one golem shop item per bundle, named and bundled after its file.
	/// </summary>
	public void Refresh()
	{
		string folder = Path.Combine(Application.persistentDataPath, LocalGolemFolder);
		string[] files;
		try
		{
			files = Directory.Exists(folder) ? Directory.GetFiles(folder) : Array.Empty<string>();
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			LogService.LogError(string.Concat("LocalGolemShopInjector: ", folder, " could not be read: ", e.Message));
			LocalGolemAssetsRefreshFailed?.Invoke();
			return;
		}

		LocalShopItems.Clear();
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			LocalShopItems.Add(new ShopItem
			{
				ID = "local_golem_" + name,
				Name = name,
				BundleName = name,
				GolemObject = true,
			});
		}

		LocalGolemCategory = LocalShopItems.Count > 0 ? LocalGolemCategory ?? new ItemPickerCategory(ItemPickerCategoryData.CategoryType.Item) : null;
		LocalGolemAssetsRefreshed?.Invoke(LocalShopItems);
	}
}
