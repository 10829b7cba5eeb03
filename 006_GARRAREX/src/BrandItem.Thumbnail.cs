using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Async;
using UnityEngine;

/// <summary>
/// The brand's logo, loaded through the game's resource manager.
/// </summary>
public partial class BrandItem
{
	private Texture2D m_Thumbnail;
	private Future<Texture2D> m_ThumbnailFuture;
	private Action<BrandItem> m_ThumbnailCallbacks;
	private readonly HashSet<object> m_ThumbnailOwners = new HashSet<object>();

	public Texture2D Thumbnail => m_Thumbnail;

	public bool IsThumbnailLoaded => m_Thumbnail != null;

	/// <summary>
	/// Loads the brand's logo once and calls back with this brand when it is there (or failed: Thumbnail stays null).
	/// The owner (if given) holds the logo until it calls UnloadThumbnail.
	/// </summary>
	public void LoadThumbnail(Action<BrandItem> callback, object owner = null)
	{
		if (owner != null)
		{
			m_ThumbnailOwners.Add(owner);
		}

		if (m_Thumbnail != null)
		{
			callback?.Invoke(this);
			return;
		}

		m_ThumbnailCallbacks += callback;
		if (m_ThumbnailFuture != null)
		{
			return;
		}

		m_ThumbnailFuture = Services.ResourceManager.Get<Texture2D>(GetThumbnailURL(), GetImageOptions(), future =>
		{
			if (future != m_ThumbnailFuture)
			{
				return;
			}
			m_ThumbnailFuture = null;
			m_Thumbnail = future.IsSuccess ? future.Get() : null;
			var callbacks = m_ThumbnailCallbacks;
			m_ThumbnailCallbacks = null;
			callbacks?.Invoke(this);
		});
	}

	/// <summary>
	/// The owner no longer shows the logo; once no owner holds it, pending callbacks are dropped and
	/// the texture is released.
	/// </summary>
	public void UnloadThumbnail(object owner)
	{
		m_ThumbnailOwners.Remove(owner);
		if (m_ThumbnailOwners.Count > 0)
		{
			return;
		}

		m_ThumbnailCallbacks = null;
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
}
