/*
 * Profile-picture snapshot panel: before a capture it hides the UI, the stroke and the previous
 * screenshot, and afterwards restores them and shows the new texture. The make-profile button
 * forwards to OnMakeProfilePressed.
 */
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Panel_PhotoSnapshot_Profile : Panel_PhotoSnapshot_Base
{
    public Action OnMakeProfilePressed;

    [Header("UI")]
    [SerializeField] private GameObject m_UI = null;

    [Header("Profile Picture")]
    [SerializeField] private GARRAREXImage m_ScreenShot = null;
    [SerializeField] private GameObject m_Stroke = null;

    /// <summary>
    /// The previous screenshot image is hidden here as well, which the apartment panel does not do.
    /// </summary>
    public override void BeforeCaptureShot()
    {
        m_UI.SetActive(false);
        m_Stroke.SetActive(false);
        m_ScreenShot.gameObject.SetActive(false);
    }

    public override void AfterCaptureShot(Texture2D texture)
    {
        m_UI.SetActive(true);
        m_Stroke.SetActive(true);
        m_ScreenShot.SetTexture(texture);
        m_ScreenShot.gameObject.SetActive(true);
    }

    public void OnBtnMakeProfilePressed()
    {
        OnMakeProfilePressed.AttemptInvoke();
    }
}
