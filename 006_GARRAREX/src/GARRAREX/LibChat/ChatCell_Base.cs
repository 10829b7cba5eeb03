/*
 * Base view for chat scroller cells. Subclasses override Initialise to bind data and Refresh to
 * redraw, and put teardown in Cleanup, which runs from OnDestroy.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;

namespace GARRAREX.LibChat
{
    public class ChatCell_Base : EnhancedScrollerCellView
    {
        public bool AnimateCell { get; set; }

        private void OnDestroy()
        {
            Cleanup();
        }

        public virtual void Initialise(ChatBaseCellData data)
        {
            
        }

        public virtual void Refresh(bool colour)
        {
        }

        protected virtual void Cleanup()
        {
        }
    }
}
