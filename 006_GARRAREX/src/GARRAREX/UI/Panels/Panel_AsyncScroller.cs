/*
 * Drives two demonstration scrollers, one vertical and one horizontal, each backed by a list of
 * ten generated SingleTestData rows that the scroll data and cell handlers read by index. Cells
 * are bound through a CellHandling delegate and start a drag when selected. DragScrollManager
 * receives the backing list by reference and calls back with the drop index. After a drop, the
 * list is re-sorted by DataIndex; the horizontal path then re-sends its cell information, and the
 * vertical path logs the new order. A coroutine can also append a random batch of rows after a
 * random delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    public class Panel_AsyncScroller : Panel
    {
        [SerializeField] private GARRAREXEnhancedScroller m_SingleScroller;

        [SerializeField] private GARRAREXEnhancedScroller m_SingleScrollerHorizontal;
        
        private List<SingleTestData> m_SingleScrollerData = new List<SingleTestData>();
        private List<SingleTestData> m_SingleHorizScrollerData = new List<SingleTestData>();

        void Start()
        {
            SetupSingleScrollData();
            SetupHorizScrollData();
        }

        private void SetupHorizScrollData()
        {
            // The cell handler is assigned before Reload so that cells built by the reload are
            // bound through it; Reload is given the full row count of ten.
            m_SingleScrollerHorizontal.CellHandling = SingleCellHandlerHoriz;
            for (int i = 0; i < 10; i++)
            {
                m_SingleHorizScrollerData.Add(new SingleTestData(i.ToString(),150f,i,0.5f));
            }
            // Hands the rows to the scroller's data as interface items, while the list itself
            // stays the source that the cell handler indexes.
            m_SingleScrollerHorizontal.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(GARRAREXAbstractScrollData.CastToInterface<SingleTestData>(m_SingleHorizScrollerData));
            
            m_SingleScrollerHorizontal.Reload(m_SingleHorizScrollerData.Count, 0);
        }
        

        private void DragSelectedCellHoriz(EnhancedScrollerCellView dragCell)
        {
            var draggableList = GARRAREXAbstractScrollData.CastToDraggableList<SingleTestData>(m_SingleHorizScrollerData);
            Services.UIManager.DragScrollManager.StartDraggingElement(dragCell, ref draggableList, OnFinishDragItemHoriz);
        }
        
        private void OnFinishDragItemHoriz(int finishIndex)
        {
            m_SingleHorizScrollerData.Sort((a, b) => a.DataIndex.CompareTo(b.DataIndex));
        }
        
        /// <summary>
        /// Binds the cell's text from the row at the same index and wires selection to start a
        /// horizontal drag.
        /// </summary>
        private void SingleCellHandlerHoriz(EnhancedScrollerCellView element, int index)
        {
            (element as DragSingleScrollCell).Initialise(m_SingleHorizScrollerData[index].CellText, DragSelectedHorizCell);
        }

        private void DragSelectedHorizCell(EnhancedScrollerCellView dragCell)
        {
            var draggableList = GARRAREXAbstractScrollData.CastToDraggableList<SingleTestData>(m_SingleHorizScrollerData);
            Services.UIManager.DragScrollManager.StartDraggingElement(dragCell, ref draggableList, OnFinishDragHorizItem);
        }

        private void OnFinishDragHorizItem(int finishIndex)
        {
            // Sorting makes list position follow each row's DataIndex; the cell information is
            // then re-sent so the scroller's data matches the new order.
            m_SingleHorizScrollerData.Sort((a, b) => a.DataIndex.CompareTo(b.DataIndex));
            m_SingleScrollerHorizontal.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(GARRAREXAbstractScrollData.CastToInterface<SingleTestData>(m_SingleHorizScrollerData));
        }
        
        private void SetupSingleScrollData()
        {
            m_SingleScroller.CellHandling = SingleCellHandler;

            for (int i = 0; i < 10; i++)
            {
                m_SingleScrollerData.Add(new SingleTestData(i.ToString(),150f,i, 0.25f));
            }
            m_SingleScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(GARRAREXAbstractScrollData.CastToInterface<SingleTestData>(m_SingleScrollerData));
            
            m_SingleScroller.Reload(m_SingleScrollerData.Count, 0);
        }

        private void RequestAsyncData(Action<int> dataLoadedCallback)
        {
            StartCoroutine(LoadNewData(dataLoadedCallback));
        }

        private IEnumerator LoadNewData(Action<int> datLoadedCallback)
        {
            // Waits a random 1 to 5 seconds, then adds 5 to 9 rows, because the integer Range
            // excludes its upper bound.
            float waitTime = UnityEngine.Random.Range(1f, 5f);
            
            yield return new WaitForSeconds(waitTime);
            
            int dataAmount = UnityEngine.Random.Range(5,10);

            for (int i = 0; i < dataAmount; i++)
            {
                // The second argument grows by 5 per row from 45, for example 80 when i is 7.
                // DataIndex restarts at 0, so it repeats the indices of existing rows.
                m_SingleScrollerData.Add(new SingleTestData(i.ToString(),45f + (i*5),i, 0.5f));
            }
            
            // The callback receives the list's total count, not the number of rows just added.
            datLoadedCallback.AttemptInvoke(m_SingleScrollerData.Count);
        }

        private void DragSelectedCell(EnhancedScrollerCellView dragCell)
        {
            var draggableList = GARRAREXAbstractScrollData.CastToDraggableList<SingleTestData>(m_SingleScrollerData);
            Services.UIManager.DragScrollManager.StartDraggingElement(dragCell, ref draggableList, OnFinishDragItem);
        }
        
        private void OnFinishDragItem(int finishIndex)
        {
            // The same re-sort as the horizontal path, followed by one log line per row showing
            // its position, DataIndex and text.
            m_SingleScrollerData.Sort((a, b) => a.DataIndex.CompareTo(b.DataIndex));
            for (int i = 0; i < m_SingleScrollerData.Count; i++)
            {
                LogService.Log("Sorted[" + i.ToString() + "] - " + m_SingleScrollerData[i].DataIndex.ToString() + " CellText " + m_SingleScrollerData[i].CellText);
            }
        }

        private void SingleCellHandler(EnhancedScrollerCellView element, int index)
        {
            (element as DragSingleScrollCell).Initialise(m_SingleScrollerData[index].CellText, DragSelectedCell);
        }
    }
}
