/*
 * Drives one mystery box option widget. Setup copies a MysteryBoxOptionData onto the icon, price
 * tag and button, TweenIn slides the widget into place, and TweenOut shrinks it away and hides it.
 * The m_IsTweeningOut flag makes Setup and TweenIn wait in a coroutine until the shrink has ended.
 * The button is interactable only while the option is unlocked and no tween-in is running, and a
 * press is forwarded to the option's callback.
 */
using System;
using System.Collections;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace GARRAREX.UI.MysteryBox
{
    public class MysteryBoxOptionView : MonoBehaviour
    {
        [SerializeField] private RectTransform m_CachedRect = null;
        [SerializeField] private GameObject m_PriceTagObj = null;
        [SerializeField] private GameObject m_ButtonObj = null;

        [Header("Cost")]
        [SerializeField] private GARRAREXImage m_CurrencyIcon = null;
        [SerializeField] private SpriteCollection m_SpriteCollection = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtPriceTag = null;

        [Header("Button")]
        [SerializeField] private GARRAREXButton m_Button = null;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtButton = null;
        [SerializeField] private GARRAREXImage m_ImgButton = null;

        [Header("Loading Spinner")]
        [SerializeField] private RectTransform m_RTLoading = null;
        
        private Action OnButtonPressedEvent = null;

        private bool m_IsLocked = false;
        /// <summary>
        /// Starts true, so the button stays non-interactable from the first Setup until a TweenIn
        /// completes.
        /// </summary>
        private bool m_IsTweeningIn = true;
        private bool m_IsTweeningOut = false;

        public string ID { get; private set; } = string.Empty;

        public void Setup(MysteryBoxOptionData data)
        {
            // Replays this call through the coroutine once the scale-out has finished and hidden
            // the objects.
            if (m_IsTweeningOut)
            {
                StartCoroutine(WaitUntilTweenOutFinished(() => { Setup(data); }));
                return;
            }

            ID = data.ID;

            if (string.IsNullOrEmpty(data.SpriteID))
            {
                m_CurrencyIcon.gameObject.SetActive(false);
            }
            else
            {
                m_CurrencyIcon.gameObject.SetActive(true);
                m_CurrencyIcon.overrideSprite = m_SpriteCollection.GetSprite(data.SpriteID);
            }

            m_TxtPriceTag.text = data.PriceTagText;
            m_TxtButton.text = data.ButtonText;

            m_TxtButton.color = data.ButtonTextColor;
            m_ImgButton.color = data.ButtonColor;

            OnButtonPressedEvent = data.OnPressed;

            SetLockButton(data.Locked);
            SetLoading(data.Loading);

            // For example, "Option(Clone)" becomes "OptionFree"; a name without "(Clone)",
            // including one already renamed, is left as it is.
            name = name.Replace("(Clone)", data.IsFree ? "Free" : "Paid");
        }

        private void OnDestroy()
        {
            // Kills the spinner's endless rotation and any slide or scale tween on this rect, so
            // none keeps running or calls back after the widget is gone.
            m_RTLoading.DOKill();
            m_CachedRect.DOKill();
        }

		public void SetLoading(bool loading)
        {
            m_RTLoading.gameObject.SetActive(loading);
            if (loading)
            {
                // Killing first keeps repeated SetLoading(true) calls from stacking rotations; the
                // tween turns -360 degrees on Z each second with a linear ease and loops forever
                // (-1).
                m_RTLoading.DOKill();
                m_RTLoading.DOLocalRotate(new Vector3(0f, 0f, -360f), 1f, RotateMode.FastBeyond360)
                    .SetEase(Ease.Linear)
                    .SetLoops(-1);
            }
            else
            {
                m_RTLoading.DOKill();
            }
        }

        public void SetLockButton(bool lockButton)
        {
            m_IsLocked = lockButton;

            RefreshButtonInteractability();
        }

        public void SetButtonText(string text)
        {
            m_TxtButton.text = text;
        }
        
        public void TweenIn(float optionPosX, float tweenFromPosX, float duration = 0.3f)
        {
            // Without this wait, the pending OnTweenOutFinished would hide the objects that this
            // call has just shown.
            if (m_IsTweeningOut)
            {
                StartCoroutine(WaitUntilTweenOutFinished(() => { TweenIn(optionPosX, tweenFromPosX, duration); }));
                return;
            }

            m_IsTweeningIn = true;

            // Undoes the zero scale left by TweenOut.
            m_CachedRect.localScale = Vector3.one;
            SetActive(true);
            m_CachedRect.anchoredPosition = new Vector3(optionPosX, 0f);

            // From() makes tweenFromPosX the start and optionPosX, set just above, the end: with
            // optionPosX 0 and tweenFromPosX 500, the rect slides from x 500 to x 0 over duration
            // seconds.
            m_CachedRect.DOAnchorPosX(tweenFromPosX, duration)
                .From()
                .OnComplete(OnTweenInFinished);
        }

        private void OnTweenInFinished()
        {
            m_IsTweeningIn = false;

            RefreshButtonInteractability();
        }

        public void TweenOut()
        {
            m_IsTweeningOut = true;

            m_CachedRect.DOScale(Vector3.zero, 0.3f)
                .OnComplete(OnTweenOutFinished);
        }

        private void OnTweenOutFinished()
        {
            m_IsTweeningOut = false;

            SetActive(false);
        }

        public void OnButtonPressed()
        {
            OnButtonPressedEvent.AttemptInvoke();
        }

        private void RefreshButtonInteractability()
        {
            m_Button.interactable = !m_IsLocked && !m_IsTweeningIn;
        }

        private void SetActive(bool active)
        {
            m_PriceTagObj.gameObject.SetActive(active);
            m_ButtonObj.gameObject.SetActive(active);
        }

        private IEnumerator WaitUntilTweenOutFinished(Action onFinished)
        {
            yield return new WaitUntil(() => { return !m_IsTweeningOut; });
            onFinished.AttemptInvoke();
        }
    }
}
