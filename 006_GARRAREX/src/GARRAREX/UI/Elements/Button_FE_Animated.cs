/*
 * Plays an entrance animation each time the button is enabled. When it is marked interactive, it
 * then loops an attention wiggle on its icon. OnEnable builds the intro sequence, and the intro's
 * final callback decides whether the looping ready sequence starts. OnDisable kills both sequences
 * and hides the shine, so every enable starts over from scale zero.
 */
using DG.Tweening;
using UnityEngine;

namespace GARRAREX.UI.Elements
{
    public class Button_FE_Animated : MonoBehaviour
    {
        [SerializeField] Transform m_ScaleTransform;
        [SerializeField] RectTransform m_ImgIcon;
        [SerializeField] global::GARRAREXShine m_ShineSFX;
        [SerializeField] GameObject m_Notification;

        Sequence m_IntroSequence;
        Sequence m_ReadySequence;

        /// <summary>
        /// This flag is read only when the intro finishes, in SetupReadyState. Changing it
        /// afterwards neither starts nor stops the loop until the object is enabled again.
        /// </summary>
        bool m_NeedsToBeInteractedWith;
        
        public bool IsInteractive
        {
            get { return m_NeedsToBeInteractedWith; }
            set { m_NeedsToBeInteractedWith = value; }
        }
        
        private void OnEnable()
        {
            PlayIntroAnimations();
        }

        private void PlayIntroAnimations()
        {
            // The button starts hidden at scale zero and with no shine, so the pop-in begins from
            // nothing.
            m_ScaleTransform.localScale = Vector2.zero;
            m_ShineSFX.gameObject.SetActive(false);

            m_IntroSequence = DOTween.Sequence();
            // The button waits half a second, then grows to full size over half a second with an
            // overshoot. Only after that is the ready state chosen.
            m_IntroSequence.AppendInterval(.5f);
            m_IntroSequence.Append(m_ScaleTransform.DOScale(1, .5f).SetEase(Ease.OutBack));
            m_IntroSequence.AppendCallback(SetupReadyState);
        }

        private void SetupReadyState()
        {
            if (m_NeedsToBeInteractedWith)
            {
                m_ShineSFX.gameObject.SetActive(true);

                m_ReadySequence = DOTween.Sequence();
                m_ReadySequence.AppendInterval(.25f);
                // Insert places tweens at absolute times in the sequence. The icon grows to 1.15
                // at 0.35s while it rocks through -6, 8, -8, 6 and -5 degrees between 0.2s and
                // 0.725s. It then dips to 0.9 and settles back to scale 1 and zero rotation.
                m_ReadySequence.Insert(.35f + 0f, m_ImgIcon.DOScale(new Vector3(1.15f, 1.15f, 1.15f), 0.1f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(.2f, m_ImgIcon.DORotate(new Vector3(0, 0, -6), 0.1f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(.3f, m_ImgIcon.DORotate(new Vector3(0, 0, 8), 0.1f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(.4f, m_ImgIcon.DORotate(new Vector3(0, 0, -8), 0.1f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(.5f, m_ImgIcon.DORotate(new Vector3(0, 0, 6), 0.1f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(.6f, m_ImgIcon.DORotate(new Vector3(0, 0, -5), 0.125f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(1f - 0.275f, m_ImgIcon.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.2f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(1f - 0.275f, m_ImgIcon.DORotate(new Vector3(0, 0, 2), 0.15f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(1f - 0.125f, m_ImgIcon.DORotate(new Vector3(0, 0, -0.5f), 0.2f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(1f - 0.075f, m_ImgIcon.DOScale(Vector3.one, 0.25f).SetEase(Ease.InOutSine));
                m_ReadySequence.Insert(1f + 0.075f, m_ImgIcon.DORotate(new Vector3(0, 0, 0), 0.2f).SetEase(Ease.InOutSine));
                // The latest insert ends at 1.275s (1.075 + 0.2), so this pause is added after it
                // and one cycle lasts about 5.275s. A loop count of -1 repeats the cycle forever.
                m_ReadySequence.AppendInterval(4.0f);
                m_ReadySequence.SetLoops(-1);
            }
            else
            {
                // When the button is not interactive, any loop left running is stopped and the
                // reference is cleared.
                if (m_ReadySequence != null)
                {
                    m_ReadySequence.Kill();
                    m_ReadySequence = null;
                }
            }
        }

        private void DisableAnimations()
        {
            // Both sequences are killed so that no tween keeps driving a disabled object. The next
            // OnEnable builds fresh ones.
            if (m_ReadySequence != null)
            {
                m_ReadySequence.Kill();
                m_ReadySequence = null;
            }
            if (m_IntroSequence != null)
            {
                m_IntroSequence.Kill();
                m_IntroSequence = null;
            }
            m_ShineSFX.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            DisableAnimations();

        }
    }
}
