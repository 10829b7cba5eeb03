/*
 * Apartment snapshot panel: hides its UI before a capture, then restores it and shows the captured
 * texture. The make-image button forwards to OnMakeApartmentImagePressed.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Panel_PhotoSnapshot_Apartment : Panel_PhotoSnapshot_Base
{
    public Action OnMakeApartmentImagePressed;

    [Header("Screenshot Properties")]
    [SerializeField] private GameObject m_UI = null;
    [SerializeField] private GARRAREXImage m_ScreenShot = null;

    public override void BeforeCaptureShot()
    {
        m_UI.SetActive(false);
    }

    public override void AfterCaptureShot(Texture2D texture)
    {
        m_UI.SetActive(true);
        // The screenshot image is only activated here; BeforeCaptureShot does not hide it.
        m_ScreenShot.SetTexture(texture);
        m_ScreenShot.gameObject.SetActive(true);
    }

    public void OnBtnMakeApartmentImagePressed()
    {
        OnMakeApartmentImagePressed.AttemptInvoke();
    }
}
