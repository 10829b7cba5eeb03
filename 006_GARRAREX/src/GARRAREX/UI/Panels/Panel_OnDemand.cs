using Cysharp.Text;
using DG.Tweening;
using Brivator;
using GARRAREX.Utils.Extensions;
using System;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// A full-screen pop-up that activates the single child of m_CategoryParent whose name matches
    /// the data's category. That child's OnDemand_Base controller drives it.
    /// </summary>
    public class Panel_OnDemand : Panel_BaseMiniGame
    {
        #region Public Fields
        /// <summary>
        /// Event for animation events, will notify the mini game of specific animations for their respective panels
        /// </summary>
        public static event Action<String> AnimationEventHandler;
        #endregion // Public Fields

        #region Editor Fields
        [SerializeField] private GameObject m_CategoryParent;
        [SerializeField] private CanvasGroup m_FaderCanvasGroup;
        [SerializeField] private GameObject m_Balance;
        [SerializeField] private GameObject m_CloseBtn;
        #endregion // Editor Fields

        #region Private Variables
        /// <summary>
        /// Controller for the OnDemand category
        /// </summary>
        private OnDemand_Base m_CurrentOnDemandController;

        private Tweener m_FadeTween;
        #endregion // Private Variables

        #region Public Properties
        /// <summary>
        /// Controller for the OnDemand category
        /// </summary>
        public OnDemand_Base CurrentOnDemandController
        {
            get
            {
                return m_CurrentOnDemandController;
            }
        }
        #endregion // Public Properties

        #region Override Properties

        /// <summary>
        /// Defines the location of this panel in the layers
        /// </summary>
        public override ePanelLocation PanelLocation
        {
            get
            {
                return ePanelLocation.All;
            }
        }
        public override bool IsFullScreen { get { return true; } }
        #endregion // Override Properties

        #region Callbacks
        public Action m_OnInfoCallback;//!< callback for when the user presses more info in the user profile
        public Action m_OnCancelCallback;//!< callback for when the user cancels the ondemand pop up
        #endregion // Callbacks

        #region MonoBehaviour Methods
        private void Start()
        {
            // The device back action dismisses the pop-up, firing the cancel callback and metric
            // like the close button.
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, OnDismiss, true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Deregistering is skipped when the back handler no longer exists, such as when both
            // are being torn down together.
            if (Services.Ref.ApplicationBackHandler.Exists)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            }
        }
        #endregion // MonoBehaviour Methods

        #region Animation Methods
        /// <summary>
        /// The controller has to pass animation messages to the corresponding mini game
        /// </summary>
        /// <param name="eventName">message from animation event</param>
        public void AnimationEvent(String eventName)
        {
            AnimationEventHandler.AttemptInvoke(eventName);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Setup from the parsed data
        /// </summary>
        /// <param name="data">Data to serialise into the OnDemand</param>
        /// <param name="originUrl">url that the on demand panel was opened from, e.g. notifcation, email link etc </param>
        /// <returns>True of panel setup correctly, false if to shut</returns>
        public bool Setup(OnDemandData data, string originUrl = null)
        {
            GameObject targetObj = null;
            // Child names are matched case-insensitively against the enum name, for example
            // IAPMulti matches "iapmulti". Notifications reuses the "info" child. If several
            // children match, all stay active and the last one becomes the target.
            string type = data.Category.ToString().ToLower();
            if (type == "notifications") type = "info";
            foreach (Transform child in m_CategoryParent.transform)
            {
                if (child.name.ToLower() == type)
                {
                    targetObj = child.gameObject;
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }

            if (targetObj != null)
            {
                m_CurrentOnDemandController = targetObj.GetComponent<OnDemand_Base>();
                if (m_CurrentOnDemandController != null)
                {
                    targetObj.SetActive(true);
                    targetObj.transform.localScale = Vector3.one;

                    // Place the category object on top of the other categories
                    targetObj.transform.SetAsFirstSibling();

                    // A controller that can't set itself up dismisses the panel, which also fires
                    // the cancel callback and metric.
                    if (!m_CurrentOnDemandController.Setup(this, data, originUrl))
                    {
                        OnDismiss();
                        return false;
                    }

                    // An animator state named after the child is played only when a layer of that
                    // name exists.
                    if (this.m_Animator.GetLayerIndex(targetObj.name) > -1)
                    {
                        m_Animator.Play(targetObj.name);
                    }

                    // Video and NewFeature leave the fader as it was. Item and Link hide it
                    // without resuming a paused animation.
                    switch (data.Category)
                    {
                        //Hide UI Fade and show close but
                        case OnDemandData.eCategory.Info:
                        case OnDemandData.eCategory.Notifications:
                            m_Balance.SetActive(false);
                            m_CloseBtn.SetActive(true);
                            ShowFade(true);
                            break;
                        //Show UI Stuff
                        case OnDemandData.eCategory.IAPMulti:
                            // IAP layouts are letterboxed on both axes before CheckLetterbox
                            // applies it.
                            m_IsLetterboxedHorizontal = true;
                            m_IsLetterboxedVertical = true;
                            CheckLetterbox();
                            m_Balance.SetActive(true);
                            m_CloseBtn.SetActive(true);
                            ShowFade(true);
                            break;
                        case OnDemandData.eCategory.IAPv2:
                            m_IsLetterboxedHorizontal = true;
                            m_IsLetterboxedVertical = true;
                            CheckLetterbox();
                            m_Balance.SetActive(false);
                            m_CloseBtn.SetActive(true);
                            ShowFade(true);
                            break;
                        case OnDemandData.eCategory.Item:
                        case OnDemandData.eCategory.Link:
                            m_Balance.SetActive(true);
                            ShowFade(false);
                            m_CloseBtn.SetActive(true);
                            break;
                        case OnDemandData.eCategory.Video:
                            m_Balance.SetActive(false);
                            m_CloseBtn.SetActive(true);
                            break;
                        case OnDemandData.eCategory.NewFeature:
                            m_Balance.SetActive(false);
                            m_CloseBtn.SetActive(false);
                            break;
                    }
                    return true;
                }
            }

            // Reached when no child matches the category or the match has no OnDemand_Base. The
            // panel is dismissed and false tells the caller to close.
            OnDismiss();
            return false;
        }

        /// <summary>
        /// Important for pausing animation while loading wbepimage, onDemand video or new features webpages
        /// </summary>
        /// <param name="state">Internal on demand state</param>
        public void PauseAnimation(bool state)
        {
            LogService.Log(ZString.Format("OnDemand - Pause Animation:{0}", state));
            if (state)
            {
                // Speed 0 freezes the animator in place. The fade tween is paused with it so both
                // resume together.
                m_Animator.speed = 0f;
                if (m_FadeTween != null)
                {
                    m_FadeTween.Pause();
                }
            }
            else
            {
                m_Animator.speed = 1f;
                if (m_FadeTween != null)
                {
                    m_FadeTween.Play();
                }
            }
        }

        /// <summary>
        /// Dismiss this panel
        /// </summary>
        public void OnDismiss()
        {
            // The cancel callback fires first, then the controller's metric and dismiss, then the
            // pop. With no controller, only the callback and pop run.
            m_OnCancelCallback.AttemptInvoke();
            if (m_CurrentOnDemandController != null)
            {
                m_CurrentOnDemandController.FireCancelMetricEvent();
                m_CurrentOnDemandController.OnDismiss();
            }
            Services.UIManager.Pop(this, true);
        }
        #endregion

        #region Private Methods
        private void ShowFade(bool state)
        {
            m_FaderCanvasGroup.gameObject.SetActive(state);
            if (state)
            {
                m_FaderCanvasGroup.alpha = 1f;
                // Any earlier fade is killed so two tweens don't drive the same alpha.
                DOTween.Kill(m_FadeTween);
                m_FadeTween = m_FaderCanvasGroup.DOFade(0f, 0.25f);
                // The fade is left paused. It only runs, from alpha 1 to 0 over 0.25 s, once
                // PauseAnimation(false) is called, typically when the controller finishes loading.
                PauseAnimation(true);
            }
        }
        #endregion
    }
}
