using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

/// <summary>
/// One entry of the market feed: an image with its priority, and what pressing it leads to (a coin
/// pack or a deeplink). The image is loaded on demand and kept while any holder has it locked.
/// </summary>
public class FeedItem
{
	/// <summary>How much of the feed the entry's cell takes: one large, two medium or three small a row.</summary>
	public enum eImageSize
	{
		SIZE_256,
		SIZE_512,
		// The market feed's layout sizes: how many items share a row (one, two or three).
		Large,
		Medium,
		Small,
	}

	public string ContentfulID;
	public string CoinpackID;
	public string DeepLinkURL;
	public int Priority;
	public string ImageURL256;
	public string ImageURL512;
	public string Title;
	public string Message;
	public string Category;
	public string ItemID;
	public eImageSize ImageSize = eImageSize.Large;

	private Texture2D m_Image;
	private readonly HashSet<object> m_ImageLocks = new HashSet<object>();

	public Texture2D Image => m_Image;

	public Texture2D ImageTexture => m_Image;

	/// <summary>The shop item the entry shows; null when it names none or the shop lacks it.</summary>
	public ShopItem Item => string.IsNullOrEmpty(ItemID) ? null : GARRAREX.Services.Shop.GetItemSync(ItemID);

	/// <summary>
	/// Builds the entry from the feed's JSON ("id", "coinpack_id", "deeplink", "priority",
	/// "image_256", "image_512", "title", "message", "category", "item_id" and "size": large,
	/// medium or small).
	/// </summary>
	public FeedItem(Dictionary<string, object> data)
	{
		data.GetValidEntry("title", out Title, string.Empty);
		data.GetValidEntry("message", out Message, string.Empty);
		data.GetValidEntry("category", out Category);
		data.GetValidEntry("item_id", out ItemID);
		if (data.GetValidEntry("size", out string size) && System.Enum.TryParse(size, true, out eImageSize parsedSize))
		{
			ImageSize = parsedSize;
		}
		data.GetValidEntry("id", out ContentfulID);
		data.GetValidEntry("coinpack_id", out CoinpackID);
		data.GetValidEntry("deeplink", out DeepLinkURL);
		data.GetValidEntry("priority", out Priority);
		data.GetValidEntry("image_256", out ImageURL256);
		data.GetValidEntry("image_512", out ImageURL512);
	}

	/// <summary>Loads the image of the size the feed manager picked (or the small one); a loaded image is kept.</summary>
	public async UniTask LoadImageAsync(bool large, CancellationToken cancellationToken)
	{
		if (m_Image != null)
		{
			return;
		}

		string url = large && !string.IsNullOrEmpty(ImageURL512) ? ImageURL512 : ImageURL256;
		if (string.IsNullOrEmpty(url))
		{
			return;
		}

		using (UnityEngine.Networking.UnityWebRequest request = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(url))
		{
			await request.SendWebRequest().ToUniTask(cancellationToken: cancellationToken);
			if (request.result == UnityEngine.Networking.UnityWebRequest.Result.Success)
			{
				m_Image = UnityEngine.Networking.DownloadHandlerTexture.GetContent(request);
			}
		}
	}

	/// <summary>Loads the image in the size the feed manager picked, then calls onLoaded (also when none could be had).</summary>
	public void LoadImage(System.Action<FeedItem> onLoaded)
	{
		LoadAndReport(onLoaded).Forget();
	}

	private async UniTaskVoid LoadAndReport(System.Action<FeedItem> onLoaded)
	{
		await LoadImageAsync(GARRAREX.Services.FeedManager.ImageSize == FeedManager.eImageSize.SIZE_512, CancellationToken.None);
		onLoaded?.Invoke(this);
	}

	/// <summary>The size as the feed's JSON names it ("large", "medium", "small"), for the metrics.</summary>
	public static string GetImageSizeString(eImageSize size)
	{
		return size.ToString().ToLowerInvariant();
	}

	public void RegisterImageLock(object holder)
	{
		m_ImageLocks.Add(holder);
	}

	public void ReleaseImageLock(object holder)
	{
		m_ImageLocks.Remove(holder);
	}

	/// <summary>Drops the image unless a holder still has it locked.</summary>
	public void DisposeImage()
	{
		if (m_Image == null || m_ImageLocks.Count > 0)
		{
			return;
		}

		Object.Destroy(m_Image);
		m_Image = null;
	}
}
