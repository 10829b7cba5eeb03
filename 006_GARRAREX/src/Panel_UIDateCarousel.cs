/*
 * Date picker panel in which the carousel writes each selected date into a field and the select
 * button passes that date to OnSelectDateAction. Initialise must run first to wire the carousel
 * and close button.
 */
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using System;
using UnityEngine;

public class Panel_UIDateCarousel : Panel
{
    [SerializeField]
    private GARRAREXDateCarousel m_DateCarousel = null;
    [SerializeField]
    private CloseButtonController m_BtnClose = null;

    public Action<DateTime> OnSelectDateAction = null;
    public Action OnCloseAction = null;

    /// <summary>
    /// Holds the default DateTime value until the carousel reports a selection.
    /// </summary>
    private DateTime m_SelectedDateTime;

    #region Initialise Methods

    public void Initialise()
    {
        m_DateCarousel.OnDateSelected = OnCarouselDateSelected;
        m_BtnClose.OnClosePressed = OnExitButton;
    }

    #endregion

    #region Button Callbacks

    private void OnCarouselDateSelected(DateTime selected)
    {
        m_SelectedDateTime = selected;
    }

    // Callbacks
    public void OnSelectDateButton()
    {
        // A press while the carousel is still moving only stops it, so a second press is needed to
        // confirm the settled date.
        if (m_DateCarousel.IsScrolling())
        {
            m_DateCarousel.StopMovement();
            return;
        }

        OnSelectDateAction.AttemptInvoke(m_SelectedDateTime);
    }

    public void OnResetDateButton()
    {
        // Jumps the selection to ten years before the server's current time.
        m_DateCarousel.SetSelectionDate(WebServices.ServerTime.AddYears(-10));
    }

    private void OnExitButton()
    {
        OnCloseAction.AttemptInvoke();
    }

    #endregion
}
