/*
 * Failure panel for age verification: Initialise stores the retry and continue callbacks, shows
 * the retry button only when retry is allowed, and picks the matching localised message. The two
 * button handlers forward presses to the stored callbacks, so Initialise must run before them.
 */
using System;
using static GARRAREX.LocalisationKeys;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class AgeVerificationFailedSection : AgeVerificationSection
{
    [Header("Message Components")]
    [SerializeField] private GARRAREXTextMeshProUGUI    m_FailedMessageText;

    [Header("Retry Components")]
    [SerializeField] private GameObject             m_RetryButton;
    
    private Action OnRetryAction;
    private Action OnContinueAction;

    public void Initialise(bool retryAllow, Action onRetry, Action onContinue)
    {
        OnRetryAction = onRetry;
        OnContinueAction = onContinue;
        
        m_RetryButton.SetActive(retryAllow);
        // The text choice tracks the button: retry allowed shows the retry-wording message,
        // otherwise the plain failure message.
        m_FailedMessageText.text = retryAllow ? $"{ModerationFailedMessageRetry.Localise()}" : $"{ModerationFailedMessage.Localise()}";
    }

    public void OnBtnRetryPressed()
    {
        OnRetryAction.AttemptInvoke();
    }

    public void OnBtnContinuePressed()
    {
        OnContinueAction.AttemptInvoke();
    }
}
