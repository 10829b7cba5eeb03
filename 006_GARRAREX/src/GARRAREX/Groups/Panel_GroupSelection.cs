/*
 * Shows a list that slides up from the bottom, where the caller picks one entry, optionally
 * grouped under expandable headers. Initialise flattens the caller's BaseData list into scroller
 * rows. A header whose Selected flag is set is followed by rows for its own SelectionData, and the
 * view jumps to the row of the selected entry. Pressing a header flips its flag, rebuilds the rows
 * from the same list and reloads while keeping the scroll position. Pressing a selection passes it
 * to the callback and closes the panel. While the panel is enabled it takes the back action and
 * locks the notification manager to itself.
 */
namespace GARRAREX.Groups
{
    using System;
    using System.Collections.Generic;

    using GARRAREX.UI;
    using GARRAREX.UI.Components;
    using GARRAREX.UI.Panels;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    using Cysharp.Threading.Tasks;

    using DG.Tweening;

    using EnhancedUI.EnhancedScroller;

    using UnityEngine;

    public class Panel_GroupSelection : Panel
    {
        [SerializeField]
        private RectTransform m_PanelParent;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtTitle;
        [SerializeField]
        private GARRAREXEnhancedScroller m_Scroller;

        /// <summary>
        /// Rebuilt by every call to GenerateScrollerData, and indexed by the scroller's cell index
        /// in CellHandling.
        /// </summary>
        private List<TypedCellData<BaseData>> m_ScrollerData;
        private List<BaseData> m_BaseData;

        /// <summary>
        /// Records each distinct cell view that has been handed to CellHandling, with no
        /// duplicates.
        /// </summary>
        private List<EnhancedScrollerCellView> m_Cells = new List<EnhancedScrollerCellView>();

        private Action OnCloseAction;
        private Action<SelectionData> OnSelectAction;

        public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;

        #region Base Method Overrides

        /// <summary>
        /// OnEnable and OnDisable register and deregister the back delegate and lock and unlock
        /// notifications as a pair, keyed by this gameObject.
        /// </summary>
        private void OnEnable()
        {
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, Close, false);
            Services.UIManager.NotificationManager.Lock(gameObject);
        }

