/*
 * Shows one photo at a time with a position counter, and around a capture it swaps the controls
 * for a watermark. The panel never changes the shown photo itself. Navigation only reports a step
 * of -1 or 1 through OnUpdateScreenshotPressed, and the owner supplies each photo through
 * SetTexture. Other buttons forward to their Action callbacks.
 */
using System;
using GARRAREX.UI.Components;
using TMPro;
using UnityEngine;
using GARRAREX;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using Cysharp.Text;

public class Panel_PhotoViewer : GARRAREX.UI.Panels.Panel
{
    [SerializeField] private GARRAREXImage m_Screenshot;

    [SerializeField] private GARRAREXButton m_BtnSaveImage;

    [SerializeField] private GARRAREXTextMeshProUGUI m_TxtImgCount;

    [Space]
    [SerializeField] private GameObject m_UI;
    [SerializeField] private GameObject m_WatermarkLogo;
    [Space]
    [SerializeField] private GameObject m_BtnLeftGo;
    [SerializeField] private GameObject m_BtnRightGo;

    public Action OnClosePressed;
    public Action OnSaveToDevicePressed;
    public Action OnSharePhotoPressed;
    public Action<int> OnUpdateScreenshotPressed;

    public string SnapshotTitle { get; protected set; }

    /// <summary>
    /// index is zero-based but displayed one-based: index 0 of 3 shows "1/3". A count of 1 hides
    /// both arrows and the counter; any other count leaves their active state as it was.
    /// </summary>
    public void SetTexture(Texture2D texture, int index, int count)
    {
        m_Screenshot.SetTexture(texture);
        m_Screenshot.gameObject.SetActive(true);

        m_TxtImgCount.text = ZString.Format("{0}/{1}", index + 1, count);

        if (count == 1)
        {
            m_BtnLeftGo.SetActive(false);
            m_BtnRightGo.SetActive(false);
            m_TxtImgCount.gameObject.SetActive(false);
        }
    }

    public void SetBtnSaveToDevice(bool allowSaving)
    {
        m_BtnSaveImage.interactable = allowSaving;
    }

    /// <summary>
    /// Must be paired with OnAfterCapture so the controls come back and the watermark is removed
    /// after the capture.
    /// </summary>
    public void OnBeforeCapture()
    {
        m_UI.SetActive(false);
        m_WatermarkLogo.SetActive(true);
    }

    public void OnAfterCapture()
    {
        m_UI.SetActive(true);
        m_WatermarkLogo.SetActive(false);
    }
    
    public void OnBtnClosePressed()
    {
        OnClosePressed.AttemptInvoke();
    }

    public void OnBtnSaveToDevicePressed()
    {
        OnSaveToDevicePressed.AttemptInvoke();
    }

    public void OnBtnSharePhotoPressed()
    {
        OnSharePhotoPressed.AttemptInvoke();
    }

    /// <summary>
    /// Left gives -1 and right gives 1, as an offset from the current photo.
    /// </summary>
    public void OnBtnUpdatePressed(bool left)
    {
        OnUpdateScreenshotPressed.AttemptInvoke(!left ? 1 : -1);
    }

    public void OnInputNameEndEdit(string name)
    {
        SnapshotTitle = name;
    }
}
