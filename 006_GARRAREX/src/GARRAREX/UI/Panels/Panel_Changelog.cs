/*
 * Shows a changelog dialog that fades in and out through a canvas group's alpha over 0.2 seconds.
 * Callers set the title, optional content and error text, and can turn on a spinning loading
 * indicator. Setting content text scrolls the list to the top and, two frames later, enables
 * vertical scrolling only if the scrollbar object is active. Callers are told about the exit
 * button and the end of the show fade through two public actions.
 */
using System;
using System.Collections;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace GARRAREX.UI.Panels
{
    public class Panel_Changelog : Panel
    {
        [Header("Text")]
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_TitleText;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_ContentText;
        [SerializeField]
        private GARRAREXTextMeshProUGUI m_ErrorText;
        [SerializeField]
        private RectTransform m_ImgLoading;
        [SerializeField]
        private CanvasGroup m_CanvasGroup;

        [Header("Scrollers")]
        [SerializeField]
        private ScrollRect m_ScrollRect;
        [SerializeField]
        private GameObject m_ScrollBarGo;

        public Action OnExitPressedEvent;
        public Action OnTweenShownEvent;

        protected override void OnTweenShow(Action finishedCallback)
        {
            m_CanvasGroup.alpha = 0;
            // Alpha is reset to 0 so the fade starts from transparent. The panel's own callback
            // runs before OnTweenShownEvent.
            m_CanvasGroup.DOFade(1f, 0.2f).OnComplete(() =>
            {
                finishedCallback();
                OnTweenShownEvent.AttemptInvoke();
            });
        }
        
        protected override void OnTweenHide(Action finishedCallback)
        {
            m_CanvasGroup.alpha = 1;
            m_CanvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
            {
                finishedCallback();
            });
        }
        
        public void ToggleLoadingSpinner(bool on)
        {
            if (on)
            {
                m_ImgLoading.gameObject.SetActive(true);
                // Rotates −360° around Z once per second, relative to the current world rotation.
                // SetLoops(-1) repeats it forever until the spinner is turned off.
                m_ImgLoading.DOLocalRotate(m_ImgLoading.rotation.eulerAngles + new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetLoops(-1);
            }
            else
            {
                m_ImgLoading.gameObject.SetActive(false);
                // Stops the spin without completing it, leaving the icon at its current angle.
                m_ImgLoading.DOKill(false);
            }
            
        }

        public void SetTitleText(string text)
        {
            m_TitleText.text = text;
        }
        
        public void SetContentText(string text = null)
        {
            if (string.IsNullOrEmpty(text))
            { 
                m_ContentText.gameObject.SetActive(false);
            }
            else
            {
                m_ContentText.gameObject.SetActive(true);
                m_ContentText.text = text;
                
            }
            // Runs even when the content is hidden, so scrolling is re-evaluated for an empty
            // panel too. It needs the panel's GameObject to be active to start.
            StartCoroutine(CheckDisableScroll());
        }

        public void SetErrorText(string text = null)
        {
            if (string.IsNullOrEmpty(text))
            {
                m_ErrorText.gameObject.SetActive(false);
            }
            else
            {
                m_ErrorText.gameObject.SetActive(true);
                m_ErrorText.text = text;
            }
            
        }

        public void OnExitPressed()
        {
            OnExitPressedEvent.AttemptInvoke();
        }

        private IEnumerator CheckDisableScroll()
        {
            // A value of 1 is the top for the default bottom-to-top scrollbar direction.
            m_ScrollRect.verticalScrollbar.value = 1;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // After two frames, layout has had time to settle, so vertical scrolling follows
            // whether the scrollbar ended up visible.
            m_ScrollRect.vertical = m_ScrollBarGo.activeInHierarchy;
        }
    }
}
