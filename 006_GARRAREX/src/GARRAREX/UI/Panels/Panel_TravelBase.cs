/*
 * Abstract base for travel panels that lists TravelInfoDataObject entries in a side bar, remembers
 * which entry is selected and shows a thumbnail for a chosen space. Subclasses call
 * InitialiseList, which hands SetupCell to the side bar before filling it. Each loaded cell is
 * then set up, marked selected or not, and cached in m_CellList for GetCell lookups. LoadImage
 * picks one thumbnail source by priority and drives the spinner and image through the private
 * loaders. A snapshot texture stays in m_Thumbnail until the next LoadImage or destruction
 * releases it through the photo service.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Data;
using Brivator.Photo;
using GARRAREX.UI.Components;
using GARRAREX.UI.Travel;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    public abstract class Panel_TravelBase : Panel
    {
        public override ePanelLocation PanelLocation { get { return ePanelLocation.All; } }
        [Header("Base Travel")] 
        public TravelSideBar SideBar;
        [SerializeField] private GARRAREXImage m_ImgThumbnail;
        [FormerlySerializedAs("m_LoadingSpinner")]
        [SerializeField] private GameObject m_TravelBaseLoadingSpinner;

        /// <summary>
        /// The entry treated as selected. RefreshList fills it with the first entry only when it is
        /// null, and SetupCell compares each cell's data with it using ==.
        /// </summary>
        protected TravelInfoDataObject m_CurrentCellDataSelected = null;
        
        public Action OnBackPressed;
        public Action<TravelScrollItem> OnCellSelected;
        public Action OnEnterPressed;
        public Action OnVerifyAgePressed;

        /// <summary>
        /// Every distinct cell object SetupCell has seen. GetCell filters on active, so inactive
        /// cells in this list are never matched.
        /// </summary>
        protected List<TravelScrollItem> m_CellList = new List<TravelScrollItem>(8);

        /// <summary>
        /// Holds only a texture obtained from the photo service for a snapshot, so that
        /// CleanupThumbnail can release it. Shop-item and URI images are not stored here.
        /// </summary>
        private Texture2D m_Thumbnail;
        private SpaceInfoDataObject m_SpaceInfoData;
        
        #region MonoBehaviours
        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // The back handler is reached only when Services.Ref reports that it exists.
            if (Services.Ref.ApplicationBackHandler.Exists)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
            }
        }

        protected override void OnBeforeDestroy()
        {
            base.OnBeforeDestroy();
            // Releases any held snapshot texture before the panel goes away.
            CleanupThumbnail();
        }
        #endregion

        #region Interfaces
        public T GetAs<T>() where T : Panel_TravelBase
        {
            return this as T;
        }
        #endregion
        
        #region SideBar
        protected void InitialiseList(List<TravelInfoDataObject> data)
        {
            // The handler must be set before RefreshList, so that cells loaded by
            // SideBar.Initialise are set up through SetupCell.
            SideBar.m_CellHandling = SetupCell;
            RefreshList(data);
        }
        
        protected void RefreshList(List<TravelInfoDataObject> data)
        {
            // An existing selection is kept even if it is missing from the new data. Only a null
            // selection defaults to the first entry, and null or empty data leaves it null.
            if (m_CurrentCellDataSelected == null && data != null && data.Count > 0)
            {
                m_CurrentCellDataSelected = data[0];
            }
            SideBar.Initialise(data);
        }

        protected virtual void SetupCell(TravelScrollItem loadedCell, int dataIndex, TravelInfoDataObject cellData)
        {
            loadedCell.SetupScrollItem(cellData, OnCellSelected, OnEnterPressed, m_CurrentCellDataSelected == cellData);
            
            // Keeps each cell object listed once when the same cell is set up again for other
            // data.
            if (!m_CellList.Contains(loadedCell))
            {
                m_CellList.Add(loadedCell);
            }

            if (m_CurrentCellDataSelected == cellData)
            {
                // Invoked directly, so OnCellSelected must be assigned before the cell holding the
                // selected entry is set up.
                OnCellSelected.Invoke(loadedCell);
            }
        }

        public virtual void UpdateSelectedCell(TravelInfoDataObject data)
        {
            // Only stores the new selection. Cells already set up keep the selected state they
            // were given until SetupCell runs on them again.
            m_CurrentCellDataSelected = data;
        }
        
        public virtual TravelScrollItem GetCell(TravelInfoDataObject data)
        {
            TravelScrollItem result = null;

            if (data != null)
            {
                // OpenSpaceInfoDataObject is tested before SpaceInfoDataObject, so data that is
                // both is matched by UID. Space cells match by AreaId and are skipped when their
                // Area is null, languages match by iso code, and anything else matches by ==. Only
                // active cells match, and Find returns the first one; null data or no match gives
                // null.
                if (data is OpenSpaceInfoDataObject)
                {
                    result = m_CellList.Find(c => c.active && c.ItemData.GetAs<OpenSpaceInfoDataObject>().UID == data.GetAs<OpenSpaceInfoDataObject>().UID);
                }
                else if (data is SpaceInfoDataObject)
                {
                    result = m_CellList.Find(c => c.active && c.ItemData.GetAs<SpaceInfoDataObject>().Area != null && c.ItemData.GetAs<SpaceInfoDataObject>().AreaId == data.GetAs<SpaceInfoDataObject>().AreaId);
                }
                else if (data is LanguageInfoDataObject)
                {
                    result = m_CellList.Find(c => c.active && c.ItemData.GetAs<LanguageInfoDataObject>().Language.isoCode == data.GetAs<LanguageInfoDataObject>().Language.isoCode);
                }
                else
                {
                    result = m_CellList.Find(c => c.active && c.ItemData == data);
                }
            }
            
            return result;
        }

        public void ScrollSideBarToCellFromIndex(int index)
        {
            SideBar.ScrollToCellFromIndex(index);
        }
        #endregion

        #region Input
        public void OnBtnEnter()
        {
            OnEnterPressed.AttemptInvoke();
        }
        
        public void OnBtnVerifyAge()
        {
            OnVerifyAgePressed.AttemptInvoke();
        }

        public void OnBtnBack()
        {
            OnBackPressed.AttemptInvoke();
        }
        #endregion

        #region Thumbnail
        protected void LoadImage(SpaceInfoDataObject spaceData)
        {
            CleanupThumbnail();
            
            m_TravelBaseLoadingSpinner.SetActive(true);
            m_SpaceInfoData = spaceData;
            
            // Sources are tried in this order: snapshot id, override URI, override name on the
            // shop item, then the shop item itself. With none of them, the spinner and image are
            // hidden. The image index is 0 when the space has an OwnerId and 1 when it has none.
            if (!string.IsNullOrEmpty(spaceData.HeaderData.snapshotUuid))
            {
                LoadSnapShotThumbnail(spaceData.HeaderData.snapshotUuid);
            } 
            else if (!string.IsNullOrEmpty(spaceData.HeaderData.imageOverrideUri))
            {
                LoadThumbnail(spaceData.HeaderData.imageOverrideUri);
            }
            else if (!string.IsNullOrEmpty(spaceData.HeaderData.imageOverrideName))
            {
                LoadThumbnail(spaceData.HeaderData.shopItem, spaceData.OwnerId != null ? 0 : 1, spaceData.HeaderData.imageOverrideName);
            }
            else if (spaceData.HeaderData.shopItem != null)
            {
                LoadThumbnail(spaceData.HeaderData.shopItem, spaceData.OwnerId != null ? 0 : 1);
            }
            else
            {
                HideImage();
            }
        }
        
        private void HideImage()
        {
            m_TravelBaseLoadingSpinner.SetActive(false);
            m_ImgThumbnail.enabled = false;
        }

        private void LoadThumbnail(ShopItem item, int index)
        {
            if (item != null)
            {
                m_TravelBaseLoadingSpinner.SetActive(true);
                m_ImgThumbnail.enabled = false;

                // An index past the end of the URL list falls back to the first image; with one
                // URL, index 1 becomes 0.
                if (index >= item.AdditionalImageParams.ImageURLList.Count)
                {
                    index = 0;
                }

                item.AdditionalImageParams.LoadImage(index, OnLoadedThumbnail, null);
            }
        }

        private void LoadThumbnail(ShopItem item, int index, string overridePath)
        {
            if (item == null) return;
            
            m_TravelBaseLoadingSpinner.SetActive(true);
            m_ImgThumbnail.enabled = false;
            
            if (index >= item.AdditionalImageParams.ImageURLList.Count)
            {
                index = 0;
            }

            // Shared by both callbacks below, because the base image is requested at the same time
            // as the override. Once the override succeeds, a later base result is dropped; a base
            // result that arrives first is shown and then replaced.
            bool overrideLoaded = false;
            item.AdditionalImageParams.LoadImage(index, (baseSuccess, baseImage) =>
            {
                // The base image never replaces an override image that has already been shown.
                if (!overrideLoaded)
                {
                    OnLoadedThumbnail(baseSuccess, baseImage);
                }
            }, null);
            
            Action<bool, WebPImage> loadedOverrideHandler = (success, image) =>
            {
                if (success)
                {
                    overrideLoaded = true;
                    OnLoadedThumbnail(success, image);
                }
                //Fallback if we fail to load the override image
                else
                {
                    // On override failure this starts a fresh base load with the already clamped
                    // index, so the base image can be requested twice.
                    LoadThumbnail(item, index);
                }
            };
            
            item.AdditionalImageParams.LoadOverrideImage(loadedOverrideHandler, overridePath, null);
        }

        private void OnLoadedThumbnail(bool success, WebPImage image)
        {
            // The spinner stops on failure too. The image then stays disabled, since the loaders
            // turned it off before requesting.
            m_TravelBaseLoadingSpinner.SetActive(false);
            
            if (success)
            {
                image.Texture.wrapMode = TextureWrapMode.Clamp;
                m_ImgThumbnail.uvRect = new Rect(Vector2.zero, Vector2.one);
                m_ImgThumbnail.type = Image.Type.Simple;
                m_ImgThumbnail.SetTexture(image.Texture);
                m_ImgThumbnail.enabled = true;
            }
        }
        
        private void LoadThumbnail(string value)
        {
            if (value != null)
            {
                m_TravelBaseLoadingSpinner.SetActive(true);
                m_ImgThumbnail.LoadImage(value, OnNewThumbnailLoaded, new GARRAREXImage.ImageSettings(true));
            }
        }

        private void LoadSnapShotThumbnail(string snapShot)
        {
            m_TravelBaseLoadingSpinner.SetActive(true);
            // The current image is disposed and hidden before the request, so nothing earlier
            // shows while it is pending.
            m_ImgThumbnail.Dispose();
            m_ImgThumbnail.enabled = false;
            
            Services.PhotoServiceManager.GetImages(new List<string> {snapShot}, PhotoServiceManager.PicSizeRequested.Default, this, (data, texture) =>
            {
                if (texture != null)
                {
                    m_Thumbnail = texture;
                    m_Thumbnail.wrapMode = TextureWrapMode.Clamp;
                    m_TravelBaseLoadingSpinner.SetActive(false);
                    m_ImgThumbnail.enabled = true;
                    m_ImgThumbnail.SetTexture(m_Thumbnail);
                    m_ImgThumbnail.preserveAspect = true;
                }
                // Still fallback to the map thumbnail, but only if we have loaded a map before.
                else if(m_SpaceInfoData?.HeaderData.shopItem != null)
                {
                    // Uses the space last passed to LoadImage, with the same 0-or-1 index rule.
                    LoadThumbnail(m_SpaceInfoData.HeaderData.shopItem, m_SpaceInfoData.OwnerId != null ? 0 : 1);
                }
                else
                {
                    HideImage();
                }
            });
        }

        private void OnNewThumbnailLoaded(bool success)
        {
            // Only the spinner and the enabled state change here. On failure the image keeps
            // whatever enabled state it already had.
            m_TravelBaseLoadingSpinner.SetActive(false);
            if (success)
            {
                m_ImgThumbnail.enabled = true;
            }
        }

        private void CleanupThumbnail()
        {
            // Clearing the field after release makes repeated calls harmless. Only the snapshot
            // texture is released here.
            if (m_Thumbnail != null)
            {
                Services.PhotoServiceManager.ReleaseMediaEntry(m_Thumbnail);
                m_Thumbnail = null;
            }
        }
        #endregion
    }
}
