/*
 * Keeps the cell views shown by one scroll view handler in step with its data, and places them on
 * screen. CheckHandlerCells runs first. It renumbers the current cells, sets aside cells whose
 * data entries were removed, and reuses or creates a cell for each data entry. It returns the rest
 * to the scroll controller's pool, letting removal animations finish first. LayoutActivePrefabs
 * then sizes and positions the resulting ActiveCells across the handler's width and starts each
 * cell's state animation. Both share _recycledCellIdxList, which links a data index whose old cell
 * is still animating out to the new cell that must stay hidden until that animation ends.
 */
using GARRAREX.UI.Framework.Scroller;

using System;
using System.Collections.Generic;

using Cysharp.Text;

using UnityEngine;
using DG.Tweening;

namespace GARRAREX.UI.Framework.Scroller
{
    public class GARRAREXViewHandlerLayout
    {
        /// <summary>
        /// Source of every data, size, drag and pool lookup made here; both public passes read it
        /// on each call.
        /// </summary>
        private readonly GARRAREXScrollViewHandler _parentHandler;

        /// <summary>
        /// Held in on-screen order, so position i stands for data index StartDataIndex + i;
        /// CheckHandlerCells swaps in a new list instead of editing this one in place.
        /// </summary>
        public List<GARRAREXHandlerCell> ActiveCells
        {
            get;
            private set;
        } = new();

        /// <summary>
        /// Cells marked Recycled during one CheckHandlerCells call; filled and emptied within that
        /// call.
        /// </summary>
        private readonly List<GARRAREXHandlerCell> _recycledCells = new();
        /// <summary>
        /// Keyed by the data index of a cell whose removal animation is still running; the value
        /// starts as null and is set by LayoutActivePrefabs to the new cell placed at that index.
        /// </summary>
        private readonly Dictionary<int, GARRAREXHandlerCell> _recycledCellIdxList = new();

        public GARRAREXViewHandlerLayout(GARRAREXScrollViewHandler parentHandler)
        {
            _parentHandler = parentHandler;
        }

        public void OnDestroy() { }

        /// <summary>
        /// Drops all pending animation links before returning every active cell to the pool, so no
        /// hidden cell is waited on afterwards.
        /// </summary>
        public void OnRecycle()
        {
            if (_recycledCellIdxList.Count > 0) LogService.Log($"On Recycle on recycle");
            _recycledCellIdxList.Clear();

            RecycleActiveCells();
        }

        private void RecycleActiveCells()
        {
            foreach (var activeCell in ActiveCells)
            {
                RecycleHandlerCell(activeCell);
            }
            // Clear out all active cells
            ActiveCells.Clear();
        }

        /// <summary>
        /// Before pooling, a cell whose index has a pending link shows the cell that was hidden at
        /// that index again, at full scale, and ends the link; then the cell resets itself and goes
        /// back to the controller's pool.
        /// </summary>
        public void RecycleHandlerCell(GARRAREXHandlerCell cell)
        {
            // Only true when this cell finished a removal animation started in CheckHandlerCells,
            // or a leftover cell shares such an index.
            if (_recycledCellIdxList.ContainsKey(cell.m_Cell.DataIndex))
            {
                if (_recycledCellIdxList[cell.m_Cell.DataIndex] != null && _recycledCellIdxList[cell.m_Cell.DataIndex].m_Cell != null)
                {
                    _recycledCellIdxList[cell.m_Cell.DataIndex].m_Cell.gameObject.SetActive(true);
                    _recycledCellIdxList[cell.m_Cell.DataIndex].m_Cell.transform.localScale = Vector3.one;
                }
                _recycledCellIdxList.Remove(cell.m_Cell.DataIndex);
            }
            cell.m_Cell.OnRecycle();
            _parentHandler.ScrollController.RecycleScrollPrefab(cell.m_Cell);
        }

