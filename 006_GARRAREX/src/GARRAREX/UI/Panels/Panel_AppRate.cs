/*
 * Shows an app-rating prompt and forwards the player's choice (accept, decline or later) to
 * whichever handlers the owner assigned. While enabled, it maps the device back action to Later
 * and locks the notification manager, both keyed by this GameObject and released in OnDisable.
 * Setup hides the content so that OnTweenShow can fade it in and bounce-scale it. The canvas and
 * interaction are enabled only when the fade ends.
 */
using System;
using DG.Tweening;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Serialization;

namespace GARRAREX.UI.Panels
{
    public class Panel_AppRate : Panel
    {
        public override ePanelLocation PanelLocation => ePanelLocation.All;
        public Action OnAcceptEventHandler;
        public Action OnDeclineEventHandler;
        public Action OnLaterEventHandler;
    
        [SerializeField]private Transform m_RatePanelTransform = default;
        [FormerlySerializedAs("m_Canvas")] [SerializeField] private Canvas m_AppRateCanvas;
        [SerializeField] private CanvasGroup m_CanvasGroup;

        private void OnEnable()
        {
            Services.ApplicationBackHandler.RegisterBackDelegate(gameObject,  Later);
            Services.UIManager.NotificationManager.Lock(gameObject);
        }
        
        private void OnDisable()
        {
            Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
            Services.UIManager.NotificationManager.Unlock(gameObject);
        }

        public void Setup(Data_AppRate data)
        {
            // Zero alpha and zero scale are the starting points the show tweens animate from.
            m_CanvasGroup.alpha = 0.00f;
            m_RatePanelTransform.localScale = Vector3.zero;
        }
    
        protected override void OnTweenShow(Action finishedCallback)
        {
            m_CanvasGroup.DOFade(1.00f, 0.5f).OnComplete(() =>
            {
                // The canvas and interaction turn on only after the half-second fade completes,
                // just before the show-finished callback runs.
                m_AppRateCanvas.enabled = true;
                Interactable = true;
                finishedCallback.AttemptInvoke();
            });
            
            m_RatePanelTransform.gameObject.SetActive(true);
            m_RatePanelTransform.DOScale(1.00f, 0.5f).SetEase(Ease.OutBounce);
        }

        public void Accept()
        {
            OnAcceptEventHandler.AttemptInvoke();
        }

        public void No()
        {
            OnDeclineEventHandler.AttemptInvoke();
        }

        public void Later()
        {
            OnLaterEventHandler.AttemptInvoke();
        }
    }
}
