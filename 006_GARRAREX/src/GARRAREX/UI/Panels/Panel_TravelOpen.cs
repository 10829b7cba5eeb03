/*
 * Sets up the open-travel listing screen. Each Initialise method configures one listing: the
 * filter row, page buttons, list insets, bottom buttons and highlighted category. It then passes
 * the entries to the inherited InitialiseList. The nested SelectableButton, FilterButton and
 * CategoryButton wrap serialized buttons, so a whole list can be walked with one type value and
 * only the matching entries react. Button handlers only forward presses through the public Action
 * fields, and nothing in this class loads data itself. Every Initialise method except
 * InitialiseError first clears the inherited cell selection, so no earlier entry stays selected
 * across listings.
 */
using UnityEngine;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Components;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Travel;
using UnityEngine.Serialization;
using System.Collections;
using Assets.Scripts.UI.Data;
using Brivator;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Inherits the list, the selected-cell field and cell setup from Panel_TravelBase, and adds
    /// the category, filter, paging and bottom-button layout around them.
    /// </summary>
    public class Panel_TravelOpen : Panel_TravelBase
    {
        /// <summary>
        /// Pairs a button with its highlight image so that selection and interactability change
        /// together.
        /// </summary>
        [Serializable]
        public class SelectableButton
        {
            [SerializeField] private Button m_ButtonComponent;
            [SerializeField] private GameObject m_SelectedImage;

            /// <summary>
            /// Selecting shows the highlight and locks the button, so the current choice cannot be
            /// pressed again. Deselecting hides the highlight and unlocks it.
            /// </summary>
            public void SelectButton(bool state)
            {
                m_SelectedImage.SetActive(state);
                SetInteractable(!state);
            }

            public void SetInteractable(bool state)
            {
                m_ButtonComponent.interactable = state;
            }

            public void SetActive(bool active)
            {
                m_ButtonComponent.gameObject.SetActive(active);
            }
        }
        
        /// <summary>
        /// One entry of the filter row, bound in the inspector to a single FilterType.
        /// </summary>
        [Serializable]
        public class FilterButton
        {
            [SerializeField] private SelectableButton m_Selectable;
            [SerializeField] private State_TravelOpen.FilterType m_Type = State_TravelOpen.FilterType.Recent;

            /// <summary>
            /// Called on every filter button with the same value. The one whose type matches is
            /// selected and all others are deselected, so at most the matching buttons stay
            /// highlighted.
            /// </summary>
            public void AttemptSelect(State_TravelOpen.FilterType type)
            {
                m_Selectable.SelectButton(type == m_Type);
            }
        }
        
        /// <summary>
        /// One category tab, bound to a single CategoryType. All three methods take the target type
        /// and act only when it matches this tab.
        /// </summary>
        [Serializable]
        public class CategoryButton
        {
            [SerializeField] private SelectableButton m_Selectable;
            [SerializeField] private State_TravelOpen.CategoryType m_Type = State_TravelOpen.CategoryType.Top20;

            public void AttemptSelect(State_TravelOpen.CategoryType type)
            {
                m_Selectable.SelectButton(type == m_Type);
            }

            /// <summary>
            /// Tabs of other types are left untouched, unlike AttemptSelect, which deselects them.
            /// </summary>
            public void SetInteractable(State_TravelOpen.CategoryType type, bool state)
            {
                if (type == m_Type)
                {
                    m_Selectable.SetInteractable(state);
                }
            }

            public void SetActive(State_TravelOpen.CategoryType type, bool active)
            {
                if (type == m_Type)
                {
                    m_Selectable.SetActive(active);
                }
            }
        }
        
        /// <summary>
        /// Horizontal inset on both sides of the side bar rect, applied by SetScrollerHeight.
        /// </summary>
        private const float DisplayAreaWidthOffset = 10f;
        /// <summary>
        /// Top inset used when the filter row is shown, so the list starts below it.
        /// </summary>
        private const float FilterTopOffset = 130f;
        /// <summary>
        /// Bottom inset used only for public apartments, leaving room for the page buttons.
        /// </summary>
        private const float PublicApartmentsBotOffset = 85f;

        [Header("Display Area")]
        [SerializeField] private GameObject m_NoFavourites = null;
        [SerializeField] private GameObject m_FilterButtonParent = null;
        
        [SerializeField] private GARRAREXButton m_Previous = null;
        [SerializeField] private GARRAREXButton m_Next = null;

        [SerializeField] [FormerlySerializedAs("m_LoadingSpinner")] private GameObject m_TravelOpenLoadingSpinner = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtMessage = null;

        [Header("Type Buttons")]
        [SerializeField] private List<FilterButton> m_FilterButtons = new List<FilterButton>();
        [SerializeField] private List<CategoryButton> m_CategoryButtons = new List<CategoryButton>(); 
        
        [Header("Bottom Buttons")]
        [SerializeField] private GARRAREXButton m_BtnQuickJoin;
        [SerializeField] private GARRAREXButton m_BtnFavourite;
        [SerializeField] private GARRAREXButton m_BtnEnter;
        [SerializeField] private GARRAREXButton m_BtnVerify;

        [Header("Side Bar")]
        [SerializeField] private RectTransform m_SideBarRect;

        public Action OnFeaturedPressed = null;
        public Action OnTop20Pressed = null;
        public Action OnTop20_18PlusPressed = null;
        public Action<State_TravelOpen.FilterType> OnFilterPressed = null;
        public Action OnFavouritesPressed = null;
        public Action OnPublicPressed = null;
        public Action OnHistoryPressed = null;
        public Action OnQuickJoinPressed = null;
        public Action OnFavouriteSelected = null;
        public Action<TravelInfoDataObject> OnFavouriteCellPressed = null;
        public Action OnPageLeftPressed = null;
        public Action OnPageRightPressed = null;

        /// <summary>
        /// Defers the action by one frame, so it runs after the current Initialise call has
        /// returned rather than inside it.
        /// </summary>
        private IEnumerator WaitAFrameThenAttemptInvoke(Action action)
        {
            yield return null;

            action.AttemptInvoke();
        }

        /// <summary>
        /// An empty featured list is never shown. The panel switches to Top20 and hides the
        /// Featured tab instead.
        /// </summary>
        public void InitialiseFeatured(List<TravelInfoDataObject> data)
        {
            m_CurrentCellDataSelected = null;

            if (data.Count <= 0)
            {
                // Highlights Top20 first, then disables and hides Featured, and asks for Top20
                // data on the next frame.
                SetCatagorySelected(State_TravelOpen.CategoryType.Top20);
                   
                SetInteractableCategory(State_TravelOpen.CategoryType.Featured, false);
                SetActiveCategory(State_TravelOpen.CategoryType.Featured, false);
                StartCoroutine(WaitAFrameThenAttemptInvoke(OnTop20Pressed));
                return;
            }
            
            // Setup features filter
            ToggleFilterButtons(false);
            ToggleNoFavourites(false);
            TogglePageButtons(false, 0);
            
            // Setup list area
            SetScrollerHeight(0f, 0f);
            ToggleMessage(false, "");
            
            // Setup favourites button
            SetButtonStates(true, true, false);
            // Selecting Featured locks the tab, and the next lines unlock and show it again. They
            // also undo an earlier empty call that hid it.
            SetCatagorySelected(State_TravelOpen.CategoryType.Featured);
            
            SetInteractableCategory(State_TravelOpen.CategoryType.Featured, true);

            SetActiveCategory(State_TravelOpen.CategoryType.Featured, true);
            
            InitialiseList(data);
        }
        
        /// <summary>
        /// The caller chooses both the category and the filter. The filter row is visible here, so
        /// the list is inset by FilterTopOffset.
        /// </summary>
        public void InitialiseTop20(List<TravelInfoDataObject> data, State_TravelOpen.CategoryType categoryType, State_TravelOpen.FilterType filterType)
        {
            m_CurrentCellDataSelected = null;

            // Setup features filter
            ToggleFilterButtons(true);
            ToggleNoFavourites(false);
            TogglePageButtons(false, 0);
            
            // Setup list area
            SetScrollerHeight(FilterTopOffset, 0f);
            
            // Setup favourites button
            SetButtonStates(true, true, false);
            
            // Select correct ones
            SetFilterSelected(filterType);
            // Filter and category highlights are applied before the list is filled, so they match
            // the data being shown.
            SetCatagorySelected(categoryType);
                 
            InitialiseList(data);
        }
        
        /// <summary>
        /// The placeholder is toggled only after the branch below, so each outcome leaves it in a
        /// defined state.
        /// </summary>
        public void InitialiseFavourites(List<TravelInfoDataObject> data)
        {
            m_CurrentCellDataSelected = null;

            // Setup filter
            ToggleFilterButtons(false);
            TogglePageButtons(false, 0);

            // Setup list area
            SetScrollerHeight(0f, 0f);

            // Setup buttons
            SetButtonStates(true, true, false);
            
            SetCatagorySelected(State_TravelOpen.CategoryType.Favourite);

            // Either show the data, or a message that there are no favourites.
            if (data != null && data.Count > 0)
            {
                InitialiseList(data);
                ToggleNoFavourites(false);
               
                return;
            }

            InitialiseList(new List<TravelInfoDataObject>());
            ToggleNoFavourites(true);
            
            // Overrides the state set above, because there is nothing to favourite or enter.
            SetButtonStates(false, false, false);
        }
        
        /// <summary>
        /// Clears the rows and disables the bottom buttons. It leaves the category, filter,
        /// selection and paging as they were.
        /// </summary>
        public void EmptyList()
        {
            InitialiseList(new List<TravelInfoDataObject>());
            SetButtonStates(false, false, false);
        }
        
        /// <summary>
        /// The only listing that enables Quick Join. Favourite is disabled for public items.
        /// </summary>
        public void InitialisePublicItems(List<TravelInfoDataObject> data)
        {
            m_CurrentCellDataSelected = null;

            // Setup features filter
            ToggleFilterButtons(false);
            ToggleNoFavourites(false);
            TogglePageButtons(false, 0);
            
            // Setup list area
            SetScrollerHeight(0f, 0f);
            
            // Setup buttons
            SetButtonStates(false, true, true);
            SetCatagorySelected(State_TravelOpen.CategoryType.PublicItems);
            
            InitialiseList(data);
        }
        
        /// <summary>
        /// Uses the PublicItems tab too, but adds the filter row and paging. For example,
        /// pageNumber 0 with maxPageNumber 3 enables Next and disables Previous.
        /// </summary>
        public void InitialisePublicApartments(List<TravelInfoDataObject> data, int pageNumber, int maxPageNumber, State_TravelOpen.FilterType filterType)
        {
            m_CurrentCellDataSelected = null;

            // Setup features filter
            ToggleFilterButtons(true);
            ToggleNoFavourites(false);
            TogglePageButtons(true, pageNumber, maxPageNumber);
            
            // Setup list area
            SetScrollerHeight(FilterTopOffset, PublicApartmentsBotOffset);
            
            // Setup buttons
            SetButtonStates(true, true, false);
            SetFilterSelected(filterType);
            SetCatagorySelected(State_TravelOpen.CategoryType.PublicItems);
            
            // Must come after SetCatagorySelected, which locks the selected tab. This keeps the
            // tab pressable while its apartments are shown.
            SetInteractableCategory(State_TravelOpen.CategoryType.PublicItems, true);
            
            InitialiseList(data);
        }
        
        public void InitialiseHistory(List<TravelInfoDataObject> data)
        {
            m_CurrentCellDataSelected = null;

            // Setup features filter
            ToggleNoFavourites(false);
            ToggleFilterButtons(false);
            TogglePageButtons(false, 0);

            // Setup list area
            SetScrollerHeight(0f, 0f);
            
            // Setup buttons
            SetCatagorySelected(State_TravelOpen.CategoryType.History);

            // With entries, the empty-history message is hidden and Favourite and Enter are
            // enabled. Otherwise a localised message replaces the list and all buttons are
            // disabled.
            if (data != null && data.Count > 0)
            {
                InitialiseList(data);
                ToggleMessage(false, "");
                
                SetButtonStates(true, true, false);
                
                return;
            }

            InitialiseList(new List<TravelInfoDataObject>());
            ToggleMessage(true, Localisation.GetText("Travel_EmptyTravelHistory"));

            SetButtonStates(false, false, false);
        }

        /// <summary>
        /// Resets to a neutral state: no filter row, no paging, no buttons, and filter and category
        /// set to None. Only buttons whose type is None stay highlighted. The message and the
        /// selected cell are left as they were.
        /// </summary>
        public void InitialiseError()
        {
            ToggleFilterButtons(false);
            TogglePageButtons(false, 0);
            
            SetButtonStates(false, false, false);
            SetFilterSelected(State_TravelOpen.FilterType.None);
            SetCatagorySelected(State_TravelOpen.CategoryType.None);
            
            InitialiseList(new List<TravelInfoDataObject>());
        }

        public void ToggleLoadingSpinner(bool state)
        {
            m_TravelOpenLoadingSpinner.SetActive(state);
        }

        /// <summary>
        /// The text is set even when hiding, and by default it is emptied.
        /// </summary>
        public void ToggleMessage(bool state, string text = "")
        {
            m_TxtMessage.text = text;
            m_TxtMessage.gameObject.SetActive(state);
        }
        
        /// <summary>
        /// Paging off hides both arrows and ignores the page values. Otherwise Next is enabled
        /// below maxPage and Previous above page 0. The int.MaxValue default leaves Next enabled
        /// when no maximum is given.
        /// </summary>
        public void TogglePageButtons(bool pagingAllowed, int currentPage, int maxPage = int.MaxValue)
        {
            m_Next.gameObject.SetActive(pagingAllowed);
            m_Previous.gameObject.SetActive(pagingAllowed);

            if (!pagingAllowed)
            {
                return;
            }
            
            m_Next.interactable = currentPage < maxPage;
            m_Previous.interactable = currentPage > 0;
        }
        
        /// <summary>
        /// Shows or hides only the tabs whose type matches.
        /// </summary>
        public void SetActiveCategory(State_TravelOpen.CategoryType catagorySelected, bool active)
        {
            for (int index = 0; index < m_CategoryButtons.Count; index++)
            {
                m_CategoryButtons[index].SetActive(catagorySelected, active);
            }
        }

        /// <summary>
        /// Shows exactly one of Enter and Verify. The interactable flag is applied to Enter even
        /// when it is hidden.
        /// </summary>
        public void SetEnterOrVerifyButton(bool showEnter, bool enterInteractable)
        {
            m_BtnEnter.gameObject.SetActive(showEnter);
            m_BtnVerify.gameObject.SetActive(!showEnter);

            m_BtnEnter.interactable = enterInteractable;
        }

        /// <summary>
        /// Hides or shows the filter row as a whole. Per-button selection is handled by
        /// SetFilterSelected.
        /// </summary>
        private void ToggleFilterButtons(bool enabled)
        {
            m_FilterButtonParent.SetActive(enabled);
        }

        /// <summary>
        /// Public entry to the private placeholder toggle, so only hiding is exposed.
        /// </summary>
        public void HideNoFavourites()
        {
            ToggleNoFavourites(false);
        }

        private void ToggleNoFavourites(bool state)
        {
            m_NoFavourites.SetActive(state);
        }

        private void SetFilterSelected(State_TravelOpen.FilterType filterSelected)
        {
            for (int index = 0; index < m_FilterButtons.Count; index++)
            {
                m_FilterButtons[index].AttemptSelect(filterSelected);
            }
        }

        private void SetCatagorySelected(State_TravelOpen.CategoryType catagorySelected)
        {
            for (int index = 0; index < m_CategoryButtons.Count; index++)
            {
                m_CategoryButtons[index].AttemptSelect(catagorySelected);
            }
        }

        private void SetInteractableCategory(State_TravelOpen.CategoryType catagorySelected, bool state)
        {
            for (int index = 0; index < m_CategoryButtons.Count; index++)
            {
                m_CategoryButtons[index].SetInteractable(catagorySelected, state);
            }
        }

        /// <summary>
        /// top and bottom are insets from the parent's edges. The width inset stays fixed at
        /// DisplayAreaWidthOffset on both sides.
        /// </summary>
        private void SetScrollerHeight(float top, float bottom)
        {
            m_SideBarRect.offsetMax = new Vector2(-DisplayAreaWidthOffset, -top);
            m_SideBarRect.offsetMin = new Vector2(DisplayAreaWidthOffset, bottom);
        }

        /// <summary>
        /// Always shows Enter and hides Verify, so any earlier SetEnterOrVerifyButton choice is
        /// reset by each Initialise call.
        /// </summary>
        private void SetButtonStates(bool showFavourite, bool showEnter, bool showQuickJoin)
        {
            m_BtnFavourite.interactable = showFavourite;
            m_BtnEnter.interactable = showEnter;
            
            m_BtnEnter.gameObject.SetActive(true);
            m_BtnVerify.gameObject.SetActive(false);
            
            m_BtnQuickJoin.interactable = showQuickJoin;
        }
        
        /// <summary>
        /// After base setup, the cell is used as an OpenApartmentScrollItem. Its favourite press is
        /// routed to OnFavouriteCellPressed, and it learns whether the cell's SpaceInfoDataObject
        /// has HeaderData.
        /// </summary>
        protected override void SetupCell(TravelScrollItem loadedCell, int dataIndex, TravelInfoDataObject cellData)
        {
            base.SetupCell(loadedCell, dataIndex, cellData);
            
            (loadedCell as OpenApartmentScrollItem).OnFavouritePressed = data => OnFavouriteCellPressed(data);
            (loadedCell as OpenApartmentScrollItem).SetupCell(cellData.GetAs<SpaceInfoDataObject>().HeaderData != null);
        }

        /// <summary>
        /// The handlers from here down are button targets. Each only forwards the press to its
        /// Action, and none changes the panel state itself.
        /// </summary>
        public void OnBtnFeatured()
        {
            OnFeaturedPressed.AttemptInvoke();
        }
        
        public void OnBtnTop20()
        {
            OnTop20Pressed.AttemptInvoke();
        }

        public void OnBtnFavourites()
        {
            OnFavouritesPressed.AttemptInvoke();
        }

        public void OnBtnPublic()
        {
            OnPublicPressed.AttemptInvoke();
        }

        public void OnBtn18Plus()
        {
            OnTop20_18PlusPressed.AttemptInvoke();
        }

        public void OnBtnHistory()
        {
            OnHistoryPressed.AttemptInvoke();
        }
        
        public void OnBtnQuickJoin()
        {
            OnQuickJoinPressed.AttemptInvoke();
        }

        public void OnBtnFavourite()
        {
            OnFavouriteSelected.AttemptInvoke();
        }
        
        // Filter button callbacks
        public void OnBtnFilterLatest()
        {
            // The Latest button maps to FilterType.Recent.
            OnFilterPressed.AttemptInvoke(State_TravelOpen.FilterType.Recent);
        }

        public void OnBtnFilterRating()
        {
            // The Rating button maps to FilterType.Rating.
            OnFilterPressed.AttemptInvoke(State_TravelOpen.FilterType.Rating);
        }
        
        // Page buttons
        public void OnBtnPageLeft()
        {
            // The panel keeps no page number. The arrow states change only through
            // TogglePageButtons.
            OnPageLeftPressed.AttemptInvoke();
        }

        public void OnBtnPageRight()
        {
            OnPageRightPressed.AttemptInvoke();
        }
    }
}
