/*
 * Drives one step of new-user body selection. It shows a step label and next-button text set by
 * the owner, and forwards back, next and screen clicks to public actions. While Next is disabled,
 * a hint button is offered that opens a tooltip with a localised message.
 */
using System;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class Panel_NewUserBodySelect : Panel
{
    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPanelOrder;
    [SerializeField] private GARRAREXTextMeshProUGUI TxtBtnNext;
    [SerializeField] private GARRAREXButton BtnNext;
    [SerializeField] private GARRAREXButton BtnHint;
    [SerializeField] private RectTransform HintRectTransform;

    public Action OnBackAction;
    public Action OnNextAction;
    public Action<BaseEventData> OnClickedEvent;

    public void SetPanelOrder(string panelOrder)
    {
        m_TxtPanelOrder.text = panelOrder;
    }

    public void SetNextButtonText(string buttonText)
    {
        TxtBtnNext.text = buttonText;
    }

    public void SetNextButtonInteractable(bool interactable)
    {
        BtnNext.interactable = interactable;
        // The hint button is visible exactly when Next cannot be pressed, so the two are never
        // usable at the same time.
        BtnHint.gameObject.SetActive(!interactable);
    }

    public void OnBackPressed()
    {
        ActionExtension.AttemptInvoke(OnBackAction);
    }
    
    public void OnHintPressed()
    {
        // The tooltip is anchored to HintRectTransform and carries the localised message.
        Panel_TextTooltip.Spawn(HintRectTransform, this, string.Empty, GARRAREX.LocalisationKeys.RequiresDefaultAvakinMessage.Localise());
    }

    public void OnNextPressed()
    {
        ActionExtension.AttemptInvoke(OnNextAction);
    }

    public void OnClickScreen(BaseEventData eventData)
    {
        // Passes the raw event data on unchanged, so the owner receives the full click details.
        ActionExtension.AttemptInvoke(OnClickedEvent, eventData);
    }
}
