using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using System.Threading;
using Cysharp.Threading.Tasks;
using GARRAREX.WebService;

/// <summary>
/// The market feed: loads its entries from the server once per session (or again when asked),
/// hands them to the market feed screens and the in-scene advert screens in turn, and keeps the
/// feed's display settings.
/// </summary>
public class FeedManager
{
	public enum eLoaded
	{
		NOT_LOADED,
		LOADING,
		LOADED,
	}

	public enum eImageSize
	{
		SIZE_256,
		SIZE_512,
	}

	/// <summary>Whether the front end opens the feed by itself; cleared once it has been shown or cannot be.</summary>
	public static bool AutoDisplay = true;

	public bool UseV2 { get; private set; }
	public eLoaded Loaded { get; private set; } = eLoaded.NOT_LOADED;
	public eImageSize ImageSize { get; private set; } = eImageSize.SIZE_512;
	public bool IAPDisplayCurrency { get; private set; } = true;
	public bool IAPDisplayItemCount { get; private set; } = true;
	public bool IAPDisplayPrice { get; private set; } = true;
	public List<FeedItem> NewsList { get; private set; } = new List<FeedItem>();
	public int NewsCount => NewsList.Count;

	/// <summary>A load may start when none is running.</summary>
	public bool CanLoad => Loaded != eLoaded.LOADING;

	private readonly HashSet<string> m_RestrictedEntries = new HashSet<string>();
	private int m_NextAdvertIndex;

	/// <summary>Fetches the feed and its settings; onLoaded runs once the entries are in (also after a failed fetch).</summary>
	public async UniTask LoadConfiguration(object userData, Action onLoaded = null)
	{
		if (Loaded == eLoaded.LOADING)
		{
			return;
		}

		Loaded = eLoaded.LOADING;
		IWebRequest request = await WebServices.MarketFeedGet().ToUniTask();
		List<FeedItem> items = new List<FeedItem>();
		if (request.ResponseStatus == eResponseStatus.Successful)
		{
			Dictionary<string, object> data = request.ResponseData;
			bool value;
			if (data.GetValidEntry("use_v2", out value)) UseV2 = value;
			if (data.GetValidEntry("display_currency", out value)) IAPDisplayCurrency = value;
			if (data.GetValidEntry("display_item_count", out value)) IAPDisplayItemCount = value;
			if (data.GetValidEntry("display_price", out value)) IAPDisplayPrice = value;
			if (data.GetValidEntry("image_size", out int size))
			{
				ImageSize = size <= 256 ? eImageSize.SIZE_256 : eImageSize.SIZE_512;
			}

			if (data.GetValidEntry("entries", out Dictionary<string, object>[] entries))
			{
				foreach (Dictionary<string, object> entry in entries)
				{
					FeedItem item = new FeedItem(entry);
					if (!m_RestrictedEntries.Contains(item.ContentfulID))
					{
						items.Add(item);
					}
				}
			}

			// Highest priority first.
			items.Sort((a, b) => b.Priority.CompareTo(a.Priority));
		}
		else
		{
			LogService.LogError("FeedManager: the feed fetch failed: " + request.ResponseStatus);
		}

		NewsList = items;
		m_NextAdvertIndex = 0;
		Loaded = eLoaded.LOADED;
		onLoaded?.Invoke();
	}

	/// <summary>Fetches the entries this player may not see and drops them from the feed.</summary>
	public void LoadRestrictedEntries()
	{
		LoadRestrictedEntriesAsync().Forget();
	}

	private async UniTaskVoid LoadRestrictedEntriesAsync()
	{
		IWebRequest request = await WebServices.MarketFeedRestricted().ToUniTask();
		if (request.ResponseStatus != eResponseStatus.Successful || !request.ResponseData.GetValidEntry("restricted", out string[] restricted))
		{
			return;
		}

		m_RestrictedEntries.UnionWith(restricted);
		NewsList.RemoveAll(item => m_RestrictedEntries.Contains(item.ContentfulID));
	}

	public async UniTask WaitToBeLoadedAsync(CancellationToken cancellationToken)
	{
		await UniTask.WaitUntil(() => Loaded == eLoaded.LOADED, cancellationToken: cancellationToken);
	}

	/// <summary>The entries in turn, from the start again after the last; null when the feed is empty.</summary>
	public FeedItem SelectNextFeedItem()
	{
		if (NewsList.Count == 0)
		{
			return null;
		}

		FeedItem item = NewsList[m_NextAdvertIndex % NewsList.Count];
		m_NextAdvertIndex = (m_NextAdvertIndex + 1) % NewsList.Count;
		return item;
	}
}
