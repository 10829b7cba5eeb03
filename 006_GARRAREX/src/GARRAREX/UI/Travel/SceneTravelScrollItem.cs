/*
 * Drives a scroll-list entry for a space. When the base class sets up the UI, it picks and loads a
 * thumbnail, shows the favourite marker and fills the star bar. The star bar first shows the
 * area's stored rating and is refreshed when the web rating comes back. Snapshot textures from the
 * photo service are kept so that CleanUI and OnDestroy can return them through ReleaseMediaEntry,
 * while URI and shop-item images go through the image component's own loader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GARRAREX.Services;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Components;

namespace GARRAREX.UI.Travel
{
	public abstract class SceneTravelScrollItem : TravelScrollItem
	{
		private const int StartCount = 5;

		// Using FormerlySerializedAs in the hope that data persists between prefab updates
		[UnityEngine.Serialization.FormerlySerializedAs("m_LoadingSpinner")]
		[Header("SceneTravelScrollItem")]
		[SerializeField] private GameObject m_FavouriteFill = null; // null = don't display any favorite icon

		[SerializeField]
		private StarBar m_StarBar;

		[SerializeField]
		private GARRAREXImage m_ImgThumbnail;
		/// <summary>
		/// Snapshot texture held by this item until it is released. It stays null for URI and
		/// shop-item images, so CleanupThumbnail only releases snapshots.
		/// </summary>
		Texture2D m_Thumbnail;

		private static Color m_ResetColour = new Color(1f, 1f, 1f, 0f);

		private void OnDestroy()
		{
			CleanupThumbnail();
		}

		protected override void SetupUI()
		{
			base.SetupUI();

			Assets.Scripts.UI.Data.SpaceInfoDataObject itemData = m_ItemData.GetAs<Assets.Scripts.UI.Data.SpaceInfoDataObject>();

			LoadThumbnail(itemData);

			if (m_FavouriteFill != null && itemData.Area != null)
			{
				DisplayFavouriteIcon();
			}

			// Runs before the web request, so the bar shows the stored rating (or 0 with no area)
			// until SetStarRating is called back.
			SetStarRating();

			if ( itemData.Area != null)
			{
				itemData.Area.LoadWebServiceRating(SetStarRating);
			}
		}

		/// <summary>
		/// Picks one thumbnail source in priority order: a snapshot when the header has a snapshot
		/// id, then the override URI, then the header's shop item. Without header data only the
		/// area's shop item is tried, and with no source the image is disabled.
		/// </summary>
		protected void LoadThumbnail(Assets.Scripts.UI.Data.SpaceInfoDataObject itemData)
		{
			if (itemData.HeaderData != null)
			{
				if (!string.IsNullOrEmpty(itemData.HeaderData.snapshotUuid))
				{
					LoadThumbnail(itemData.Area);
				}
				else if (!string.IsNullOrEmpty(itemData.HeaderData.thumbnailOverrideUri))
				{
					LoadThumbnail(itemData.HeaderData.thumbnailOverrideUri);
				}
				else if (itemData.HeaderData.shopItem != null)
				{
					LoadThumbnail(itemData.HeaderData.shopItem);
				}
				else
				{
					HideImage();
				}
			}
			else
			{
				if (itemData.AreaShopItem != null)
				{
					LoadThumbnail(itemData.AreaShopItem);
				}
				else
				{
					HideImage();
				}
			}
		}

		public override void CleanUI()
		{
			base.CleanUI();
			ToggleSelected(false);
			CleanupThumbnail();
		}

		private void SetStarRating()
		{
			double rating = 0;
			var itemData = m_ItemData.GetAs<Assets.Scripts.UI.Data.SpaceInfoDataObject>();
			if (itemData != null && itemData.Area != null)
			{
				rating = itemData.Area.rating;
			}
			
			if (m_StarBar != null)
			{
				m_StarBar.SetScore((float)rating);
			}
		}

		public void DisplayFavouriteIcon()
		{
			Assets.Scripts.UI.Data.SpaceInfoDataObject itemData = m_ItemData.GetAs<Assets.Scripts.UI.Data.SpaceInfoDataObject>();
			m_FavouriteFill.SetActive(FavouritesManager.AlreadyExists(itemData.OwnerId, itemData.AreaId));
		}

		private void HideImage()
		{
			m_ImgThumbnail.enabled = false;
		}

		void LoadThumbnail(ShopItem item)
		{
			CleanupThumbnail();

			if (item != null)
			{
				m_ImgThumbnail.LoadImage(item, OnNewThumbnailLoaded, new GARRAREXImage.ImageSettings(true, true, 0));
			}
		}

		void LoadThumbnail(string value)
		{
			CleanupThumbnail();

			if (value != null)
			{
				m_ImgThumbnail.LoadImage(value, OnNewThumbnailLoaded, new GARRAREXImage.ImageSettings(true, true, 0));
			}
		}

		void LoadThumbnail(Area area)
		{
			CleanupThumbnail();

			if (area == null)
			{
				return;
			}

			// The image is cleared and hidden while the snapshot request runs, and is enabled only
			// once a texture arrives.
			m_ImgThumbnail.Dispose(true, true, true, true, true, true);
			m_ImgThumbnail.enabled = false;
			PhotoServiceManager.GetSpaceSnapshots(new List<Area>() { area }, Brivator.Photo.PhotoServiceManager.PicSizeRequested.Default, this, (data, texture) =>
			{
				if (texture != null)
				{
					m_Thumbnail = texture;
					m_ImgThumbnail.enabled = true;
					m_ImgThumbnail.SetTexture(m_Thumbnail);
					m_ImgThumbnail.type = Image.Type.Tiled;
					Brivator.Photo.PhotoServiceManager.FitTextureUsingCroppedUV(m_ImgThumbnail, texture, m_ImgThumbnail.rectTransform.sizeDelta);
				}
				else
				{
					// With no snapshot texture this falls back to the header's shop item; if that
					// is null, the image stays disabled.
					LoadThumbnail(area.header.shopItem);
				}
			});
		}

		void OnNewThumbnailLoaded(bool success)
		{
			if (success)
			{
				// Restores the full 0..1 UV rect, since an earlier snapshot may have left a
				// cropped one.
				m_ImgThumbnail.uvRect = new Rect(Vector2.zero, Vector2.one);
				m_ImgThumbnail.enabled = true;
			}
		}


		void CleanupThumbnail()
		{
			if (m_Thumbnail != null)
			{
				PhotoServiceManager.ReleaseMediaEntry(m_Thumbnail);
				m_Thumbnail = null;
			}
		}
	}
}
