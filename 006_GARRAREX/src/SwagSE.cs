using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;

/// <summary>
/// The shop's search: validates a term, finds the catalogue items whose name or brand holds every
/// word of it (within the kind of search asked for), keeps each kind's history of searches, and
/// reports clickthroughs and purchases made from a result. The "SwagSearch" configuration value
/// turns it on per platform and limits how often and how many failed searches may be made.
/// </summary>
public static class SwagSE
{
	public enum eSearchType
	{
		All,
		Animations,
		ApartmentEditingPlaceable,
		ApartmentEditingDecoration,
		BrandOnly
	}

	public enum eDenialType
	{
		NoFailure,
		EmptyField,
		MatchedSearch,
		TooSoon,
		TooManyFailures,
		Disabled
	}

	/// <summary>
	/// The ids of the items one search found, in the order found, with the term and kind of search.
	/// </summary>
	public class SearchResult
	{
		public string SearchTerm { get; }

		public eSearchType SearchType { get; }

		public List<string> Items { get; }

		public int Count => Items.Count;

		/// <summary>False when the search failed; an empty result of a search made is still valid.</summary>
		public bool IsValid { get; }

		public SearchResult(string searchTerm, eSearchType searchType, List<string> items, bool isValid)
		{
			SearchTerm = searchTerm;
			SearchType = searchType;
			Items = items ?? new List<string>();
			IsValid = isValid;
		}

		/// <summary>True when the query is this result's term, whatever its case and outer spaces.</summary>
		public bool IsSearchMatch(string query)
		{
			return string.Equals(TrimSearchTerm(query), SearchTerm, StringComparison.OrdinalIgnoreCase);
		}
	}

	private const string ConfigKey = "SwagSearch";

	private static readonly Dictionary<eSearchType, List<SearchItemPickerCategory>> s_History = new Dictionary<eSearchType, List<SearchItemPickerCategory>>();

	private static SearchResult s_LastSearchResult;
	private static int s_FailedSearches;
	private static DateTime s_LastSearchTime = DateTime.MinValue;
	private static int s_SearchId;

	public static bool SearchInProgress { get; private set; }

	public static bool SearchCancelled { get; private set; }

	public static bool IsEnabled
	{
		get
		{
			SwagSearch config = GetConfig();
			return config != null && IsPlatformEnabled(config.enabledPlatforms);
		}
	}

	/// <summary>The kind of search a frontend entry's "search" value names; empty or unknown is All.</summary>
	public static eSearchType GetSearchType(string searchType)
	{
		return !string.IsNullOrEmpty(searchType) && Enum.TryParse(searchType, true, out eSearchType type) ? type : eSearchType.All;
	}

	/// <summary>The searches made of this kind, newest first; the list is kept and may be changed.</summary>
	public static List<SearchItemPickerCategory> GetSearchHistory(eSearchType searchType)
	{
		if (!s_History.TryGetValue(searchType, out List<SearchItemPickerCategory> history))
		{
			history = new List<SearchItemPickerCategory>();
			s_History[searchType] = history;
		}

		return history;
	}

	public static string TrimSearchTerm(string searchTerm)
	{
		return searchTerm == null ? string.Empty : searchTerm.Trim();
	}

	/// <summary>
	/// NoFailure when the term may be searched: search is on, the term is not empty and not the one
	/// of the previous result, the configured seconds between searches have passed and fewer than
	/// the configured failed searches were made in a row.
	/// </summary>
	public static eDenialType ValidateSearch(string searchTerm, SearchResult previousResult = null)
	{
		SwagSearch config = GetConfig();
		if (config == null || !IsPlatformEnabled(config.enabledPlatforms))
		{
			return eDenialType.Disabled;
		}

		string term = TrimSearchTerm(searchTerm);
		if (string.IsNullOrEmpty(term))
		{
			return eDenialType.EmptyField;
		}

		if (previousResult != null && previousResult.IsSearchMatch(term))
		{
			return eDenialType.MatchedSearch;
		}

		if ((DateTime.UtcNow - s_LastSearchTime).TotalSeconds < config.secondsBetweenSearches)
		{
			return eDenialType.TooSoon;
		}

		if (s_FailedSearches >= config.failedSearchLimit)
		{
			return eDenialType.TooManyFailures;
		}

		return eDenialType.NoFailure;
	}