        /// <summary>
        /// Rebuilds the active list for the current data window; cells with the same CellIdentifier
        /// are reused in order, and only missing ones are created.
        /// </summary>
        public void CheckHandlerCells()
        {
            var allActiveCells = new List<GARRAREXHandlerCell>();
            // Renumbering first makes every index unique, which the later dictionary Add relies on
            // when two removed cells could otherwise collide.
            for (var i = 0; i < ActiveCells.Count; i++)
            {
                ActiveCells[i].m_Cell.DataIndex = _parentHandler.StartDataIndex + i;
            }
            // The dragged cell is kept out of matching and recycling; it is pulled back in only at
            // its own data index below.
            var draggedCell = _parentHandler.ViewController.DragHandler?.DraggedCell;
            if (draggedCell != null)
            {
                ActiveCells.Remove(draggedCell);
            }
            // Check for recycle cells first
            foreach (var cell in ActiveCells)
            {
                // Remove cells that are no longer displayed
                if (_parentHandler.ViewController.CachedViewState.RemovedDataEntry(cell.m_Cell.DataIndex))
                {
                    // The state is set before the animation is asked for later, so
                    // AnimateCellState sees the Recycled state.
                    cell.CurrentState = GARRAREXHandlerCell.HandlerCellState.Recycled;
                    _recycledCells.Add(cell);
                }
            }

            // Removed after the loop because a list can't be changed while it is being enumerated.
            foreach (GARRAREXHandlerCell recycledCell in _recycledCells)
            {
                ActiveCells.Remove(recycledCell);
            }

            // Starts the name counter above every cell that existed, e.g. 4 active plus 1 removed
            // gives names ending in _5, _6 and so on for new cells.
            var newId = ActiveCells.Count + _recycledCells.Count;

            // Update active cells with DataIndex
            for (var tempDataIndex = 0; tempDataIndex < _parentHandler.DataCount; tempDataIndex++)
            {
                var newDataIndex = _parentHandler.StartDataIndex + tempDataIndex;
                var handlerCellInfo = _parentHandler.GetDataAtIndex(newDataIndex);
                GARRAREXHandlerCell newHandlerCell;

                // Pull in our dragged cell if it exists at the dataIndex
                if (_parentHandler.ViewController.DragHandler != null && _parentHandler.ViewController.DragHandler.DraggedCellDataIndex == newDataIndex)
                {
                    // The dragged cell keeps its identity and is moved back under the handler's
                    // root, so it stays in the list while being dragged.
                    newHandlerCell = _parentHandler.ViewController.DragHandler.DraggedCell;
                    newHandlerCell.m_Cell.DataIndex = newDataIndex;

                    // Reparenting and resetting ParentHandler are needed because the drag may have
                    // moved the cell to another parent or handler.
                    newHandlerCell.m_Cell.transform.SetParent(_parentHandler.RootTransform);
                    newHandlerCell.m_Cell.ParentHandler = _parentHandler;
                }
                else
                {
                    var tempPrefabID = _parentHandler.GetPrefabIDAtIndex(newDataIndex);

                    // Find an existing prefab to pull in
                    var idx = -1;
                    // Takes the first active cell of the same prefab type; a cell of another type
                    // is never reused for this entry.
                    for (var i = 0; i < ActiveCells.Count; i++)
                    {
                        if (ActiveCells[i].m_Cell.CellIdentifier.Equals(tempPrefabID))
                        {
                            idx = i;
                            break;
                        }
                    }
                    if (idx > -1)
                    {
                        // Use the existing transform
                        newHandlerCell = ActiveCells[idx];
                        newHandlerCell.m_Cell.DataIndex = newDataIndex;
                        // Removing it prevents a second data entry from claiming the same cell;
                        // whatever is left over is recycled afterwards.
                        ActiveCells.RemoveAt(idx);
                    }
                    else
                    {
                        // Grab or create a new prefab
                        newHandlerCell = _parentHandler.AddNewPrefab(tempPrefabID, _parentHandler.CellIndex + "_" + newId, newDataIndex);
                        newId++;
                    }
                }
                newHandlerCell.SetData(handlerCellInfo);
                allActiveCells.Add(newHandlerCell);
            }
            // Clear any left over ActiveCells
            RecycleActiveCells();

            // By now every link from the last pass should have been resolved by
            // RecycleHandlerCell; any leftovers are reported and then dropped.
            if (_recycledCellIdxList.Count > 0)
            {
                LogService.LogError("Cells cells haven't been re-cycled.");
            }
            // Clear recycled cells as they are being recycled
            _recycledCellIdxList.Clear();

            foreach (var recycledCell in _recycledCells)
            {
                // A returned tween delays pooling until it completes; the index is reserved so a
                // new cell laid out there stays hidden until then.
                var animation = recycledCell.Animator.AnimateCellState();
                if (animation != null)
                {
                    _recycledCellIdxList.Add(recycledCell.m_Cell.DataIndex, null);
                    animation.OnComplete(() => RecycleHandlerCell(recycledCell));
                }
                else
                {
                    RecycleHandlerCell(recycledCell);
                }
            }
            _recycledCells.Clear();

            // Check New cells
            foreach (var cell in allActiveCells)
            {
                // New entries take the Created state; a reused cell whose index moved takes
                // ChangedIndex; all others keep their current state.
                if (_parentHandler.ViewController.CachedViewState.NewDataEntry(cell.m_Cell.DataIndex))
                {
                    cell.CurrentState = GARRAREXHandlerCell.HandlerCellState.Created;
                }
                else
                {
                    if (cell.m_Cell.DataIndexChanged)
                    {
                        cell.CurrentState = GARRAREXHandlerCell.HandlerCellState.ChangedIndex;
                    }
                }
            }
            // From here on, ActiveCells holds exactly one cell per data entry, in data order.
            ActiveCells = allActiveCells;
        }

