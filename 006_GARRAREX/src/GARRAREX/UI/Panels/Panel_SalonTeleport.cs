/*
 * Shows a timed invitation with another player's card, accept and decline buttons, and a countdown
 * driven by a server variable. SetupPanel stores a SalonTeleportPanelSettings, fills the texts,
 * starts the profile picture load and subscribes to the start-time variable; SetStaticData wraps a
 * data object into such settings. Each change of the variable recomputes the remaining time and
 * starts or stops a one-second coroutine that updates the label. Accept, decline and back run the
 * matching settings action, and the subscription is dropped on the next setup and on destroy.
 */
using Norravik.Smartfox;
using GARRAREX.UI.Components;
using GARRAREX.UI.Panels;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
public class Panel_SalonTeleport : DialogPanel
{
    #region Properties
    SalonTeleportPanelSettings m_currentSettings;
    #endregion

    #region Fields

    /// <summary>
    /// Remaining countdown; the running coroutine reads this field, so a variable change updates
    /// the countdown without restarting it.
    /// </summary>
    TimeSpan m_timeRemaining;
    /// <summary>
    /// Handle of the running countdown coroutine, or null when none runs; used to stop it and to
    /// avoid starting a second one.
    /// </summary>
    IEnumerator m_timeRemainingCoroutine = null;

    [SerializeField]
    GARRAREXTextMeshProUGUI m_titleText;
    [SerializeField]
    GARRAREXTextMeshProUGUI m_playerCardUsername;
    [SerializeField]
    GARRAREXTextMeshProUGUI m_playerCardCareerTitle;
    [SerializeField]
    RawImage m_playerCardProfilePic;
    [SerializeField]
    GARRAREXTextMeshProUGUI m_infoText;
    [SerializeField]
    GARRAREXTextMeshProUGUI m_declineText;
    [SerializeField]
    GARRAREXButton m_declineButton;
    [SerializeField]
    GARRAREXTextMeshProUGUI m_acceptText;
    [SerializeField]
    GARRAREXButton m_acceptButton;
    [SerializeField]
    GARRAREXTextMeshProUGUI m_timeRemainingText;

    string m_userID;

    #endregion

    public override eBackgroundFaderType BackgroundFaderType => eBackgroundFaderType.Black;
    public override ePanelLocation PanelLocation => ePanelLocation.Game;

    protected override void Awake()
    {
        // Listeners are added once per instance here, so repeated SetupPanel calls don't stack
        // click handlers.
        HookupButtonEvents();
        m_timeRemainingCoroutine = null;
        base.Awake();
    }

    private void UnhookStartTimeVariable()
    {
        if (m_currentSettings != null && m_currentSettings.StartTimeVariable != null)
        {
            m_currentSettings.StartTimeVariable.OnChanged -= OnStartTimeVariableChange;
        }
    }

    public void SetupPanel(SalonTeleportPanelSettings settings)
    {
        // Runs while m_currentSettings still holds the old settings, so the previous variable
        // stops calling this panel before the settings are replaced.
        UnhookStartTimeVariable();
        if (m_timeRemainingCoroutine != null)
        {
            StopCoroutine(m_timeRemainingCoroutine);
            m_timeRemainingCoroutine = null;
        }
        if(SetupFromSettingsData(settings))
        {
            m_titleText.text = m_currentSettings.TitleText;
            m_playerCardUsername.text = m_currentSettings.PlayerCardUsername;
            m_playerCardCareerTitle.text = m_currentSettings.PlayerCardCareerTitle;
            m_infoText.text = m_currentSettings.InfoText;
            m_declineText.text = m_currentSettings.DeclineText;
            m_acceptText.text = m_currentSettings.AcceptText;
            m_userID = m_currentSettings.UserID;

            SetupProfilePic();

            if (m_currentSettings.StartTimeVariable != null)
            {
                // Subscribes to changes of the new start-time variable so the countdown can be
                // recomputed.
                m_currentSettings.StartTimeVariable.OnChanged += OnStartTimeVariableChange;
            }

            // Called directly so the countdown is set up right away, without waiting for the
            // variable to change.
            OnStartTimeVariableChange();
        }
    }

    /// <summary>
    /// A net actor opens the panel with a PanelSalonTeleportData: accept and decline tell the
    /// actor's refs.
    /// </summary>
    public override void SetStaticData(object data)
    {
        base.SetStaticData(data);
        // Other data types only get the base handling.
        if (data is PanelSalonTeleportData salonData)
        {
            // Accept and decline notify the remote refs from the data; ClearAction is a no-op
            // because OnAfterHide invokes it.
            SetupPanel(new SalonTeleportPanelSettings
            {
                UserID = salonData.UserID,
                TitleText = salonData.TitleText,
                PlayerCardUsername = salonData.PlayerCardUsername,
                PlayerCardCareerTitle = salonData.PlayerCardCareerTitle,
                InfoText = salonData.InfoText,
                DeclineText = salonData.DeclineText,
                AcceptText = salonData.AcceptText,
                AcceptAction = () => NotifyRef(salonData.AcceptRef),
                DeclineAction = () => NotifyRef(salonData.DeclineRef),
                ClearAction = () => { },
                StartTimeVariable = salonData.StartTimeVariable,
                ServerTimeNow = salonData.ServerTimeNow,
            });
        }
    }

