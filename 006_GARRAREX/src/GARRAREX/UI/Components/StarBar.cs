/*
 * Drives a row of rating stars. Show and Hide animate them, SetScore fills them from a fractional
 * score, and star clicks are forwarded as OnStarPressedEvent. The IsShowing and IsHiding flags
 * block re-entry and clicks while an animation runs, and a requested interactable state is held
 * back until showing finishes. Only the last star's animation reports back, and that report clears
 * the flag and raises the bar's finished event.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Components
{
    public class StarBar : MonoBehaviour
    {
        [SerializeField] 
        private List<Star> m_Stars = new List<Star>();
        
        private const float SHOW_TWEEN_DURATION = 0.15f;

        private bool m_IsShowing = false;
        private bool m_IsHiding = false;
        public bool IsHidden = false;
        private bool m_Interactable = false;

        /// <summary>
        /// These events are raised once the last star finishes its show or hide.
        /// </summary>
        public Action OnStarBarShowFinishedEvent;
        public Action OnStarBarHideFinishedEvent;
        public Action<int> OnStarPressedEvent;

        public bool Interactable { get { return m_Interactable; } }
        public bool IsShowing { get { return m_IsShowing; } }
        public bool IsHiding { get { return m_IsHiding; } }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void Show(bool animation)
        {
            // A repeated Show during an ongoing show is ignored.
            if (m_IsShowing) return;
            m_IsShowing = true;

            for (int i = 0; i < m_Stars.Count; i++)
            {
                if (animation)
                {
                    Action callback = null;
                    // Star i starts after i times the duration and takes one duration itself, so
                    // the last star finishes last and is the only one given the callback.
                    if (i == m_Stars.Count - 1)
                        callback = OnShowAnimFinished;

                    m_Stars[i].Show(i, SHOW_TWEEN_DURATION, callback);
                }
                else
                {
                    m_Stars[i].SetActive(true);
                    // Without animation, the finish handler runs once, after the last star.
                    if (i == m_Stars.Count - 1)
                        OnShowAnimFinished();
                }
            }
        }

        public void Hide(bool animation)
        {
            if (m_IsHiding) return;
            m_IsHiding = true;
            // IsHidden becomes true only when the last star's hide finishes.
            IsHidden = false;

            for (int i = 0; i < m_Stars.Count; i++)
            {
                if (animation)
                {
                    Action callback = null;
                    if (i == m_Stars.Count - 1)
                        callback = OnHideAnimFinished;

                    m_Stars[i].Hide(callback);
                }
                else
                {
                    m_Stars[i].SetActive(false);
                    if (i == m_Stars.Count - 1)
                        OnHideAnimFinished();
                }
            }
        }

        public void SetInteractable(bool interactable)
        {
            if (m_Interactable == interactable) return;
            m_Interactable = interactable;

            // While animating, only the flag is stored. OnShowAnimFinished applies it afterwards,
            // and each star's Show or Hide has already disabled its own button.
            if (m_IsShowing == true || m_IsHiding == true) return;

            for (int i = 0; i < m_Stars.Count; i++)
                m_Stars[i].SetInteractable(interactable);
        }

        public void SetScore(float score)
        {
            for (int i = 0; i < m_Stars.Count; i++)
                m_Stars[i].SetValue(score - i);
        }

        public void OnStarClick(int score)
        {
            //this can happen if you spam click on a star, they all get the touch if it's fast enough
            if (m_Interactable == true && m_IsShowing == false && m_IsHiding == false)
                OnStarPressedEvent.AttemptInvoke(score);
        }

        private void OnShowAnimFinished()
        {
            m_IsShowing = false;
            IsHidden = false;
            // Buttons are re-enabled only when interactivity was requested. Star.Show leaves them
            // disabled otherwise.
            if (m_Interactable == true)
            {
                for (int i = 0; i < m_Stars.Count; i++)
                    m_Stars[i].SetInteractable(m_Interactable);
            }
            OnStarBarShowFinishedEvent.AttemptInvoke();
        }

        private void OnHideAnimFinished()
        {
            m_IsHiding = false;
            IsHidden = true;
            OnStarBarHideFinishedEvent.AttemptInvoke();
        }

        [Serializable]
        private class Star
        {
            public GARRAREXButton m_Button;
            public RectTransform m_TweenTarget;
            public Image m_ImgBackground;
            public Image m_ImgHighlighted;

            private Timer m_ShowAnimTimer;

            /// <summary>
            /// Overwritten by each Show call.
            /// </summary>
            private float m_ShowTweanDuration = 0.25f;
            private Action m_OnShowFinishedEvent;
            private Action m_OnHideFinishedEvent;

            public void SetActive(bool active)
            {
                if (m_Button != null)
                    m_Button.gameObject.SetActive(active);
            }

            public void Show(int index, float tweenDuration, Action OnShowFinishedEvent = null)
            {
                SetInteractable(false);
                m_OnShowFinishedEvent = OnShowFinishedEvent;
                m_ShowTweanDuration = tweenDuration;
                // Resetting the scale first makes the later From tween run from 0.6 back up to
                // full size, even after a hide left the star at 0.3.
                m_TweenTarget.localScale = Vector3.one;
                // The show is delayed by index times the duration, so stars appear one after
                // another.
                m_ShowAnimTimer = new Timer(index * tweenDuration, ShowTimer, Timer.eMode.TimeDelta);
            }

            public void Hide(Action callback)
            {
                m_OnHideFinishedEvent = callback;
                SetInteractable(false);
                // The star shrinks to 0.3 over a quarter second, then is deactivated and reports
                // back.
                m_TweenTarget.DOScale(0.3f, 0.25f)
                    .OnComplete(OnHideFinished);
            }

            public void SetInteractable(bool interactable)
            {
                if (m_Button != null)
                    m_Button.interactable = interactable;
            }

            public void SetValue(float value)
            {
                value = Mathf.Clamp(value, 0, 1);
                if (m_ImgHighlighted != null)
                {
                    m_ImgHighlighted.fillAmount = value;
                    // The fill shows only for a partly or fully earned star, and the background
                    // only while the star is not full. At 0.5 both are visible.
                    m_ImgHighlighted.gameObject.SetActive(value > 0);
                }

                if (m_ImgBackground != null)
                    m_ImgBackground.gameObject.SetActive(value < 1);
            }
            #region timer events

            private void ShowTimer(Timer timer)
            {
                SetActive(true);
                m_TweenTarget.DOScale(0.6f, m_ShowTweanDuration)
                    .From()
                    .OnComplete(OnShowFinished);

                // Stopping and clearing the timer here ends the delay once the star has appeared.
                m_ShowAnimTimer.Stop();
                m_ShowAnimTimer = null;
            }

            #endregion

            #region callbacks

            private void OnShowFinished()
            {
                m_OnShowFinishedEvent.AttemptInvoke();
                // The callback is cleared so a later tween completion cannot raise it again.
                m_OnShowFinishedEvent = null;
            }

            private void OnHideFinished()
            {
                SetActive(false);
                m_OnHideFinishedEvent.AttemptInvoke();
                m_OnHideFinishedEvent = null;
            }

            #endregion
        }
    }
}
