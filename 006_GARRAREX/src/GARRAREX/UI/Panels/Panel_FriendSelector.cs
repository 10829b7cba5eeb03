/*
 * Shows a scrollable list of friends the user can pick from, with controls to change the filter.
 * UpdateData stores the friend list and the current selection, sets HandleCell as the scroller's
 * cell callback, and reloads the scroller. HandleCell then fills each cell view from the stored
 * lists and keeps the view in m_Cells, so RefreshData can update selection marks without a reload.
 * The button handlers only forward to the public Action fields through AttemptInvoke, so the owner
 * of the panel decides what each press does.
 */
using System;
using System.Collections.Generic;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Brivator;

namespace GARRAREX.UI.Panels
{
    public class Panel_FriendSelector : Panel
    {
        [SerializeField] private GARRAREXEnhancedScroller m_Scroller;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtFilterTitle;
        [SerializeField] private LKWDTMPInputField m_FilterInputField;
        [SerializeField] private GameObject m_BtnLeft;
        [SerializeField] private GameObject m_BtnRight;
        [SerializeField] private Button m_BtnNext;
        [SerializeField] private GameObject m_BtnResetFilter;

        public Action BackPressed;
        public Action NextPressed;
        public Action PreviousFilterPressed;
        public Action NextFilterPressed;
        public Action<string> EditFilterEnd;
        public Action ClearFilterPressed;
        public Action<Friend> FriendPressed;
        public Action EmptyPressed;

        private List<Friend> m_FriendDataList;
        private List<Friend> m_SelectedFriends;
        public static bool m_FromMessagePanel = false;
        public State_FriendSelector.Style Style;
        /// <summary>
        /// Holds each distinct cell view that has passed through HandleCell. RefreshData updates
        /// only these views.
        /// </summary>
        private List<FriendSelectorCell> m_Cells = new List<FriendSelectorCell>(6);

        public override ePanelLocation PanelLocation => ePanelLocation.All;

        public void UpdateFilterTitle( string text )
        {
            m_TxtFilterTitle.text = text;
        }

        public void UpdateData( List<Friend> newData, List<Friend> selected )
        {
            m_FriendDataList = newData;
            m_SelectedFriends = selected;
            
            m_Scroller.CellHandling = HandleCell;            
            // A null list reloads with zero cells, so HandleCell is never asked to index into it.
            m_Scroller.Reload( m_FriendDataList != null ? m_FriendDataList.Count : 0, 0 );

            // The selected list must be non-null here because its Count is read without a check.
            // Next can only be pressed once at least one friend is picked.
            m_BtnNext.interactable = (m_SelectedFriends.Count > 0);
        }

        public void RefreshData( List<Friend> selected )
        {
            m_SelectedFriends = selected;

            // Only updates the views already created, instead of calling Reload again.
            for(int i = 0; i < m_Cells.Count; ++i)
            {
                m_Cells[i].ToggleSelection( m_SelectedFriends );
            }
            
            m_BtnNext.interactable = (m_SelectedFriends.Count > 0);
        }

        public void ResetFilterText()
        {
            m_FilterInputField.text = string.Empty;
        }

        public void ToggleResetFilter( bool state )
        {
            m_BtnResetFilter.SetActive( state );
        }

        private void HandleCell( EnhancedScrollerCellView cell, int index )
        {
            FriendSelectorCell item = cell.GetComponent<FriendSelectorCell>();
            // A cell counts as selected when the selected list contains the same Friend, going by
            // List.Contains equality.
            item.Initialise( m_FriendDataList[index], Style, m_SelectedFriends.Contains(m_FriendDataList[index]), FriendPressed );
            
            // Recycled views come back through HandleCell for new rows, and this check stops them
            // being listed twice.
            if( !m_Cells.Contains( item ) )
            {
                m_Cells.Add( item );
            }
        }

        public void ToggleFilterButtons( bool state )
        {
            m_BtnLeft.SetActive(state);
            m_BtnRight.SetActive(state);
        }

        public void ToggleNextButton( bool state )
        {
            m_BtnNext.gameObject.SetActive(state);
        }

        public void OnBtnPreviousFilter()
        {
            PreviousFilterPressed.AttemptInvoke();                           
        }

        public void OnBtnNextFilter()
        {
            NextFilterPressed.AttemptInvoke();                   
        }

        public void OnEditFilterEnd()
        {
            EditFilterEnd.AttemptInvoke(m_FilterInputField.text);        
        }

        public void OnClearEditFilter()
        {
            ClearFilterPressed.AttemptInvoke();            
        }
        
        public void OnBtnBack()
        {
            BackPressed.AttemptInvoke();               
        }

        public void OnBtnNext()
        {
            NextPressed.AttemptInvoke();               
        }

        public void OnBtnEmpty()
        {
            EmptyPressed.AttemptInvoke();              
        }

        public enum FilterType
        {
            None = 0,
            Friends,
            RecentlySeen,
            All,
        }
    }
}
