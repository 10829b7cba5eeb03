/*
 * Shows a protected error panel for initialisation failures. One of the Initialise overloads, or
 * InitialiseNext, chooses the body text, decides whether the retry or next button appears, and,
 * except the first overload, stores the callback both buttons invoke. Retry also pops the panel.
 * IsActive is true between OnBeforeShow and OnAfterHide, and WaitForDismissal polls it so callers
 * can await the hide. The back button opens the exit dialog, which reports a state event, with the
 * error code if one is shown, and then quits.
 */
using System;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using ZString = Cysharp.Text.ZString;

/// <summary>
/// Handles the GUI and error messages for when an online function errors.
/// </summary>
namespace GARRAREX.UI.Panels
{
    public class Panel_InitialisationError : Panel
    {
        [Header("Scene References")]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtBody;

        [SerializeField]
        private GameObject m_BtnRetry;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_ErrorCode;

        [SerializeField]
        private GameObject m_BtnNext;

        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TxtNext;

        /// <summary>
        /// Shared by the retry and next buttons. Each overload that takes a callback replaces it,
        /// and the string/bool overload leaves the previous value in place.
        /// </summary>
        private Action m_Callback;

        public override bool IsProtected
        {
            get { return true; }
        }

        /// <summary>
        /// True from OnBeforeShow until OnAfterHide; WaitForDismissal completes when it turns
        /// false.
        /// </summary>
        public bool IsActive { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // The error code label starts hidden; SetErrorCode is what reveals it.
            m_ErrorCode.gameObject.SetActive(false);
        }

        protected override void OnBeforeShow(bool showAnimation)
        {
            base.OnBeforeShow(showAnimation);
            IsActive = true;
        }

        protected override void OnAfterHide()
        {
            base.OnAfterHide();
            IsActive = false;
        }

        /// <summary>
        /// Registering on enable and removing on disable routes back presses to this panel only
        /// while its GameObject is enabled.
        /// </summary>
        private void OnEnable()
        {
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnBtnBack);
        }

        private void OnDisable()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
        }

        private void Update()
        {
            // Runs every frame while enabled, so a spinner shown by FailedConnection is kept
            // hidden for as long as this panel is up.
            FailedConnection.HideSpinner();
        }

        /// <summary>
        /// allowDismissal alone decides whether retry is offered. The next button is always hidden,
        /// and m_Callback is not changed.
        /// </summary>
        public void Initialise(string key, bool allowDismissal = false)
        {
            m_TxtBody.text = Localisation.GetText(key);
            m_BtnRetry.SetActive(allowDismissal);
            m_BtnNext.SetActive(false);
        }

        public void Initialise(string key, Action callback)
        {
            m_TxtBody.text = Localisation.GetText(key);
            m_BtnRetry.SetActive(true);
            m_BtnNext.SetActive(false);
            m_Callback = callback;
        }

        public void Initialise(string value, int count, Action callback)
        {
            // The given value is substituted for the <ERROR> placeholder in the ErrorInitialising
            // text rather than being looked up as a key.
            m_TxtBody.text = Localisation.GetTextWithReplacements("ErrorInitialising", new System.Collections.Generic.KeyValuePair<string, string>("<ERROR>", value));
            m_BtnNext.SetActive(false);
            m_Callback = callback;
            // For example, a count of 3 still shows retry, while a count of 4 hides it.
            if (count > 3)
            {
                // after three failures, remove retry option to force to next login option
                m_BtnRetry.SetActive(false);
            }
            else
            {
                m_BtnRetry.SetActive(true);
            }
        }

        /// <summary>
        /// The message and button text are used as given, not as localisation keys. Only the next
        /// button is shown.
        /// </summary>
        public void InitialiseNext(string message, string btnMessage, Action callback)
        {
            m_TxtBody.text = message;
            m_TxtNext.text = btnMessage;
            m_BtnRetry.SetActive(false);
            m_BtnNext.SetActive(true);
            m_Callback = callback;
        }

        public void SetErrorCode(string code)
        {
            m_ErrorCode.text = code;
            // The label is activated only if it is not already active in the hierarchy; its text
            // is updated either way.
            if (!m_ErrorCode.gameObject.activeInHierarchy)
            {
                m_ErrorCode.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Unlike retry, next leaves the panel open, so closing it is up to the callback.
        /// </summary>
        public void OnBtnNext()
        {
            m_Callback.AttemptInvoke();
        }

        public void OnBtnRetry()
        {
            // The callback runs before Pop, while the panel is still shown and IsActive is still
            // true.
            m_Callback.AttemptInvoke();
            Services.UIManager.Pop(this);
        }

        public void OnBtnBack()
        {
            // Opens the exit confirmation and gives it DidPressBackButton, which reports the state
            // event and quits.
            Main.ShowExitApplicationDialogue(null, DidPressBackButton);
        }

        private void DidPressBackButton()
        {
            // The label exists from Awake even while hidden, so its text is used only once it is
            // shown, for example "Panel_InitialisationError_" followed by that text.
            if (m_ErrorCode != null && m_ErrorCode.gameObject.activeSelf && !string.IsNullOrEmpty(m_ErrorCode.text))
            {
                Services.Broadcaster.SendStateEvent(ZString.Format("Panel_InitialisationError_{0}", m_ErrorCode.text));
            }
            else
            {
                Services.Broadcaster.SendStateEvent("Panel_InitialisationError");
            }

            // Quit comes after the state event, so the event is always sent first.
            Main.Quit();
        }

        private bool NoLongerActive()
        {
            return !IsActive;
        }

        /// <summary>
        /// WaitUntil checks NoLongerActive on each player-loop update. The task completes once
        /// OnAfterHide clears IsActive, or on its first check if the panel is not being shown.
        /// </summary>
        public UniTask WaitForDismissal()
        {
            return UniTask.WaitUntil(NoLongerActive);
        }
    }
}
