/*
 * Base for settings pages that show a scrolling list of cells. OnEnter takes PageData_Scroller and
 * PageView_Scroller from the push data and the page view, and pops the state if either is null or
 * of another type. It then wires the view's press, toggle, slider and key callbacks and calls
 * ReloadAndUpdateView. That method runs LoadCellData, which subclasses may override to build
 * m_ScrollerCellDataList, and then hands the list to the view. The helper pairs at the end write a
 * value or interactability to both the page data and the view.
 */
using Brivator;
using System.Collections.Generic;
using UI.Overhaul.Components.ButtonPrompts;

namespace GARRAREX.UI.Settings
{
    public abstract class PageState_Scroller : PageState
    {
        protected PageData_Scroller m_Data;
        protected PageView_Scroller m_View;
        protected List<ScrollerCellData> m_ScrollerCellDataList = new List<ScrollerCellData>();

        protected override PageView.eType m_PageViewType => PageView.eType.Scroller;

        protected override void OnEnter()
        {
            base.OnEnter();

            m_Data = m_PushStateData.PageData as PageData_Scroller;
            m_View = m_PageView as PageView_Scroller;

            if (m_Data == null || m_View == null)
            {
                // Returning after the pop keeps the callbacks and reload below from using a null
                // field.
                PopCurrentState();
                return;
            }

            // The compiler picks each CellCallback overload by the delegate type of the view
            // property it is assigned to.
            m_View.OnCellViewPressed = CellCallback;
            m_View.OnCellViewTogglePressed = CellCallback;
            m_View.OnCellViewSliderUpdated = CellCallback;
            m_View.OnCellViewKeyPressed = OnKeyPressed;

            ReloadAndUpdateView();
        }

        protected virtual void ReloadAndUpdateView()
        {
            LoadCellData();
            UpdateView();
        } 

        protected virtual void UpdateView()
        {
            m_View.UpdateScroller(m_ScrollerCellDataList);
        }

        protected virtual void LoadCellData()
        {
            // Cells are kept by reference from m_Data, so the interactability and line opacity set
            // here change the shared objects. Section dividers are dropped and only make the
            // previous kept cell's line fully opaque. For example, [A, Divider, B, C] gives A at
            // 1, B at 0.1 and C at 1, and a divider with nothing kept before it has no effect.
            m_ScrollerCellDataList = new List<ScrollerCellData>();

            for (int i = 0; i < m_Data.ScrollerCellDataList.Count; i++)
            {
                if (CheckCellVisibility(m_Data.ScrollerCellDataList[i].CellKey))
                {
                    if (m_Data.ScrollerCellDataList[i] is ScrollerCellData_SectionDivider)
                    {
                        if (m_ScrollerCellDataList.Count > 0)
                        {
                            m_ScrollerCellDataList[m_ScrollerCellDataList.Count - 1].LineOpacity = 1;
                        }
                    }
                    else
                    {
                        m_Data.ScrollerCellDataList[i]
                            .SetInteractability(CheckCellInteractability(m_Data.ScrollerCellDataList[i].CellKey));
                        m_Data.ScrollerCellDataList[i].LineOpacity = 0.1f; //regular line opacity
                        m_ScrollerCellDataList.Add(m_Data.ScrollerCellDataList[i]);
                    }
                }
            }

            // The last kept cell gets a full-opacity line whether or not a divider follows it.
            if (m_ScrollerCellDataList.Count > 0)
            {
                m_ScrollerCellDataList[m_ScrollerCellDataList.Count - 1].LineOpacity = 1;
            }
        }

        protected virtual bool CheckCellVisibility(string cellKey)
        {
            return true;
        }

        protected virtual bool CheckCellInteractability(string cellKey)
        {
            return true;
        }

        protected virtual void CellCallback(string cellKey)
        {
        }

        protected virtual void CellCallback(string cellKey, bool value)
        {
            // Default toggle handling forwards to EvleNo.SettingsMenu.HandleToggle. Overrides that
            // do not call base skip it.
            EvleNo.SettingsMenu.HandleToggle(cellKey, value);
        }

        protected virtual void CellCallback(string cellKey, int value)
        {
        }

        protected virtual void OnKeyPressed(string cellKey, PromptManager.PromptType keyId)
        {
            
        }

        protected void UpdateScrollerCellValue(string key, object value)
        {
            // Writing the data side matters because the default LoadCellData rebuilds the list
            // from m_Data's cells. The view call changes only the visible cell.
            UpdateScrollerCellValueOnData(key, value);
            UpdateScrollerCellValueOnView(key, value);
        }

        protected void UpdateScrollerCellValueOnView(string key, object value)
        {
            m_View.UpdateScrollerCellViewValue(key, value);
        }

        protected void UpdateScrollerCellValueOnData(string key, object value)
        {
            m_Data.UpdateScrollerCellDataValue(key, value);
        }

        protected void UpdateScrollerCellInteractability(string key, bool interactable)
        {
            UpdateScrollerCellInteractabilityOnData(key, interactable);
            UpdateScrollerCellInteractabilityOnView(key, interactable);
        }

        protected void UpdateScrollerCellInteractabilityOnView(string key, bool interactable)
        {
            m_View.UpdateScrollerCellViewInteractability(key, interactable);
        }

        protected void UpdateScrollerCellInteractabilityOnData(string key, bool interactable)
        {
            m_Data.UpdateScrollerCellDataInteractibility(key, interactable);
        }
    }
}
