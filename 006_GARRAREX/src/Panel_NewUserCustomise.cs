/*
 * Shows one step of new-user customisation with a step label and next-button text set by the
 * owner. Next is forwarded to OnNextAction, while the back button is handed out through
 * GetBackButton for the owner to wire itself.
 */
using System;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

public class Panel_NewUserCustomise : Panel
{
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPanelOrder;
    [SerializeField] private GARRAREXButton BtnBack;
    [SerializeField] private GARRAREXTextMeshProUGUI TxtBtnNext;

    public Action OnNextAction;

    public GARRAREXButton GetBackButton { get => BtnBack; }

    public void SetPanelOrder(string panelOrder)
    {
        m_TxtPanelOrder.text = panelOrder;
    }

    public void SetNextButtonText(string buttonText)
    {
        TxtBtnNext.text = buttonText;
    }

    public void OnNextPressed()
    {
        ActionExtension.AttemptInvoke(OnNextAction);
    }
}
