/*
 * Panel whose back button handler calls the BackButtonAction delegate, which its owner assigns,
 * through AttemptInvoke.
 */
using GARRAREX.UI.Panels;
using System;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Framework.Scroller;
using UnityEngine;

public class Panel_ShippingInformation : Panel
{
    public Action BackButtonAction;

    public void OnBackButtonPressed()
    {
        BackButtonAction.AttemptInvoke();
    }
}
