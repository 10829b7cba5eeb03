/*
 * Runs the social-spots travel screen. It fills a shared side-bar scroller from cell-information
 * lists and caches each cell view the scroller hands back, so GetCell can later find one by name.
 * It also manages the header, history, language, search and sort controls. Sort types and icon
 * names become sprites through the serialized SpriteCollection, and a missing sprite is only
 * logged. Presses and search input are forwarded through the public Action fields.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using EnhancedUI.EnhancedScroller;
using GARRAREX.Metrics;
using GARRAREX.UI.Components;
using GARRAREX.UI.Travel;
using GARRAREX.Utils.Extensions;
using Brivator;
using TMPro;
using UI.Overhaul.Panel.Shop;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_TravelSocialSpots : Panel
    {
        /// <summary>
        /// Sprite names looked up in m_SpriteCollection by OnSortSprite, one per SortType.
        /// </summary>
        private const string SpriteAToZ = "sort_alphabetical_a_to_z";
        private const string SpriteZToA = "sort_alphabetical_z_to_a";
        private const string SpriteNewToOld = "sort_new_to_old";
        private const string SpriteOldToNew = "sort_old_to_new";

        [Header("Main Components")]
        [SerializeField] private ScreenHeaderSizeAdjuster m_ScreenHeader = null;
        [SerializeField] private TravelSceneInfo m_TravelSceneInfo = null;
        [SerializeField] private GARRAREXEnhancedScroller m_SideBarScroller = null;
        
        [Header("Language Options")] 
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtLanguage = null;
        [SerializeField] private GARRAREXButton m_BtnLanguage = null;

        [Header("History Options")]
        [SerializeField] private GARRAREXTextMeshProUGUI m_BtnHistoryText = null;
        [SerializeField] private GARRAREXButton m_BtnHistory = null;
        [SerializeField] private GARRAREXImage m_IconHistory = null;

        [Header("Search bar")]
        [SerializeField] private SearchController m_SearchController = null;
        [Header("Sorting Option")]
        [SerializeField] private GARRAREXButton m_BtnSortingOption = null;
        [SerializeField] private GARRAREXImage m_ImgSortingOption = null;

        [Header("Sprite Collection")]
        [SerializeField] private SpriteCollection m_SpriteCollection = null;
        
        /// <summary>
        /// The selected and deselected objects are always shown in opposite states by
        /// ToggleSelection.
        /// </summary>
        [Space]
        
        [SerializeField] private List<GameObject> m_SelectedObjects = new List<GameObject>();
        [SerializeField] private List<GameObject> m_DeselectedObjects = new List<GameObject>();
        
        /// <summary>
        /// Grows with every distinct cell view the scroller hands out. Recycled views stay listed,
        /// which is why GetCell checks activeInHierarchy.
        /// </summary>
        private List<EnhancedScrollerCellView> m_Cells = new List<EnhancedScrollerCellView>();

        public Action OnLanguagePressed = null;
        public Action OnBackPressed = null;
        public Action OnSortPressed = null;
        public Action OnHistoryPressed = null;
        public Action<string> OnSearchChanged = null;
        public Action<EnhancedScrollerCellView, int> OnCellCreated = null;

        public TravelSceneInfo DetailsPanel => m_TravelSceneInfo;

        /// <summary>
        /// Hooks the scroller's cell callback before any reload, and starts in the selected state.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            m_SideBarScroller.CellHandling = CellHandling;

            ToggleSelection(true);
        }

        public void SetHeaderTitle(string text)
        {
            m_ScreenHeader.SetText(text);
        }

        /// <summary>
        /// A null or empty name clears the icon. An unknown name logs a warning and still sets the
        /// missing sprite.
        /// </summary>
        public void SetHeaderIcon(string icon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                m_ScreenHeader.SetIcon(null);
                return;
            }
            
            var iconSprite = m_SpriteCollection.GetSprite(icon);
            if (iconSprite == null)
            {
                LogService.LogWarning(ZString.Format("Error: unable to find sprite: {0}", icon), null);
            }
            
            m_ScreenHeader.SetIcon(iconSprite);
        }

        public void SetHistoryText(string text)
        {
            m_BtnHistoryText.text = text;
        }

        public void ToggleHistoryButton(bool state)
        {
            m_BtnHistory.gameObject.SetActive(state);
        }

        /// <summary>
        /// Unlike SetHeaderIcon, this has no empty-name shortcut. The result goes to
        /// overrideSprite, so it takes precedence over the image's own sprite.
        /// </summary>
        public void SwitchHistory(string icon)
        {
            var iconSprite = m_SpriteCollection.GetSprite(icon);
            if (iconSprite == null)
            {
                LogService.LogWarning(ZString.Format("Error: unable to find sprite: {0}", icon), null);
            }
            
            m_IconHistory.overrideSprite = iconSprite;
        }
        
        public void ToggleSelection(bool selected)
        {
            for (var index = 0; index < m_SelectedObjects.Count; index++)
            {
                m_SelectedObjects[index].SetActive(selected);
            }

            for (var index = 0; index < m_DeselectedObjects.Count; index++)
            {
                m_DeselectedObjects[index].SetActive(!selected);
            }
        }

        /// <summary>
        /// Non-null data is added to the scroll data and the scroller is reloaded with that many
        /// cells. Null reloads with zero cells and leaves the scroll data untouched.
        /// </summary>
        public void Reload(List<iEnhancedScrollerCellInformation> data)
        {
            if (data != null)
            {
                m_SideBarScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
                m_SideBarScroller.Reload(data.Count);
            }
            else
            {
                m_SideBarScroller.Reload(0);
            }
        }

        /// <summary>
        /// Same as the non-null branch of Reload, but keeps the scroll position. It expects a
        /// non-null list, because Count is read directly.
        /// </summary>
        public void ReloadAtPos(List<iEnhancedScrollerCellInformation> data)
        {
            m_SideBarScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(data);
            m_SideBarScroller.ReloadKeepPosition(data.Count);
        }

        /// <summary>
        /// Reload runs first so the index refers to the new data, then the scroller jumps to it
        /// with the given offset.
        /// </summary>
        public void ReloadToIndex(List<iEnhancedScrollerCellInformation> data, int index, float offset = 0f)
        {
            Reload(data);
            m_SideBarScroller.JumpToData(index, offset);
        }

        /// <summary>
        /// Matches on GameObject name among the active cached views. It returns null when none
        /// matches, or when the view is not a T.
        /// </summary>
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
        /// Passes each handed-out cell to OnCellCreated first, then caches it. The Contains check
        /// stops a recycled view from being added twice.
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
        /// The language button stays hidden while the search bar is expanded, whatever state is
        /// passed.
        /// </summary>
        public void SetLanguageButtonActive(bool state)
        {
            m_BtnLanguage.gameObject.SetActive(state && !IsSearchOpen());
        }

        public void UpdateLanguage(string flagName)
        {
            m_TxtLanguage.text = flagName;
            
            // For right-to-left languages the label is moved to the first sibling position.
            // Nothing here moves it back.
            if (Localisation.IsRTLLanguage)
            {
                m_TxtLanguage.transform.SetSiblingIndex(0);
            }
        }

        public void OnBtnLanguagePressed()
        {
            OnLanguagePressed.AttemptInvoke();
        }

        public void OnBtnHistoryPressed()
        {
            OnHistoryPressed.AttemptInvoke();
        }
        
        public void OnBtnBack()
        {
            OnBackPressed.AttemptInvoke();
        }
        
        //Search Related
        public void ToggleSearchBar(bool state)
        {
            if (state)
            {
                m_SearchController.gameObject.SetActive(true);
                InitialiseSearchBar();
                return;
            }

            m_SearchController.gameObject.SetActive(false);
        }

        public void ClearSearchField()
        {
            m_SearchController.SetState(false, true, true);
        }

        private void InitialiseSearchBar()
        {
            // Collapsed width for the search bar, in the controller's own units.
            int minWidth = 180;
            
            m_SearchController.CollapseSize = minWidth;
            m_SearchController.OnSearchAreaExpanded = () =>
            {
                // Sends a SpacesTravelSearchOpened metric each time the search area expands.
                new SpacesTravelSearchOpened().Send();
            };
            // Copies the delegate currently held in OnSearchChanged. A later reassignment only
            // takes effect after the bar is initialised again.
            m_SearchController.OnSearchPressed = OnSearchChanged;
            m_SearchController.SetState(false, true, true);
        }

        /// <summary>
        /// Expanded state of the bar, used to hide the language button. IsSearchActive reports the
        /// selected state instead.
        /// </summary>
        private bool IsSearchOpen()
        {
            return m_SearchController.IsExpanded;
        }

        public bool IsSearchActive()
        {
            return m_SearchController.IsSelected;
        }

        public void OnBtnSortOption()
        {
            OnSortPressed.AttemptInvoke();
        }

        public void ToggleSortingOption(bool state)
        {
            m_BtnSortingOption.gameObject.SetActive(state);
        }

        public void SetSortSprite(SortingData.SortType type)
        {
            m_ImgSortingOption.SetSprite(OnSortSprite(type));
        }

        /// <summary>
        /// Maps a SortType to its sprite name and looks it up. Any other type leaves the name as
        /// string.Empty before the lookup.
        /// </summary>
        public Sprite OnSortSprite(SortingData.SortType type)
        {
            string sprite = string.Empty;
            switch (type)
            {
                 case SortingData.SortType.AToZ:
                    sprite = SpriteAToZ;
                    break;
                case SortingData.SortType.ZToA:
                    sprite = SpriteZToA;
                    break;
                case SortingData.SortType.NewToOld:
                    sprite = SpriteNewToOld;
                    break;
                case SortingData.SortType.OldToNew:
                    sprite = SpriteOldToNew;
                    break;
            }

            return m_SpriteCollection.GetSprite(sprite);
        }
    }
}
