/*
 * Shows a date carousel panel with the top bar hidden, and routes both the panel's close action
 * and the platform back action to popping this exact state. A chosen date is shown in a confirm
 * popup as a long date string.
 */
using System;
using Cysharp.Text;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;

public class State_UIDateCarousel : State
{
    /// <summary>
    /// The string is used as given for both the state Id and the top bar visibility key.
    /// </summary>
    private const string IDKey = "State_UIDateCarosuel";

    private Panel_UIDateCarousel m_Panel;
    
    public State_UIDateCarousel()
    {
        Id = IDKey;
    }

    protected override void OnEnter()
    {
        m_Panel = UIManager.Push<Panel_UIDateCarousel>();
        m_Panel.Initialise();
        m_Panel.OnSelectDateAction = OnDateSelected;
        m_Panel.OnCloseAction = OnCloseAction;
        
        UIManager.TopBarManager.ToggleVisiblity(IDKey, false);
        
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnCloseAction);
    }

    protected override void OnExit()
    {
        UIManager.TopBarManager.ToggleVisiblity(IDKey, true);
        Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
        // Pops by panel type rather than by the stored m_Panel reference.
        UIManager.Pop<Panel_UIDateCarousel>();
    }

    // shows result on popup
    private static void OnDateSelected(DateTime selected)
    {
        var text = ZString.Format("Date Time Selected:\n{0}", selected.ToLongDateString());
        FriendShared.DisplayPopup(PopupDataFactory.eButtonType.Confirm, text);
    }

    private static void OnCloseAction()
    {
        Services.GameStateManager.PopExact<State_UIDateCarousel>();
    }
}
