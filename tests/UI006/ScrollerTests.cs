/*
 * Checks how an EnhancedScroller fed by an EnhancedScrollerDataProvider shows and recycles cells
 * as it scrolls and reloads. It also checks the best-fit column count of a GARRAREX grid, whose
 * private fields are set by reflection, and the layout that SimpleAspectRatio computes.
 * RowCell.Setup writes each row's text and records its cell in the shared s_SetUp set, so the
 * set's size counts the distinct cell objects the scroller has used.
 */
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using Norravik.Utils.EnhancedScrollerExtension;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI006
{
    [Collection("Engine")]
    public class ScrollerTests
    {
        /// <summary>
        /// Every cell view that has had Setup called on it. Because this is a set, a recycled cell
        /// that is set up again is counted once. The field is static, so the test clears it before
        /// it loads any data.
        /// </summary>
        static readonly HashSet<EnhancedScrollerCellView> s_SetUp = new HashSet<EnhancedScrollerCellView>();

        /// <summary>A row showing its item's text.</summary>
        class RowCell : BaseCellView<string>
        {
            public override void Setup(string cellData)
            {
                // The true argument includes inactive objects, so the Text child is found even
                // though the template is made inactive.
                GetComponentInChildren<Text>(true).text = cellData;
                s_SetUp.Add(this);
            }
        }

        /// <summary>
        /// Reads the label of each active cell view in the order the scroller lists them, which is
        /// the order the assertions compare against.
        /// </summary>
        static List<string> Shown(EnhancedScroller scroller)
        {
            var texts = new List<string>();
            for (int i = 0; i < scroller.GetActiveCellViews.Count; i++)
                texts.Add(scroller.GetActiveCellViews[i].GetComponentInChildren<Text>(true).text);
            return texts;
        }

        [Fact]
        public void TheViewShowsTheCellsInRangeRecyclesThoseLeftAndFollowsTheData()
        {
            EngineLoop.Reset();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            var list = new GameObject("List", typeof(RectTransform));
            list.transform.SetParent(canvas.transform);
            var rect = list.GetComponent<RectTransform>();
            rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
            // The view is 250 high and each row is 100 (set in the provider below), so at scroll 0
            // it covers rows 0, 1 and part of 2, which is three cells.
            rect.sizeDelta = new Vector2(400f, 250f);
            EnhancedScroller scroller = list.AddComponent<EnhancedScroller>();

            var prefab = new GameObject("Row", typeof(RectTransform));
            // The row template stays inactive; the scroller copies it for each visible row.
            prefab.SetActive(false);
            RowCell row = prefab.AddComponent<RowCell>();
            row.cellIdentifier = "row";
            new GameObject("Label").AddComponent<Text>().transform.SetParent(prefab.transform);

            s_SetUp.Clear();
            // Pairs the row template with a row size of 100, and the scroller is built from these
            // rows.
            var rows = new EnhancedScrollerDataProvider<string>(row, 100f);
            for (int i = 0; i < 5; i++) rows.DataModel.Add("item " + i);
            scroller.Delegate = rows;
            scroller.ReloadData();
            EngineLoop.Frame(0.02f);

            Assert.Equal(new[] { "item 0", "item 1", "item 2" }, Shown(scroller));
            string screen = PlayerScreen.Print();
            Assert.Contains("item 2", screen);
            Assert.DoesNotContain("item 3", screen);

            // Scrolling stops at the end; two rows leave the view at the top and come back as the
            // two new rows at the bottom.
            scroller.ScrollPosition = 400f;
            // Five rows of 100 give 500 of content, and the view is 250, so the scroll position
            // can go no further than 500 - 250 = 250. The request for 400 is clamped to 250, and
            // the view then spans 250 to 500, which is rows 2, 3 and 4.
            Assert.Equal(250f, scroller.ScrollPosition);
            Assert.Equal(new[] { "item 2", "item 3", "item 4" }, Shown(scroller));
            // Still three because the two cells that scrolled out were reused for rows 3 and 4
            // rather than new cells being created.
            Assert.Equal(3, s_SetUp.Count);

            // Jumping to the first row and a shorter reload redraw from the data.
            scroller.JumpToDataIndex(0);
            Assert.Equal(0f, scroller.ScrollPosition);
            rows.DataModel.RemoveRange(1, 4);
            rows.DataModel[0] = "only";
            // The data now holds one item, so after the reload only one cell is active, and its
            // text comes from the changed data.
            scroller.ReloadData(true);
            Assert.Equal(new[] { "only" }, Shown(scroller));
            Assert.DoesNotContain("item 1", PlayerScreen.Print());
        }

        [Fact]
        public void AGridKeepsOneItemARowWhenNarrowerThanACellAndARowStartsAtItsFirstItem()
        {
            EngineLoop.Reset();
            var go = new GameObject("Grid", typeof(RectTransform));
            GARRAREX.UI.GARRAREXGridScrollData grid = go.AddComponent<GARRAREX.UI.GARRAREXGridScrollData>();
            void Set(string field, object value) => typeof(GARRAREX.UI.GARRAREXGridScrollData)
                .GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(grid, value);
            // These private fields have no public setters here, so they are written by reflection
            // before AdjustForBestFit reads them.
            Set("m_BestFit", true);
            Set("m_CellSize", new Vector2(300f, 300f));
            Set("m_MinSpacing", 10f);

            // A view narrower than one cell still shows one item a row.
            grid.AdjustForBestFit(new Rect(0f, 0f, 250f, 400f));
            // A cell of 300 cannot fit in 250, yet the count never goes below one item per row.
            Assert.Equal(1, grid.ElementsPerRow);

            // 1000 wide fits 3 a row: item 4 is in the row that starts at item 3.
            grid.AdjustForBestFit(new Rect(0f, 0f, 1000f, 400f));
            Assert.Equal(3, grid.ElementsPerRow);
            // Three cells of 300 with 10 spacing fit in 1000, but four do not. With rows of three
            // starting at items 0, 3 and 6, item 4 falls in the row that starts at 3.
            Assert.Equal(3, grid.StartOfRowIndex(4));
        }

        [Fact]
        public void AnAspectWhoseWidthControlsTheHeightKeepsTheRatioAsWidthOverHeight()
        {
            EngineLoop.Reset();
            var parent = new GameObject("Cell", typeof(RectTransform));
            var banner = new GameObject("Banner", typeof(RectTransform));
            banner.transform.SetParent(parent.transform);
            var rect = banner.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(400f, 100f);
            var aspect = banner.AddComponent<GARRAREX.UI.Components.SimpleAspectRatio>();
            aspect.m_AspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;
            aspect.m_AspectRatio = 2f;
            // The padding list is set empty so that CalculateLayout has a list to read.
            aspect.m_Padding = new List<string>();

            aspect.CalculateLayout();
            // With WidthControlsHeight, the width of 400 is kept and the height becomes 400 / 2 =
            // 200, replacing the 100 it started with.
            Assert.Equal(new Vector2(400f, 200f), rect.rect.size);
        }
    }
}
