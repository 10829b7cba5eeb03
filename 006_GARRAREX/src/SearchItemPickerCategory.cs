using System.Collections.Generic;

/// <summary>
/// The items one search found, with the search it came from.
/// </summary>
public class SearchItemPickerCategory : ItemIdsItemPickerCategory
{
	public SwagSE.SearchResult SearchResult { get; private set; }

	public string SearchTerm => SearchResult?.SearchTerm ?? string.Empty;

	public SearchItemPickerCategory(List<string> itemIds) : base(itemIds)
	{
	}

	public SearchItemPickerCategory(SwagSE.SearchResult results) : base(results?.Items)
	{
		SearchResult = results;
	}
}
