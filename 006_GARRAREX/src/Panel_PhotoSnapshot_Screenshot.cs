/*
 * Runs the photo snapshot screen: it cycles a text overlay between none, a two-line meme and a
 * caption, and prepares or restores the view around each capture. The capture overrides must run
 * as a pair: BeforeCaptureShot hides the controls, and AfterCaptureShot brings them back and shows
 * the captured texture. Text typed into the inputs is sent for validation when editing ends, and
 * the reply writes back the text, replaced with asterisks or censored where needed. Button
 * handlers forward to the public Action fields set by the owner. m_GreenscreenEnabled is shared
 * between ToggleGreenscreen and both capture hooks.
 */
using UnityEngine;
using TMPro;
using GARRAREX;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using System;
using System.Collections.Generic;
using GARRAREX.Snapshot;
using Brivator;
using Cysharp.Text;

/// <summary>
/// Panel_PhotoSnapshot_Screenshot - handles all clientside displaying of the screenshot of the avatar
/// with various snapshot filter effects.
/// </summary>
public class Panel_PhotoSnapshot_Screenshot : Panel_PhotoSnapshot_Base
{
    /// <summary>
    /// The declaration order sets the cycling order; Max is not a mode but a count that
    /// OnBtnTextFilterPressed wraps at.
    /// </summary>
    public enum eTextState
    {
        None,
        Meme,
        Caption,

        Max
    }

    [Header("Screenshot Properties")]

    [SerializeField] private GameObject m_UI;
    [SerializeField] private GameObject m_WatermarkLogo;
    [SerializeField] private GameObject m_UIShareButton;

    [SerializeField] private GARRAREXTextMeshProUGUI m_Txt_TextFilter;
    [SerializeField] private GARRAREXImage m_ScreenShot;
    [SerializeField] private GARRAREXButton m_GreenScreenButton;
    [SerializeField] private GARRAREXButton m_HighResButton;
    [SerializeField] private GameObject m_Greenscreen;

    [Header("Meme Properties")]
    [SerializeField] private GameObject m_MemeGo;
    [SerializeField] private TMP_InputField m_MemeUpperInput;
    [SerializeField] private TMP_InputField m_MemeLowerInput;

    [Header("Caption Properties")]
    [SerializeField] private GameObject m_CaptionGo;
    [SerializeField] private TMP_InputField m_CaptionInput;

    /// <summary>
    /// Only ToggleGreenscreen sets this; the capture hooks read it so they only hide and restore
    /// the green screen when it was switched on.
    /// </summary>
    private bool m_GreenscreenEnabled;

    public Action OnSaveToDevicePressed;
    public Action OnSharePhotoPressed;
    public Action<bool> OnGreenScreenPressed;
    public Action OnHighLODPressed;
    public Action OnHighResPressed;

    /// <summary>
    /// Starts as None, so no overlay shows until the user cycles the mode.
    /// </summary>
    private eTextState m_TextState;

    public GARRAREXButton GreenScreenButton => m_GreenScreenButton;
    public GARRAREXButton HighResButton => m_HighResButton;

    /// <summary>
    /// The localisation key's digit matches the enum value, and at most one of the meme and caption
    /// groups is active; Max has no case and leaves everything unchanged.
    /// </summary>
    private void SetupTextFilter()
    {
        switch (m_TextState)
        {
            case eTextState.None:
                {
                    m_Txt_TextFilter.text = Localisation.GetText("PhotoTextType0");
                    m_MemeGo.SetActive(false);
                    m_CaptionGo.SetActive(false);
                    break;
                }
            case eTextState.Meme:
                {
                    m_Txt_TextFilter.text = Localisation.GetText("PhotoTextType1");
                    m_MemeGo.SetActive(true);
                    m_CaptionGo.SetActive(false);
                    break;
                }
            case eTextState.Caption:
                {
                    m_Txt_TextFilter.text = Localisation.GetText("PhotoTextType2");
                    m_MemeGo.SetActive(false);
                    m_CaptionGo.SetActive(true);
                    break;
                }
        }
    }

    /// <summary>
    /// Applies the current text mode after the base setup, gives all three placeholders the same
    /// localised prompt and keeps the share button hidden. Each placeholder is null-checked because
    /// GetComponent can return null.
    /// </summary>
    public override void SetupFilters(List<CaptureSnapshot.eCameraPostProcessFX> filterList)
    {
        base.SetupFilters(filterList);

        SetupTextFilter();
        TMP_Text placeholderText = null;
        placeholderText = m_MemeUpperInput.placeholder.GetComponent<TMP_Text>();
        if (placeholderText != null)
        {
            placeholderText.SetText(Localisation.GetText("EditText"));
        }

        placeholderText = m_MemeLowerInput.placeholder.GetComponent<TMP_Text>();
        if (placeholderText != null)
        {
            placeholderText.SetText(Localisation.GetText("EditText"));
        }

        placeholderText = m_CaptionInput.placeholder.GetComponent<TMP_Text>();
        if (placeholderText != null)
        {
            placeholderText.SetText(Localisation.GetText("EditText"));
        }
        m_UIShareButton.SetActive(false);
    }

    /// <summary>
    /// Hides the controls so they stay out of the image. Inputs with empty text are hidden so their
    /// placeholder prompt is not captured, while filled inputs stay visible so their text is. The
    /// watermark is shown only for the capture.
    /// </summary>
    public override void BeforeCaptureShot()
    {
        m_UI.SetActive(false);

        if (m_GreenscreenEnabled)
        {
            m_Greenscreen.SetActive(false);
        }

        m_MemeUpperInput.gameObject.SetActive(!string.IsNullOrEmpty(m_MemeUpperInput.text));
        m_MemeLowerInput.gameObject.SetActive(!string.IsNullOrEmpty(m_MemeLowerInput.text));
        m_CaptionInput.gameObject.SetActive(!string.IsNullOrEmpty(m_CaptionInput.text));

        m_WatermarkLogo.SetActive(true);
    }

