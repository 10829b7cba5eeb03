/*
 * Renders one travel spot cell: name label, thumbnail, XL badge, gating and lock markers, an
 * optional seasonal badge and a row of extra icons built from icon URLs. Each Initialise overload
 * stores either cell data or a TravelSpotBase and clears the other, so a press reaches just one of
 * them. Extra icons are instantiated from m_IconPrefab under m_IconsParentTransform and tracked
 * until CleanupExtraIcons destroys them. Thumbnails come from a space snapshot, an override URI or
 * a shop item, and snapshot textures are held until released through the photo service.
 */
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;
using Brivator.Photo;
using static GARRAREX.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Travel
{
	public class SocialSpotCell : EnhancedScrollerCellView
	{
		/// <summary>
		/// Size limits, in UI units, for custom icons fitted by ResizeIconRect; MIN_ICON_HEIGHT is
		/// also the square size of the jobs icon.
		/// </summary>
		const float MIN_ICON_HEIGHT = 34;
		const float MAX_ICON_HEIGHT = 40;
		const float MAX_ICON_WIDTH = 64;
		private const string LockedHexColor = "FF0031";
		[SerializeField] private GARRAREXImage m_ImgThumbnail;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtApartmentName;
		[SerializeField] private GameObject m_XL;
		[SerializeField] private GARRAREXImage m_ImgSeasonal;
		[SerializeField] private GameObject m_Selected;
		[SerializeField] private GARRAREXImage m_ImgBg;
		[SerializeField] private GameObject m_LimitedTime;
		[SerializeField] private GameObject m_SubscriberOnlyIcon;
		[SerializeField] private GameObject m_MinXPLevelIcon;
		[SerializeField] private GameObject m_MinAgeRestrictedIcon;
		[SerializeField] private Transform m_IconsParentTransform;
		[SerializeField] private GARRAREXImage m_IconPrefab = null;

		[SerializeField] private GameObject m_LockedIcon = null;

		/// <summary>
		/// Icons created for the current data. It is null until the first icon is added and is set
		/// back to null by CleanupExtraIcons.
		/// </summary>
		List<GARRAREXImage> m_ExtraIcons = null;

		Texture2D m_Thumbnail;
		private BaseCellData m_ItemData;
		private TravelSpotBase TravelSpotBase { get; set; }

		private void OnDestroy()
		{
			CleanupExtraIcons();
			CleanupThumbnail();
		}

		void CleanupExtraIcons()
		{
			if (m_ExtraIcons != null)
			{
				// Walks backwards so RemoveAt never shifts an entry that has yet to be visited.
				for (int i = m_ExtraIcons.Count - 1; i >= 0; i--)
				{
					Destroy(m_ExtraIcons[i].gameObject);
					m_ExtraIcons.RemoveAt(i);
				}

				m_ExtraIcons = null;
			}
		}

		public void Initialise(TypedCellData<Assets.Scripts.UI.Data.SpaceInfoDataObject> item)
		{
			m_ItemData = item;
			TravelSpotBase = null;
			// Old icons are destroyed first, so rebinding a recycled cell doesn't pile up icons
			// from its previous data.
			CleanupExtraIcons();

			if (item == null)
			{
				return;
			}

			LoadMiniGameIconUrl(item.Data.IconUrl);
			// More than 8 allowed users shows the XL badge; an XL icon URL in the list below can
			// also switch it on.
			m_XL.SetActive(item.Data.MaxUsers > 8);

			if (item.Data.AdditionalIconUrls != null &&
				item.Data.AdditionalIconUrls.Length > 0)
			{
				foreach(string iconStr in item.Data.AdditionalIconUrls)
				{
					LoadMiniGameIconUrl(iconStr);
				}
			}

			// A missing header counts as no gating, because the null-conditional result is not
			// equal to true.
			m_SubscriberOnlyIcon.SetActive(item.Data.HeaderData?.Gating.HasSubscriptionGating == true);
			m_MinXPLevelIcon.gameObject.SetActive(item.Data.HeaderData?.Gating.HasLevelGating == true);
			m_MinAgeRestrictedIcon.gameObject.SetActive(item.Data.HeaderData?.Gating.HasAgeGating == true);
			SetLockedData(item.Data);
			LoadSeasonalImage(item.Data.ScenePath);
		}

		public void Initialise(TravelSpotBase baseData)
		{
			m_ItemData = null;
			TravelSpotBase = baseData;
			CleanupExtraIcons();

			// Only TravelSpotData and TravelDeeplinkData are handled; any other subtype leaves the
			// badges as they were.
			switch (TravelSpotBase)
			{
				case TravelSpotData data:
				{
					LoadMiniGameIconUrl(data.Data.IconUrl);
					m_XL.SetActive(data.Data.MaxUsers > 8);

					if (data.Data.AdditionalIconUrls != null &&
						data.Data.AdditionalIconUrls.Length > 0)
					{
						foreach(string iconStr in data.Data.AdditionalIconUrls)
						{
							LoadMiniGameIconUrl(iconStr);
						}
					}

					m_SubscriberOnlyIcon.SetActive(data.Data.HeaderData?.Gating.HasSubscriptionGating == true);
					m_MinXPLevelIcon.gameObject.SetActive(data.Data.HeaderData?.Gating.HasLevelGating == true);
					m_MinAgeRestrictedIcon.gameObject.SetActive(data.Data.HeaderData?.Gating.HasAgeGating == true);
					SetLockedData(data.Data);
					LoadSeasonalImage(data.Data.ScenePath);
					break;
				}

				case TravelDeeplinkData data:
				{
					m_XL.SetActive(false);
					m_ImgSeasonal.gameObject.SetActive(false);

					if (m_ExtraIcons != null)
					{
						for (int i = 0; i < m_ExtraIcons.Count; i++)
						{
							m_ExtraIcons[i].gameObject.SetActive(false);
						}
					}

					break;
				}
			}
		}

		/// <summary>
		/// Turns one icon URL into a badge. Empty URLs are ignored, the XL URL only switches on the
		/// XL badge, and the movement icon is dropped on platforms that can't move. Quiz and jobs
		/// URLs load fixed local images at fixed sizes and go at the end of the row; any other URL
		/// is loaded as given, placed by how many icons came before it, and resized once it loads.
		/// </summary>
		void LoadMiniGameIconUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
			{
				return;
			}

			if (url == "app://XLIcon.webp")
			{
				m_XL.SetActive(true);
				return;
			}

			if (url == "local://Travel/icon_wasd" && MovementSystem.Movement.PlatformSupportsMoving == false)
			{
				return;
			}

			if (m_ExtraIcons == null)
			{
				m_ExtraIcons = new List<GARRAREXImage>(1);
			}

			GARRAREXImage icon = Instantiate(m_IconPrefab, m_IconsParentTransform);

			if (url == "app://QuizGameOverlayIcon.webp")
			{
				// An index at or past the child count puts the icon at the end of the row.
				icon.transform.SetSiblingIndex(m_IconsParentTransform.childCount + m_ExtraIcons.Count);
				icon.name = "IconQuiz";
				icon.LoadImage("local://Travel/QuizgameLogo");
				icon.rectTransform.sizeDelta = new Vector2(54, 34);
			}
			else if (url == "app://MiniGameOverlayIcon.webp")
			{
				icon.transform.SetSiblingIndex(m_IconsParentTransform.childCount + m_ExtraIcons.Count);
				icon.name = "IconJobs";
				icon.LoadImage("local://Travel/icon_jobs");
				icon.rectTransform.sizeDelta = new Vector2(MIN_ICON_HEIGHT, MIN_ICON_HEIGHT);
			}
			else
			{
				icon.transform.SetSiblingIndex(m_ExtraIcons.Count);
				icon.name = "IconCustom";
				icon.LoadImage(url, (success) => {if (success) ResizeIconRect(icon);});
			}

			m_ExtraIcons.Add(icon);
    }

		void LoadSeasonalImage(string scenePath)
		{
			if (m_ImgSeasonal == null)
			{
				return;
			}

			// The seasonal badge shows only for scenes listed in the current theme, using the
			// theme's icon path.
			if (Services.ThemeManager.CurrentTheme.Scenes.Contains(scenePath))
			{
				m_ImgSeasonal.gameObject.SetActive(true);
				m_ImgSeasonal.LoadImage(Services.ThemeManager.CurrentTheme.Scenes.IconPath);
			}
			else
			{
				m_ImgSeasonal.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Deep-link data keeps any existing extra icons but hides them, and also turns off the XL
		/// and seasonal badges.
		/// </summary>
		public void Initialise(TypedCellData<DeepLinkTravelGameData> item)
		{
			m_ItemData = item;
			TravelSpotBase = null;
			m_XL.SetActive(false);
			m_ImgSeasonal.gameObject.SetActive(false);

			if (m_ExtraIcons != null)
			{
				for (int i = 0; i < m_ExtraIcons.Count; i++)
				{
					m_ExtraIcons[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Sizes an icon from its sprite's pixel size, clamped to 34..40 high, then shrinks both
		/// sides if it is wider than 64. For example, a 100x50 sprite has its height of 50 clamped
		/// to 40 (scale 0.8), giving a width of 80; that is over 64, so a second scale of 0.8 gives
		/// 64x32, which is below the minimum height.
		/// </summary>
		static void ResizeIconRect(GARRAREXImage icon)
		{
			float fittedHeight = icon.sprite.bounds.size.y * icon.sprite.pixelsPerUnit;

			// Clamp to min and max.
			float constrainedHeight = Mathf.Clamp(fittedHeight, MIN_ICON_HEIGHT, MAX_ICON_HEIGHT);

			float heightScale = constrainedHeight / fittedHeight;

			float fittedWidth = icon.sprite.bounds.size.x * icon.sprite.pixelsPerUnit * heightScale;

			if (fittedWidth > MAX_ICON_WIDTH)
			{
				heightScale = MAX_ICON_WIDTH / fittedWidth;
				fittedWidth = MAX_ICON_WIDTH;
				constrainedHeight *= heightScale;
			}

			icon.rectTransform.sizeDelta = new Vector2(fittedWidth, constrainedHeight);
			icon.SetAllDirty();
		}

		public void SetApartmentText(Assets.Scripts.UI.Data.SpaceInfoDataObject data, bool developer = false)
		{
			// Set public space socialTitle
			if (data.SpaceType == AreaData.Types.eSpaceType.Public)
			{
				// In developer mode the area id goes on a second line: the title, a line break,
				// then the id in brackets.
				m_TxtApartmentName.text = developer ? ZString.Format("{0}\n({1})", data.SocialTitle, data.AreaId) : data.SocialTitle;
			}
			else
			{
				m_TxtApartmentName.text = developer ? ZString.Format("{0}\n({1})", data.Title, data.AreaId) : data.Title;
			}
		}

		public void SetApartmentText(string text)
		{
			m_TxtApartmentName.text = text;
		}

		public void SetSelected(bool state)
		{
			m_Selected.SetActive(state);
		}

		public void SetBgColour(Color colour)
		{
			m_ImgBg.color = colour;
		}

		public void SetLimitedTime(bool state)
		{
			m_LimitedTime.SetActive(state);
		}

		void SetLockedData(Assets.Scripts.UI.Data.SpaceInfoDataObject data)
		{
			var moderationData = data.HeaderData?.Moderation;

			// Only a header whose moderation data is restricted marks the cell as locked; a
			// missing header or missing moderation data counts as unlocked.
			if (moderationData is { IsRestricted: true })
			{
				m_TxtApartmentName.color = ColorExtension.FromHexString(LockedHexColor);
				m_LockedIcon.SetActive(true);
			}
			else
			{
				m_TxtApartmentName.color = Color.white;
				m_LockedIcon.SetActive(false);
			}
		}

		public void OnBtnPressed()
		{
			m_ItemData?.TriggerPress();
			TravelSpotBase?.TriggerPress();
		}

		public void OnBtnDoublePressed()
		{
			m_ItemData?.TriggerDoublePress();
			TravelSpotBase?.TriggerDoublePress();
		}

		#region Thumbnail
		/// <summary>
		/// Releases any held snapshot, then picks the first available source: a snapshot when the
		/// header has a snapshot id, the override URI or the header's shop item. Without header
		/// data it uses the area's shop item, and with no source the image is hidden.
		/// </summary>
		public void LoadThumbnail(Assets.Scripts.UI.Data.SpaceInfoDataObject itemData)
		{
			CleanupThumbnail();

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

		private void HideImage()
		{
			m_ImgThumbnail.enabled = false;
		}

		private void LoadThumbnail(ShopItem item)
		{
			if (item != null)
			{
				m_ImgThumbnail.LoadImage(item, OnNewThumbnailLoaded, new GARRAREXImage.ImageSettings(true, true, 0));
			}
		}

		public void LoadThumbnail(string value)
		{
			if (value != null)
			{
				m_ImgThumbnail.LoadImage(value, OnNewThumbnailLoaded, new GARRAREXImage.ImageSettings(true, true, 0));
			}
		}

		private void LoadThumbnail(Area area)
		{
			if (area == null)
			{
				return;
			}

			m_ImgThumbnail.Dispose(true, true, true, true, true, true);
			// The loading state stays on until a texture arrives, or until the request fails with
			// no shop item to fall back on.
			m_ImgThumbnail.SetLoadingState(true);
			Services.PhotoServiceManager.GetSpaceSnapshots(new List<Area>() { area }, Brivator.Photo.PhotoServiceManager.PicSizeRequested.Default, this, (data, texture) =>
			{
				if (texture != null)
				{
					m_Thumbnail = texture;
					m_ImgThumbnail.SetLoadingState(false);
					m_ImgThumbnail.SetTexture(m_Thumbnail);
					m_ImgThumbnail.type = Image.Type.Tiled;
					Brivator.Photo.PhotoServiceManager.FitTextureUsingCroppedUV(m_ImgThumbnail, texture, m_ImgThumbnail.rectTransform.sizeDelta);
				}
				else
				{
					// Clear snapshotUuid so we don't keep hitting the server with failed requests.
					area.header.snapshotUuid = string.Empty;
					if (area.header.shopItem == null)
					{
						m_ImgThumbnail.SetLoadingState(false);
						HideImage();
					}
					// This is called even when shopItem is null; the null check in
					// LoadThumbnail(ShopItem) then makes it do nothing.
					LoadThumbnail(area.header.shopItem);
				}
			});
		}

		private void OnNewThumbnailLoaded(bool success)
		{
			if (success)
			{
				m_ImgThumbnail.type = Image.Type.Tiled;
				// Sets the UVs from the sprite texture's size against the rect's size, so the
				// picture envelops the whole cell.
				m_ImgThumbnail.uvRect = GARRAREXImage.GetEnvelopedUVRect(new Vector2(m_ImgThumbnail.sprite.texture.width, m_ImgThumbnail.sprite.texture.height), m_ImgThumbnail.rectTransform.rect.size);
				m_ImgThumbnail.enabled = true;
			}
			else
			{
				HideImage();
			}
		}

		void CleanupThumbnail()
		{
			if (m_Thumbnail != null)
			{
				Services.PhotoServiceManager.ReleaseMediaEntry(m_Thumbnail);
				m_Thumbnail = null;
			}
		}
		#endregion
	}
}
