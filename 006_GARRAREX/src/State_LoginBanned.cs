/*
 * Shows the account-locked popup when the login response reports a locked account. It reads the
 * expiry and reason from the response's lock entry, picks a localised message, and, for locks
 * under a day, refreshes a countdown every second until the state exits. An "Underage" lock keeps
 * the player in the popup with only dispute and quit options. Any other lock can be dismissed,
 * which sets NextState to Idle and pops this state, so the base exit callback returns State_Login
 * to Idle.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class State_LoginBanned : State_LoginBase
{
    /// <summary>
    /// Reason value that marks the account for deletion and switches the popup to its no-dismiss
    /// form.
    /// </summary>
    private const string UnderageKey = "Underage";
    private const string IdKey = "State_LoginBanned";
    private bool AccountToBeDelete { get; set; }
    private Panel_Popup m_BannedPopup;
    /// <summary>
    /// Lock expiry in Unix epoch seconds, despite the name; null means the lock has no expiry.
    /// </summary>
    private double? m_BannedExpiryRemainingSeconds;
    private string m_BannedReason;
    /// <summary>
    /// Set by GetBannedText: true only when a countdown under one day is being shown, which keeps
    /// UpdateBannedText looping.
    /// </summary>
    private bool m_UpdatedReason;
    private System.Collections.Generic.Dictionary<string, object> m_LockData;

    private CancellationTokenSource m_CancelToken;
    public State_LoginBanned()
    {
        Id = IdKey;
    }

    protected override void OnEnter()
    {
        // If the response does not describe a locked account, the state leaves straight away with
        // NextState set to Idle.
        base.OnEnter();

        if (HandleBannedAccount() == false)
        {
            ExitBannedPopup();
        }
    }

    protected override void OnExit()
    {
        base.OnExit();

        // Stops the countdown loop before the shared login request and details are cleared.
        if (m_CancelToken != null)
        {
            m_CancelToken.Cancel();
            m_CancelToken.Dispose();
            m_CancelToken = null;
        }
        
        m_LoginData.ClearLogin();
    }

    private void ExitBannedPopup()
    {
        m_LoginData.NextState = State_Login.LoginData.eLoginState.Idle;
        m_OwningManager.Pop(null, true);
    }

    /// <summary>
    /// Returns false at the first missing piece: no response data, no error entry, an error without
    /// "account locked", or no lock dictionary. Returns true once the popup is shown.
    /// </summary>
    private bool HandleBannedAccount()
    {
        if (m_LoginData.LoginRequest?.ResponseData == null)
        {
            return false;
        }

        var responseData = m_LoginData.LoginRequest?.ResponseData;
        if (responseData.GetValidEntry("error", out string error) == false)
        {
            return false;
        }

        if (error.Contains("account locked") == false)
        {
            return false;
        }

        if (responseData.GetValidEntry("lock", out m_LockData) == false)
        {
            return false;
        }

        if (m_LockData.GetValidEntry("expiry", out double expiry))
        {
            m_BannedExpiryRemainingSeconds = expiry;
        }
        else
        {
            m_BannedExpiryRemainingSeconds = null;
        }

        m_BannedReason = m_LockData.GetValidEntry("reason", out string reason)
            ? reason
            : null;

        AccountToBeDelete = m_BannedReason == UnderageKey;

        PopupData popupData;
        // The underage popup has no back-button handler and does not auto-dismiss, so only dispute
        // or quit can close it.
        if (AccountToBeDelete)
        {
            popupData = PopupDataFactory.GetMessage(
                Brivator.Localisation.GetText("LoginFailedTitle"),
                Brivator.Localisation.GetText(GetBannedText()),
                Brivator.Localisation.GetText("AccountLockedDisputeSuspension"),
                DisputeSuspension,
                Brivator.Localisation.GetText("Exit"),
                ExitGame,
                false);

            popupData.OnDeviceBackPressedEvent = null;
            popupData.AutoDismiss = false;
        }
        else
        {
            popupData = PopupDataFactory.GetMessage(
                Brivator.Localisation.GetText("LoginFailedTitle"),
                Brivator.Localisation.GetText(GetBannedText()),
                LocalisationKeys.Ok.Localise(),
                ExitBannedPopup,
                Brivator.Localisation.GetText("AccountLockedDisputeSuspension"),
                DisputeSuspension,
                false);
            popupData.OnDeviceBackPressedEvent = ExitBannedPopup;
        }

        popupData.SetSizeToLarge();

        m_BannedPopup = PopupController.Show(popupData);

        // GetBannedText has just run while building the popup, so this flag already reflects
        // whether a countdown is shown.
        if (m_UpdatedReason)
        {
            m_CancelToken = new CancellationTokenSource();
            UpdateBannedText().AttachExternalCancellation(m_CancelToken.Token).Forget();
        }

        return true;
    }

    private void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Opens a support conversation with the raw lock data. Non-underage players also leave the
    /// popup; underage players stay in it.
    /// </summary>
    private void DisputeSuspension()
    {
        Services.HelpshiftHandler.ShowBanConversation(m_LockData);
        
        if (!AccountToBeDelete)
        {
            ExitBannedPopup();
        }
    }

    private async UniTask UpdateBannedText()
    {
        if (m_BannedPopup == null || m_BannedExpiryRemainingSeconds == null)
        { return; }

        var messageView = m_BannedPopup.BodyView as GARRAREX.UI.Popup.PopupBodyView_Message;
        if (messageView == null)
        {
            return;
        }

        CancellationToken token = m_CancelToken.Token;
        // Re-renders the text each second. Cancellation from OnExit makes the delay return true,
        // which ends the loop without throwing.
        while (m_UpdatedReason && token.IsCancellationRequested == false)
        {
            messageView.SetMainText(Brivator.Localisation.GetText(GetBannedText()));

            if (await UniTask.Delay(1000, cancellationToken: token).SuppressCancellationThrow())
            {
                return;
            }
        }
    }

    /// <summary>
    /// Registers the &lt;REASON&gt;, &lt;DAYS&gt;, &lt;HOURS&gt; or &lt;TIME&gt; replacements and
    /// returns the key to localise. It also sets m_UpdatedReason, so calling it decides whether the
    /// countdown loop keeps running.
    /// </summary>
    private string GetBannedText()
    {
        bool hasReason = string.IsNullOrEmpty(m_BannedReason) == false;

        if (hasReason)
        {
            if (m_BannedReason.Contains("Custom-") == true)
            {
                // Text after the first dash is used as the reason; for example, "Custom-Spam"
                // gives "Spam", and anything after a second dash is dropped.
                string lockText = m_BannedReason.Split('-')[1];

                Brivator.Localisation.AddReplacement("<REASON>", lockText);
            }
            else
            {
                // Lookup order: the AccountLocked_ prefixed key, then the reason itself as a key,
                // then the raw reason text.
                string resolvedKey = $"AccountLocked_{m_BannedReason}";

                if (Brivator.Localisation.IsKeyLocalised(resolvedKey))
                {
                    Brivator.Localisation.AddReplacement("<REASON>", Brivator.Localisation.GetText(resolvedKey));
                }
                else if (Brivator.Localisation.IsKeyLocalised(m_BannedReason))
                {
                    Brivator.Localisation.AddReplacement("<REASON>", Brivator.Localisation.GetText(m_BannedReason));
                }
                else
                {
                    Brivator.Localisation.AddReplacement("<REASON>", m_BannedReason);
                }
            }
        }

        string localisationKey;
        if (m_BannedExpiryRemainingSeconds != null)
        {
            // Remaining lock time is the expiry moment minus the current server time. For example,
            // 1 hour, 5 minutes and 3 seconds left takes the small branch and shows "01:05:03".
            System.TimeSpan resultDateTime = new System.DateTime(1970, 1, 1).AddSeconds((double)m_BannedExpiryRemainingSeconds) - GARRAREX.WebService.WebServices.ServerTime;

            if (resultDateTime.Days > 0)
            {
                Brivator.Localisation.AddReplacement("<DAYS>", Mathf.Abs(resultDateTime.Days).ToString());
                Brivator.Localisation.AddReplacement("<HOURS>", Mathf.Abs(resultDateTime.Hours).ToString());

                localisationKey = hasReason ? "AccountLocked_Reason_TimeLarge" : "AccountLocked";
                m_UpdatedReason = false;
            }
            else
            {
                // Negative components are clamped to 0, so an already expired lock shows
                // "00:00:00" instead of negative values.
                Brivator.Localisation.AddReplacement("<TIME>",
                    $"{Mathf.Max(resultDateTime.Hours, 0).ToString("d2")}:{Mathf.Max(resultDateTime.Minutes, 0).ToString("d2")}:{Mathf.Max(resultDateTime.Seconds, 0).ToString("d2")}");

                localisationKey = hasReason ? "AccountLocked_Reason_TimeSmall" : "AccountLockedTimed";
                m_UpdatedReason = true;
            }
        }
        else
        {
            localisationKey = hasReason ? "AccountLocked_Reason" : "AccountLockedForever";
            m_UpdatedReason = false;
        }

        return localisationKey;
    }
}
