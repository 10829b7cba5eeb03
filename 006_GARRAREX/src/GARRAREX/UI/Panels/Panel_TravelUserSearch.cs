/*
 * Runs the user-search travel screen. Searches typed into the input field or sent with the search
 * button are forwarded to OnSearchChanged. Results fill a side-bar scroller, and each cell view it
 * hands back is cached so GetCell can find it by name. A message area and the details panel are
 * shown in turn, depending on whether a user or hosted space was found.
 */
using UnityEngine;
using GARRAREX.Utils.Extensions;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using System;
using System.Collections.Generic;
using GARRAREX.UI.Travel;
using TMPro;

namespace GARRAREX.UI.Panels
{
    public class Panel_TravelUserSearch : Panel
    {
        [Header("Main Components")]
        [SerializeField] private ScreenHeaderSizeAdjuster m_ScreenHeader = null;
        [SerializeField] private TravelSceneInfo m_TravelSceneInfo = null;
        [SerializeField] private GARRAREXEnhancedScroller m_SideBarScroller = null;
        [SerializeField] private AnimateSideBar m_SideBarAnimator = null;
        [Header("Messages")]
        [SerializeField] private GameObject m_MessageContainer = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_MessageText = null;
        [Header("Search")]
        [SerializeField] private LKWDTMPInputField m_InputField = null;

        /// <summary>
        /// Each distinct cell view handed out by the scroller, kept across reloads. GetCell skips
        /// inactive ones.
        /// </summary>
        private readonly List<EnhancedScrollerCellView> m_Cells = new List<EnhancedScrollerCellView>();

        public Action OnBackPressed = null;
        public Action<string> OnSearchChanged = null;
        public Action<EnhancedScrollerCellView, int> OnCellCreated = null; 
      
        public TravelSceneInfo DetailsPanel => m_TravelSceneInfo;

        public bool IsSearchSelected => m_InputField.IsSelected;

        /// <summary>
        /// Wires the scroller and the end-of-edit listener, then opens with the first-search prompt
        /// and the details panel hidden.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            m_SideBarScroller.CellHandling = CellHandling;
            m_InputField.onEndEdit.AddListener(OnSearchEnded);

            m_ScreenHeader.SetText(LocalisationKeys.Search.Localise());
            SetNotificationMessage(LocalisationKeys.TravelSearchFirstMessage);

            m_TravelSceneInfo.gameObject.SetActive(false);
        }

        /// <summary>
        /// The side-bar animator is enabled only when data arrives. A null list reloads with zero
        /// cells and leaves the animator as it was.
        /// </summary>
        public void Reload(List<iEnhancedScrollerCellInformation> data)
        {
            if (data != null)
            {
                m_SideBarScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
                m_SideBarScroller.Reload(data.Count);
                m_SideBarAnimator.enabled = true;
            }
            else
            {
                m_SideBarScroller.Reload(0);
            }
        }
     
        public T GetCell<T>(string id) where T : MonoBehaviour
        {
            EnhancedScrollerCellView target = m_Cells.Find(c => c.name == id && c.gameObject.activeInHierarchy);

            if (target != null)
            {
                return target as T;
            }

            return default;
        }

        /// <summary>
        /// Forwards the cell first, then caches it once, whatever the index.
        /// </summary>
        private void CellHandling(EnhancedScrollerCellView cell, int index)
        {
            OnCellCreated(cell, index);

            if (!m_Cells.Contains(cell))
            {
                m_Cells.Add(cell);
            }
        }
        
        /// <summary>
        /// User-not-found takes priority over no-hosted-apartment when both are set. The details
        /// panel shows only when neither is set.
        /// </summary>
        public void ToggleMissingDataMessage(bool noHostedApartment, bool noFriendFound)
        {
            if (noHostedApartment || noFriendFound)
            {
                SetNotificationMessage(noFriendFound ? LocalisationKeys.UserNotFoundMessage : LocalisationKeys.NoHostedMessage);
                m_TravelSceneInfo.gameObject.SetActive(false);
            }
            else
            {
                HideNotificationMessage();
                m_TravelSceneInfo.gameObject.SetActive(true);
            }
        }

        private void SetNotificationMessage(LocalisationKey key)
        {
            m_MessageContainer.SetActive(true);
            m_MessageText.SetText(key.Localise());
        }

        private void HideNotificationMessage()
        {
            m_MessageContainer.SetActive(false);
        }

        /// <summary>
        /// Searches with the field's current text. OnSearchEnded forwards the text passed in by
        /// onEndEdit instead.
        /// </summary>
        public void OnBtnSearch()
        {
            OnSearchChanged.AttemptInvoke(m_InputField.text);
        }
        
        private void OnSearchEnded(string search)
        {
            OnSearchChanged.AttemptInvoke(search);
        }

        public void OnBtnBack()
        {
            OnBackPressed.AttemptInvoke();
        }
    }
}
