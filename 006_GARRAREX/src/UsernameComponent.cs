/*
 * Lets a player choose a username, either a suggestion from SuggestedUsernames or typed text, and
 * shows its validation state with an icon and an error message. Initialise either fetches a
 * suggestion or processes the data it is given. Typed text is length-checked on each change; on
 * input end it is validated through the suggestion cache or the ValidateUsername web service, and
 * every result is handled in ProcessUsername. A fetched suggestion waits in m_RandomisedUsername
 * while the canvas group fades out and back in. OnStateChanged and OnUsernameChanged tell the
 * owner about button state and replaced username data.
 */
using System;
using System.Text.RegularExpressions;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using static GARRAREX.WebService.WebServices;
using Brivator;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class UsernameComponent : MonoBehaviour
{
    public enum DisplayType
    {
        Default,
        Randomised,
        Custom,
    }
    
    public enum eIconState
    {
        None,
        Loading,
        Invalid,
        Valid,
    }
    
    private const string UsernameClaimed = "SignupUsernameClaimed";
    private const string UsernameClaimedNoRandomise = "SignupUsernameClaimedNoRandomise";
    private const string UsernameCount = "SignupUsernameCheckCount";
    private const string UsernameServiceDown = "SignupUsernameServiceDown";
    private const string UsernameCompliance = "SignupUsernameCompliance";
    private const string UsernameLength = "SignupUsernameLength";

    /// <summary>
    /// Invoked as (enable, !enable); OnInputChange sends (false, true) while the player is still
    /// typing.
    /// </summary>
    public Action<bool, bool> OnStateChanged;
    public Action OnUsernameChanged;

    [SerializeField]
    private LKWDTMPInputField m_InputField;

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    [SerializeField]
    private GameObject m_GoRandomise;

    [SerializeField]
    private GARRAREXButton m_BtnRandomise;

    [Header("Error Components")]
    [SerializeField]
    private GameObject m_ErrorParent;

    [SerializeField]
    private GARRAREXTextMeshProUGUI m_ErrorTxt;
    
    [Header("Validation Components")]
    [SerializeField]
    private GARRAREXImage m_ValidationIcon;
    [SerializeField]
    private Sprite m_SpriteLoading;
    [SerializeField]
    private Sprite m_SpriteValid;
    [SerializeField]
    private Sprite m_SpriteInvalid;

    private string m_RandomisedUsername;

    private bool m_ShowRandomiseButton = true;

    public UsernameData LastProcessedUsernameData { get; private set; }

    public DisplayType DisplayNameType { get; private set; }

    public void Initialise(UsernameData usernameData, DisplayType displayNameType = DisplayType.Default, bool showRandomiseButton = true, bool prepopulateUsername = true)
    {
        SuggestedUsernames.Initialise();

        SetIcon(eIconState.None);

        m_ShowRandomiseButton = showRandomiseButton;
        m_GoRandomise.SetActive(m_ShowRandomiseButton);

        LastProcessedUsernameData = usernameData;

        // The field enforces only the maximum length; the minimum is checked in
        // PrevalidateUsername.
        m_InputField.characterLimit = Hub.MaximumUsernameLength;
        
        DisplayNameType = displayNameType;

        if (LastProcessedUsernameData == null)
        {
            if (prepopulateUsername)
            {
                GetSuggestedUsername();
            }
            else
            {
                m_InputField.text = string.Empty;
            }
        }
        else
        {
            ProcessUsername(LastProcessedUsernameData);
        }
    }

    private void OnDestroy()
    {
        // Kills the tweens on the icon and the canvas group without completing them, so their
        // completion callbacks do not run against this destroyed component.
        DOTween.Kill(m_ValidationIcon.rectTransform, false);
        DOTween.Kill(m_CanvasGroup, false);
    }

    private void SetIcon(eIconState state)
    {
        m_ValidationIcon.gameObject.SetActive(state != eIconState.None);
        // Stops any running spin first, so switching away from Loading does not leave the icon
        // rotating.
        m_ValidationIcon.rectTransform.DOKill(false);
        m_ErrorParent.SetActive(state == eIconState.Invalid);

        switch (state)
        {
            case eIconState.Valid:
                m_ValidationIcon.sprite = m_SpriteValid;
                // Channel values are written on a 0–255 scale and divided by 255 into Unity's 0–1
                // range; for example, 153 becomes 0.6.
                m_ValidationIcon.color = new Color(0,255,153,255) / 255f;
                m_ValidationIcon.rectTransform.localRotation = Quaternion.identity;
                break;
            case eIconState.Invalid:
                m_ValidationIcon.sprite = m_SpriteInvalid;
                m_ValidationIcon.color = new Color(243,125,2,255) / 255f;
                m_ValidationIcon.rectTransform.localRotation = Quaternion.identity;
                break;
            case eIconState.Loading:
                m_ValidationIcon.sprite = m_SpriteLoading;
                m_ValidationIcon.color = Color.white;
                // Spins one full turn every 0.5 seconds and loops until the next SetIcon call
                // kills the tween.
                m_ValidationIcon.rectTransform.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.FastBeyond360).SetLoops(-1);
                break;
        }
    }
    
    private void SetButtonStates(bool enable)
    {
        OnStateChanged.AttemptInvoke(enable, !enable);
    }

    private void GetSuggestedUsername()
    {
        if (SuggestedUsernames.TryGetUsername(ProcessSuggestedUsername) == false)
        {
            // Disable Randomise Button While the username is generated
            m_BtnRandomise.interactable = false;

            // The loading spinner is not shown while the suggestion service reports an error.
            if (SuggestedUsernames.ServiceError == false)
            {
                SetIcon(eIconState.Loading);
            }
        }
    }

    private void ProcessSuggestedUsername(UsernameData usernameData)
    {
        if (m_ShowRandomiseButton)
        {
            m_BtnRandomise.interactable = true;
        }

        // When there is no previous data and no suggestion came back, the randomise control is
        // hidden.
        if (m_ShowRandomiseButton && LastProcessedUsernameData == null && usernameData == null)
        {
            m_GoRandomise.SetActive(false);
        }

        if (usernameData != null && usernameData.Validate())
        {
            m_InputField.interactable = true;
            DOTween.Kill(m_CanvasGroup, false);
            // The suggestion reaches the input field only after the fade-out, in CompleteFade.
            m_CanvasGroup.DOFade(0.0f, 0.25f).OnComplete(CompleteFade);
            m_RandomisedUsername = usernameData.Username;
            ProcessUsername(usernameData);
        }
        else
        {
            LastProcessedUsernameData = null;

            SetUsername(string.Empty, eIconState.None);
        }
    }
    
    private static bool PrevalidateUsername(string username)
    {
        return username.Length >= Hub.MinimumUsernameLength;
    }
    
    private void SetUsernameError(bool error, string locaKey = null)
    {
        m_ErrorParent.SetActive(error && string.IsNullOrWhiteSpace(locaKey) == false);

        if (string.IsNullOrWhiteSpace(locaKey) == false)
        {
            m_ErrorTxt.text = Localisation.GetText(locaKey);
        }

        // The icon is always set to Invalid here, so callers that clear the error follow up with
        // their own SetIcon or SetUsername call to replace it.
        SetIcon(eIconState.Invalid);
    }

    private void SetUsername(string username, eIconState status)
    {
        // While a randomised name is pending, the field text is left for CompleteFade to set.
        if (string.IsNullOrEmpty(m_RandomisedUsername))
        {
            m_InputField.text = username;
        }

        SetIcon(status);

        SetButtonStates(true);
    }

    private void ValidateUsername(string username)
    {
        // Names that SuggestedUsernames has already validated skip the web request and go straight
        // to ProcessUsername.
        if (SuggestedUsernames.AlreadyValidated(username, out UsernameData usernameData) == false)
        {
            WebServices.ValidateUsername(username, ProcessUsername);
        }
        else
        {
            ProcessUsername(usernameData);
        }
    }

    private void ProcessUsername(UsernameData usernameData, int? statusCode = null)
    {
        // The data is stored and announced before any checks, so listeners also see invalid or
        // null results.
        LastProcessedUsernameData = usernameData;
        SetButtonStates(true);
        OnUsernameChanged.AttemptInvoke();

        if (usernameData != null && usernameData.Validate())
        {
            SetUsername(usernameData.Username, eIconState.Valid);
            return;
        }

        if (usernameData != null)
        {
            SetUsername(usernameData.Username, eIconState.Invalid);
        }

        // A null statusCode compares false here, so local results fall to the else branch; for
        // example, 429 selects the check-count message and 503 selects the service-down message.
        if (statusCode >= 400)
        {
                SetUsernameError(true, statusCode.Value == 429 ? UsernameCount : UsernameServiceDown);
            
        }
        else
        {
            // Profane data gets the compliance message; otherwise a claimed message is shown, and
            // its variant depends on whether the randomise button is shown. Null data without a
            // status code also ends up here.
            SetUsernameError(true, usernameData is { Profane: true } ? UsernameCompliance : m_ShowRandomiseButton ? UsernameClaimed : UsernameClaimedNoRandomise);
        }
    }

    private void CompleteFade()
    {
        // Acts only if the fade-out has finished and a suggestion is pending. The pending name is
        // cleared once the fade-in completes, which restores normal SetUsername and OnInputChange
        // behaviour.
        if (m_CanvasGroup.alpha == 0.0f && string.IsNullOrEmpty(m_RandomisedUsername) == false)
        {
            m_InputField.text = m_RandomisedUsername;
            SetIcon(eIconState.Valid);
            SetButtonStates(true);
            m_CanvasGroup.DOFade(1.0f, 0.25f).OnComplete(() =>
            {
                m_InputField.interactable = true;
                m_RandomisedUsername = "";
            });
        }
    }

    public void OnInputEnd(string username)
    {
        // Trims the text and collapses internal runs of whitespace before the length check; for
        // example, "  Ann   Lee " becomes "Ann Lee".
        username = username.Trim();
        username = Regex.Replace(username, @"\s+", " ");
        
        LastProcessedUsernameData = null;
        if (PrevalidateUsername(username))
        {
            SetUsernameError(false);
            // Shows the loading spinner and marks the name as custom until ProcessUsername
            // replaces the icon with the result.
            SetUsername(username, eIconState.Loading);
            DisplayNameType = DisplayType.Custom;
            ValidateUsername(username);
        }
        else
        {
            // Fills the <LENGTH> placeholder with the minimum length before the message text is
            // looked up.
            Localisation.AddReplacement("<LENGTH>", Hub.MinimumUsernameLength.ToString());
            SetUsernameError(true, UsernameLength);
            SetUsername(username, eIconState.Invalid);
        }
    }

    public void OnInputChange(string username)
    {
        // Editing disables the owner's buttons until a later SetButtonStates(true) enables them
        // again.
        OnStateChanged.AttemptInvoke(false,true);

        if (string.IsNullOrWhiteSpace(m_RandomisedUsername))
        {
            if (PrevalidateUsername(username))
            {
                SetUsernameError(false);
                SetIcon(eIconState.None);
            }
            else
            {
                Localisation.AddReplacement("<LENGTH>", Hub.MinimumUsernameLength.ToString());
                SetUsernameError(true, UsernameLength);
                SetIcon(eIconState.Invalid);
            }
        }
    }

    public void OnBtnRandomisePressed()
    {
        DisplayNameType = DisplayType.Randomised;
        GetSuggestedUsername();
    }
}
