/*
 * Minimal scroller cell that shows a title string passed to SetData; its button press handler is
 * empty.
 */
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.UI {
    public class TestTitleCell : EnhancedScrollerCellView {
        [SerializeField] private GARRAREXTextMeshProUGUI titleLabel;

        public void SetData(string titleText) {
            titleLabel.text = titleText;
        }
        
        public void OnBtnPressed() {
            
        }
    }
}
