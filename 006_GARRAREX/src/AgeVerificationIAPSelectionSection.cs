/*
 * Offer-picker panel: Initialise stores purchase, info and back callbacks, then instantiates one
 * offer prefab per IAP offer under m_OfferParent and wires each StoreButton to the private
 * forwarding handlers. The close button is hooked in Awake, so back works even before Initialise;
 * pressing it then runs the back callback once stored.
 */
using System;
using System.Collections.Generic;
using GARRAREX.IAP;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class AgeVerificationIAPSelectionSection : AgeVerificationSection
{
    [Header("Components")]
    [SerializeField] private GameObject             m_OfferPrefab;
    [SerializeField] private Transform              m_OfferParent;
    [SerializeField] private CloseButtonController  m_CloseButton;

    private Action<IAPOffer> OnPurchaseAction;
    private Action<IAPOffer> OnInfoAction;
    private Action           OnBackAction;
    
    private void Awake()
    {
        m_CloseButton.OnClosePressed = OnClosePressed;
    }

    public void Initialise(List<IAPOffer> offers, Action<IAPOffer> onPurchase, Action<IAPOffer> onInfo, Action onBackPressed)
    {
        OnPurchaseAction = onPurchase;
        OnInfoAction     = onInfo;
        OnBackAction     = onBackPressed;

        // With null offers the callbacks are still stored but no buttons are created.
        if (offers == null)
            return;
        
        foreach (IAPOffer offer in offers)
        {
            // Each call adds new buttons under the parent without removing earlier ones.
            GameObject offerGO = Instantiate(m_OfferPrefab, m_OfferParent);
            // Assumes the prefab carries a StoreButton component; the offer is passed back through
            // the handlers to the stored callbacks.
            offerGO.GetComponent<StoreButton>().Setup(offer, OnPurchasePressed, OnInfoPressed);
        }
    }
    
    private void OnClosePressed()
    {
        OnBackAction.AttemptInvoke();
    }

    private void OnPurchasePressed(IAPOffer offer)
    {
        OnPurchaseAction.AttemptInvoke(offer);
    }
    
    private void OnInfoPressed(IAPOffer offer)
    {
        OnInfoAction.AttemptInvoke(offer);
    }
}
