/*
 * Drives a test panel with two scrollers, a single-column list and a grid, and offers checks that
 * compare what each scroller currently shows with the data lists it was filled from. Pressing the
 * load button builds 50 entries for each list, registers them with the scroller's data object and
 * reloads. The CellHandling callbacks then fill each cell view from the same list by index. The
 * checks read the scrollers' active cell views and expect them in data order, so they only give
 * meaningful results after loading. ScrollAndCheckData moves the single scroller by pixel offsets
 * and checks the cells brought into view.
 */
using UnityEngine;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using System;

namespace GARRAREX.UI.Panels
{
    public class Panel_Stabilisation_ScrollList : Panel
    {
        //Grid scroller
        [SerializeField]
        GARRAREXEnhancedScroller m_GridScroller;

        /// <summary>
        /// Holds 50 entries after loading. Every fourth one (indices 0, 4 ... 48) is a title, which
        /// gives 13 titles and 37 items.
        /// </summary>
        List<GridStabilityTestdata> m_GridScrollerData = new List<GridStabilityTestdata>();

        //Single Scroller
        [SerializeField]
        GARRAREXEnhancedScroller m_SingleScroller;

        /// <summary>
        /// Each entry is built with the value 45 + index*5, which ScrollAndCheckData sums as a
        /// pixel distance when it scrolls.
        /// </summary>
        List<SingleStabilityTestData> m_SingleScrollerData = new List<SingleStabilityTestData>();

        [SerializeField]
        GARRAREXButton m_BackButton;

        [SerializeField]
        GARRAREXButton m_LoadScrollerButton;

        public void ReloadKeepPosition(bool gridScroller)
        {
            if (gridScroller)
                m_GridScroller.ReloadKeepPosition(m_GridScrollerData.Count);
            else
                m_SingleScroller.ReloadKeepPosition(m_SingleScrollerData.Count);
        }

        public void StartScrollPresentationTest(Action<bool> result)
        {
            StartCoroutine(ScrollAndCheckData(result));
        }

        /// <summary>
        /// Jumps to a random cell, scrolls up by the size of the five cells before it and checks
        /// them. It then jumps back, scrolls down by the size of five cells from the start and
        /// checks again. result gets true only if both checks pass. Each wait to the end of the
        /// frame lets the scroller lay out its views before the position is read or the cells are
        /// checked.
        /// </summary>
        public System.Collections.IEnumerator ScrollAndCheckData(Action<bool> result)
        {
            int randomScroll = ScrollToRandomCell(false);

            yield return new WaitForEndOfFrame();

            float startPixelHeight = m_SingleScroller.EnhancedScrollerComponent.ScrollPosition;

            int scrollUpIndex = randomScroll - 5;

            float scrollUpDistance = 0;

            for(int i = 0; i < 5; ++i)
            {
                // Sums the value each entry was built with. For example, randomScroll 10 gives
                // indices 5 to 9, and 5*45 + 5*(5+6+7+8+9) = 400 pixels.
                scrollUpDistance += 45 + (scrollUpIndex + i) * 5;
            }

            m_SingleScroller.EnhancedScrollerComponent.ScrollPosition = startPixelHeight - scrollUpDistance;

            yield return new WaitForEndOfFrame();

            bool scrollUpValid = CheckSingleScrollDataMatches(scrollUpIndex);
            
            // Returns to the random cell so the downward move starts from the same place as
            // startPixelHeight.
            m_SingleScroller.JumpToData(randomScroll);

            yield return new WaitForEndOfFrame();

            int scrollDownIndex = randomScroll + 5;

            float scrollDownDistance = 0;

            for (int i = 0; i < 5; ++i)
            {
                // Covers the five cells from randomScroll onward. For 10 that is indices 10 to 14,
                // so 225 + 5*60 = 525 pixels, and cell 15 should then be first.
                scrollDownDistance += 45 + (randomScroll + i) * 5;
            }

            m_SingleScroller.EnhancedScrollerComponent.ScrollPosition = startPixelHeight + scrollDownDistance;

            yield return new WaitForEndOfFrame();

            bool scrollDownValid = CheckSingleScrollDataMatches(scrollDownIndex);

            result(scrollUpValid && scrollDownValid);
        }

