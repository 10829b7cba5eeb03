/*
 * Shows a panel listing several in-app purchase offers. The offers and the close, purchase and
 * info callbacks all come from the attached Data. While the panel is shown, the top bar is hidden
 * under the key "MultipleIAPOffers", and the same key restores it in OnExit. The device back
 * button is sent to the same close callback.
 */
using GARRAREX;
using GARRAREX.IAP;
using System;
using System.Collections.Generic;
using GARRAREX.UI.Panels;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class State_MultipleIAPOffers : GameState
{
    public class Data
    {
        public List<IAPOffer> Offers;
        public Action OnClose;
        public Action<IAPOffer> OnPurchase;
        public Action<IAPOffer> OnInfo;
    }

    private Data StateData { get; set; }
    private Panel_MultipleIAPOffers Panel { get; set; }

    public override void AttachData(object obj)
    {
        // A payload of any other type is ignored, which leaves StateData as it was.
        if (obj is Data data)
        {
            StateData = data;
        }
    }

    protected override void OnEnter()
    {
        Panel = UIManager.Push<Panel_MultipleIAPOffers>();
        // The panel calls the caller's delegates directly; this state adds no handling of its own.
        Panel.OnClosePressed = StateData.OnClose;
        Panel.BuyNowPressed = StateData.OnPurchase;
        Panel.InfoPressed = StateData.OnInfo;
        Panel.SetupOffers(StateData.Offers);

        UIManager.TopBarManager.ToggleVisiblity("MultipleIAPOffers", false);

        Services.ApplicationBackHandler.RegisterBackDelegate(Panel.gameObject, OnDeviceClose, true);
    }

    protected override void OnExit()
    {
        if (Panel != null)
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(Panel.gameObject);
            UIManager.Pop(Panel);
            Panel = null;
            // The top bar is shown again only if a panel was pushed, which matches the hide done
            // in OnEnter.
            UIManager.TopBarManager.ToggleVisiblity("MultipleIAPOffers");
        }
    }

    void OnDeviceClose()
    {
        StateData.OnClose.AttemptInvoke();
    }
}
