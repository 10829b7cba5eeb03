/*
 * Shows the consents either as a main view or as a customise view and forwards every button press
 * as an action. Two sets of uuids live across calls: m_Accepted holds the toggles of the customise
 * view and m_Expanded decides which cells open expanded. Initialise must run first, since it
 * stores the consents and hooks the scroller's cell handler. Opening the customise view rebuilds
 * m_Accepted from the saved data and reloads the scroller, which fills each cell through
 * OnVendorCellHandling. Toggles change m_Accepted, and Save hands on only the optional uuids that
 * are on.
 */
using System;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The consent screen: accept all, deny all (the required consents stay accepted), read the terms
/// or the privacy policy, or customise - a list of the vendors, each optional one with a toggle,
/// saved as the accepted ones. From Settings it can also be dismissed.
/// </summary>
public class Panel_Vendors : Panel
{
    [SerializeField] private GameObject m_MainView;
    [SerializeField] private GameObject m_CustomiseView;
    [SerializeField] private GARRAREXEnhancedScroller m_VendorScroller;
    [SerializeField] private GARRAREXButton m_BtnDismiss;

    public Action OnPrivacyPolicyPressed;
    public Action OnTermsPressed;
    public Action OnDenyAllPressed;
    public Action OnCustomisePressed;
    public Action OnCustomiseBackPressed;
    public Action<List<string>> OnCustomiseSavePressed;
    public Action OnAcceptAllPressed;
    public Action OnDismissPressed;

    private List<Consent> m_Consents = new List<Consent>();
    private readonly HashSet<string> m_Accepted = new HashSet<string>();
    private readonly HashSet<string> m_Expanded = new HashSet<string>();

    public void Initialise(List<Consent> consents)
    {
        // With a null list the consents become empty, so the scroller reloads with 0 cells and
        // Save hands on an empty list.
        m_Consents = consents ?? new List<Consent>();
        m_VendorScroller.CellHandling = OnVendorCellHandling;
        // The dismiss button starts hidden and only ShowDismissButton brings it back.
        m_BtnDismiss.gameObject.SetActive(false);
        ShowCustomise(false);
    }

    public void ShowDismissButton()
    {
        m_BtnDismiss.gameObject.SetActive(true);
    }

    public void OnBtnPrivacyPolicy() => OnPrivacyPolicyPressed.AttemptInvoke();

    public void OnBtnTerms() => OnTermsPressed.AttemptInvoke();

    public void OnBtnDenyAll() => OnDenyAllPressed.AttemptInvoke();

    public void OnBtnAcceptAll() => OnAcceptAllPressed.AttemptInvoke();

    public void OnBtnDismiss() => OnDismissPressed.AttemptInvoke();

    /// <summary>Opens the vendor list, each toggle starting as the player last saved it.</summary>
    public void OnBtnCustomise()
    {
        // Clearing the set drops toggles that were changed and then left by Back; for example, an
        // option switched on but not saved opens as off again.
        m_Accepted.Clear();
        foreach (Consent consent in m_Consents)
        {
            // A required consent is always counted as on; an optional one is on only when the
            // saved data holds true for its uuid, so a missing entry means off.
            if (consent.required || (GDPRDataHandler.ConsentsAcceptedData.TryGetValue(consent.uuid, out bool accepted) && accepted))
            {
                m_Accepted.Add(consent.uuid);
            }
        }

        ShowCustomise(true);
        m_VendorScroller.Reload(m_Consents.Count);
        OnCustomisePressed.AttemptInvoke();
    }

    public void OnBtnCustomiseBack()
    {
        ShowCustomise(false);
        OnCustomiseBackPressed.AttemptInvoke();
    }

    /// <summary>Hands on the optional vendors left toggled on.</summary>
    public void OnBtnCustomiseSave()
    {
        var accepted = new List<string>();
        foreach (Consent consent in m_Consents)
        {
            // Required consents are left out even though they are in m_Accepted; for A required, B
            // on and C off, the list is [B].
            if (!consent.required && m_Accepted.Contains(consent.uuid))
            {
                accepted.Add(consent.uuid);
            }
        }

        OnCustomiseSavePressed.AttemptInvoke(accepted);
    }

    private void ShowCustomise(bool state)
    {
        m_MainView.SetActive(!state);
        m_CustomiseView.SetActive(state);
    }

    private void OnVendorCellHandling(EnhancedScrollerCellView cell, int index)
    {
        var view = (VendorCellView)cell;
        Consent consent = m_Consents[index];
        // A missing title key falls back to the uuid itself as the key, while a missing
        // description key gives empty text with no lookup.
        consent.data.GetValidEntry("title_key", out string titleKey, consent.uuid);
        consent.data.GetValidEntry("description_key", out string descriptionKey, string.Empty);

        view.UUID = consent.uuid;
        view.Name = Brivator.Localisation.GetText(titleKey);
        view.Description = string.IsNullOrEmpty(descriptionKey) ? string.Empty : Brivator.Localisation.GetText(descriptionKey);
        // A required consent has no toggle, so it cannot be turned off.
        view.ShowToggle = !consent.required;
        view.Accepted = m_Accepted.Contains(consent.uuid);
        view.DidToggleVendorCellView = OnVendorToggled;
        // Both Expand and Collapse are applied because the scroller can reuse a view for another
        // index and would otherwise keep the old state.
        if (m_Expanded.Contains(consent.uuid))
        {
            view.Expand();
        }
        else
        {
            view.Collapse();
        }
    }

    private void OnVendorToggled(bool accepted, string uuid)
    {
        if (accepted)
        {
            // Since this is a set, toggling on twice keeps one entry, and removing an absent uuid
            // does nothing.
            m_Accepted.Add(uuid);
        }
        else
        {
            m_Accepted.Remove(uuid);
        }
    }
}
