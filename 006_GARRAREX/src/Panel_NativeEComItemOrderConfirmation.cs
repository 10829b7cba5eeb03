/*
 * Shows the purchased item's name and image with a thank-you message. The panel closes through
 * either the OK button or the app's back handler, and both paths end in OkButtonAction. Tapping a
 * link tagged "nativeecom_orders" inside the thank-you text opens the order page.
 */
using System;
using static GARRAREX.Services;
using States.Shop.External;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using NativeECom = States.Shop.External.NativeECom;

/*
Panel used to display when an order is successful.
*/
public class Panel_NativeEComItemOrderConfirmation : Panel
{
    [SerializeField] private GARRAREXTextMeshProUGUI NameTMP;
    [SerializeField] private GARRAREXImage Image;
    [SerializeField] private GARRAREXTextMeshProUGUI ThankyouTextTMP;
    public Action OkButtonAction;
    public override eBackgroundFaderType BackgroundFaderType
    {
        get => eBackgroundFaderType.Black;
    }

    /// <summary>
    /// This uses +=, so each assignment adds one more handler to Image.OnLoaded instead of
    /// replacing the previous one.
    /// </summary>
    public Action<GARRAREXImage> OnImageLoaded { set => Image.OnLoaded += value; }

    public string ItemName
    {
        set => NameTMP.text = value;
    }

    public string ItemImageURL
    {
        set => Image.URL = value;
    }

    void OnEnable()
    {
        // Registering on every enable makes the back action run the same path as OK.
        // OnOKButtonPressed deregisters before invoking, so the delegate does not stay attached
        // after the panel closes.
        ApplicationBackHandler.RegisterBackDelegate(gameObject, OnOKButtonPressed, false);
    }

    public void SetThankyouTextTMP(string text)
    {
        ThankyouTextTMP.text = text;
    }

    public void HideThankyouTextTMP()
    {
        ThankyouTextTMP.gameObject.SetActive(false);
    }

    public void OnOKButtonPressed()
    {
        ApplicationBackHandler.DeregisterBackDelegate(gameObject, false);
        ActionExtension.AttemptInvoke(OkButtonAction);
    }

    void Update()
    {
        // Only the first touch is examined, and only on the frame it begins, so a held finger does
        // not fire the link again.
        if(0 == Input.touches.Length || Input.touches[0].phase != TouchPhase.Began)
        {
            return;
        }
              
        var touchPosition = Input.touches[0].position;

        int linkTappedIndex = TMP_TextUtilities.FindIntersectingLink(ThankyouTextTMP, touchPosition, UIManager.UICamera);

        // FindIntersectingLink returns -1 when no link lies under the touch, and the upper bound
        // keeps the index inside linkInfo. Any other link ID is ignored.
        if(linkTappedIndex >= 0 && linkTappedIndex < ThankyouTextTMP.textInfo.linkInfo.Length)
        {
            var linkString = ThankyouTextTMP.textInfo.linkInfo[linkTappedIndex].GetLinkID();
            if("nativeecom_orders".Equals(linkString))
            {
                NativeECom.OpenNativeEComOrderURL();
            }
        }
    }
}
