/*
 * Drives a pooled, virtualised scroll list: it holds the data items, packs runs of consecutive
 * items into handler rows, and records each row's first data index and cumulative end position. It
 * also keeps a pool of cell instances keyed by prefab ID. Awake builds a
 * GARRAREXScrollViewController that is given this component, and scrolling, dragging, sticky
 * headers and data requests are forwarded to it. ReloadData swaps in new data and asks that
 * controller to rebuild. LateUpdate drives dragging, snapping and forced reloads every frame.
 * CalculateDataIndexing must run before CalculateViewOffsets or GetViewHandlerSize, because both
 * read the row start list it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using EnhancedUI;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Owns the data list, the template prefabs and the cell pools, and packs data items into
    /// handler rows. Scrolling, dragging and sticky headers are passed on to
    /// GARRAREXScrollViewController.
    /// </summary>
    public class GARRAREXScrollListController : MonoBehaviour, IOwnableComponent
    {
        public enum ScrollOrientation
        {
            Vertical,
            Horizontal
        }

        public enum HandlerAnchor
        {
            UpperLeft,
            UpperCenter,
            UpperRight,
            MiddleLeft,
            MiddleCenter,
            MiddleRight,
            LowerLeft,
            LowerCenter,
            LowerRight,
            SpaceEvenly,
            StretchWidth,
            StretchHeight,
            StretchAll
        }

        //The template prefabs to use for the cells in the scroll view
        [SerializeField,Tooltip("List of template prefabs to use in the scroller")]
        protected List<GARRAREXAbstractScrollCell> m_CellPrefabs = new List<GARRAREXAbstractScrollCell>();

        //Scroll sensitivity
        [SerializeField,Tooltip("Scroll sensitivity for IOS")]
        private float m_IOSScrollSensitivity = 5f;
        [SerializeField,Tooltip("Scroll sensitivity for Other platforms")]
        private float m_NormalScrollSensitivity = 25f;

        //Rect handlers
        protected GARRAREXScrollViewController m_ScrollViewController;
        
        [SerializeField,Tooltip("Needs to be child of the viewport - The content object will be resized to the size of the content")]
        private RectTransform m_Content;
        [SerializeField,Tooltip("The viewable area of the scroller")]
        private RectTransform m_ViewPort;
        [SerializeField,Tooltip("Direction the list will be scrolled")]
        protected ScrollOrientation m_ScrollDirection = ScrollOrientation.Vertical;
        [SerializeField,Tooltip("Scroll bar object")]
        private Scrollbar m_ScrollBar;
        [SerializeField]
        private bool m_Loop;

        //Flag for enabling dragging in the list to move the data
        [SerializeField,Tooltip("Flag to allow cells to be dragged in the list")]
        private bool m_DragEnabled = true;
        /// <summary>
        /// Gap between successive handlers along the scroll axis. CalculateViewOffsets adds it
        /// after every handler, so the total length it returns includes one trailing gap.
        /// </summary>
        [SerializeField,Tooltip("Space between the view handlers in the list")]
        protected float m_Spacing;
        [SerializeField,Tooltip("Animating the view handlers over the view area - Scale, position")]
        private ScrollAnimation m_ScrollAnim;
        [SerializeField,Tooltip("Enable snapping")]
        protected bool m_Snapping;
        [SerializeField,Tooltip("Disable the scroll rect if the content fits")]
        protected bool m_DisableWhenFit = true;
        [SerializeField,Tooltip("The threshold value for velocity before it will snap to positon")]
        protected float m_SnapThreshold = 35f;
        [SerializeField,Tooltip("Time for the snap tween animation")]
        protected float m_SnapTweenTime = 0.1f;

        public string m_ContentPivot;

        /// <summary>
        /// Raised by OnStickyHeaderExpanded when a header opens, with the data index just after the
        /// header's handler start and the header's child data. This class raises it but does not
        /// insert anything into m_Data itself.
        /// </summary>
        public System.Action<int,IList<ILKWDScrollData>> OnInsertItems;

        /// <summary>
        /// Raised when a header collapses, with the same start index and the number of child items
        /// to take out.
        /// </summary>
        public System.Action<int, int> OnRemoveItems;

        public System.Action RemoveData;
        
        [SerializeField] private bool m_AllowStickyHeaders;
        [SerializeField] private float m_TreeIndenting = 10;
        [SerializeField] private int m_MaxNestedHeaders = 1;

        public System.Action<GARRAREXScrollDataRequestHandler.DataRequestType> OnDataRequest;
        [SerializeField] private bool m_AllowDataRequest;
        [SerializeField] private float m_RequestTimeout = 60;
        [SerializeField] private bool m_JumpToRequestedData = false;
        [SerializeField] private Sprite m_SpinnerImage;
        [SerializeField] private float m_RequestAreaSize = 100;
        
        [SerializeField,Tooltip("The list will use the size of the actual prefab object")] 
        protected bool m_UsePrefabSize = true;
        [SerializeField,Tooltip("Override width of the handler cells")] 
        protected float m_OverrideCellWidth;
        [SerializeField,Tooltip("Override health of the handler cells")] 
        protected float m_OverrideCellHeight;
        [SerializeField,Tooltip("Can the handler have different types of cell within it")] 
        protected bool m_AllowMixedHandlerPrefabs;
        /// <summary>
        /// Zero or negative means no cap. A positive value is the most cells CalculateDataIndexing
        /// will pack into one handler.
        /// </summary>
        [SerializeField,Tooltip("Limit the number of cells within the handler")] 
        protected int m_CellLimit = 0;
        /// <summary>
        /// Added after every cell's width, the last one included, while CalculateDataIndexing
        /// measures how many cells fit in a handler.
        /// </summary>
        [SerializeField,Tooltip("Min space allowed between objects in the handler")] 
        protected float m_MinSpacing = 0;
        [SerializeField,Tooltip("Max space allowed between objects in the handler")] 
        protected float m_MaxSpacing = 0;
        [SerializeField,Tooltip("How the cells should be laid out within the handler")] 
        protected HandlerAnchor m_Anchor = HandlerAnchor.SpaceEvenly;
        [SerializeField,Tooltip("Allow animation of cells within the handler")] 
        protected bool m_AnimateCells = true;
        [SerializeField,Tooltip("Padding applied to each view handler")] 
        protected RectOffset m_ContentPadding = new RectOffset(); 
        /// <summary>
        /// Replaced as a whole by ReloadData. The index-based methods below index straight into it,
        /// so their indices must lie within its range.
        /// </summary>
        private List<ILKWDScrollData> m_Data = new List<ILKWDScrollData>();

        //Template prefabs
        protected Dictionary<string, GARRAREXAbstractScrollCell> m_TemplatePrefabs = new Dictionary<string, GARRAREXAbstractScrollCell>();
        /// <summary>
        /// Pool of deactivated cells keyed by CellIdentifier. It is created in Initialize, so it is
        /// null until Awake has run.
        /// </summary>
        private Dictionary<string,SmallList<GARRAREXAbstractScrollCell>> m_RecycledScrollPrefabs;

        //Placement sizes and indexing
        private List<float> m_ViewSizeOffsets = new List<float>();
        /// <summary>
        /// Data index of the first item of each handler, in ascending order; with Loop it holds
        /// three back-to-back copies of the same sequence. m_ViewSizeOffsets above holds each
        /// handler's cumulative end position along the scroll axis, built from this list.
        /// </summary>
        private List<int> m_ViewDataIndexing = new List<int>();

        public virtual List<GARRAREXAbstractScrollCell> CellPrefabs
        {
            get => m_CellPrefabs;
            set => m_CellPrefabs = value;
        }

        public RectTransform Content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public RectTransform ViewPort
        {
            get => m_ViewPort;
            set => m_ViewPort = value;
        }

        public virtual ScrollOrientation ScrollDirection
        {
            get => m_ScrollDirection;
            set => m_ScrollDirection = value;
        }

        public bool IsHorizontal => m_ScrollDirection == ScrollOrientation.Horizontal;

        public virtual Scrollbar Scrollbar
        {
            get => m_ScrollBar;
            set => m_ScrollBar = value;
        }

        public virtual bool Loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        public float IOSScrollSpeed
        {
          get => m_IOSScrollSensitivity;
          set => m_IOSScrollSensitivity = value;
        }

        public float NormalScrollSpeed
        {
          get => m_NormalScrollSensitivity;
          set => m_NormalScrollSensitivity = value;
        }

        public virtual float Spacing
        {
            get => m_Spacing;
            set => m_Spacing = value;
        }

        public virtual bool DragEnabled
        {
            get => m_DragEnabled;
            set => m_DragEnabled = value;
        }

        public virtual bool Snap
        {
            get => m_Snapping;
            set => m_Snapping = value;
        }

        public virtual bool DisableScrollWhenFit
        {
            get => m_DisableWhenFit;
            set => m_DisableWhenFit = value;
        }

        public virtual float SnapThreshold
        {
            get => m_SnapThreshold;
            set => m_SnapThreshold = value;
        }

        public virtual float SnapTweenTime
        {
            get => m_SnapTweenTime;
            set => m_SnapTweenTime = value;
        }

        public virtual ScrollAnimation ScrollListAnimation
        {
            get => m_ScrollAnim;
            set => m_ScrollAnim = value;
        }

        public virtual string ContentPivot
        {
            get => m_ContentPivot;
            set => m_ContentPivot = value;
        }

        public bool StickHeaderActive => m_AllowStickyHeaders;

        public float Indenting => m_TreeIndenting;

        public int MaxHeaders => m_MaxNestedHeaders;

        public bool DataRequestActive => m_AllowDataRequest;

        public float RequestTimeout => m_RequestTimeout;

        public bool SnapToRequestedData => m_JumpToRequestedData;

        public Sprite LoadingSpinnerImage => m_SpinnerImage;

        

        public float RequestAreaSize => m_RequestAreaSize;

        public RectOffset ContentPadding
        {
            get => m_ContentPadding;
            set => m_ContentPadding = value;
        }

        public virtual float MinSpacing
        {
            get => m_MinSpacing;
            set => m_MinSpacing = value;
        }

        public virtual float MaxSpacing
        {
            get => m_MaxSpacing;
            set => m_MaxSpacing = value;
        }

        public virtual int CellLimit
        {
            get => m_CellLimit;
            set => m_CellLimit = value;
        }

        public virtual bool AllowMixedPrefabs
        {
            get => m_AllowMixedHandlerPrefabs;
            set => m_AllowMixedHandlerPrefabs = value;
        }

        public virtual HandlerAnchor Anchor
        {
            get => m_Anchor;
            set => m_Anchor = value;
        }

        public virtual bool UsePrefabSize
        {
            get => m_UsePrefabSize;
            set => m_UsePrefabSize = value;
        }

        public virtual float OverrideCellHeight
        {
            get => m_OverrideCellHeight;
            set => m_OverrideCellHeight = value;
        }

        public virtual float OverrideCellWidth
        {
            get => m_OverrideCellWidth;
            set => m_OverrideCellWidth = value;
        }

        public virtual bool AnimateData
        {
            get => m_AnimateCells;
            set => m_AnimateCells = value;
        }

        /// <summary>
        /// These forward to the view controller or expose the internal lists directly, so callers
        /// read the live lists rather than copies.
        /// </summary>
        public GARRAREXScrollDataRequestHandler DataRequestHandler => m_ScrollViewController.DataRequestHandler;
        public List<float> ViewOffsets => m_ViewSizeOffsets;
        public List<int> DataIndexing => m_ViewDataIndexing;

        /// <summary>
        /// Raised from UpdateData after the slot in m_Data has been replaced, with the new item and
        /// its index.
        /// </summary>
        public Action<object, int> OnDataUpdate { get; set; }

        public Component OwnerComponent { get; set; }

        /// <summary>
        /// Replaces one slot and then notifies listeners. It does not rebuild the indexing, so the
        /// row layout stays as it was.
        /// </summary>
        void UpdateData(ILKWDScrollData newData,int index)
        {
            m_Data[index] = newData;

            OnDataUpdate?.Invoke(newData,index);
        }

        public int DataCount()
        {
            return m_Data.Count;
        }

        /// <summary>
        /// Empty in this class; it does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void ScrollLimitReached(bool startIndex)
        {
            //Not used
        }

        /// <summary>
        /// Collects cells of type T from the handlers the view controller currently shows, in
        /// handler order. Cells in handlers that are not visible are not included.
        /// </summary>
        public List<T> AllActiveCells<T>() where  T : GARRAREXAbstractScrollCell
        {
            List<T> activeCells = new List<T>();
            List<GARRAREXScrollViewHandler> activeHandlers = m_ScrollViewController.VisibleHandlers;

            for (int i = 0; i < activeHandlers.Count; i++)
            {
                List<GARRAREXAbstractScrollCell> typedCells = activeHandlers[i].FindCellsOfType(typeof(T));

                for (int j = 0; j < typedCells.Count; j++)
                {
                    activeCells.Add((T)typedCells[j]);
                }
            }

            return activeCells;
        }

        public void AddStickyHeader(GARRAREXScrollViewHandler handler)
        {
            m_ScrollViewController.GarrarexStickyHandler.AddStickyHeader(handler);
        }

        public void RemoveStickyHeader(GARRAREXScrollViewHandler handler)
        {
            m_ScrollViewController.GarrarexStickyHandler.RemoveStickyHeader(handler);
        }

        #region MonoBehaviour Implementation

        /// <summary>
        /// Everything in this class that touches m_ScrollViewController or the pool depends on this
        /// call having run first.
        /// </summary>
        protected virtual void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Removes the handler that Initialize attached to the scroll rect.
        /// </summary>
        protected virtual void OnDestroy()
        {
            m_ScrollViewController.ScrollRect.OnScrollMovementStopped -= OnScrollMovementStopped;
        }

        #endregion

        #region Initialisation
        
        /// <summary>
        /// The view controller is created first because the subscription at the end reads its
        /// ScrollRect. The pool must exist before any cell is recycled or fetched.
        /// </summary>
        protected void Initialize()
        {
            m_ScrollViewController = new GARRAREXScrollViewController(this);

            m_RecycledScrollPrefabs = new Dictionary<string, SmallList<GARRAREXAbstractScrollCell>>();

            CacheTemplatePrefabs();

            m_ScrollViewController.ScrollRect.OnScrollMovementStopped += OnScrollMovementStopped;
        }
        
        /// <summary>
        /// Only the first prefab for each CellIdentifier is kept; later duplicates are ignored. A
        /// GARRAREXCellAnimator is added to the template itself when it lacks one, so every
        /// instance created from it carries one. The dictionary is never cleared, so calling this
        /// again adds only new identifiers.
        /// </summary>
        protected void CacheTemplatePrefabs()
        {
            foreach (var cellPrefab in CellPrefabs)
            {
                if (!m_TemplatePrefabs.ContainsKey(cellPrefab.CellIdentifier))
                {
                    if (cellPrefab.GetComponent<GARRAREXCellAnimator>() == null)
                    {
                        cellPrefab.gameObject.AddComponent<GARRAREXCellAnimator>();
                    }

                    m_TemplatePrefabs.Add(cellPrefab.CellIdentifier, cellPrefab);
                }
            }
        }

        /// <summary>
        /// Uses the template's RectTransform sizeDelta. An ID with no cached template gives a zero
        /// size.
        /// </summary>
        protected virtual Vector2 FindPrefabSize(string cellID)
        {
            if (m_TemplatePrefabs.ContainsKey(cellID))
            {
                RectTransform cellTransform = m_TemplatePrefabs[cellID].transform as RectTransform;
                return cellTransform.sizeDelta;
            }

            return Vector2.zero;
        }

        /// <summary>
        /// Spans of zero or less count as 1, and per-item overrides replace the spanned value on
        /// their axis. Example: override cell size 100x50 with column span 2 gives 200x50; if
        /// HeightOverride is 70, the result becomes 200x70.
        /// </summary>
        private Vector2 SizeFromData(ILKWDScrollData data)
        {
            float height = OverrideCellHeight;
            float width = OverrideCellWidth;

            int cols = 1;
            if (data.HandlerColumnSpan > 0)
            {
                cols = data.HandlerColumnSpan;
            }

            int rows = 1;
            if (data.HandlerRowSpan > 0)
            {
                rows = data.HandlerRowSpan;
            }

            Vector2 size = new Vector2(width * cols,height * rows);

            if (data.HeightOverride.HasValue)
                size.y = data.HeightOverride.Value;
            
            if(data.WidthOverride.HasValue)
                size.x = data.WidthOverride.Value;
            
            return size;
        }
        
        /// <summary>
        /// Clamping turns an out-of-range index into the first or last item, so the list needs at
        /// least one item. The result comes either from the prefab template or from the override
        /// settings, depending on UsePrefabSize.
        /// </summary>
        public Vector2 CalculatedCellSize(int dataIndex)
        {
            //Make sure we dont have a dataIndex out of range
            dataIndex = Mathf.Clamp(dataIndex, 0, m_Data.Count - 1);
            
            if (!UsePrefabSize)
            {
                return SizeFromData(m_Data[dataIndex]);
            }

            // A null prefab ID is looked up as an empty string; it only matches a template whose
            // identifier is empty, otherwise the size is zero.
            return FindPrefabSize(m_Data[dataIndex].CellPrefabID??"");            
        }
        
        /// <summary>
        /// Finds the indexing number from each individual view handler to their respective content in the 'm_Data' list
        /// </summary>
        public virtual void CalculateDataIndexing()
        {
            //Recalculate the indexing values
            m_ViewDataIndexing = new List<int>();

            // Width available to one handler. Cell widths are summed against it to decide how many
            // items share a row.
            float viewAreaSize = m_ScrollViewController.HandlerViewArea;
            bool mixedPrefabs = AllowMixedPrefabs;
            int cellLimit = CellLimit;

            //Loop to 3 if we are looping, otherwise only loop to 1
            int iterations = Loop ? 3 : 1;
            // With Loop the whole pass runs three times, appending three identical copies.
            // GetViewHandlerSize relies on this when it divides the count by 3.
            for (int k = 0; k < iterations; k++)
            {
                // i advances by cellCount at the end of each pass. The first cell of a handler is
                // always accepted, so cellCount is at least 1 and the loop always ends.
                for (int i = 0; i < m_Data.Count;)
                {
                    //Cahce the current cell type
                    string currentCellPrefab = m_Data[i].CellPrefabID ?? "";

                    float size = 0;
                    float viewStep = viewAreaSize;
                    
                    //Determine how many cells will fit within these bounds
                    int cellCount = 0;
                    bool loopDone = false;
                    // Greedily grows the handler one item at a time. It stops at the end of the
                    // data, on overflow, on a different prefab ID (unless mixing is allowed), or
                    // at the cell limit.
                    while (!loopDone)
                    {
                        int currentIndex = i + cellCount;
                        if (currentIndex < m_Data.Count)
                        {
                            //Add the current size
                            size += (CalculatedCellSize(i + cellCount).x + MinSpacing);

                            // Checked before the increment, so a limit of 2 accepts counts 0 and 1
                            // and stops at 2.
                            bool limitReached = cellLimit > 0 && cellCount >= cellLimit;
                            string currentAtIndex = m_Data[currentIndex].CellPrefabID ?? "";

                            // The width that overflows is already in size when this test fails.
                            // Example: area 300, widths 100, MinSpacing 10 gives running sizes
                            // 110, 220, 330, so two items per handler; 10 items then give starts
                            // 0,2,4,6,8.
                            if (size <= viewStep || cellCount < 1)
                            {
                                //and we can use preferred cells
                                if (mixedPrefabs || currentAtIndex.Equals(currentCellPrefab))
                                {
                                    //and we are able to add more cells 
                                    if (!limitReached)
                                    {
                                        cellCount++;
                                        continue;
                                    }
                                }
                            }

                            loopDone = true;
                        }
                        else
                        {
                            loopDone = true;
                        }
                    }

                    // Stores the first data index of this handler; later lookups derive each
                    // handler's item count from the gap to the next entry.
                    m_ViewDataIndexing.Add(i);

                    i += cellCount;
                }
            }
        }
        
        /// <summary>
        /// Each entry is the end position of a handler: the handler heights so far plus Spacing for
        /// each earlier handler. Example: heights 50 and 80 with Spacing 10 give offsets 50 and
        /// 140, and the method returns 150.
        /// </summary>
        public virtual float CalculateViewOffsets()
        {
            //Calculate the current length of all cells
            m_ViewSizeOffsets = new List<float>();
            float length = 0;

            for (int i = 0; i < m_ViewDataIndexing.Count; i++)
            {
                length += GetViewHandlerSize(i);

                //Cache the positional value
                m_ViewSizeOffsets.Add(length);

                //Update the length
                length += Spacing; // the spacing value here
            }

            return length;
        }
        
        /// <summary>
        /// The data is replaced first, so the view controller rebuilds from the new items. The
        /// arguments are passed on in a different order from this signature.
        /// </summary>
        public void ReloadData(
            IEnumerable<ILKWDScrollData> scrollerData,
            bool keepPosition = false,
            int scrollToDataIndex = -1,
            bool snapToData = true,
            int startIndex = -1,
            int dataRange = 0,
            float snapCellOffset = 0)
        {
            // ToList copies the sequence, so later changes to the caller's collection do not reach
            // m_Data.
            m_Data = scrollerData.ToList();

            m_ScrollViewController.ReloadViewState(startIndex, dataRange, keepPosition, scrollToDataIndex, snapToData,snapCellOffset);
        }
        
        /// <summary>
        /// Takes a data index and returns the cell that shows it, or null when it is outside the
        /// range tested here. That range runs from the first item of the start handler to the first
        /// item of the end handler.
        /// </summary>
        public GARRAREXAbstractScrollCell GetActiveCell(int cellIndex)
        {
            //Check we are in range
            if (m_ViewDataIndexing[m_ScrollViewController.StartActiveRange] > cellIndex ||
                m_ViewDataIndexing[m_ScrollViewController.EndActiveRange] < cellIndex)
            {
                return null;
            }

            List<GARRAREXScrollViewHandler> visibleHandlers = m_ScrollViewController.VisibleHandlers;
            for (int i = 0; i < visibleHandlers.Count; i++)
            {
                int viewHandlerIndex = visibleHandlers[i].CellIndex;
                // A handler that starts at or after the wanted index returns its first cell.
                if (m_ViewDataIndexing[viewHandlerIndex] >= cellIndex)
                {
                    return visibleHandlers[i].HandlerLayout.ActiveCells[0].m_Cell;
                }

                // When the next visible handler starts past the index, the item lies inside this
                // one. Example: handlers starting at 4 and 6 with cellIndex 5 give offset 1, the
                // second cell of the first handler.
                if ((i + 1) < visibleHandlers.Count && m_ViewDataIndexing[visibleHandlers[i + 1].CellIndex] > cellIndex)
                {
                    int cellOffset = cellIndex -
                                     m_ViewDataIndexing[visibleHandlers[i].CellIndex];
                    return visibleHandlers[i].HandlerLayout.ActiveCells[cellOffset].m_Cell;
                }
            }

            return null;
        }
        
        #endregion

        #region Update
        
        //Update the localScale of the content object
        protected void LateUpdate()
        {
            // Drag tracking needs both the view controller's flag and this component's DragEnabled
            // setting.
            if (m_ScrollViewController.DragEnabled && DragEnabled)
            {
                m_ScrollViewController.UpdateDragHandler();
            }

            if (Snap)
            {
                // Snaps only while the list is still drifting slowly, with velocity above 0 and at
                // most SnapThreshold, and the left mouse button is not held.
                if (m_ScrollViewController.ScrollRect.LinearVelocity <= SnapThreshold &&
                    m_ScrollViewController.ScrollRect.LinearVelocity > 0 && !Input.GetMouseButton(0))
                {
                    m_ScrollViewController.ScrollToNearestPage();
                }
            }

            //Update the UI positions
            if (m_Data != null && m_Data.Count > 0)
            {
                // Reloads in place, keeping the position, when the view controller asks for a
                // refresh. m_ForceUpdate is never cleared here, so while it is set this reload
                // repeats every frame in which the controller's DragEnabled is false.
                if (m_ScrollViewController.RefreshView || (m_ForceUpdate && !m_ScrollViewController.DragEnabled))
                {
                    m_ScrollViewController.ReloadViewState(0,0, true,-1, true);
                    m_ScrollViewController.RefreshView = false;
                }
            }

            // Releasing the left mouse button ends any pending pull-to-request gesture, if a data
            // request handler exists.
            if (Input.GetMouseButtonUp(0))
            {
                if(m_ScrollViewController.DataRequestHandler != null)
                    m_ScrollViewController.DataRequestHandler.ReleaseRequest();
            }
        }

        #endregion

        #region Scroller Interactions

        /// <summary>
        /// Attached to the scroll rect in Initialize; it snaps to the nearest page when movement
        /// ends with snapping on.
        /// </summary>
        private void OnScrollMovementStopped()
        {
            if (Snap)
            {
                m_ScrollViewController.ScrollToNearestPage();
            }
        }
        
        //Swap the two entries in the data list
        public void SwapData(int indexOne,int indexTwo)
        {
            // Both items are read before either slot is written, so the swap is not lost.
            // OnDataUpdate fires twice: first for indexOne, then for indexTwo.
            ILKWDScrollData one = m_Data[indexOne];
            ILKWDScrollData two = m_Data[indexTwo];
            
            UpdateData(two,indexOne);
            UpdateData(one,indexTwo);
        }
        
        /// <summary>
        /// Refreshes the active cell set, with the current scroll position
        /// </summary>
        /// <param name="scrollPosition"></param>
        /// <param name="normalisedPosition"></param>
        public void RefreshActiveViews(float scrollPosition,float normalisedPosition)
        {
            // Refresh the active cells within the scrollview to update their position
            m_ScrollViewController.RecalculateViewHandlerRange(false);
            // The visible handler range is recomputed first, so sticky headers and the data
            // request area work from the handlers now on screen. OnScrollPositionChanged fires
            // last.
            m_ScrollViewController.UpdateStickyHeaders();
            m_ScrollViewController.UpdateDataRequestHandler(scrollPosition,normalisedPosition);
            OnScrollPositionChanged?.Invoke(scrollPosition);
        }
        
        /// <summary>
        /// Returns the first data index of handler cellIdx and logs each call.
        /// </summary>
        public int StartHandlerDataIndex(int cellIdx)
        {
            int startIndex = m_ViewDataIndexing[cellIdx];

            LogService.Log($"StartHandlerDataIndex from cell {cellIdx} sum {startIndex}");

            return startIndex;
        }

        /// <summary>
        /// A handler's size along the scroll axis is the tallest y of the cells it holds.
        /// </summary>
        public float GetViewHandlerSize(int handlerIndex)
        {
            int tempIndex = handlerIndex;
            int indexCount = DataIndexing.Count;
            // With Loop only one copy of the start list counts, and the handler index wraps into
            // it. Example: 15 entries become 5, and handler 7 maps to 2.
            if (Loop)
            {
                indexCount /= 3;
                tempIndex = tempIndex % indexCount;
            }
            
            // Item count is the gap to the next handler's start, or what remains of m_Data for the
            // last handler. Example: starts 4 and 6 give 2 items; heights 40 and 60 give 60.
            int count = tempIndex + 1 < indexCount ? (DataIndexing[tempIndex + 1]) - DataIndexing[tempIndex] : m_Data.Count - DataIndexing[tempIndex];
            float maxHeight = 0;
            for (int i = 0; i < count; i++)
            {
                // Reads the unwrapped handler index; with Loop every copy holds the same start
                // values, so the result is the same.
                float height = CalculatedCellSize(m_ViewDataIndexing[handlerIndex] + i).y;

                if (maxHeight < height)
                {
                    maxHeight = height;
                }
            }
            return maxHeight;
        }

        /// <summary>
        /// Drag start and end are forwarded only while DragEnabled is true.
        /// </summary>
        public void OnBeginDrag(GARRAREXHandlerCell draggingCell)
        {
            if (DragEnabled)
            {
                m_ScrollViewController.BeginDrag(draggingCell);
            }
        }

        public void OnEndDrag()
        {
            if (DragEnabled)
            {
                m_ScrollViewController.EndDrag();
            }
        }

        public string GetCellPrefabID(int dataindex)
        {
            return m_Data[dataindex].CellPrefabID ?? "";
        }
        
        public ILKWDScrollData GetDataAtIndex(int dataIndex)
        {
            return m_Data[dataIndex];
        }

        //Info for the view positinal state
        public void GetViewLimits(out float startLimit, out float endLimit)
        {
            m_ScrollViewController.CurrentViewPositionLimits(out startLimit,out endLimit);
        }

        /// <summary>
        /// Each refresh of a sticky header's data assigns OnStickyHeaderExpanded as its callback,
        /// replacing any earlier one. CellHandling is then raised for every refreshed cell.
        /// </summary>
        public virtual void ScrollCellRefresh(GARRAREXHandlerCell activeHandlerCell)
        {
            if (activeHandlerCell.m_CellData is iStickyHeader)
            {
                (activeHandlerCell.m_CellData as iStickyHeader).OnExpanded = OnStickyHeaderExpanded;
            }

            CellHandling?.Invoke(activeHandlerCell);
        }

        /// <summary>
        /// On expand, the header is pinned and its children are loaded before OnInsertItems is
        /// raised, so the event carries the loaded data.
        /// </summary>
        public virtual void OnStickyHeaderExpanded(iStickyHeader headerData, GARRAREXAbstractScrollCell cell)
        {
            if (headerData.Expanded)
            {
                AddStickyHeader(cell.ParentHandler);

                headerData.OnLoadData();


                OnInsertItems?.Invoke(cell.ParentHandler.StartDataIndex + 1,headerData.Data);
            }
            else
            {
                // The count is read before Clear; clearing first would report the count after
                // Clear instead. The sticky header is removed only after the children are
                // reported.
                OnRemoveItems?.Invoke(cell.ParentHandler.StartDataIndex + 1, headerData.DataCount);
                
                headerData.Clear();
                RemoveStickyHeader(cell.ParentHandler);
            }
        }
        
        

        /// <summary>
        /// Linear search for the first handler whose successor starts past the data index. Example:
        /// starts 0,2,4 with dataIndex 3 returns 1. An index past every later start returns the
        /// last handler, and an empty list returns -1.
        /// </summary>
        public int HandlerIndexFromDataIndex(int dataIndex)
        {
            for (int i = 0; i < m_ViewDataIndexing.Count-1; i++)
            {
                if (m_ViewDataIndexing[i + 1] > dataIndex)
                {
                    return i;
                }
            }

            return m_ViewDataIndexing.Count-1;
        }

        /// <summary>
        /// Converts the data index to a handler index, then lets the view controller scroll there
        /// with the given tween and offset.
        /// </summary>
        public void ScrollToDataIndex(int dataIndex,bool snapPosition,float tweenTime = 0.25f, float cellOffset = 0f)
        {
            int viewIndex = HandlerIndexFromDataIndex(dataIndex);

            m_ScrollViewController.ScrollToViewHandlerIndex(viewIndex,snapPosition,tweenTime,cellOffset);
        }

        #endregion

        #region ScrollCell Prefab Handling

        /// <summary>
        /// Takes the entry at the front of that ID's pool. It removes the name suffix added on
        /// recycling and reactivates the object before returning it. Returns null when the pool is
        /// missing or empty.
        /// </summary>
        protected virtual GARRAREXAbstractScrollCell GetRecycledScrollCell(string prefabID)
        {
            if (m_RecycledScrollPrefabs.ContainsKey(prefabID) && m_RecycledScrollPrefabs[prefabID].Count > 0)
            {
                GARRAREXAbstractScrollCell recycled = m_RecycledScrollPrefabs[prefabID].RemoveStart();
                recycled.gameObject.name = recycled.gameObject.name.Replace("_RecycleScrollPrefab", "");

                //Prepare the instance
                recycled.gameObject.SetActive(true);

                return recycled;
            }

            return null;
        }

        /// <summary>
        /// The pool key is the cell's CellIdentifier. GetRecycledScrollCell looks pools up by
        /// prefab ID, so the two must match for a cell to be reused.
        /// </summary>
        public virtual void RecycleScrollPrefab(GARRAREXAbstractScrollCell cellPrefab)
        {
            if(!m_RecycledScrollPrefabs.TryGetValue(cellPrefab.CellIdentifier,out SmallList<GARRAREXAbstractScrollCell> recycled))
            {
                recycled = new SmallList<GARRAREXAbstractScrollCell>();
                m_RecycledScrollPrefabs.Add(cellPrefab.CellIdentifier, recycled);
            }
            
            // Marked by name, scaled to zero and deactivated before pooling. GetScrollCellPrefab
            // resets the scale to one when the cell is handed out again.
            cellPrefab.gameObject.name += "_RecycleScrollPrefab";

            //Set the cell to Zero
            cellPrefab.CachedTransform.localScale = Vector3.zero;
            
            cellPrefab.gameObject.SetActive(false);
            recycled.Add(cellPrefab);
        }

        /// <summary>
        /// An unknown prefab ID logs an error and returns null. Otherwise the template is
        /// instantiated and given a CellID of prefabID, underscore, cellId.
        /// </summary>
        protected virtual GARRAREXAbstractScrollCell CreateCellPrefab(string prefabID,string cellId)
        {
            GARRAREXAbstractScrollCell prefabCell = null;

            if (!m_TemplatePrefabs.TryGetValue(prefabID, out GARRAREXAbstractScrollCell prefab))
            {
                LogService.LogError("No cell found for ID: " + prefabID);
            }

            if(prefab != null)
            {
                //Instantiate the object
                prefabCell = Instantiate(prefab);

                //Enable the new object
                prefabCell.gameObject.SetActive(true);

                //Update ID
                prefabCell.CellID = ZString.Concat(prefabID,"_", cellId);
            }

            return prefabCell;
        }

        public GARRAREXAbstractScrollCell GetScrollCellPrefab(string prefabID,string cellId)
        {
            GARRAREXAbstractScrollCell instance = GetRecycledScrollCell(prefabID);
            if (instance == null)
            {
                instance = CreateCellPrefab(prefabID,cellId);
            }

            // Only a freshly created cell gets its CellID set; a recycled one keeps the CellID it
            // had. The scale reset undoes the zero scale applied in RecycleScrollPrefab.
            if (instance != null)
            {
                //Setup transform
                instance.transform.localScale = Vector3.one;
            }
            
            return instance;
        }
        
        #endregion
        
        //Flag to force an update
        [SerializeField] private bool m_ForceUpdate;
        
        /// <summary>
        /// Raised from ScrollCellRefresh for each refreshed handler cell, after any sticky header
        /// callback is assigned.
        /// </summary>
        public System.Action<GARRAREXHandlerCell> CellHandling;

        /// <summary>
        /// Raised at the end of RefreshActiveViews with the raw scroll position.
        /// </summary>
        public System.Action<float> OnScrollPositionChanged;
    }
}