    /// <summary>
    /// Reverses BeforeCaptureShot and shows the captured texture. All three inputs are reactivated
    /// whether or not they hold text.
    /// </summary>
    public override void AfterCaptureShot(Texture2D texture)
    {
        m_UI.SetActive(true);

        if (m_GreenscreenEnabled)
        {
            m_Greenscreen.SetActive(true);
        }

        m_ScreenShot.SetTexture(texture);
        m_ScreenShot.gameObject.SetActive(true);

        m_MemeUpperInput.gameObject.SetActive(true);
        m_MemeLowerInput.gameObject.SetActive(true);
        m_CaptionInput.gameObject.SetActive(true);

        m_WatermarkLogo.SetActive(false);
    }

    /// <summary>
    /// Steps one mode back for left and one forward otherwise, wrapping at both ends. From None,
    /// left gives -1, which becomes Caption; from Caption, right gives 3 (Max), which becomes None.
    /// </summary>
    public void OnBtnTextFilterPressed(bool left)
    {
        int newTextState = (int)m_TextState;

        newTextState = left ? newTextState - 1 : newTextState + 1;

        if (newTextState >= (int)eTextState.Max)
        {
            newTextState = (int)eTextState.None;
        }
        else if (newTextState < 0)
        {
            newTextState = (int)eTextState.Caption;
        }

        m_TextState = (eTextState)newTextState;

        SetupTextFilter();
    }

    public void OnBtnSaveToDevicePressed()
    {
        OnSaveToDevicePressed.AttemptInvoke();
    }

    public void OnBtnSharePressed() 
    {
        OnSharePhotoPressed.AttemptInvoke();
    }

    /// <summary>
    /// Hides the main UI while an input is being edited; OnMessageValidated calls it with false to
    /// bring the UI back.
    /// </summary>
    public void OnInputSelect(bool selected)
    {
        m_UI.SetActive(!selected);
    }

    public void OnMemeInputUpperOnEndEdit(string text)
    {
        LogService.Log(ZString.Format("MeMe UpperText: {0}",text));
        // The lambda captures the upper input so the validated result is written back to that same
        // field.
        WebServices.ValidateTextWithSift(WebServices.eSiftType.Photo, text, req => OnMessageValidated(req, m_MemeUpperInput), false);
    }

    public void OnMemeInputLowerOnEndEdit(string text)
    {
        LogService.Log(ZString.Format("MeMe LowerText: {0}",text));
        WebServices.ValidateTextWithSift(WebServices.eSiftType.Photo, text, req => OnMessageValidated(req, m_MemeLowerInput), false);
    }

    /// <summary>
    /// The text comes from the request's AdditionalData. A successful reply with no error keeps the
    /// text if it is valid and masks it otherwise. A reply with an error, or a failed request,
    /// falls back to the local ProfanityFilter. Either way the result replaces the input's text and
    /// the UI is shown again.
    /// </summary>
    private void OnMessageValidated(IWebRequest request, TMP_InputField input)
    {
        string text = (string)request.AdditionalData;
        if (request.ResponseStatus == eWebRequestStatus.Succeeded)
        {
            string siftError;
            request.ResponseData.GetValidEntry("error", out siftError);
            if (string.IsNullOrEmpty(siftError))
            {
                bool isValid;
                request.ResponseData.GetValidEntry("valid", out isValid);
                if (!isValid)
                {
                    text = ReplaceWithAsterisks(text);
                }
            }
            else
            {
                text = ProfanityFilter.Censor(text, addMods: false);
            }
        }
        else
        {
            text = ProfanityFilter.Censor(text, addMods: false);
        }

        input.text = text;
        OnInputSelect(false);
    }

    /// <summary>
    /// Keeps the length and hides the content: "hello" becomes "*****", and an empty string stays
    /// empty.
    /// </summary>
    private string ReplaceWithAsterisks(string original)
    {
        string returnString = string.Empty;
        for (int i = 0; i < original.Length; ++i)
        {
            returnString += "*";
        }
        return returnString;
    }

    public void OnCaptionInputOnEndEdit(string text)
    {
        LogService.Log("Caption LowerText: {0}", text);
        // As with the meme inputs, the validated text goes back to the caption field captured by
        // the lambda.
        WebServices.ValidateTextWithSift(WebServices.eSiftType.Photo, text, req => OnMessageValidated(req, m_CaptionInput), false);
    }

    public void OnSnapshotNameInputOnEndEdit(string name)
    {
        // Stores the title in the SnapshotTitle property inherited from the base panel.
        SnapshotTitle = name;
    }

    public void OnBtnGreenScreen()
    {
        // Always passes true; the green screen state itself changes only through
        // ToggleGreenscreen.
        OnGreenScreenPressed.AttemptInvoke(true);
    }

    public void OnBtnHighLOD()
    {
        OnHighLODPressed.AttemptInvoke();
    }

    public void OnBtnHighRes()
    {
        OnHighResPressed.AttemptInvoke();
    }
    
    public void ToggleUI(bool toggle)
    {
        m_UI.SetActive(toggle);
    }

    /// <summary>
    /// Records the state as well as showing it, so later captures know whether to hide and restore
    /// the green screen.
    /// </summary>
    public void ToggleGreenscreen(bool toggle)
    {
        m_GreenscreenEnabled = toggle;
        m_Greenscreen.SetActive(toggle);
    }
}
