using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.UI006
{
    [Collection("Engine")]
    public class ScrollerTests
    {
        class RowCell : EnhancedScrollerCellView
        {
        }

        /// <summary>The data provider: rows of 100 units, each cell showing its item's text.</summary>
        class Rows : IEnhancedScrollerDelegate
        {
            public readonly List<string> Items = new List<string>();
            public readonly HashSet<EnhancedScrollerCellView> Handed = new HashSet<EnhancedScrollerCellView>();
            public EnhancedScrollerCellView Prefab;

            public int GetNumberOfCells(EnhancedScroller scroller) => Items.Count;

            public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) => 100f;

            public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
            {
                EnhancedScrollerCellView cell = scroller.GetCellView(Prefab);
                cell.GetComponentInChildren<Text>(true).text = Items[dataIndex];
                Handed.Add(cell);
                return cell;
            }
        }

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
            rect.sizeDelta = new Vector2(400f, 250f);
            EnhancedScroller scroller = list.AddComponent<EnhancedScroller>();

            var prefab = new GameObject("Row", typeof(RectTransform));
            prefab.SetActive(false);
            RowCell row = prefab.AddComponent<RowCell>();
            row.cellIdentifier = "row";
            new GameObject("Label").AddComponent<Text>().transform.SetParent(prefab.transform);

            var rows = new Rows { Prefab = row };
            for (int i = 0; i < 5; i++) rows.Items.Add("item " + i);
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
            Assert.Equal(250f, scroller.ScrollPosition);
            Assert.Equal(new[] { "item 2", "item 3", "item 4" }, Shown(scroller));
            Assert.Equal(3, rows.Handed.Count);

            // Jumping to the first row and a shorter reload redraw from the data.
            scroller.JumpToDataIndex(0);
            Assert.Equal(0f, scroller.ScrollPosition);
            rows.Items.RemoveRange(1, 4);
            rows.Items[0] = "only";
            scroller.ReloadData(true);
            Assert.Equal(new[] { "only" }, Shown(scroller));
            Assert.DoesNotContain("item 1", PlayerScreen.Print());
        }
    }
}
