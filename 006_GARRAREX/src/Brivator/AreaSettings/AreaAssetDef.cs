using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace Brivator.AreaSettings
{
	/// <summary>
	/// Where an area's scene comes from: its scene path (a built-in scene's name, or an upload's
	/// path), the version of its files, and for uploads the bundle named in the area's "asset"
	/// entry ({"bundle": path, "version": n}) that holds the scene.
	/// </summary>
	public class AreaAssetDef
	{
		public string ScenePath { get; private set; }
		/// <summary>Null when the area names no version.</summary>
		public int? FileVersion { get; private set; }
		/// <summary>The bundle holding the scene; null for a built-in scene.</summary>
		public string BundlePath { get; private set; }

		public bool IsBundled => !string.IsNullOrEmpty(BundlePath);

		public static AreaAssetDef FromScenePath(string scenePath, int? fileVersion)
		{
			return new AreaAssetDef { ScenePath = scenePath, FileVersion = fileVersion };
		}

		/// <summary>The definition from the area's "asset" entry; its own version, when given, wins.</summary>
		public static AreaAssetDef FromJSON(string scenePath, Dictionary<string, object> asset, int? fileVersion)
		{
			AreaAssetDef def = FromScenePath(scenePath, fileVersion);
			if (asset == null)
			{
				return def;
			}
			if (asset.GetValidEntry("bundle", out string bundle))
			{
				def.BundlePath = bundle;
			}
			if (asset.GetValidEntry("version", out int version))
			{
				def.FileVersion = version;
			}
			return def;
		}

		/// <summary>The definition of an area shop item's scene (its area path and file version).</summary>
		public static AreaAssetDef FromShopItem(ShopItem shopItem)
		{
			return FromScenePath(shopItem?.AreaParams?.AreaPath, shopItem != null ? shopItem.FileVersion : null);
		}
	}
}