        /// <summary>
        /// Call after CheckHandlerCells. Cells are placed one after another along the running axis,
        /// with free space shared out by the controller's Anchor setting.
        /// </summary>
        public void LayoutActivePrefabs()
        {
            var prefabs = ActiveCells;

            // Position all of the prefabs
            float spacing = 0;
            var size = _parentHandler.Size;
            var prefabSizes = new List<Vector2>();
            float calculatedSize = 0;
            // Sums the widths plus MinSpacing between inner cells only; e.g. three 200-wide cells
            // with MinSpacing 10 give 200+200+10+200 = 610.
            for (var i = 0; i < prefabs.Count; i++)
            {
                var currSize = _parentHandler.ScrollController.CalculatedCellSize(prefabs[i].m_Cell.DataIndex);
                prefabSizes.Add(currSize);
                calculatedSize += currSize.x;
                if (i > 0 && i < prefabs.Count - 1)
                {
                    // The first and last have half of the space left
                    calculatedSize += _parentHandler.ScrollController.MinSpacing;
                }
            }
            // With a 1000-wide view and the 610 above, difference is 390; half becomes 390/3/2 =
            // 65, then 65 + 65/3 ≈ 86.7.
            var difference = (size.x - calculatedSize);
            float half = difference / prefabs.Count / 2;
            if (prefabs.Count > 1)
            {
                half += half / prefabs.Count;
            }

            // A MaxSpacing of zero or less means no upper limit on the gap.
            if (half > _parentHandler.ScrollController.MaxSpacing && _parentHandler.ScrollController.MaxSpacing > 0)
            {
                half = _parentHandler.ScrollController.MaxSpacing;
            }

            // The pivot spreads the free space: 0 puts cells at the start, 0.5 centres them, 1
            // pushes them to the end.
            var pivot = GetPivot();
            var stretchHeight = _parentHandler.ScrollController.Anchor == GARRAREXScrollListController.HandlerAnchor.StretchAll || _parentHandler.ScrollController.Anchor == GARRAREXScrollListController.HandlerAnchor.StretchHeight;
            for (var i = 0; i < prefabs.Count; i++)
            {
                var currTransform = prefabs[i].m_Cell.CachedTransform;
                var prefabSize = prefabSizes[i];

                var width = Mathf.Min(prefabSize.x, size.x);
                var height = stretchHeight ? size.y : Mathf.Min(prefabSize.y, size.y);

                // SpaceEvenly uses the per-gap value; other anchors shift the whole row by pivot.x
                // of the free space once.
                var xOffsetInc = _parentHandler.ScrollController.Anchor == GARRAREXScrollListController.HandlerAnchor.SpaceEvenly ? half : (pivot.x * difference);
                var yOffset = (pivot.y * (size.y - height));
                if (_parentHandler.ScrollController.Anchor == GARRAREXScrollListController.HandlerAnchor.StretchWidth ||
                    _parentHandler.ScrollController.Anchor == GARRAREXScrollListController.HandlerAnchor.StretchAll)
                {
                    // Stretch width proportionally, leaving room for the spacing
                    width = (size.x * (width / calculatedSize)) - _parentHandler.ScrollController.MinSpacing;
                    // Stretched cells already fill the width, so no leading offset is added.
                    xOffsetInc = 0;
                }
                if (_parentHandler.ScrollController.Anchor == GARRAREXScrollListController.HandlerAnchor.StretchHeight ||
                    _parentHandler.ScrollController.Anchor == GARRAREXScrollListController.HandlerAnchor.StretchAll)
                {
                    yOffset = 0;
                }

                // A cell at the dragged index copies the dragged cell's position, so the layout
                // does not pull it away from the pointer.
                if (_parentHandler.ViewController.DragHandler != null && _parentHandler.ViewController.DragHandler.DraggedCellDataIndex == prefabs[i].m_Cell.DataIndex)
                {
                    prefabs[i].m_Cell.CachedTransform.anchoredPosition = _parentHandler.ViewController.DragHandler.DraggedCell.m_Cell.CachedTransform.anchoredPosition;
                }
                else
                {
                    // For horizontal scrolling the axes swap: the running offset is applied from
                    // the Top edge and the cross offset from the Left edge.
                    if (_parentHandler.ScrollController.IsHorizontal)
                    {
                        currTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, yOffset, height);
                        currTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, xOffsetInc + spacing, width);
                    }
                    else
                    {
                        currTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, xOffsetInc + spacing, width);
                        currTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, yOffset, height);
                    }
                }

                // Placement includes the width and MinSpacing even for the dragged cell, so the
                // cells after it keep their slots.
                spacing += width + _parentHandler.ScrollController.MinSpacing;
                if (_parentHandler.ScrollController.Anchor == GARRAREXScrollListController.HandlerAnchor.SpaceEvenly)
                {
                    spacing += half;
                }
                // A cell with no recorded position gets one a full view width to the right; this
                // is in place when AnimateCellState runs just below.
                if (!prefabs[i].PreviousPosition.HasValue)
                {
                    prefabs[i].PreviousPosition = currTransform.anchoredPosition + new Vector2(size.x, 0);
                }

                // The old cell at this index is still animating out, so the new one is hidden and
                // stored until RecycleHandlerCell shows it again.
                if (_recycledCellIdxList.ContainsKey(prefabs[i].m_Cell.DataIndex))
                {
                    LogService.Log($"Animating recycling naughty list {prefabs[i].m_Cell.DataIndex} CellName {prefabs[i].m_Cell.gameObject.name}");
                    prefabs[i].m_Cell.gameObject.SetActive(false);
                    _recycledCellIdxList[prefabs[i].m_Cell.DataIndex] = prefabs[i];
                }
                else
                {
                    // Killing the running tween first prevents two animations from driving the
                    // same cell at once.
                    if (prefabs[i].CurrentAnimation != null)
                    {
                        prefabs[i].CurrentAnimation.Kill();
                    }
                    prefabs[i].CurrentAnimation = prefabs[i].Animator.AnimateCellState();
                    prefabs[i].CurrentState = GARRAREXHandlerCell.HandlerCellState.None;
                }
                // Stored after the animation starts, so the next layout pass starts from where
                // this pass placed the cell.
                prefabs[i].PreviousPosition = currTransform.anchoredPosition;
                var transformPos = prefabs[i].m_Cell.CachedTransform.anchoredPosition3D;
                // Depth is reset to zero so that cells moved between parents stay on the UI plane.
                transformPos.z = 0;
                prefabs[i].m_Cell.CachedTransform.anchoredPosition3D = transformPos;
            }
        }

        /// <summary>
        /// Maps each Anchor value to a pivot whose y grows downward from the top edge, matching the
        /// Top inset used in layout; unknown anchors centre.
        /// </summary>
        private Vector2 GetPivot()
        {
            var returnValue = Vector2.zero;

            returnValue = _parentHandler.ScrollController.Anchor switch
            {
                GARRAREXScrollListController.HandlerAnchor.UpperLeft => new Vector2(0f, 0f),
                GARRAREXScrollListController.HandlerAnchor.UpperCenter => new Vector2(0.5f, 0f),
                GARRAREXScrollListController.HandlerAnchor.UpperRight => new Vector2(1f, 0f),
                GARRAREXScrollListController.HandlerAnchor.MiddleLeft => new Vector2(0f, 0.5f),
                GARRAREXScrollListController.HandlerAnchor.MiddleCenter => new Vector2(0.5f, 0.5f),
                GARRAREXScrollListController.HandlerAnchor.MiddleRight => new Vector2(1f, 0.5f),
                GARRAREXScrollListController.HandlerAnchor.LowerLeft => new Vector2(0f, 1f),
                GARRAREXScrollListController.HandlerAnchor.LowerCenter => new Vector2(0.5f, 1f),
                GARRAREXScrollListController.HandlerAnchor.LowerRight => new Vector2(1f, 1f),
                GARRAREXScrollListController.HandlerAnchor.SpaceEvenly => new Vector2(1f, 0.5f),
                _ => new Vector2(0.5f, 0.5f),
            };
            // Horizontal lists swap the axes in layout, so the pivot is swapped too, e.g.
            // UpperRight (1,0) becomes (0,1).
            if (_parentHandler.ScrollController.IsHorizontal)
            {
                returnValue = new Vector2(returnValue.y, returnValue.x);
            }
            return returnValue;
        }

    }
}