	/// <summary>
	/// Searches the catalogue and hands the result to the callback, unless the search is cancelled
	/// first; a search made while another runs replaces it.
	/// </summary>
	public static void SwagSearch(string searchTerm, Action<SearchResult> callback, eSearchType searchType = eSearchType.All)
	{
		string term = TrimSearchTerm(searchTerm);
		string[] words = term.ToLowerInvariant().Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
		int searchId = ++s_SearchId;

		s_LastSearchTime = DateTime.UtcNow;
		SearchInProgress = true;
		SearchCancelled = false;

		Services.Shop.GetItemsAsync(true, true, item => Matches(item, words, searchType), false, future =>
		{
			if (searchId != s_SearchId || SearchCancelled)
			{
				return;
			}

			SearchInProgress = false;

			SearchResult result;
			if (future.IsSuccess)
			{
				var ids = new List<string>();
				foreach (ShopItem item in future.Get())
				{
					ids.Add(item.ID);
				}

				s_FailedSearches = 0;
				result = new SearchResult(term, searchType, ids, true);
			}
			else
			{
				s_FailedSearches++;
				result = new SearchResult(term, searchType, null, false);
			}

			s_LastSearchResult = result;
			callback.AttemptInvoke(result);
		});
	}

	/// <summary>Drops the running search: its result is never handed on.</summary>
	public static void CancelSwagSearch()
	{
		if (SearchInProgress)
		{
			SearchCancelled = true;
		}

		SearchInProgress = false;
	}

	public static void ClearLastSearchResult()
	{
		s_LastSearchResult = null;
	}

	public static void DisplaySearchFailure()
	{
		PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Search.Localise(), LocalisationKeys.SearchNoResults.Localise()));
	}

	/// <summary>Reports that the item at this position of a result was opened.</summary>
	public static void SwagClickthrough(ShopItem item, SearchResult result, int index)
	{
		SwagSearch config = GetConfig();
		if (item != null && result != null && config != null && IsPlatformEnabled(config.enabledClickthroughPlatforms))
		{
			LogService.Log(ZString.Format("SwagSE clickthrough: '{0}' {1} at {2}", result.SearchTerm, item.ID, index));
		}
	}

	/// <summary>Reports that the item at this position of a result was bought.</summary>
	public static void SwagPurchase(ShopItem item, SearchResult result, int index)
	{
		SwagSearch config = GetConfig();
		if (item != null && result != null && config != null && IsPlatformEnabled(config.enabledPurchasePlatforms))
		{
			LogService.Log(ZString.Format("SwagSE purchase: '{0}' {1} at {2}", result.SearchTerm, item.ID, index));
		}
	}

	private static bool Matches(ShopItem item, string[] words, eSearchType searchType)
	{
		switch (searchType)
		{
			case eSearchType.Animations:
				if (item.CategoryAsString != "animation")
				{
					return false;
				}
				break;
			case eSearchType.ApartmentEditingPlaceable:
				if (item.Type != ShopItemIndex.FurnitureType.Index() || item.Category == ShopItemIndex.WallsCategory.Index() || item.Category == ShopItemIndex.FloorsCategory.Index())
				{
					return false;
				}
				break;
			case eSearchType.ApartmentEditingDecoration:
				if (item.Category != ShopItemIndex.WallsCategory.Index() && item.Category != ShopItemIndex.FloorsCategory.Index())
				{
					return false;
				}
				break;
		}

		if (words.Length == 0)
		{
			return false;
		}

		string brand = string.Empty;
		if (!string.IsNullOrEmpty(item.BrandID) && Services.Shop.BrandIDToBrandItem.TryGetValue(item.BrandID, out BrandItem brandItem))
		{
			brand = brandItem.Name ?? string.Empty;
		}

		string text = searchType == eSearchType.BrandOnly ? brand.ToLowerInvariant() : ZString.Format("{0} {1}", item.Name, brand).ToLowerInvariant();
		foreach (string word in words)
		{
			if (!text.Contains(word))
			{
				return false;
			}
		}

		return true;
	}

	private static SwagSearch GetConfig()
	{
		return Services.Configuration.GetValue(ConfigKey, out SwagSearch config) ? config : null;
	}

	private static bool IsPlatformEnabled(Dictionary<string, bool> platforms)
	{
		string platformName = Brivator.Hub.GetPlatformName() ?? "Unknown";
		return platforms != null && platforms.GetValueOrDefault(platformName, false);
	}
}
