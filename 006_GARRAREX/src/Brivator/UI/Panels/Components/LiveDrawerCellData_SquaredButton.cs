/*
 * Holds the state of one square drawer button, and serves as the base for the downloadable-icon
 * button and the alert buttons. Views subscribe through AddRefreshEvent, and Refresh notifies them
 * to redraw from the public fields. Cells sort by priority, then by ordinal cell ID.
 */
using System;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Brivator.UI.Panels.Components
{
    public class LiveDrawerCellData_SquaredButton : IComparable<LiveDrawerCellData_SquaredButton>
    {
        public string m_CellID;
        public string m_SpriteID;

        public bool m_Interactable = true;
        public bool m_Visible = true;
        
        protected Action<string> OnPressedEvent;
        
        public bool m_DotOn;
        public bool m_DotIconOn;
        public string m_DotLabel;
        
        public bool m_Selected;
        public bool m_Locked;

        public bool m_Animate;
        
        /// <summary>
        /// Lower values sort first, as CompareTo shows.
        /// </summary>
        protected readonly int Priority;

        /// <summary>
        /// Tint returned by GetColour; only PaddingBtn sets it to something other than white.
        /// </summary>
        private Color _color = Color.white;
        private Action _onRefreshedEvent;

        public LiveDrawerCellData_SquaredButton(string cellID, string spriteID, int priority, Action<string> onPressedEvent) {
            m_CellID = cellID;
            m_SpriteID = spriteID;
            OnPressedEvent = onPressedEvent;
            Priority = priority;
        }

        public virtual void UpdateSprite(LiveDrawerCellView_SquaredButton cellView) {
            cellView.SetSpriteFromSwitcher(m_SpriteID);
        }

        public virtual Color GetColour() {
            return _color;
        }

        /// <summary>
        /// Subclasses call this first so the press callbacks fire before their own handling.
        /// </summary>
        public virtual void OnPressed() {
            OnPressedEvent.AttemptInvoke(m_CellID);
        }

        public void AddPressedEvent(Action<string> onPressedEvent) {
            OnPressedEvent += onPressedEvent;
        }
        
        public void RemovePressedEvent(Action<string> onPressedEvent) {
            OnPressedEvent -= onPressedEvent;
        }
        
        public void Refresh() {
            _onRefreshedEvent.AttemptInvoke();
        }
        
        public void AddRefreshEvent(Action onRefreshEvent) {
            _onRefreshedEvent += onRefreshEvent;
        }
        
        public void RemoveRefreshEvent(Action onRefreshEvent) {
            _onRefreshedEvent -= onRefreshEvent;
        }
        
        /// <summary>
        /// A null cell sorts first. For example, priority 1 sorts before priority 2; equal
        /// priorities fall back to ordinal ID order, so "Gift" comes before "gift".
        /// </summary>
        public int CompareTo(LiveDrawerCellData_SquaredButton y) {
            if (ReferenceEquals(this, y))
                return 0;
            
            if (y is null)
                return 1;

            if (Priority != y.Priority) {
                return Priority.CompareTo(y.Priority);
            }

            return string.CompareOrdinal(m_CellID, y.m_CellID);
        }

        #region Static Methods

        /// <summary>
        /// A placeholder cell: transparent and not interactable. Priority 101 places it after
        /// lower-priority cells.
        /// </summary>
        public static LiveDrawerCellData_SquaredButton PaddingBtn(string id) {
            return new LiveDrawerCellData_SquaredButton(id, "gift", 101, null) { m_Interactable = false, _color = Color.clear};
        }

        #endregion
    }
}
