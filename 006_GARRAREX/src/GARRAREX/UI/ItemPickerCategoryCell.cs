/*
 * A scroller cell for an ItemPickerCategory that shows a localised label, an icon from the content
 * "icons" folder and an optional overlay image. Initialise finishes the loading report for any
 * previous category and resolves the icon path through a cache shared by all cells. It then
 * brackets the icon load with true/false reports on OnLoadingStateChangedEventHandler, keyed by
 * category Id. A press passes the bound category to the callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI
{
    public class ItemPickerCategoryCell : EnhancedScrollerCellView
    {
        private const string LocaKey = "ItemPicker_Tag_";

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_Txt = null;

        // Image
        [SerializeField]
        private GARRAREXButton m_Btn = null;

        [SerializeField]
        private GARRAREXImage m_ImgIcon = null;

        [SerializeField]
        private GARRAREXImage m_ImgOverlay = null;

        private ItemPickerCategory m_Data = null;

        /// <summary>
        /// Resolved once, on the first Initialise, and shared by every cell.
        /// </summary>
        public static string m_IconFolderPath;
        /// <summary>
        /// Maps an icon name to its full path for all cells; it starts with room for 200 and has no
        /// removal.
        /// </summary>
        public static Dictionary<string, string> m_PathCache = new Dictionary<string, string>(200);

        private Action<ItemPickerCategory> m_OnPressed = null;

        public Action<string, bool> OnLoadingStateChangedEventHandler = null;

        public void Initialise(ItemPickerCategory data, Action<ItemPickerCategory> callback)
        {
            if (m_Data != null)
            {
                OnLoadingStateChangedEventHandler.AttemptInvoke(m_Data.Id, false);
            }

            m_Data = data;
            m_OnPressed = callback;

            m_Btn.interactable = true;

            m_Txt.text = m_Data.GetLocalisedText();

            if (string.IsNullOrEmpty(m_IconFolderPath))
            {
                m_IconFolderPath = Globals.ContentDataURL("icons");
            }

            string iconName = m_Data.GetIconPath();

            // For example, icon name "tops" maps to the folder path combined with "tops.webp".
            if (!m_PathCache.TryGetValue(iconName, out var path))
            {
                path = Path.Combine(m_IconFolderPath, ZString.Format("{0}{1}", iconName, ".webp"));
                m_PathCache.Add(iconName, path);
            }

            m_ImgIcon.Dispose();

            // Listeners get true before loading starts and false when the load ends, the cell is
            // re-initialised or destroyed, so each load reports a finish.
            OnLoadingStateChangedEventHandler.AttemptInvoke(m_Data.Id, true);

            m_ImgIcon.LoadImage(path, OnThumbnailLoad);
        }

        /// <summary>
        /// Reports false whether the load succeeded or not; the success flag is ignored.
        /// </summary>
        private void OnThumbnailLoad(bool obj)
        {
            if (m_Data != null)
            {
                OnLoadingStateChangedEventHandler.AttemptInvoke(m_Data.Id, false);
            }
        }

        public void SetLock(bool locked)
        {
            m_Btn.enabled = locked;
        }

        /// <summary>
        /// The overlay is hidden until a load succeeds; a null or empty image leaves it hidden.
        /// </summary>
        public void SetOverlayImage(string image)
        {
            m_ImgOverlay.gameObject.SetActive(false);

            if (!string.IsNullOrEmpty(image))
            {
                m_ImgOverlay.LoadImage(image, OnOverlayLoaded);
            }
        }

        private void OnOverlayLoaded(bool success)
        {
            m_ImgOverlay.gameObject.SetActive(success);
        }

        private void OnDestroy()
        {
            if (m_Data != null)
            {
                OnLoadingStateChangedEventHandler.AttemptInvoke(m_Data.Id, false);
            }

            m_ImgIcon.Dispose();
        }

        public void OnBtnPressed()
        {
            m_OnPressed.AttemptInvoke(m_Data);
        }
    }
}