    private static void NotifyRef(string lRef)
    {
        // A null or empty ref sends no notification.
        if (!string.IsNullOrEmpty(lRef))
        {
            Services.LifeClient.NotifyRemote(lRef);
        }
    }

    private IEnumerator TimeRemainingCoroutine()
    {
        WaitForSeconds lYield = new WaitForSeconds(1);
        while (m_timeRemainingText.enabled)
        {
            // Only the minute and second fields are shown, e.g. 90 seconds displays 01:30.
            m_timeRemainingText.text = new DateTime(m_timeRemaining.Ticks).ToString("mm:ss");
            yield return lYield;
            m_timeRemaining = m_timeRemaining.Subtract(TimeSpan.FromSeconds(1d));

            // Stops once the rounded remainder reaches zero, e.g. 2.4 s shows 00:02 and 00:01, and
            // then the value 0.4 rounds to 0.
            if (Mathf.RoundToInt((float)m_timeRemaining.TotalSeconds) <= 0)
            {
                break;
            }
        }
        // Leaves the label at zero and clears the handle so a later variable change can start a
        // new countdown.
        m_timeRemainingText.text = "00:00";
        m_timeRemainingCoroutine = null;
    }

    private void OnStartTimeVariableChange()
    {
        if (m_currentSettings.StartTimeVariable != null && m_currentSettings.StartTimeVariable.HasValue())
        {
            // The difference is treated as milliseconds, e.g. a start value of 1,000,000 and
            // server time of 910,000 give 90 seconds.
            long lDiff = m_currentSettings.StartTimeVariable.GetLong() - m_currentSettings.ServerTimeNow;

            if (lDiff > 0)
            {
                m_timeRemaining = TimeSpan.FromMilliseconds(lDiff);
                m_timeRemainingText.enabled = true;

                // An already running countdown keeps going and picks up the new m_timeRemaining.
                if (m_timeRemainingCoroutine == null)
                {
                    m_timeRemainingCoroutine = TimeRemainingCoroutine();
                    StartCoroutine(m_timeRemainingCoroutine);
                }
                return;
            }
        }

        // Reached when there is no variable, it has no value, or the start time is not ahead of
        // the server time; the countdown stops and shows zero.
        if(m_timeRemainingCoroutine != null)
        {
            StopCoroutine(m_timeRemainingCoroutine);
            m_timeRemainingCoroutine = null;
        }

        m_timeRemainingText.text = "00:00";
    }

    private void HookupButtonEvents()
    {
        if (m_declineButton != null)
        {
            m_declineButton.onClick.AddListener(OnDeclineButtonClicked);
        }
        if (m_acceptButton != null)
        {
            m_acceptButton.onClick.AddListener(OnAcceptButtonClicked);
        }
    }

    protected override void OnBackPressed(bool visible)
    {
        if (m_currentSettings != null && m_currentSettings.DeclineAction != null)
        {
            // The back button counts as declining.
            m_currentSettings.DeclineAction();
        }
        base.OnBackPressed(visible);
    }

    private bool SetupFromSettingsData(SalonTeleportPanelSettings settings)
    {
        m_currentSettings = null;
        if(settings == null)
        {
            return false;
        }

        m_currentSettings = settings;

        return m_currentSettings != null;
    }

    private void OnDeclineButtonClicked()
    {
        if(m_currentSettings != null && m_currentSettings.DeclineAction != null)
        {
            m_currentSettings.DeclineAction();
        }
        // The panel is popped after the decline action runs.
        Services.UIManager.Pop(this, true);
    }

    private void OnAcceptButtonClicked()
    {
        if (m_currentSettings != null && m_currentSettings.AcceptAction != null)
        {
            m_currentSettings.AcceptAction();
        }

        Services.UIManager.Pop(this, true);
    }

    public void SetupProfilePic()
    {
        ProfileImgManager manager = Services.ProfileImgManager;

        // When Load returns true the default picture is shown until OnProfilePictureLoaded
        // delivers the user's own image.
        if (manager.Load(this, m_userID, OnProfilePictureLoaded, ProfileImgData.eSize.x128))
        {
            m_playerCardProfilePic.texture = manager.GetDefaultPicture();
        }
    }

    private void OnProfilePictureLoaded(string userId, Texture2D lTexture)
    {
        // Make sure this is the right user for the image loaded in, and that the texture isn't null.
        if (!string.IsNullOrEmpty(m_userID) && m_userID == userId && lTexture != null)
        {
            m_playerCardProfilePic.texture = lTexture;
        }
    }

    protected override void OnAfterHide()
    {
        base.OnAfterHide();

        m_currentSettings.ClearAction();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribes so the variable no longer calls into a destroyed panel.
        UnhookStartTimeVariable();
    }

    public class SalonTeleportPanelSettings
    {
        public string UserID;
        public string TitleText;
        public string PlayerCardUsername;
        public string PlayerCardCareerTitle;
        public string InfoText;
        public string DeclineText;
        public string AcceptText;
        public Action AcceptAction;
        public Action DeclineAction;
        public Action ClearAction;
        public ServerVariable StartTimeVariable;
        /// <summary>
        /// Server time used as the reference point for the countdown; -1 unless the creator sets
        /// it.
        /// </summary>
        public long ServerTimeNow = -1;
    }
}
}
