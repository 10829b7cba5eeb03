/*
 * Drives a two-sided selection panel: a paged grid of pickable documents on the left, and on the
 * right either the selected item (with price, wrap and buy controls) or a configurable
 * no-selection message. SetGrid stores the list, rebuilds one page dot per page and shows page 0.
 * After that, the dots, StepPage and horizontal drags change the page through SetPage. Two grid
 * instances take turns: the hidden spare is filled with the new page, optionally slid in while the
 * shown one slides out, then OnTransitionFinished swaps them and unlocks paging. Cell contents,
 * cell selection state and button presses are handed to callback fields set by the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GARRAREX.UI.Components;
using UI.PanelStyles;
using Cysharp.Threading.Tasks;
using TMPro;
using GARRAREX.Utils.Extensions;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Implements the drag handler interfaces so that a horizontal swipe begun inside the drag area
    /// turns the page. Style, texts and prices are pushed in by the owner through the public
    /// setters.
    /// </summary>
    public class Panel_InteractionSelection : Panel, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        // Public Properties.
        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;
        public override ePanelLocation PanelLocation => ePanelLocation.Game;

        // Private Const
        private const float SCROLL_DISTANCE_DETECT = 10f;
        
        // Components.
        [SerializeField] private RectTransform m_RTPanel;
        [Header("Style")]
        [SerializeField] private GARRAREXImage m_Background;
        [SerializeField] private GameObject m_BackgroundBorder;
        [SerializeField] private GARRAREXImage m_RightFullBackground;
        [SerializeField] private GameObject m_SelectedBackground;
        [SerializeField] private GARRAREXImage m_SelectedBackgroundBorder;
        [SerializeField] private GameObject m_SelectedHeaderBackground;
        [SerializeField] private GARRAREXImage m_SelectedHeaderGradient;
        [SerializeField] private GameObject m_NoSelectedBackground;
        [SerializeField] private GARRAREXImage m_NoSelectedBackgroundBorder;
        [SerializeField] private GARRAREXImage m_TitleBackground;
        [SerializeField] private GARRAREXImage m_PurchaseButtonImageGreen;
        [SerializeField] private GameObject m_PurchaseButtonImageGradient;
        [SerializeField] private GameObject m_RightImageLine;

        // LEFTHAND SIDE PANEL COMPONENTS
        [Header("Left")]
        [SerializeField] private InteractionSelectionGrid m_GridPrefab;
        [SerializeField] private GARRAREXButton m_PagePrefab;
        [SerializeField] private RectTransform m_GridParent;
        [SerializeField] private RectTransform m_DotParent;
        [SerializeField] private RectTransform m_DragArea;
        [SerializeField] private GameObject m_LeftArrow;
        [SerializeField] private GameObject m_RightArrow;
        [SerializeField] private GameObject m_NoItems;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtNoItem;
        // RIGHTHAND SIDE PANEL COMPONENTS
        [Header("Right - Selected")]
        [SerializeField] private GameObject m_Selected;
        [SerializeField] private RectMask2D m_Mask;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtBtnBuy;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtItemName;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtItemDescription;
        [SerializeField] private GARRAREXImage m_ImgItem;
        [SerializeField] private GARRAREXButton m_BtnWrap;
        [SerializeField] private GARRAREXCost m_ItemCost;
        [SerializeField] private GARRAREXButton m_BtnBuy;
        [SerializeField] private GameObject m_DisallowReasonParent;
        [SerializeField] private GARRAREXTextMeshProUGUI m_DisallowReason;
        [SerializeField] private GARRAREXCost m_WrapCost;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtItemSubheader;
        [SerializeField] private RectTransform m_RTItemSubheader;
        [SerializeField] private RectTransform m_RTItemSubheaderTooltipSpawn;
        [SerializeField] private RectTransform m_RTItemDescription;
        [SerializeField] private RectTransform m_RTBtnWrap;
        
        [Header("Right - No Item Selected")]
        [SerializeField] private GameObject m_None;
        [SerializeField] private GARRAREXImage m_ImgUnselected;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtUnselectedHeader;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtUnselectedSubheader;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtUnselectedDescription;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtUnselectedFooter;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtNoSelection;

        // Privates
        private List<InteractionDocument> m_Pickable;
        /// <summary>
        /// Grid currently on screen. It is null until the first page change completes.
        /// </summary>
        private InteractionSelectionGrid m_Grid;
        /// <summary>
        /// Spare grid that SetPage fills with the target page. OnTransitionFinished swaps it with
        /// m_Grid.
        /// </summary>
        private InteractionSelectionGrid m_TransitionGrid;
        /// <summary>
        /// One dot button per page, rebuilt by SetGrid. Its length is the page count used for
        /// clamping and for arrow visibility.
        /// </summary>
        private GARRAREXButton[] m_PageIcons;

        /// <summary>
        /// -1 means no page is shown yet, so SetPage(0) from SetGrid is not rejected as a repeat of
        /// the current page.
        /// </summary>
        private int m_CurrentPage = -1;
        /// <summary>
        /// Cells per page: 12 when prices are displayed, 16 otherwise, chosen in SetGrid.
        /// </summary>
        private int m_CellCount = 12;

        // Cached.
        private Sprite m_DefaultIcon;
        private Vector2 m_DragStartPosition;
        private string m_FreeCostText;


        // Booleans
        private bool m_PagingLocked;
        /// <summary>
        /// Armed by a drag that starts in the drag area, and cleared once a swipe has fired or the
        /// drag ends.
        /// </summary>
        private bool m_Dragging;
        private bool m_Buying;
        private bool m_DisplayPrices;
        /// <summary>
        /// Copied from the style. A value of 0 is passed to the tooltip as null.
        /// </summary>
        private float? m_tooltipWidth;
        /// <summary>
        /// Set only by SetStyle, and only ever to true. When true, SetSelected moves the header
        /// background's bottom edge.
        /// </summary>
        private bool m_rightSmallBackgroundEnabled;

        // Callbacks.
        public Action<InteractionCell, int> m_CellInitialise;
        public Action<InteractionCell, int> m_CellSelectedState;
        public Action m_OnConfirmCallback;
        
        public Action m_OnWrapPressedEvent;
        public Action m_OnClosePressedEvent;
        public Action m_OnTooltipPressedEvent;

        /// <summary>
        /// Starts on the no-selection view with the buy button hidden. The RectMask2D is disabled
        /// on devices that DeviceIdentifier.IsAndroidDeviceBad flags.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            m_BtnBuy.interactable = true;
            m_BtnBuy.gameObject.SetActive(false);
            m_Selected.gameObject.SetActive(false);
            m_None.gameObject.SetActive(true);
            
            m_Mask.enabled = !DeviceIdentifier.IsAndroidDeviceBad();
        }

        public void OnBeginDrag(PointerEventData data)
        {
            // Only drags that begin inside m_DragArea arm a swipe. pressEventCamera makes the hit
            // test work on camera-space canvases.
            if (RectTransformUtility.RectangleContainsScreenPoint(m_DragArea, data.position, data.pressEventCamera))
            {
                m_Dragging = true;
                m_DragStartPosition = data.position;
            }
        }

        public void OnEndDrag(PointerEventData data)
        {
            m_Dragging = false;
        }

        public void OnDrag(PointerEventData data)
        {
            // Fires at most once per drag, because m_Dragging is cleared after the step. Example:
            // the drag starts at x=300 and the pointer reaches x=285, a delta of -15. That exceeds
            // 10, so StepPage(true) runs: dragging left shows the next page.
            if (m_Dragging && Mathf.Abs(data.position.x - m_DragStartPosition.x) >= SCROLL_DISTANCE_DETECT)
            {
                StepPage(data.position.x - m_DragStartPosition.x < 0);
                m_Dragging = false;
            }
        }

        /// <summary>
        /// Uses the Dark style when the requested one is not found. It then applies colours and
        /// images to the background, side panel, title strip and buy button. The border branches
        /// run only when the style has that border, so without one those objects keep whatever
        /// state they already had.
        /// </summary>
        public void SetStyle(EPanelStyles style)
        {
            PanelStyle selectedStyle = PanelStyleReference.GetPanelStyle(style) ?? PanelStyleReference.GetPanelStyle(EPanelStyles.Dark);

            m_Background.SetColour(selectedStyle.PanelBackgroundColour, Color.black);
            m_Background.LoadImage(selectedStyle.PanelRoundedCornerImage);
            
            if (selectedStyle.HasPanelBorder == true)
            {
                m_BackgroundBorder.GetComponent<GARRAREXImage>().LoadImage(selectedStyle.PanelBorderImage);
                m_BackgroundBorder.GetComponent<LinearGradientMeshEffect>().SetColours(selectedStyle.PanelBorderGradientTop, selectedStyle.PanelBorderGradientBottom, Color.clear, Color.clear);
                m_BackgroundBorder.SetActive(selectedStyle.HasPanelBorder);
            }

            m_RightFullBackground.SetColour(selectedStyle.SidePanelColour, Color.black);
            
            // The thin divider line shows only when the side panel has no border.
            m_RightImageLine.SetActive(!selectedStyle.HasSidePanelBorder);
            m_TxtItemName.SetColour(selectedStyle.HeaderTextColour, Color.white);
            if (selectedStyle.HasSidePanelBorder == true)
            {
                m_rightSmallBackgroundEnabled = selectedStyle.HasSidePanelBorder;
                m_SelectedBackground.SetActive(selectedStyle.HasSidePanelBorder);
                m_NoSelectedBackground.SetActive(selectedStyle.HasSidePanelBorder);
                m_SelectedBackgroundBorder.LoadImage(selectedStyle.SidePanelBorderImage);
                m_NoSelectedBackgroundBorder.LoadImage(selectedStyle.SidePanelBorderImage);
                m_SelectedBackgroundBorder.SetColour(selectedStyle.SidePanelBorderColour, Color.clear);
                // Copies the colour just set so that the selected and no-selection borders match.
                m_NoSelectedBackgroundBorder.color = m_SelectedBackgroundBorder.color;
                m_SelectedHeaderBackground.GetComponent<GARRAREXImage>().SetColour(selectedStyle.HeaderBackgroundColour, Color.clear);
                m_SelectedHeaderGradient.SetColour(selectedStyle.HeaderGradientColour, Color.clear);
                m_SelectedHeaderGradient.LoadImage(selectedStyle.HeaderGradientImage);
            }

            m_TitleBackground.gameObject.SetActive(selectedStyle.HasTitleBackground);
            if (selectedStyle.HasTitleBackground == true)
            {
                m_TitleBackground.LoadImage(selectedStyle.TitleBackgroundImage);
                m_TitleBackground.SetColour(selectedStyle.TitleBackgroundColour, Color.clear);
            }
            // Exactly one buy-button background is active: the gradient one when the style has a
            // button gradient, otherwise the flat one.
            m_PurchaseButtonImageGreen.gameObject.SetActive(!selectedStyle.HasButtonGradient);
            m_PurchaseButtonImageGradient.SetActive(selectedStyle.HasButtonGradient);
            if (selectedStyle.HasButtonGradient == true)
            {
                m_PurchaseButtonImageGradient.GetComponent<GARRAREXImage>().LoadImage(selectedStyle.ButtonImage);
                m_PurchaseButtonImageGradient.GetComponent<LinearGradientMeshEffect>().SetColours(selectedStyle.PrimaryButtonGradientTop, selectedStyle.PrimaryButtonGradientBottom, Color.green, Color.green);
            }
            else
            {
                m_PurchaseButtonImageGreen.LoadImage(selectedStyle.ButtonImage);
                m_PurchaseButtonImageGreen.SetColour(selectedStyle.PrimaryButtonColour, Color.green);
            }

            m_TxtBtnBuy.SetColour(selectedStyle.PrimaryButtonTextColour, Color.white);
            m_tooltipWidth = selectedStyle.TooltipWidth;
        }

        public void SetTitle(string title)
        {
            m_TxtTitle.text = title;
        }

        public void SetWrap(bool wrap)
        {
            m_BtnWrap.SetToggle(wrap, true);
        }

        public void SetItemPrice(string costType, int cost, string freeCostText, string imgUrl = null)
        {
            // A null freeCostText falls back to the localised "Free" text. That text is shown only
            // when costType is "free".
            SetPrice(m_ItemCost, costType, cost, freeCostText ?? Brivator.Localisation.GetText("Free"), imgUrl);
        }

        /// <summary>
        /// Switches the right side to the no-selection view. The icon, header, subheader and footer
        /// are each shown only when non-empty. A failed icon load falls back to m_DefaultIcon.
        /// </summary>
        public void SetUnselected(string iconUrl, string header, string subheader, string description, string footer)
        {
            m_None.gameObject.SetActive(true);
            m_Selected.gameObject.SetActive(false);

            if (string.IsNullOrEmpty(iconUrl) == false)
            {
                m_ImgUnselected.gameObject.SetActive(true);
                m_ImgUnselected.LoadImage(iconUrl, success =>
                {
                    if (success == false)
                    {
                        m_ImgUnselected.sprite = m_DefaultIcon;
                    }
                }, null);
            }
            else
            {
                m_ImgUnselected.gameObject.SetActive(false);
            }

            if (string.IsNullOrEmpty(header) == false)
            {
                m_TxtUnselectedHeader.gameObject.SetActive(true);
                m_TxtUnselectedHeader.text = header;
            }
            else
            {
                m_TxtUnselectedHeader.gameObject.SetActive(false);
            }
            if (string.IsNullOrEmpty(subheader) == false)
            {
                m_TxtUnselectedSubheader.gameObject.SetActive(true);
                m_TxtUnselectedSubheader.text = subheader;
            }
            else
            {
                m_TxtUnselectedSubheader.gameObject.SetActive(false);
            }
            if (string.IsNullOrEmpty(footer) == false)
            {
                m_TxtUnselectedFooter.gameObject.SetActive(true);
                m_TxtUnselectedFooter.text = footer;
            }
            else
            {
                m_TxtUnselectedFooter.gameObject.SetActive(false);
            }

            // If any of those four elements is visible, the description goes in its normal slot
            // beneath them. Otherwise it appears in the standalone m_TxtNoSelection text, so a
            // layout with nothing else shows just the message. An empty description hides
            // whichever slot it would have used.
            if (m_ImgUnselected.gameObject.activeSelf == true ||
                m_TxtUnselectedHeader.gameObject.activeSelf == true ||
                m_TxtUnselectedSubheader.gameObject.activeSelf == true ||
                m_TxtUnselectedFooter.gameObject.activeSelf == true)
            {
                m_TxtUnselectedDescription.gameObject.SetActive(string.IsNullOrEmpty(description) == false);
                m_TxtUnselectedDescription.text = description;
                m_TxtNoSelection.gameObject.SetActive(false);
            }
            else
            {
                m_TxtNoSelection.gameObject.SetActive(string.IsNullOrEmpty(description) == false);
                m_TxtNoSelection.text = description;
                m_TxtUnselectedDescription.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Fills the selected-item view from data. The layout depends on whether a subheader text
        /// is given and whether the item is wrappable. allowed chooses between the buy button and
        /// the disallow reason, and displayPrice only toggles the cost widget.
        /// </summary>
        public void SetSelected(InteractionDocument data, bool displayPrice, bool allowed, string disallowText, string buttonText, string tooltipButtonText, string wrapImgUrl, GARRAREXImage.ImageSettings imageSettings)
        {
            m_None.gameObject.SetActive(false);
            m_Selected.gameObject.SetActive(true);

            m_ImgItem.LoadImage(data.imageUrl, success =>
            {
                if (success == false)
                {
                    m_ImgItem.sprite = m_DefaultIcon;
                }
            }, imageSettings);

            m_TxtItemName.text = data.title;
            m_TxtItemDescription.text = data.description;

            // Without a subheader the header background's bottom sits at 435, and with one at 390,
            // leaving room for the subheader row. This applies only when the bordered side-panel
            // style is active.
            if (string.IsNullOrEmpty(tooltipButtonText) == true)
            {
                m_RTItemSubheader.gameObject.SetActive(false);
                if(m_rightSmallBackgroundEnabled)
                {
                    m_SelectedHeaderBackground.GetComponent<RectTransform>().SetBottom(435f);
                }
            }
            else
            {
                m_RTItemSubheader.gameObject.SetActive(true);
                m_TxtItemSubheader.text = tooltipButtonText;
                if(m_rightSmallBackgroundEnabled)
                {
                    m_SelectedHeaderBackground.GetComponent<RectTransform>().SetBottom(390f);
                }
            }
                
            if (data.wrappable == true)
            {
                m_BtnWrap.gameObject.SetActive(true);
                // The wrap cost always uses the localised "Free" text for a free wrap.
                SetPrice(m_WrapCost, data.wrapCostType, data.wrapCost, Brivator.Localisation.GetText("Free"), wrapImgUrl);
            }
            else
            {
                m_BtnWrap.gameObject.SetActive(false);
            }

            // Insets the description between the subheader and the wrap button rect, each gap
            // including 8 units of padding. Example: a 40-high subheader shown and the wrap hidden
            // gives offsetMax.y of -48 and offsetMin.y of 8. The side insets are a fixed 8.
            float subheaderHeight = m_RTItemSubheader.gameObject.activeSelf ? m_RTItemSubheader.rect.height : 0f;
            subheaderHeight += 8f;
            float btnHeight = m_RTBtnWrap.gameObject.activeSelf ? m_RTBtnWrap.rect.height : 0f;
            btnHeight += 8f;
            m_RTItemDescription.offsetMax = new Vector2(-8f, -subheaderHeight);
            m_RTItemDescription.offsetMin = new Vector2(8f, btnHeight);

            m_ItemCost.gameObject.SetActive(displayPrice);
            if (allowed == true)
            {
                m_BtnBuy.gameObject.SetActive(true);
                m_TxtBtnBuy.text = buttonText;
                m_DisallowReasonParent.SetActive(false);
            }
            else
            {
                m_BtnBuy.gameObject.SetActive(false);
                m_DisallowReasonParent.SetActive(true);
                m_DisallowReason.text = disallowText;
            }
        }

        public void SetBuyButtonInteractble(bool interactable)
        {
            m_BtnBuy.SetInteractable(interactable);
        }
        
        /// <summary>
        /// Resets the current page so the closing SetPage(0) runs, unless a transition still holds
        /// the paging lock. It also picks the cell count and rebuilds the page dots. Example: 30
        /// items with prices gives 12 per page and ceil(30/12)=3 dots. Without prices it is 16 per
        /// page and 2 dots. An empty list gives no dots.
        /// </summary>
        public void SetGrid(List<InteractionDocument> pickable, bool displayPrice)
        {
            m_CurrentPage = -1;

            m_Pickable = pickable;
            m_DisplayPrices = displayPrice;
            m_CellCount = (m_DisplayPrices == true) ? 12 : 16;

            // The float cast keeps the fractional page. Integer division would floor 30/12 to 2
            // and drop the last partial page.
            int pageCount = Mathf.CeilToInt((float)m_Pickable.Count / m_CellCount);
            if (m_PageIcons != null)
            {
                for (int i = 0; i < m_PageIcons.Length; i++)
                {
                    Destroy(m_PageIcons[i].gameObject);
                }
            }
            m_PageIcons = new GARRAREXButton[pageCount];
            for (int i = 0; i < pageCount; i++)
            {
                m_PageIcons[i] = Instantiate(m_PagePrefab, m_DotParent);
                // Copies the loop index so each listener captures its own page number instead of
                // the shared loop variable.
                int page = i;
                m_PageIcons[i].onClick.AddListener(() =>
                {
                    SetPage(page, true);
                });
            }

            if (m_NoItems != null)
            {
                // The no-items message shows only for an empty list whose message text is not
                // empty.
                var show = m_Pickable.Count == 0 && m_TxtNoItem.text != string.Empty;
                m_NoItems.SetActive(show);
            }
            
            SetPage(0, false);
        }

        public void OpenSubHeaderTooltip(string title, string body)
        {
            Panel_TextTooltip.Spawn(m_RTItemSubheaderTooltipSpawn, 
                                    this, 
                                    title, 
                                    body, 
                                    null,
                                    "",
                                    "",
                                    m_tooltipWidth == 0 ? null : m_tooltipWidth);
        }

        /// <summary>
        /// Clamps to the valid range, so stepping past either end requests the current page again,
        /// which SetPage ignores. With no pages the range is 0 to 0.
        /// </summary>
        public void StepPage(bool increment)
        {
            int page = Mathf.Clamp(m_CurrentPage + (increment ? 1 : -1), 0, Mathf.Max(0, m_PageIcons.Length - 1));
            SetPage(page, true);
        }

        public void RefreshCellSelectedState()
        {
            if (m_Grid != null)
            {
                m_Grid.RefreshSelectedState();
            }
        }

        /// <summary>
        /// Rejects a repeat of the current page and any request while locked. It always fills the
        /// spare grid with the target page's range. It then either slides both grids across by the
        /// drag area's width or shows the spare at once. Both paths end in OnTransitionFinished,
        /// which swaps the grids and releases the lock.
        /// </summary>
        private void SetPage(int page, bool transit)
        {
            if (m_CurrentPage == page || m_PagingLocked == true)
            {
                return;
            }

            m_PagingLocked = true;

            // Devices flagged by DeviceIdentifier always change page instantly, without animation.
            if (DeviceIdentifier.IsAndroidDeviceBad() == true)
            {
                transit = false;
            }

            if (m_PagePrefab != null)
            {
                for (int i = 0; i < m_PageIcons.Length; i++)
                {
                    m_PageIcons[i].SetToggle(i == page, false);
                }
            }

            m_LeftArrow.SetActive(page > 0);
            // The right arrow hides on the last page. With zero pages both arrows hide, since 0 <
            // -1 is false.
            m_RightArrow.SetActive(page < m_PageIcons.Length - 1);

            // The spare grid is created lazily, on the first call and again whenever the swap left
            // it null.
            if (m_TransitionGrid == null)
            {
                m_TransitionGrid = Instantiate(m_GridPrefab, m_GridParent);
                m_TransitionGrid.transform.localScale = Vector3.one;
            }

            int startIdx = m_CellCount * page;
            // Inclusive last index. Example: 12 cells per page, page 2, 30 items gives start 24
            // and end min(36,30)-1 = 29. An empty list gives end -1, below start.
            int endIdx = Mathf.Min((m_CellCount * (page + 1)), m_Pickable.Count) - 1;
            m_TransitionGrid.Setup(startIdx, endIdx, m_DisplayPrices, CellInitialise, CellSelectedState);
            m_TransitionGrid.InitialiseCells();
            m_TransitionGrid.RefreshSelectedState();

            // Animates only when a grid is already on screen, since the first display has nothing
            // to slide out, and only when a transition was requested.
            if (m_Grid != null & transit == true)
            {
                // Going forward, the new page enters from the right at +width while the old one
                // leaves to the left at -width. Going back mirrors this.
                bool pageForwards = m_CurrentPage < page;

                m_TransitionGrid.SetPosition((m_DragArea.rect.width) * (pageForwards ? 1f : -1f));
                m_TransitionGrid.gameObject.SetActive(true);

                m_Grid.Animate(m_DragArea.rect.width * (pageForwards ? -1f : 1f), null);
                m_Grid.Fade(false);
                // Only the incoming grid reports completion, so the swap and unlock wait for its
                // animation.
                m_TransitionGrid.Animate(0f, OnTransitionFinished);
                m_TransitionGrid.Fade(true);

            }
            else
            {
                m_TransitionGrid.gameObject.SetActive(true);
                OnTransitionFinished();
            }

            // Recorded after the transition has started. On the instant path, OnTransitionFinished
            // has already run by this point.
            m_CurrentPage = page;
        }

        /// <summary>
        /// Maps the cost-type string onto the widget. The three currency strings use the enum and
        /// "free" shows freeCostText. Any other string, including null, goes to the default case,
        /// which initialises the widget with imgUrl and cost.
        /// </summary>
        private static void SetPrice(GARRAREXCost widget, string type, int cost, string freeCostText, string imgUrl = null)
        {
            switch (type)
            {
                case ("coins"):
                    widget.Initialise(ShopItem.Types.eCostType.Coins, cost, false);
                    return;
                
                case ("gems"):
                    widget.Initialise(ShopItem.Types.eCostType.Gems, cost, false);
                    return;

                case ("crowns"):
                    widget.Initialise(ShopItem.Types.eCostType.Crowns, cost, false);
                    return;

                case ("free"):
                    widget.InitialiseFree(freeCostText);
                    return;

                default:
                    widget.Initialise(imgUrl, cost);
                    return;
            }
        }

        /// <summary>
        /// Swaps the grids: the one just filled becomes m_Grid at position 0, and the old one
        /// becomes the hidden spare. After the very first page there was no old grid, so the spare
        /// becomes null and SetPage creates a new one next time.
        /// </summary>
        private void OnTransitionFinished()
        {
            m_PagingLocked = false;
            var temp = m_Grid;
            m_Grid = m_TransitionGrid;
            m_TransitionGrid = temp;
            m_Grid.SetPosition(0f);

            if (m_TransitionGrid)
            {
                m_TransitionGrid.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Private relays handed to the grid's Setup, so cells reach the owner's callback fields
        /// through AttemptInvoke.
        /// </summary>
        private void CellInitialise(InteractionCell cell, int idx)
        {
            m_CellInitialise.AttemptInvoke(cell, idx);
        }

        private void CellSelectedState(InteractionCell cell, int idx)
        {
            m_CellSelectedState.AttemptInvoke(cell, idx);
        }

        /// <summary>
        /// Public handlers that relay presses to the matching callback fields through
        /// AttemptInvoke.
        /// </summary>
        public void Wrap()
        {
            m_OnWrapPressedEvent.AttemptInvoke();
        }

        public void Confirm()
        {
            m_OnConfirmCallback.AttemptInvoke();
        }

        public void OnClosePressed()
        {
            m_OnClosePressedEvent.AttemptInvoke();
        }

        public void OnTooltipPressed()
        {
            m_OnTooltipPressedEvent.AttemptInvoke();
        }
    }
}
