/*
 * Minimal scroller cell that shows a text label set through SetData; its press handler does
 * nothing.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI {
    public class TestItemCell : EnhancedScrollerCellView {
        [SerializeField] private GARRAREXTextMeshProUGUI itemLabel;

        public void SetData(string itemText) {
            itemLabel.text = itemText;
        }

        public void OnBtnPressed() {
            
        }
    }
}