        public int ScrollToRandomCell(bool gridScroller)
        {
            // Random.Range with int bounds excludes the maximum, so with 50 entries the index is 5
            // to 43. This leaves at least five entries before it and keeps randomScroll + 5 inside
            // the list.
            int randIndex = UnityEngine.Random.Range(5, gridScroller? m_GridScrollerData.Count - 6: m_SingleScrollerData.Count - 6);

            if (gridScroller)
                m_GridScroller.JumpToData(randIndex);
            else
                m_SingleScroller.JumpToData(randIndex);

            return randIndex;
        }

        /// <summary>
        /// Pairs the i-th active cell view with entry startingIndex + i. A null view is skipped but
        /// still advances the data index. The loop stops without failing once the data runs out,
        /// and identifiers are compared only when the entry has one.
        /// </summary>
        public bool CheckSingleScrollDataMatches(int startingIndex)
        {
            var scrollerCells = m_SingleScroller.ActiveCellViews;

            for (int i = 0; i < scrollerCells.Count; ++i)
            {
                if (scrollerCells[i] == null)
                    continue;

                if (startingIndex + i >= m_SingleScrollerData.Count)
                    break;

                string expected = m_SingleScrollerData[startingIndex + i].CellText;
                string identExpected = m_SingleScrollerData[startingIndex + i].CellIdentifier;

                string ident = scrollerCells[i].cellIdentifier;
                string actual = (scrollerCells[i] as SingleScrollCell).CellText;

                if (!string.IsNullOrEmpty(identExpected) && !ident.Equals(identExpected))
                    return false;

                if (!actual.Equals(expected))
                    return false;
            }

            return true;
        }

        public bool CheckScrollerExeutionOrder()
        {
            var scrollerCells = m_SingleScroller.ActiveCellViews;

            for (int i = 0; i < scrollerCells.Count; ++i)
            {
                if (!(scrollerCells[i] as SingleScrollCell).CheckScriptExecutionOrder())
                    return false;
            }

            return true;
        }

        public bool CheckGridScrollDataMatches(int startingIndex)
        {
            var scrollerCells = m_GridScroller.ActiveCellViews;

            // Starts at the first entry of the row that holds startingIndex, since each active
            // view is a whole row. cellCount keeps counting across rows, so each row continues
            // from where the previous one ended.
            int cellIdx = m_GridScroller.ScrollData<GARRAREXGridScrollData>().StartOfRowIndex(startingIndex);
            int cellCount = 0;
            for (int i = 0; i < scrollerCells.Count; ++i)
            {
                if (scrollerCells[i] == null)
                    continue;

                EnhancedGridCell gridCell = scrollerCells[i] as EnhancedGridCell;

                string templateIdentifier = m_GridScroller.ScrollData<GARRAREXGridScrollData>().TemplateCellIdentifier(cellIdx + cellCount);

                var gridCells = gridCell.GetGridCells(templateIdentifier);

                int currentGridCell = cellIdx + cellCount;

                for (int j = 0; j < gridCells.Count; ++j)
                {
                    int active = currentGridCell + j;

                    if (m_GridScrollerData.Count <= active)
                        break;

                    string expected = m_GridScrollerData[active].CellText;
                    string identExpected = m_GridScrollerData[active].CellIdentifier;

                    string ident = gridCells[j].cellIdentifier;
                    // Title and item cells are different types, so the cast follows the
                    // identifier.
                    string actual = ident == "GridTitle" ? (gridCells[j] as GridTitleCell).CellText : (gridCells[j] as GridItemCell).CellText;

                    if (!ident.Equals(identExpected))
                        return false;

                    if (!actual.Equals(expected))
                        return false;

                    ++cellCount;
                }
            }

            return true;
        }

