/*
 * Manages one handler: a RectTransform that hosts a run of scroll cells starting at
 * StartDataIndex, which TransformView places and sizes inside the controller's content padding.
 * The list controller supplies prefabs, data and refresh callbacks. A GARRAREXViewHandlerLayout
 * holds the active cell list that nearly every method reads or changes. InitViewHandler must run
 * first, because it binds the controller, root and layout the rest dereference. RefreshViewHandler
 * stores a data range, then checks, populates and lays out cells. Recycling marks cells Recycled,
 * plays each cell's animation and hands each cell back to the layout, reporting when none remain.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class GARRAREXScrollViewHandler
    {
        private bool m_Animating                = false;
        /// <summary>
        /// When false, TransformView places the root at OverridePosition instead of the position it
        /// is given; the sticky header handler clears this while a header is pinned.
        /// </summary>
        private bool m_CanRecycle               = true;
        private RectTransform m_RootTransform;
        
        protected GARRAREXScrollListController m_Controller;
        private GARRAREXScrollViewController m_ViewController;
        protected GARRAREXViewHandlerAnimation m_Animation;
        private Tween m_AnimationTween;
        private GARRAREXViewHandlerLayout m_HandlerLayout;
        
        private Vector2 m_StickyOverridePosition  = Vector2.zero;
        /// <summary>
        /// -1 until assigned; OnRecycle resets it to 0, not -1.
        /// </summary>
        private int m_ViewCellIndex               = -1;
        private int m_StartDataIndex;
        private Vector3? m_PreviousHandlerPosition;

        public bool Animating
        {
            get => m_Animating;
            set => m_Animating = value;
        }

        public bool CanRecycle
        {
            get => m_CanRecycle;
            set => m_CanRecycle = value;
        }

        public RectTransform RootTransform => m_RootTransform;

        public bool InitHandler {get; set; }
        
        public Vector2 OverridePosition
        {
            get => m_StickyOverridePosition;
            set => m_StickyOverridePosition = value;
        }

        public GARRAREXScrollViewController ViewController => m_ViewController;

        public GARRAREXScrollListController ScrollController => m_Controller;

        public GARRAREXViewHandlerLayout HandlerLayout => m_HandlerLayout;

        /// <summary>
        /// Orders the root's axes by scroll direction: for a horizontal list whose root is 300 wide
        /// and 100 tall this gives (100, 300); a vertical list gets (width, height) unchanged.
        /// </summary>
        public Vector2 Size
        {
            get
            {
                float width  = (m_Controller.IsHorizontal) ? RootTransform.rect.height : RootTransform.rect.width;
                float height = (m_Controller.IsHorizontal) ? RootTransform.rect.width : RootTransform.rect.height;
                return new Vector2(width, height);
            }
        }
        
        public int CellIndex
        {
            get => m_ViewCellIndex;
            set => m_ViewCellIndex = value;
        }

        public int StartDataIndex => m_StartDataIndex;

        public int DataCount { get; private set; }
        
        public Vector3? PreviousHandlerPosition
        {
            get => m_PreviousHandlerPosition;
            set => m_PreviousHandlerPosition = value;
        }
        

        /// <summary>
        /// Renumbers each active cell's DataIndex consecutively from startDataIndex in ActiveCells
        /// order, so a start of 7 over three cells gives 7, 8, 9; DataCount is left unchanged.
        /// </summary>
        public void ReindexHandler(int cellIndex, int startDataIndex)
        {
            CellIndex = cellIndex;
            m_StartDataIndex = startDataIndex;
            for (int i = 0; i < m_HandlerLayout.ActiveCells.Count; i++)
            {
                LogService.LogError("ReindexHandler ActiveCells " + i + " DI before " + m_HandlerLayout.ActiveCells[i].m_Cell.DataIndex);
                m_HandlerLayout.ActiveCells[i].m_Cell.DataIndex = m_StartDataIndex + i;
                LogService.LogError("ReindexHandler ActiveCells " + i + " DI After " + m_HandlerLayout.ActiveCells[i].m_Cell.DataIndex);
            }
            LogService.LogError("ReindexHandler " + cellIndex + " Start DI " + m_StartDataIndex);
        }

        /// <summary>
        /// paddingDif is half of left minus right. Example, vertical list, padding left 10, right
        /// 20, top 5, bottom 8, position (0,-100), size (400,50): paddingDif is -5, the anchored
        /// position becomes (-5,-105) and sizeDelta (370,42). In horizontal lists top shifts x,
        /// paddingDif shifts y, bottom shrinks x and left plus right shrink y.
        /// </summary>
        public void TransformView(Vector2 localPosition, Vector2 size)
        {
            // Set the handler position
            Vector2 handlerPosition = (CanRecycle) ? localPosition : OverridePosition;

            // Set global padding
            RectOffset padding = m_Controller.ContentPadding;
            float paddingDif = -(padding.right / 2f) + (padding.left / 2f);
            int paddingSetInAxis = padding.top;
            int paddingSetNotInAxis = padding.left + padding.right;
            int paddingSetNotInAxisOffset = padding.bottom;
            handlerPosition.x += (m_Controller.IsHorizontal) ? paddingSetInAxis : paddingDif;
            handlerPosition.y -= (m_Controller.IsHorizontal) ? paddingDif : paddingSetInAxis;
            size.x -= (m_Controller.IsHorizontal) ? paddingSetNotInAxisOffset : paddingSetNotInAxis;
            size.y -= (m_Controller.IsHorizontal) ? paddingSetNotInAxis : paddingSetNotInAxisOffset;
            
            m_RootTransform.anchoredPosition = handlerPosition;
            m_RootTransform.sizeDelta = size;
        }

        /// <summary>
        /// Matches the exact runtime type, so subclasses of cellType are not returned; the list is
        /// empty when nothing matches.
        /// </summary>
        public List<GARRAREXAbstractScrollCell> FindCellsOfType(Type cellType)
        {
            List<GARRAREXAbstractScrollCell> cells = new List<GARRAREXAbstractScrollCell>();
            var activeCells = m_HandlerLayout.ActiveCells;
            for (int i = 0; i < activeCells.Count; i++)
            {
                if (activeCells[i].m_Cell.GetType() == cellType)
                {
                    cells.Add(activeCells[i].m_Cell);
                }
            }
            return cells;
        }
        
        #region Handler Functionality
        
        // Called when the first instance of the object is created
        public virtual void InitViewHandler(GARRAREXScrollListController scrollInterface, RectTransform parent, GARRAREXScrollViewController viewController)
        {
            // Must run before any other member, since it binds the controller, root and layout
            // they use.
            m_ViewController     = viewController;
            m_RootTransform        = parent;
            m_RootTransform.localScale = Vector3.one;
            m_Controller             = scrollInterface;
            m_HandlerLayout          = new GARRAREXViewHandlerLayout(this);

            // The animation component is attached only when the list has an animation configured,
            // and an existing one on the root is reused.
            if (m_Controller.ScrollListAnimation != null)
            {
                m_Animation              = m_RootTransform.GetComponent<GARRAREXViewHandlerAnimation>();
                if (m_Animation == null)
                {
                    m_Animation              = m_RootTransform.gameObject.AddComponent<GARRAREXViewHandlerAnimation>();
                }
                m_Animation.Setup(this);
            }
        }
        
        /// <summary>
        /// Compares one coordinate of each cell's anchored position with the same coordinate of
        /// position: y when the list is horizontal, x otherwise. Returns null with no active cells;
        /// on equal distances the earlier cell wins because the comparison is strict.
        /// </summary>
        public GARRAREXHandlerCell FindCLosestCell(Vector2 position)
        {
            GARRAREXHandlerCell closestCell = null;
            var activeCells = m_HandlerLayout.ActiveCells;
            if (activeCells.Count > 0)
            {
                closestCell = activeCells[0];
                float closestCellPosition = (m_Controller.IsHorizontal) ? closestCell.m_Cell.CachedTransform.anchoredPosition.y : closestCell.m_Cell.CachedTransform.anchoredPosition.x;
                float targetPosition = (m_Controller.IsHorizontal) ? position.y : position.x;
                
                float distance = Mathf.Abs(closestCellPosition - targetPosition);
                for (int i = 1; i < activeCells.Count; i++)
                {
                    float calcDistance = Mathf.Abs(((m_Controller.IsHorizontal) ? 
                        activeCells[i].m_Cell.CachedTransform.anchoredPosition.y : activeCells[i].m_Cell.CachedTransform.anchoredPosition.x) - targetPosition);
                    if (calcDistance < distance)
                    {
                        closestCell = activeCells[i];
                        distance = calcDistance;
                    }
                }
            }
            return closestCell;
        }

        public void RemoveActiveCell(GARRAREXHandlerCell previousActive)
        {
            if (m_HandlerLayout.ActiveCells.Contains(previousActive))
            {
                m_HandlerLayout.ActiveCells.Remove(previousActive);
            }
        }
        /// <summary>
        /// Returns null with no side effects when the controller has no cell for prefabID and
        /// cellId. Otherwise the cell is parented under the root, tagged with its data index and
        /// this handler, and wrapped with its data; it is not added to ActiveCells here.
        /// </summary>
        public GARRAREXHandlerCell AddNewPrefab(string prefabID, string cellId, int dataIndex)
        {
            var scrollCell = m_Controller.GetScrollCellPrefab(prefabID, cellId);
            if (scrollCell == null)
            {
                return null;
            }
            scrollCell.CachedTransform.SetParent(RootTransform);
            scrollCell.DataIndex    = dataIndex;
            scrollCell.ParentHandler = this;
            scrollCell.CachedTransform.localScale = Vector3.one;
            GARRAREXHandlerCell returnObject = new GARRAREXHandlerCell(scrollCell, m_Controller.GetDataAtIndex(scrollCell.DataIndex), this);
            // The state becomes Created only when the cached view state reports this data index as
            // a new entry.
            if (m_ViewController.CachedViewState.NewDataEntry(scrollCell.DataIndex))
            {
                returnObject.CurrentState = GARRAREXHandlerCell.HandlerCellState.Created;
            }
            return returnObject;
        }

        /// <summary>
        /// Virtual hook that PopulateCellData runs after the controller's own refresh of each cell.
        /// </summary>
        protected virtual void RefreshHandlerCell(GARRAREXHandlerCell activatedCell)
        {
            activatedCell.RefreshCellData();
        }
        
        public void PopulateCellData()
        {
            // Loop through everything and setup the associated cells
            for (int i = 0; i < m_HandlerLayout.ActiveCells.Count; i++)
            {
                m_Controller.ScrollCellRefresh(m_HandlerLayout.ActiveCells[i]);
                RefreshHandlerCell(m_HandlerLayout.ActiveCells[i]);
            }
        }

        /// <summary>
        /// prefabID is compared with each active cell's CellIdentifier; an empty handler returns
        /// false.
        /// </summary>
        public bool CheckValidType(string prefabID)
        {
            var activeCells = m_HandlerLayout.ActiveCells;
            for (int i = 0; i < activeCells.Count; i++)
            {
                if (activeCells[i].m_Cell.CellIdentifier == prefabID)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// The range is stored before the layout steps run, and cells are filled with data before
        /// LayoutActivePrefabs positions them.
        /// </summary>
        public void RefreshViewHandler(int dataIndex, int dataCount)
        {
            m_StartDataIndex = dataIndex;
            DataCount = dataCount;
            m_HandlerLayout.CheckHandlerCells();
            PopulateCellData();
            m_HandlerLayout.LayoutActivePrefabs();
        }
        
        public string GetPrefabIDAtIndex(int index)
        {
            return m_Controller.GetCellPrefabID(index);
        }
        
        public ILKWDScrollData GetDataAtIndex(int index)
        {
            return m_Controller.GetDataAtIndex(index);
        }
        
        // Called When the handler object is to be recycled (put in a pool for use at a later time)
        public virtual void OnRecycle()
        {
            // Kill(true) completes the tween before killing it, so its end state is applied before
            // the reset.
            if (m_AnimationTween != null)
            {
                m_AnimationTween.Kill(true);
            }
            CellIndex                    = 0;
            m_PreviousHandlerPosition    = null;
            m_HandlerLayout.OnRecycle();
            // Zero scale hides the pooled root; in this class only InitViewHandler sets it back to
            // one.
            m_RootTransform.localScale = Vector3.zero;

        }

        //Called when the handler object is to be destroyed
        public void Destroy()
        {
            m_HandlerLayout.OnDestroy();
            if (m_RootTransform != null)
            {
                UnityEngine.Object.Destroy(m_RootTransform.gameObject);
            }
        }

        /// <summary>
        /// LocalDataIndex is used as a position in ActiveCells; indices at or past the end start no
        /// drag.
        /// </summary>
        public void BeginDrag(GARRAREXAbstractScrollCell draggedCell)
        {
            if (m_HandlerLayout.ActiveCells.Count > draggedCell.LocalDataIndex)
            {
                GARRAREXHandlerCell cell = m_HandlerLayout.ActiveCells[draggedCell.LocalDataIndex];
                m_Controller.OnBeginDrag(cell);
            }
        }

        public void FinishDrag()
        {
            m_Controller.OnEndDrag();
        }

        /// <summary>
        /// Marks active cells whose DataIndex is in the inclusive range as Recycled and leaves
        /// others untouched. Range 3..5 over cells 2, 3, 4, 5 marks three and returns false; an
        /// empty handler returns true.
        /// </summary>
        public bool RecycleAllActive(int startIndex, int endIndex)
        {
            bool isRecycled = true;
            for (int i = 0; i < m_HandlerLayout.ActiveCells.Count; i++)
            {
                if (m_HandlerLayout.ActiveCells[i].m_Cell.DataIndex < startIndex ||
                    m_HandlerLayout.ActiveCells[i].m_Cell.DataIndex > endIndex)
                {
                    isRecycled = false;
                    continue;
                }
                m_HandlerLayout.ActiveCells[i].CurrentState = GARRAREXHandlerCell.HandlerCellState.Recycled;
            }

            return isRecycled;
        }
        
        /// <summary>
        /// Each cell is handed to the layout when its state tween completes, or at once if there is
        /// no tween. If there are no active cells, OnComplete is never called.
        /// </summary>
        public void AnimateRecycling(Action<GARRAREXScrollViewHandler> OnComplete)
        {
            for (int i = 0; i < m_HandlerLayout.ActiveCells.Count; i++)
            {
                LogService.Log("Adding recycled cell to list " + m_HandlerLayout.ActiveCells[i].m_Cell.DataIndex);
                m_HandlerLayout.ActiveCells[i].CurrentState = GARRAREXHandlerCell.HandlerCellState.Recycled;
            }

            // Iterates a copy because finishing a cell synchronously calls the layout's
            // RecycleHandlerCell, which may change ActiveCells mid-loop.
            var cellsToRecycle = new List<GARRAREXHandlerCell>(m_HandlerLayout.ActiveCells);
            for (int i = 0; i < cellsToRecycle.Count; i++)
            {
                var recycledCell = cellsToRecycle[i];
                var tween = recycledCell.Animator.AnimateCellState();
                if (tween != null)
                {
                    tween.OnComplete(delegate()
                    {
                        OnCellFinishedRecycle(recycledCell, OnComplete);
                    });
                }
                else
                {
                    OnCellFinishedRecycle(recycledCell, OnComplete);
                }
            }
        }

        
        private void OnCellFinishedRecycle(GARRAREXHandlerCell cell, Action<GARRAREXScrollViewHandler> OnComplete)
        {
            m_HandlerLayout.RecycleHandlerCell(cell);
            LogService.Log("Active count " + m_HandlerLayout.ActiveCells.Count);
            // OnComplete fires whenever a returned cell leaves the active list empty.
            if (m_HandlerLayout.ActiveCells.Count == 0)
            {
                OnComplete(this);
            }
        }
        

            
        #endregion
    }
}
