using System;
using System.Collections.Generic;
using System.Globalization;
using Cysharp.Text;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Where the game's files are (the CDN and its content and data folders, the UGC endpoints) and the
/// versions of the data sets it reads. An address "cdn://path" names a file under the CDN root of
/// the chosen CDN environment; EvaluateCDNUrl turns it into its http address.
/// </summary>
public static class Globals
{
	public enum eCDNEnvironment
	{
		Live,
		Development,
		LocalLive,
		LocalDevelopment,
		LocalDataRemoteCDNDev,
		LocalDataRemoteCDNLive,
		Custom
	}

	public const string CDNProtocol = "cdn://";

	public const int m_Version = 1;
	public const int m_SubVersion = 0;
	public const int m_SubSubversion = 0;

	public static eCDNEnvironment CDNEnvironment = eCDNEnvironment.Live;

	/// <summary>
	/// The live CDN root; the configuration's "CDNLocation" replaces it. The default is the
	/// servers' stand-in on this machine (WEB_API_ENDPOINT moves it).
	/// </summary>
	public static string CDN_URL_LIVE = GARRAREX.WebService.Environment.Environment.ServerEndpoint + "cdn";

	/// <summary>
	/// The development CDN root, used by the Development environments.
	/// </summary>
	public static string CDN_URL_DEV = GARRAREX.WebService.Environment.Environment.ServerEndpoint + "cdn";

	/// <summary>
	/// The roots of the Custom environment: content files and the data (bundle) files.
	/// </summary>
	public static string CustomCDNContentURLRoot;
	public static string CustomCDNAvakinURLRoot;

	public static string UgcMarketplaceEndpoint = GARRAREX.WebService.Environment.Environment.ServerEndpoint + "ugc/marketplace";
	public static string UgcOwnershipEndpoint = GARRAREX.WebService.Environment.Environment.ServerEndpoint + "ugc/ownership";

	public static int LocalizationVersion = 1;
	public static int WhoVersion = 1;
	public static int AvakinVersion = 1;
	public static int PetkinVersion = 1;
	public static string DatabaseVersion = "1";
	public static int DatabaseVersionInteger = 1;

	/// <summary>
	/// Per-item data versions from the configuration's "Versions.BaseItems", by bundle name.
	/// </summary>
	public static Dictionary<string, object> BaseItemVersions;

	public static bool LODTesting;
	public static bool ClientSideChatFiltering;

	/// <summary>
	/// The CDN root of the chosen environment, without a closing '/'.
	/// </summary>
	public static string CDNRoot
	{
		get
		{
			switch (CDNEnvironment)
			{
				case eCDNEnvironment.Custom:
					return TrimEnd(string.IsNullOrEmpty(CustomCDNContentURLRoot) ? CDN_URL_LIVE : CustomCDNContentURLRoot);
				case eCDNEnvironment.Development:
				case eCDNEnvironment.LocalDevelopment:
				case eCDNEnvironment.LocalDataRemoteCDNDev:
					return TrimEnd(CDN_URL_DEV);
				default:
					return TrimEnd(CDN_URL_LIVE);
			}
		}
	}

	/// <summary>
	/// The content folder: CDN root + "/content".
	/// </summary>
	public static string RootContentDataURL => CDNRoot + "/content";

	public static string UgcCdnURL => CDNRoot + "/ugc";

	/// <summary>
	/// "cdn://a/b" becomes the CDN root + "/a/b"; any other address is returned as it is.
	/// </summary>
	public static string EvaluateCDNUrl(string lUrl)
	{
		if (lUrl != null && lUrl.CustomStartsWith(CDNProtocol))
		{
			return CDNRoot + "/" + lUrl.Substring(CDNProtocol.Length).TrimStart('/');
		}
		return lUrl;
	}

	public static Uri EvaluateCDNUrl(Uri lUri)
	{
		return lUri == null ? null : new Uri(EvaluateCDNUrl(lUri.OriginalString));
	}

	/// <summary>
	/// A content file's address; a full address (with "://") is evaluated and kept.
	/// </summary>
	public static string ContentDataURL(string lPath = "")
	{
		if (lPath != null && lPath.Contains("://"))
		{
			return EvaluateCDNUrl(lPath);
		}
		return string.IsNullOrEmpty(lPath) ? RootContentDataURL : RootContentDataURL + "/" + lPath.TrimStart('/');
	}

	/// <summary>
	/// The data (bundle) folder of the chosen environment: the Custom data root, else CDN root +
	/// "/data".
	/// </summary>
	public static string BaseDataURL()
	{
		if (CDNEnvironment == eCDNEnvironment.Custom && !string.IsNullOrEmpty(CustomCDNAvakinURLRoot))
		{
			return TrimEnd(CustomCDNAvakinURLRoot) + "/";
		}
		return CDNRoot + "/data/";
	}

	/// <summary>
	/// A data file's address: the data folder, then the platform's folder when lPlatformSpecific,
	/// then the file and lSuffix.
	/// </summary>
	public static string DataURL(string lFile, bool lPlatformSpecific = false, string lSuffix = "")
	{
		string lFolder = lPlatformSpecific ? PlatformFolder() + "/" : string.Empty;
		return ZString.Concat(BaseDataURL(), lFolder, lFile, lSuffix);
	}

	/// <summary>
	/// An uploaded image's address by its id.
	/// </summary>
	public static string ImageContentURL(string lImageId)
	{
		return ContentDataURL(ZString.Concat("images/", lImageId, ".webp"));
	}

	public static string MiniGameAudioURL(string lPath)
	{
		return ContentDataURL(ZString.Concat("minigame_audio/", lPath));
	}

	public static void SetDatabaseVersion(string lVersion)
	{
		if (string.IsNullOrEmpty(lVersion))
		{
			return;
		}
		DatabaseVersion = lVersion;
		if (int.TryParse(lVersion, NumberStyles.Integer, CultureInfo.InvariantCulture, out int lNumber))
		{
			DatabaseVersionInteger = lNumber;
		}
	}

	/// <summary>
	/// Takes the versions the configuration's "Versions" entry gives (Who, Avakin, Petkin,
	/// Localization, Database, BaseItems); those it lacks keep their value.
	/// </summary>
	public static void AssignVersionData(Dictionary<string, object> lVersions)
	{
		if (lVersions == null)
		{
			return;
		}
		lVersions.GetValidEntry("Who", out WhoVersion, WhoVersion);
		lVersions.GetValidEntry("Avakin", out AvakinVersion, AvakinVersion);
		lVersions.GetValidEntry("Petkin", out PetkinVersion, PetkinVersion);
		lVersions.GetValidEntry("Localization", out LocalizationVersion, LocalizationVersion);
		if (lVersions.GetValidEntry("Database", out string lDatabase))
		{
			SetDatabaseVersion(lDatabase);
		}
		if (lVersions.GetValidEntry("BaseItems", out Dictionary<string, object> lBaseItems))
		{
			BaseItemVersions = lBaseItems;
		}
	}

	private static string PlatformFolder()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				return "android";
			case RuntimePlatform.IPhonePlayer:
				return "ios";
			default:
				return "standalone";
		}
	}

	private static string TrimEnd(string lUrl)
	{
		return lUrl == null ? string.Empty : lUrl.TrimEnd('/');
	}
}
