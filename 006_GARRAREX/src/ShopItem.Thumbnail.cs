using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Async;
using Inventory.Interfaces;
using UnityEngine;

/// <summary>
/// The shop item's ownership, wish-list state and the thumbnail it loads from the CDN for the owners that
/// ask for it (through the game's services).
/// </summary>
public sealed partial class ShopItem : IThumbnailItem
{
	private readonly HashSet<object> m_ThumbnailOwners = new HashSet<object>();
	private readonly List<Action<IThumbnailItem>> m_ThumbnailCallbacks = new List<Action<IThumbnailItem>>();
	private Future<Texture2D> m_ThumbnailFuture;
	private Texture2D m_Thumbnail;

	public Texture2D Thumbnail => m_Thumbnail;

	public bool IsThumbnailLoaded => m_Thumbnail != null;

	/// <summary>
	/// Whether the signed-in user owns this item.
	/// </summary>
	public bool IsOwned => Services.Ref.User.Exists && Services.User.IsItemIdOwned(ID);

	public bool IsWishListed => WishListManager.IsWishListItem(this);

	/// <summary>
	/// The CDN address of the item's thumbnail; the file version keeps an old copy from being read from a cache.
	/// </summary>
	public string GetThumbnailURL(ThumbnailSize size = ThumbnailSize.REGULAR, bool asPng = false)
	{
		return Globals.ContentDataURL(ZString.Format("thumbnails/{0}/{1}.{2}?v={3}", size.ToString().ToLowerInvariant(), ID, asPng ? "png" : "webp", FileVersion));
	}

	/// <summary>
	/// Loads the thumbnail once for all owners and calls back when it is there (or failed: Thumbnail stays null).
	/// Each owner releases its lock with ReleaseThumbnailLock; the texture goes when the last one does.
	/// </summary>
	public void GetThumbnail(object owner, Action<IThumbnailItem> onFinishedCallback, ThumbnailSize size = ThumbnailSize.REGULAR)
	{
		if (owner != null)
		{
			m_ThumbnailOwners.Add(owner);
		}

		if (m_Thumbnail != null)
		{
			onFinishedCallback?.Invoke(this);
			return;
		}

		if (onFinishedCallback != null)
		{
			m_ThumbnailCallbacks.Add(onFinishedCallback);
		}

		if (m_ThumbnailFuture != null)
		{
			return;
		}

		m_ThumbnailFuture = Services.ResourceManager.Get<Texture2D>(GetThumbnailURL(size), null, future =>
		{
			if (future != m_ThumbnailFuture)
			{
				return;
			}
			m_ThumbnailFuture = null;
			m_Thumbnail = future.IsSuccess ? future.Get() : null;
			var callbacks = m_ThumbnailCallbacks.ToArray();
			m_ThumbnailCallbacks.Clear();
			foreach (var callback in callbacks)
			{
				callback(this);
			}
		});
	}

	public void ReleaseThumbnailLock(object owner)
	{
		if (!m_ThumbnailOwners.Remove(owner) || m_ThumbnailOwners.Count > 0)
		{
			return;
		}

		m_ThumbnailCallbacks.Clear();
		if (m_ThumbnailFuture != null)
		{
			m_ThumbnailFuture.AttemptCancel();
			m_ThumbnailFuture = null;
		}
		if (m_Thumbnail != null)
		{
			Services.ResourceManager.Release(m_Thumbnail);
			m_Thumbnail = null;
		}
	}

	public bool IsLockedBy(object owner)
	{
		return owner != null && m_ThumbnailOwners.Contains(owner);
	}
}
