/*
 * Moves a cell by pointer drag and reorders the list data as it goes. StartDrag hides the real
 * cell, disables scrolling, and shows a semi-transparent dummy holding a clone of the cell. Each
 * UpdateDrag moves the hidden cell by the pointer change since the previous call, converted to
 * reference units. When the cell passes a neighbour or enters another handler, it swaps data
 * through the scroll controller and reloads the view, then places the dummy on the hidden cell.
 * EndDrag destroys the dummy, reshows the cell and re-enables scrolling. DraggedCellDataIndex
 * follows the dragged entry across swaps, so GetValidDragCell can return the same handler cell.
 */
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Framework.Scroller
{
    public class GARRAREXDragHandler
    {
        /// <summary>
        /// Layout units are measured against this 1920 by 1080 reference; UpdateDrag scales pointer
        /// pixels into it.
        /// </summary>
        Vector2 m_ReferenceResolution = new Vector2(1920f, 1080f);

        Vector2 m_ScreenSize;
        GARRAREXScrollViewController m_ViewController;
        bool m_DragEnabled = false;

        /// <summary>
        /// Floating copy shown under the pointer; m_DummyBaseCell is the DragCell on the clone
        /// inside it.
        /// </summary>
        GameObject m_DummyCell;
        DragCell m_DummyBaseCell;

        /// <summary>
        /// The real cell, hidden while dragging but still moved, so the dummy can copy its
        /// position.
        /// </summary>
        GARRAREXHandlerCell m_DraggingCell;
        /// <summary>
        /// Handler currently treated as holding the drag; UpdateDrag moves it to another visible
        /// handler when the cell crosses into one.
        /// </summary>
        GARRAREXScrollViewHandler m_DraggingHandlerParent;
        Vector3 m_PreviousDragPosition = Vector3.zero;
        /// <summary>
        /// Minus one means no drag is active.
        /// </summary>
        public int DraggedCellDataIndex = -1;

        /// <summary>
        /// Snapped screen width divided by the 1920 reference, capped at 1. A 1600 by 1200 screen
        /// snaps to 1440 wide, giving 1 - 480/1920 = 0.75, while 1920 by 1080 or any wider screen
        /// gives 1.
        /// </summary>
        public float LetterboxScale
        {
            get
            {
                return Mathf.Min(1f, 1f - ((m_ReferenceResolution.x - ScreenSize.x) / m_ReferenceResolution.x));
            }
        }

        /// <summary>
        /// Screen size rescaled to height 1080 with the aspect ratio kept: 1600 by 1200 becomes
        /// 1440 by 1080. The cached field is written only when the value differs, and the returned
        /// value is the same either way.
        /// </summary>
        public Vector2 ScreenSize
        {
            get
            {
                Vector2 snappedScreenSize = new Vector2(((m_ReferenceResolution.y / Screen.height) * Screen.width), m_ReferenceResolution.y);
                if (m_ScreenSize != snappedScreenSize)
                {
                    m_ScreenSize = snappedScreenSize;
                }
                return m_ScreenSize;
            }
        }

        public bool DragEnabled
        {
            get
            {
                return m_DragEnabled;
            }
            set
            {
                m_DragEnabled = value;
            }
        }

        public GARRAREXHandlerCell DraggedCell
        {
            get
            {
                return m_DraggingCell;
            }
        }

        public GARRAREXDragHandler(GARRAREXScrollViewController controller)
        {
            m_ViewController = controller;
        }

        public void StartDrag(GARRAREXHandlerCell draggingCell)
        {
            m_DragEnabled = true;
            m_DraggingCell = draggingCell;

            // The dummy lives under the viewport. Its rect is the cell's rect with 10 taken from x
            // and y and 10 added to width and height. Its black image is faded by a CanvasGroup at
            // 0.75 alpha, which also fades the cloned cell placed inside it.
            m_DummyCell = new GameObject("Dummy Drag Cell", typeof(RectTransform));
            m_DummyCell.transform.SetParent(m_ViewController.ScrollController.ViewPort);
            m_DummyCell.SetRect(m_DraggingCell.m_Cell.CachedTransform.rect.x - 10f,
                m_DraggingCell.m_Cell.CachedTransform.rect.y - 10f, m_DraggingCell.m_Cell.CachedTransform.rect.width + 10f, m_DraggingCell.m_Cell.CachedTransform.rect.height + 10f);
            m_DummyCell.AddComponent<GARRAREXImage>().color = Color.black;

            CanvasGroup canvasGroup = m_DummyCell.AddComponent<CanvasGroup>();
            canvasGroup.alpha = 0.75f;

            // A full copy of the cell's GameObject, centred in the dummy; whether it carries a
            // DragCell decides if the drag goes ahead.
            GameObject statsCellGO = GameObject.Instantiate(m_DraggingCell.m_Cell.gameObject);
            statsCellGO.transform.SetParent(m_DummyCell.transform);
            statsCellGO.SetRect(m_DraggingCell.m_Cell.CachedTransform.rect.x,
                m_DraggingCell.m_Cell.CachedTransform.rect.y, m_DraggingCell.m_Cell.CachedTransform.rect.width, m_DraggingCell.m_Cell.CachedTransform.rect.height);
            (statsCellGO.transform as RectTransform).SetAnchor(AnchorPresets.MiddleCenter, false, 0f, 0f);
            m_DummyCell.transform.localScale = Vector3.one;

            m_DummyBaseCell = statsCellGO.GetComponent<DragCell>();

            // Hides the real cell, records the data index to follow across swaps, and disables the
            // scroll rect so pointer moves drive the drag instead of scrolling. Storing the
            // pointer position makes the first UpdateDrag start from a zero delta.
            if (m_DummyBaseCell != null)
            {
                DraggedCellDataIndex = m_DraggingCell.m_Cell.DataIndex;
                m_DummyBaseCell.Dragging = true;
                m_DraggingCell.m_Cell.gameObject.SetActive(false);
                m_DraggingHandlerParent = m_DraggingCell.m_Cell.ParentHandler;
                m_ViewController.EnableScrollRect(false);

                m_PreviousDragPosition = Input.mousePosition;
            }
            else
            {
                LogService.LogError("No drQag cell found!");
                // The parent is set first because EndDrag does nothing unless both the parent and
                // the dragged cell are set; this lets it destroy the dummy and re-enable the
                // scroll rect.
                m_DraggingHandlerParent = m_DraggingCell.m_Cell.ParentHandler;
                EndDrag();
            }
        }

        public GARRAREXHandlerCell GetValidDragCell(int dataIndex, bool inLayout = false)
        {
            // Matches only while a drag is active. Because swaps move DraggedCellDataIndex along,
            // a lookup by the entry's new index still returns the dragged cell, and any other
            // index gets null.
            if (m_DraggingCell != null && dataIndex == DraggedCellDataIndex)
            {
                LogService.Log("LOG-FOUND VALID DRAG DI " + dataIndex + " Dragged DI " + DraggedCellDataIndex + " Actual " + m_DraggingCell.m_Cell.DataIndex);
                return m_DraggingCell;
            }
            return null;
        }

        public void EndDrag()
        {
            // Both fields are needed, so a second call, or a call with no drag running, does
            // nothing. Otherwise it clears the drag state, reshows the cell, re-enables scrolling
            // and sets RefreshView on the controller.
            if (m_DraggingHandlerParent != null && m_DraggingCell != null)
            {
                if (m_DummyCell != null)
                {
                    GameObject.Destroy(m_DummyCell);
                    m_DummyCell = null;
                }

                DraggedCellDataIndex = -1;

                // Re-show
                m_DraggingCell.m_Cell.gameObject.SetActive(true);

                m_DraggingHandlerParent = null;
                m_DragEnabled = false;
                m_ViewController.EnableScrollRect(true);
                m_DraggingCell = null;
                
                m_ViewController.RefreshView = true;
            }
        }

        public void UpdateDrag()
        {
            // Needs a successful StartDrag first, since the code below reads m_DummyCell and
            // m_DummyBaseCell, which only that method sets; once EndDrag has cleared the cell,
            // calls stop here.
            if(m_DraggingCell == null)
            {
                LogService.Log("Drag cell is null");
                return;
            }

            bool isHorizontal = m_ViewController.ScrollController.IsHorizontal;
            Vector3 dragDifference = Input.mousePosition - m_PreviousDragPosition;
            // A move counts as along the scroll axis when its main-axis component is larger in
            // absolute value, and ties count as cross-axis. This picks the handler-change branch
            // or the in-handler reorder branch below.
            bool isMainAxisDrag = isHorizontal ? Mathf.Abs(dragDifference.x) > Mathf.Abs(dragDifference.y) : Mathf.Abs(dragDifference.y) > Mathf.Abs(dragDifference.x);

            Vector3 dragCellPos = m_DraggingCell.m_Cell.CachedTransform.anchoredPosition3D;

            // xDiff is the main-axis delta and yDiff the cross-axis one, whatever the orientation.
            // Pixels become reference units by dividing by the screen extent minus its letterboxed
            // part. Horizontally on 1600 by 1200 (scale 0.75), 12 px gives 1920 * 12 / (1600 -
            // 400) = 19.2; on 1920 by 1080, 12 px gives 12.
            float xDiff = 0f;
            float viewXDiff =  isHorizontal ? Screen.width : Screen.height;
            float remRatioXCorrect = isHorizontal ? m_ReferenceResolution.x : m_ReferenceResolution.y;
            float offBoxedXDiff = viewXDiff * (1f - LetterboxScale);
            xDiff = remRatioXCorrect * ((isHorizontal ? dragDifference.x : dragDifference.y) / (viewXDiff - offBoxedXDiff));

            float yDiff = 0f;
            float viewYDiff = isHorizontal ? Screen.height : Screen.width;
            float remRatioYCorrect = isHorizontal ? m_ReferenceResolution.y : m_ReferenceResolution.x;
            float offBoxedYDiff = viewYDiff * (1f - LetterboxScale);
            // Same conversion on the cross axis: on 1600 by 1200 horizontally, 9 px gives 1080 * 9
            // / (1200 - 300) = 10.8.
            yDiff = remRatioYCorrect * ((isHorizontal ? dragDifference.y : dragDifference.x) / (viewYDiff - offBoxedYDiff));
            // Vertical lists put the main-axis delta on y and the cross-axis delta on x.
            if (isHorizontal)
            {
                dragCellPos.x += xDiff;
                dragCellPos.y += yDiff;
            }
            else
            {
                dragCellPos.y += xDiff;
                dragCellPos.x += yDiff;
            }

            dragCellPos.z = 0;

            m_DraggingCell.m_Cell.CachedTransform.anchoredPosition3D = dragCellPos;

            float halfMainAxisSize = isHorizontal ? m_DraggingCell.m_Cell.CachedTransform.rect.width / 2 : m_DraggingCell.m_Cell.CachedTransform.rect.height / 2;

            if (isMainAxisDrag)
            {
                // Get curernt Handler position
                GARRAREXScrollViewHandler currentDraggingParent = m_DraggingHandlerParent;

                List<GARRAREXScrollViewHandler> visibleHandlers = m_ViewController.VisibleHandlers;
                // Each other visible handler is tested, and a later match overwrites an earlier
                // one, so the last qualifying handler wins. A handler with a lower CellIndex
                // qualifies horizontally when the cell's x minus a quarter of that handler's width
                // is below the handler's x, and vertically when the handler's y is below the
                // cell's y plus half the handler's height. A handler with a higher CellIndex
                // qualifies when the cell's x is greater, or its y is smaller, than the handler's.
                for (int i = 0; i < visibleHandlers.Count; ++i)
                {
                    if (m_DraggingHandlerParent.CellIndex != visibleHandlers[i].CellIndex)
                    {
                        float checkHandlerMainAxis = isHorizontal ? visibleHandlers[i].RootTransform.position.x : visibleHandlers[i].RootTransform.position.y;
                        float dragHandlerParentMainAxis = isHorizontal ? m_DraggingCell.m_Cell.CachedTransform.position.x : m_DraggingCell.m_Cell.CachedTransform.position.y;
                        bool otherDragParentLessThanSelfIndex = visibleHandlers[i].CellIndex < m_DraggingHandlerParent.CellIndex;
                        float halfHandlerCheckSize = isHorizontal ? visibleHandlers[i].RootTransform.rect.width / 4 : visibleHandlers[i].RootTransform.rect.height / 2;

                        bool designateAsCurrentParent = false;

                        if (isHorizontal)
                        {
                            if ((dragHandlerParentMainAxis - halfHandlerCheckSize) < checkHandlerMainAxis && otherDragParentLessThanSelfIndex)
                            {
                                designateAsCurrentParent = true;
                            }
                        }
                        else
                        {
                            if (checkHandlerMainAxis < (dragHandlerParentMainAxis + halfHandlerCheckSize) && otherDragParentLessThanSelfIndex)
                            {
                                designateAsCurrentParent = true;
                            }
                        }

                        if (isHorizontal)
                        {
                            if (dragHandlerParentMainAxis > checkHandlerMainAxis && !otherDragParentLessThanSelfIndex)
                            {
                                designateAsCurrentParent = true;
                            }
                        }
                        else
                        {
                            if (dragHandlerParentMainAxis < checkHandlerMainAxis && !otherDragParentLessThanSelfIndex)
                            {
                                designateAsCurrentParent = true;
                            }
                        }

                        if (designateAsCurrentParent)
                        {
                            // The handler must accept the cell's CellIdentifier, so a cell never
                            // lands in a handler of an unsuitable type.
                            if(visibleHandlers[i].CheckValidType(m_DraggingCell.m_Cell.CellIdentifier))
                            {
                                m_DraggingHandlerParent = visibleHandlers[i];
                            }
                        }
                    }
                }

                // Check for handler change
                if (currentDraggingParent != m_DraggingHandlerParent)
                {
                    // Instead of exact pass to closest cell
                    GARRAREXHandlerCell closestCell = m_DraggingHandlerParent.FindCLosestCell(m_DraggingCell.m_Cell.CachedTransform.anchoredPosition);

                    if (closestCell != null)
                    {
                        int localData = closestCell.m_Cell.LocalDataIndex;
                        int dataIndex = closestCell.m_Cell.DataIndex;

                        DraggedCellDataIndex = closestCell.m_Cell.DataIndex;

                        m_ViewController.ScrollController.SwapData(m_DraggingCell.m_Cell.DataIndex, closestCell.m_Cell.DataIndex);
                        currentDraggingParent.RemoveActiveCell(m_DraggingCell);
                        m_ViewController.ReloadViewState();
                    }
                    else
                    {
                        LogService.LogError("No cell foudn in handler to swap!");
                    }
                }
            }
            else
            {
                // Cross-axis drags reorder within the current handler. The same half-handler
                // offset is added to both the cell and the drag position, so it does not change
                // the comparisons.
                List<GARRAREXHandlerCell> activeCells = m_DraggingHandlerParent.HandlerLayout.ActiveCells;
                bool hasHandlerChanged = false;
                int draggedDataIndex = m_DraggingCell.m_Cell.DataIndex;

                float halfMainAxixHandlerSize = isHorizontal ? m_DraggingCell.ParentViewHandler.RootTransform.rect.height / 2 : m_DraggingCell.ParentViewHandler.RootTransform.rect.width / 2;

                for(int i = 0; i < activeCells.Count; ++i)
                {
                    bool dataSwap = false;

                    int checkDataIndex = activeCells[i].m_Cell.LocalDataIndex;
                    int dragDataIndex = m_DraggingCell.m_Cell.LocalDataIndex;
                    float halfMainAxisCellSize = isHorizontal ? activeCells[i].m_Cell.CachedTransform.rect.height / 2 : activeCells[i].m_Cell.CachedTransform.rect.width / 2;
                    Vector3 handlerPos = activeCells[i].m_Cell.CachedTransform.localPosition;
                    float handlerPosYCorrect = ((isHorizontal ? handlerPos.y : handlerPos.x) + halfMainAxixHandlerSize);
                    // The threshold moves half a cell against the drag direction: moving positive,
                    // a neighbour at 100 with half size 40 gives 60, so a dragged position of 65
                    // passes it.
                    float handlerCheckYDir = yDiff > 0 ? halfMainAxisCellSize : -halfMainAxisCellSize;
                    handlerPosYCorrect = handlerPosYCorrect - handlerCheckYDir;
                    float dragPositionYCorrect = (isHorizontal ? m_DraggingCell.m_Cell.gameObject.transform.localPosition.y : m_DraggingCell.m_Cell.gameObject.transform.localPosition.x) + halfMainAxixHandlerSize;

                    if (activeCells[i].m_Cell == m_DraggingCell.m_Cell)
                    {
                    }
                    else
                    {
                        // A swap needs the position test and the index order together. Moving
                        // positive swaps only with a cell the dragged one is after (horizontal) or
                        // before (vertical) in local order; moving negative uses the reverse
                        // order. A neighbour already on the correct side is left alone.
                        if (dragPositionYCorrect > handlerPosYCorrect && yDiff > 0)
                        {
                            if(isHorizontal ? dragDataIndex > checkDataIndex : dragDataIndex < checkDataIndex)
                            {
                                dataSwap = true;
                            }
                        }

                        if(dragPositionYCorrect < handlerPosYCorrect && yDiff < 0)
                        {
                            if(isHorizontal ? dragDataIndex < checkDataIndex : dragDataIndex > checkDataIndex)
                            {
                                dataSwap = true;
                            }
                        }

                        if (dataSwap)
                        {
                            // Afterwards the dragged entry is tracked at the index of the cell it
                            // swapped with, so later swaps in this pass and GetValidDragCell use
                            // that index. Several swaps can happen in one call, but the view
                            // reloads only once, after the loop.
                            m_ViewController.ScrollController.SwapData(activeCells[i].m_Cell.DataIndex, draggedDataIndex);
                            draggedDataIndex = activeCells[i].m_Cell.DataIndex;
                            DraggedCellDataIndex = draggedDataIndex;
                            hasHandlerChanged = true;
                        }
                    }
                }

                if(hasHandlerChanged)
                {
                    m_ViewController.ReloadViewState();
                }
            }

            // Stored after both branches so the next call measures only new movement.
            m_PreviousDragPosition = Input.mousePosition;

            // The dummy is placed on the hidden real cell and then shifted along the main axis by
            // the offset CheckDraggingScroll returns for the dummy's local position.
            m_DummyCell.transform.position = m_DraggingCell.m_Cell.transform.position;

            m_DummyBaseCell.ParentHandler = m_DraggingCell.m_Cell.ParentHandler;

            Vector3 dummyCellTransform = m_DummyCell.transform.localPosition;

            float dummyPosition = isHorizontal ? dummyCellTransform.x : dummyCellTransform.y;
            float checkOffestOfDrag = m_ViewController.ScrollRect.CheckDraggingScroll(dummyPosition);

            if (isHorizontal)
            {
                dummyCellTransform.x += checkOffestOfDrag;
            }
            else
            {
                dummyCellTransform.y += checkOffestOfDrag;
            }
            m_DummyCell.transform.localPosition = dummyCellTransform;
        }
    }
}