        private void OnDisable()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            Services.UIManager.NotificationManager.Unlock(gameObject);
        }

        /// <summary>
        /// The cell handler is attached before the panel shows, so it is already in place when
        /// Initialise reloads the scroller.
        /// </summary>
        protected override void OnBeforeShow(bool showAnimation)
        {
            m_Scroller.CellHandling = CellHandling;
        }

        /// <summary>
        /// Slides the panel from y = -966 up to 0 over 0.25 s and calls finishedCallback only when
        /// the tween completes. OnTweenHide runs the reverse move.
        /// </summary>
        protected override void OnTweenShow(Action finishedCallback)
        {
            var from = -966;
            m_PanelParent.anchoredPosition = new Vector2(0, from);
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);

            m_PanelParent.DOAnchorPosY(0, 0.25f)
                         .OnComplete(() =>
                         {
                             finishedCallback();
                         });
        }

        protected override void OnTweenHide(Action finishedCallback)
        {
            var to = -966;
            m_PanelParent.anchoredPosition = Vector2.zero;
            Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn);

            m_PanelParent.DOAnchorPosY(to, 0.25f)
                         .OnComplete(() =>
                         {
                             finishedCallback();
                         });
        }

        #endregion Base Method Overrides

        #region Methods

        /// <summary>
        /// Initialise with data and call back actions
        /// </summary>
        /// <param name="data">The set of data</param>
        /// <param name="callback">Callback for when something has been selected</param>
        public void Initialise(List<BaseData> data, Action<SelectionData> callback)
        {
            OnSelectAction = callback;
            m_BaseData = data;
            // The caller's list is kept so a later header press can rebuild the rows from it. The
            // returned index makes the reload jump to the selected row.
            var scrollIndex = GenerateScrollerData(m_BaseData);
            Reload(m_ScrollerData.CastToInterface(), scrollIndex);
        }

        public void SetTitle(string text)
        {
            m_TxtTitle.text = text;
        }

        public void SetTitle(LocalisationKey key)
        {
            m_TxtTitle.text = key.Localise();
        }

        /// <summary>
        /// Generate the scroller data from the base data, expanding the headers that are selected
        /// </summary>
        /// <param name="data">The core data</param>
        private int GenerateScrollerData(IReadOnlyList<BaseData> data)
        {
            // For example, data [H (selected, children A and B, B selected), S] gives rows H=0,
            // A=1, B=2, S=3 and returns 2. If several entries are selected, the last one wins, and
            // 0 is returned when none is.
            var scrollerIndex = 0;
            m_ScrollerData = new List<TypedCellData<BaseData>>(data.Count);
            for (var i = 0; i < data.Count; i++)
            {
                var headerData = data[i] as HeaderData;
                if (headerData != null)
                {
                    var entry = GenerateEntry(data[i]);
                    entry.OnPressed = OnHeaderPressed;
                    m_ScrollerData.Add(entry);

                    // A collapsed header adds only its own row.
                    if (!headerData.Selected)
                    {
                        continue;
                    }

                    for (var j = 0; j < headerData.SelectionData.Count; j++)
                    {
                        entry = GenerateEntry(headerData.SelectionData[j]);
                        entry.OnPressed = OnPressed;

                        if (headerData.SelectionData[j].Selected)
                        {
                            scrollerIndex = m_ScrollerData.Count;
                        }

                        m_ScrollerData.Add(entry);
                    }

                    continue;
                }

                var noHeaderEntry = GenerateEntry(data[i]);
                noHeaderEntry.OnPressed = OnPressed;
                m_ScrollerData.Add(noHeaderEntry);

                if (data[i].Selected)
                {
                    scrollerIndex = m_ScrollerData.Count - 1;
                }
            }

            return scrollerIndex;
        }

        private static TypedCellData<BaseData> GenerateEntry(BaseData data)
        {
            var entry = new TypedCellData<BaseData>(data.Title, data.CellHeight, data.CellName);
            entry.SetData(data);
            return entry;
        }

        private void CellHandling(EnhancedScrollerCellView cell, int index)
        {
            // The flag cell type is tested first, so a cell that matches both patterns is set up
            // as a flag cell.
            if (cell is GroupFlagSelectionCell flagCell)
            {
                HandleFlagSelection(flagCell, m_ScrollerData[index]);
            }
            else if (cell is GroupSelectionCell groupCell)
            {
                HandleCellSelection(groupCell, m_ScrollerData[index]);
            }

            if (!m_Cells.Contains(cell))
            {
                m_Cells.Add(cell);
            }
        }

        /// <summary>
        /// Only SelectionData fills a flag cell. Any other data leaves the cell untouched.
        /// </summary>
        private static void HandleFlagSelection(GroupFlagSelectionCell cell, TypedCellData<BaseData> cellData)
        {
            if (cellData.Data is SelectionData selectionData)
            {
                cell.name = cellData.Id;

                cell.Initialise(cellData);
                cell.SetText(selectionData.Title);
                cell.SetFlag(selectionData.FlagEntry);
                cell.SetSelected(selectionData.Selected);

                cell.gameObject.SetActive(true);
            }
        }

        private static void HandleCellSelection(GroupSelectionCell cell, TypedCellData<BaseData> cellData)
        {
            var data = cellData.Data;

            if (data is HeaderData headerData)
            {
                cell.name = cellData.Id;
                cell.Initialise(cellData);
                cell.SetText(headerData.Title);
                cell.RotateSelected(headerData.Selected);

                cell.gameObject.SetActive(true);
            }
            else if (data is SelectionData selectionData)
            {
                cell.name = cellData.Id;

                cell.Initialise(cellData);
                cell.SetText(selectionData.Title);
                cell.SetSelected(selectionData.Selected);

                cell.gameObject.SetActive(true);
            }
        }

        private void Reload(List<iEnhancedScrollerCellInformation> data, int index = -1)
        {
            m_Scroller.ScrollData<GARRAREX.UI.GARRAREXSingleScrollData>().AddCellInformation(data);

            // A non-negative index does a full reload and then jumps to that row with a -0.5
            // offset. The default of -1, used after a header press, keeps the current scroll
            // position instead.
            if (index >= 0)
            {
                m_Scroller.Reload(data.Count, 0f);
                m_Scroller.JumpToData(index, -0.5f);
            }
            else
            {
                m_Scroller.ReloadKeepPosition(data.Count);
            }
        }

        public void Close()
        {
            // The close action is cleared after being invoked, so it fires at most once even if
            // Close is called again.
            Services.UIManager.PopSpinner(gameObject);
            OnCloseAction?.AttemptInvoke();
            OnCloseAction = null;
            Services.UIManager.Pop(this);
        }
        
        #endregion Methods

        #region Event Methods

        private void OnPressed(BaseData data)
        {
            if (data is SelectionData selectionData)
            {
                // The callback runs before Close, so it sees the panel still on the stack. Header
                // data passed here is ignored.
                OnSelectAction?.AttemptInvoke(selectionData);
                Close();
            }
        }

        private void OnHeaderPressed(BaseData data)
        {
            // This flips the flag on the caller's own object, so the expanded state persists in
            // their list. The returned scroll index is discarded and the reload keeps the current
            // position.
            data.Selected = !data.Selected;
            GenerateScrollerData(m_BaseData);
            Reload(m_ScrollerData.CastToInterface());
        }

        #endregion Event Methods
    }
}