        /// <summary>
        /// Fails only when a scroller has an empty-list object, shows no cell views and that object
        /// is inactive. A scroller without such an object passes.
        /// </summary>
        public bool CheckEmptyListInfo()
        {
            if (m_SingleScroller.EmptyListInfo != null)
            {
                if(m_SingleScroller.ActiveCellViews.Count <= 0 && !m_SingleScroller.EmptyListInfo.activeSelf)
                {
                    return false;
                }
            }

            if (m_GridScroller.EmptyListInfo != null)
            {
                if (m_GridScroller.ActiveCellViews.Count <= 0 && !m_GridScroller.EmptyListInfo.activeSelf)
                {
                    return false;
                }
            }

            return true;
        }

        public bool TestSingleDataSample()
        {
            return true;
        }

        public bool CheckGridTemplateCells()
        {
            return m_GridScroller.TemplateCellCount > 0;
        }

        public bool CheckSingleTemplateCells()
        {
            return m_SingleScroller.TemplateCellCount > 0;
        }

        public bool CheckGridScroller()
        {
            return m_GridScroller.ActiveCellViews.Count > 0;
        }

        public bool CheckSingleScroller()
        {
            return m_SingleScroller.ActiveCellViews.Count > 0;
        }

        void TestScrollerTest()
        {
            int randomIndex = ScrollToRandomCell(false);

            StartCoroutine(DelayScrolling(randomIndex));
        }

        /// <summary>
        /// Waits for the frame to end so the jump is laid out before the cells are compared.
        /// </summary>
        System.Collections.IEnumerator DelayScrolling(int scrollIdx)
        {
            yield return new WaitForEndOfFrame();

            var status = CheckSingleScrollDataMatches(scrollIdx);
        }

        /// <summary>
        /// Scroll data is not built here. The lists stay empty until the load button calls
        /// SetupScrollListData.
        /// </summary>
        void Start()
        {
            m_BackButton.AddPersistentListener(OnBack);
            m_LoadScrollerButton.AddPersistentListener(SetupScrollListData);
        }

        /// <summary>
        /// Replaces this panel with the main stabilisation panel.
        /// </summary>
        void OnBack()
        {
            Services.UIManager.Pop(this);
            Services.UIManager.Push<Panel_Stabilisation>();
        }

        /// <summary>
        /// The lists are not cleared first, so a second call appends another 50 entries to each and
        /// reloads with 100.
        /// </summary>
        public void SetupScrollListData()
        {
            SetupGridData();
            SetupSingleScrollData();
        }

        void SetupSingleScrollData()
        {
            // Assigned before the data is registered and Reload runs, so the handler is in place
            // for the views the reload shows.
            m_SingleScroller.CellHandling = SingleCellHandler;


            for (int i = 0; i < 50; ++i)
            {
                m_SingleScrollerData.Add(new SingleStabilityTestData("Single Item[" + i + "]", 45 + i*5));
            }

            m_SingleScroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(GARRAREXAbstractScrollData.CastToInterface(m_SingleScrollerData));
            m_SingleScroller.Reload(m_SingleScrollerData.Count);
        }

        void SetupGridData()
        {

            m_GridScroller.CellHandling = CellHandling;

            for (int i = 0; i < 50; ++i)
            {
                GridStabilityTestdata data = (i % 4 == 0) ? new TitleGridData("Title[" + i + "]") : new ItemGridData("Item[" + i + "]");
                m_GridScrollerData.Add(data);
            }

            m_GridScroller.ScrollData<GARRAREXGridScrollData>().AddCellInformation(GARRAREXAbstractScrollData.CastToInterface(m_GridScrollerData));
            m_GridScroller.Reload(m_GridScrollerData.Count);
        }

        /// <summary>
        /// index points into m_GridScrollerData, and the identifier decides whether the view is a
        /// title cell or an item cell.
        /// </summary>
        void CellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView element, int index)
        {
            if (element.cellIdentifier == "GridTitle")
            {
                (element as GridTitleCell).Initialise(m_GridScrollerData[index].CellText);
            }
            else
            {
                (element as GridItemCell).Initialise(m_GridScrollerData[index].CellText);
            }
        }

        void SingleCellHandler(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView element, int index)
        {
            (element as SingleScrollCell).Initialise(m_SingleScrollerData[index].CellText);
        }
    }
}
