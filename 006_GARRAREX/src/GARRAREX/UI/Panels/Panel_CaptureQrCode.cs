/*
 * Camera screen that scans QR codes and shows the outcome of a friend request. CreateBuffer must
 * run before StartCapture: it builds a 512x512, 24 fps WebCamTexture for the named device and a
 * ZXing BarcodeReader. StartCapture then shows the feed, opens a telemetry timeline and, if the
 * camera is playing, starts a decode loop. Every quarter second the loop copies the current
 * frame's pixels and decodes them off the main thread through BarReaderTask. On a hit it sets
 * m_ProcessResult and passes the result to DecodeData, and scanning stays halted until
 * ClearCurrentResult is called.
 */
using System;
using System.Collections;
using Cysharp.Text;
using DG.Tweening;
using Brivator;
using GARRAREX.Async.Tasks;
using GARRAREX.Telemetry;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using ZXing;

namespace GARRAREX.UI.Panels
{
public class Panel_CaptureQrCode : Panel
{
    /// <summary>
    /// Request-image tints: green for a sent request, grey for a pending one, blue for existing
    /// friends, dark red for blocked or disabled.
    /// </summary>
    private static readonly Color m_ColAddFriend = new Color(0f, 1f, 0.541f);
    private static readonly Color m_ColRequestSent = new Color(0.498f, 0.525f, 0.533f);
    private static readonly Color m_ColFriended = new Color(0.145f, 0.5f, 1f);
    private static readonly Color m_ColBlocked = new Color(0.65f, 0, 0);

    private const int BufferResolution = 512;
    private const int BufferFPS = 24;

    private bool m_CamAvailable;
    private WebCamTexture m_Buffer;
    private BarcodeReader m_BarcodeReader;
    private RectTransform m_TextureRect;
    private Telemetry.Timeline m_Timeline;

    private bool m_ProcessResult;
    private bool m_Paused;

    [SerializeField] private RawImage m_Texture;
    [SerializeField] private GameObject m_SuccessImg;
    [SerializeField] private GARRAREXImage m_RequestImg;
    [SerializeField] private GARRAREXTextMeshProUGUI m_SuccessText;
    [SerializeField] private GameObject m_SuccessIcon;
    [SerializeField] private GameObject m_FailureIcon;
    [SerializeField] private RectTransform m_resultPopupTrans;
    [SerializeField] private GARRAREXButton m_BtnClose;

    public Action OnBackPressed;
    public Action OnExitPressed;

    public Action<Result> DecodeData;

    public void OnBtnBack()
    {
        OnBackPressed.AttemptInvoke();
    }

    public void OnBtnExit()
    {
        OnExitPressed.AttemptInvoke();
    }

    public void CreateBuffer(string name)
    {
        m_Buffer = new WebCamTexture(name, BufferResolution, BufferResolution, BufferFPS);
        m_BarcodeReader = new BarcodeReader();
    }

    public bool StartCapture()
    {
        if (m_Buffer == null)
        {
            LogService.LogError("WebCamTexture is null");
            m_CamAvailable = false;
            // If CreateBuffer has not run, there is nothing to play, so the method reports no
            // camera and starts no decode loop.
            return m_CamAvailable;
        }

        m_Texture.gameObject.SetActive(true);
        m_Texture.texture = m_Buffer;
        m_TextureRect = m_Texture.rectTransform;
        m_TextureRect.sizeDelta = new Vector2(BufferResolution, BufferResolution);

        m_Buffer.Play();

        m_Timeline = TelemetrySystem.Timeline("QrTask");

        // isPlaying, read right after Play, reports whether the device actually started; if it did
        // not, no decode loop runs and false is returned.
        m_CamAvailable = m_Buffer.isPlaying;

        if (m_CamAvailable)
            StartCoroutine(DecodeCoroutine());
        
        LogService.Log(ZString.Format("Capture QR Code Camera Enabled : {0} : {1} : {2}", m_CamAvailable, m_Buffer.requestedFPS, m_Buffer.requestedWidth));

        return m_CamAvailable;
    }

    public void ShowQRParseSuccess(bool state)
    {
        m_SuccessImg.SetActive(state);
    }

    private void SetDefaultPopupHeight()
    {
        m_resultPopupTrans.sizeDelta = new Vector2(m_resultPopupTrans.sizeDelta.x, 160.0f);
    }

    public void ShowCaptureSuccess(bool state, string statusTxt)
    {
        m_RequestImg.gameObject.SetActive(state);
        m_SuccessText.text = statusTxt;
        m_RequestImg.color = m_ColAddFriend;
        m_SuccessIcon.SetActive(true);
        m_FailureIcon.SetActive(false);
        // Success and already-friends states shrink the popup to 80 units high, while the other
        // states use the 160-unit height from SetDefaultPopupHeight.
        m_resultPopupTrans.sizeDelta = new Vector2(m_resultPopupTrans.sizeDelta.x, 80.0f);
    }
    
    public void ShowBlockedStatus()
    {
        m_RequestImg.gameObject.SetActive(true);
        m_SuccessText.text = LocalisationKeys.BlockedUserQr.Localise();
        m_RequestImg.color = m_ColBlocked;
        m_SuccessIcon.SetActive(false);
        m_FailureIcon.SetActive(true);
        SetDefaultPopupHeight();
    }
    
