/*
 * Reports a failed order with an error-code text supplied by the caller. The OK button and the
 * back handler both deregister the back delegate and then invoke OkButtonAction.
 */
using System;
using static GARRAREX.Services;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

/*
Panel used to display when an order has failed.
*/
public class Panel_NativeEComItemOrderFailed : Panel
{
    public Action OkButtonAction;
    [SerializeField] private GARRAREXTextMeshProUGUI ErrorCodesTMP;
    
    public override eBackgroundFaderType BackgroundFaderType
    {
        get => eBackgroundFaderType.Black;
    }
    
    void OnEnable()
    {
        ApplicationBackHandler.RegisterBackDelegate(gameObject, OnOkButtonPressed, false);
    }

    public void OnOkButtonPressed()
    {
        ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
        ActionExtension.AttemptInvoke(OkButtonAction);
    }

    public void DisplayErrorCodes(string errorCodes)
    {
        // The string is shown exactly as passed, so any formatting or line breaks must already be
        // in it.
        ErrorCodesTMP.text = errorCodes;
    }
}
