//--- Packages ---//

using System;
using System.Collections.Generic;
using UnityEngine;
using GARRAREX.IAP;
using GARRAREX.UI;
using GARRAREX;

//--- Base class ---//

/// <summary> Panel to allow buying of multiple IAP offers </summary>
public class Panel_MultipleIAPOffers : GARRAREX.UI.Panels.Panel
{
    //--- Serialized Components ---//
    [Header("Components")]
    [SerializeField] GameObject m_OfferPrefab = null;
    [SerializeField] Transform m_OfferParent = null;

    [SerializeField] CloseButtonController m_CloseButton = null;

    //--- Panel events ---//

    #region Panel events

    public Action<IAPOffer> BuyNowPressed = null;
    public Action<IAPOffer> InfoPressed = null;
    /// <summary>
    /// Has a setter only, which forwards straight to the close button, so m_CloseButton must be
    /// assigned before this is set.
    /// </summary>
    public Action OnClosePressed { set => m_CloseButton.OnClosePressed = value; }

    #endregion

    //--- LocalFunctions ---//

    #region Local Functions
    void Start()
    {

    }

    /// <summary>
    /// Creates one StoreButton from the prefab for each offer, under m_OfferParent. A null list
    /// does nothing, and buttons from earlier calls are not removed.
    /// </summary>
    public void SetupOffers(List<IAPOffer> offers)
    {
        if (offers == null)
            return;

        foreach (var offer in offers)
        {
            var obj = Instantiate(m_OfferPrefab, m_OfferParent);
            // Passes the current BuyNowPressed and InfoPressed values, so they must be assigned
            // before SetupOffers. The prefab must carry a StoreButton.
            obj.GetComponent<StoreButton>().Setup(offer, BuyNowPressed, InfoPressed);
        }
    }

    void Update()
    {
        

    }
    #endregion
}