    public void ShowDisabledStatus()
    {
        m_RequestImg.gameObject.SetActive(true);
        m_SuccessText.text = LocalisationKeys.FriendRequestDisabled.Localise();
        m_RequestImg.color = m_ColBlocked;
        m_SuccessIcon.SetActive(false);
        m_FailureIcon.SetActive(true);
        SetDefaultPopupHeight();
    }
    
    public void ShowPendingStatus()
    {
        m_RequestImg.gameObject.SetActive(true);
        m_SuccessText.text = LocalisationKeys.AlreadySentRequest.Localise();
        m_RequestImg.color = m_ColRequestSent;
        m_SuccessIcon.SetActive(false);
        m_FailureIcon.SetActive(true);
        m_FailureIcon.SetActive(true);
        SetDefaultPopupHeight();
    }
    
    public void ShowFriendStatus()
    {
        m_RequestImg.gameObject.SetActive(true);
        m_SuccessText.text = LocalisationKeys.AlreadyFriends.Localise();
        m_RequestImg.color = m_ColFriended;
        m_SuccessIcon.SetActive(false);
        m_FailureIcon.SetActive(true);
        m_resultPopupTrans.sizeDelta = new Vector2(m_resultPopupTrans.sizeDelta.x, 80.0f);
    }

    /// <summary>
    /// Playing the buffer again does not reset m_ProcessResult, so ClearCurrentResult must also be
    /// called before decoding resumes.
    /// </summary>
    public void ResumeCapture()
    {
        m_Buffer.Play();
        ShowQRParseSuccess(false);
        ShowCaptureSuccess(false, string.Empty);
    }

    public void ClearCurrentResult()
    {
        m_ProcessResult = false;
    }

    public void SetCloseButton(bool active)
    {
        if (m_BtnClose.gameObject.activeSelf != active)
            m_BtnClose.gameObject.SetActive(active);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The texture is stopped and then destroyed, and the field is nulled so that Update and
        // PauseCameraBuffer skip it afterwards.
        if (m_Buffer != null)
        {
            m_Buffer.Stop();
            Destroy(m_Buffer);
            m_Buffer = null;
        }
    }

    public void PauseCameraBuffer(bool paused)
    {
        if (m_Buffer != null)
        {
            if (!paused)
            {
                m_Buffer.Play();
                m_Paused = false;
            }
            else
            {
                m_Buffer.Pause();
                m_Paused = true;
            }
        }
    }

    /// <summary>
    /// Unity calls this when the application pauses or resumes, so the camera follows the app's
    /// pause state and the decode loop idles through m_Paused.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        PauseCameraBuffer(paused);
    }

    public void Update()
    {
        if (m_Buffer != null)
        {
            // The device's reported orientation is applied to the preview: a vertically mirrored
            // feed gets a y scale of -1, and a rotation angle of 90 becomes a z angle of -90.
            if (m_VideoVerticallyMirrored == null || m_Buffer.videoVerticallyMirrored != m_VideoVerticallyMirrored.Value)
                m_TextureRect.localScale = new Vector3(1, m_Buffer.videoVerticallyMirrored ? -1 : 1, 1);

            if (m_VideoRotationAngle == null || m_Buffer.videoRotationAngle != m_VideoRotationAngle.Value)
                m_TextureRect.localEulerAngles = new Vector3(0, 0, -m_Buffer.videoRotationAngle);
        }
    }

    private bool? m_VideoVerticallyMirrored;
    private int? m_VideoRotationAngle;

    private IEnumerator DecodeCoroutine()
    {
        // Decoding begins one second after capture starts and then runs at most four times a
        // second.
        yield return new WaitForSeconds(1f);

        while (true)
        {
            yield return new WaitForSeconds(0.25f);

            if (m_ProcessResult || m_Paused)
                continue;

            // An attempt is skipped when no new camera frame arrived this frame, so only fresh
            // frames are read.
            if (!m_Buffer.didUpdateThisFrame)
                continue;

            using (m_Timeline.NewEvent("QrTask.Decode"))
            {
                Decode();
            }

            // Decode copies the pixels on the main thread before the buffer goes to the task that
            // runs ZXing on the thread pool. Yielding the task resumes the loop once it finishes.
            var barReaderTask = new BarReaderTask(m_BarcodeReader, m_BufferData, m_Buffer.width, m_Buffer.height);
            barReaderTask.ExecuteOnUniTaskThreadPool(manualYield: false);
            yield return barReaderTask;

            if (barReaderTask.DecodeResult != null)
            {
                LogService.Log("QR Decode - BarReaderTask (HAS RESULT)");
                m_ProcessResult = true;
                DecodeData.AttemptInvoke(barReaderTask.DecodeResult);
            }
        }
    }

    private Color32[] m_BufferData;

    private void Decode()
    {
        if (m_BufferData == null)
            m_BufferData = new Color32[m_Buffer.width * m_Buffer.height];

        m_Buffer.GetPixels32(m_BufferData);
    }
}
}
