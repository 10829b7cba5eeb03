/*
 * Common base for profile info states: it pushes a panel of type T, sends both its close button
 * and the device back button to popping the state, and hides the top bar while the state is
 * active. On exit it restores the top bar and removes the panel.
 */
using GARRAREX;
using GARRAREX.UI.Panels;
using System.Collections.Generic;

public class State_ProfileInfoBase<T> : GameState where T : Panel_ProfileInfoBase
{
    protected T m_Panel;
    protected List<ProfileBaseSelectableData> m_CurrentData;

	#region State
	protected override void OnEnter()
    {
        m_Panel = Services.UIManager.Push<T>();
        m_Panel.OnClosePressed = OnClosedPressed;
        m_Panel.CellHandling = CellHandling;
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClosedPressed);
        Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
    }

	/// <summary>
	/// Deregisters the back delegate registered in OnEnter, then pops the panel and clears the
	/// field, so a second call skips this block.
	/// </summary>
	protected override void OnExit()
	{
		Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);

		if (m_Panel != null)
		{
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);

			Services.UIManager.Pop(m_Panel);
			m_Panel = null;
		}
	}
	#endregion

	#region Callbacks

	/// <summary>
	/// Empty here; derived states fill each cell from m_CurrentData.
	/// </summary>
	protected virtual void CellHandling(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
    {
        
    }

    /// <summary>
    /// Callback for when a cell is pressed
    /// </summary>
    protected void OnCellPressed(string previous, string next)
    {
        // A cell that GetTypedCell does not return comes back null and is skipped.
        ProfileSelectableBaseCell cell = m_Panel.GetTypedCell<ProfileSelectableBaseCell>(previous);
        if (cell != null)
        {
            cell.ToggleSelected(false);
        }

        cell = m_Panel.GetTypedCell<ProfileSelectableBaseCell>(next);
        if (cell != null)
        {
            cell.ToggleSelected(true);
        }
    }

    protected void OnClosedPressed()
    {
        m_OwningManager.Pop();
    }
    #endregion

}
