/*
 * Shows or hides a spinner object, and while it is shown keeps a child RectTransform spinning in
 * an endless linear DOTween rotation.
 */
using DG.Tweening;
using GARRAREX.Utils;
using UnityEngine;

namespace GARRAREX.UI.Components
{
    public class LoadingThrobber : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_Throbber;
        public bool PlayOnStart = true;

        /// <summary>
        /// Used as the tween duration, so each full turn takes one second.
        /// </summary>
        private const float ROTATION_SPEED = 1f;
        /// <summary>
        /// A full negative turn on z, which spins clockwise when combined with FastBeyond360.
        /// </summary>
        private static Vector3 m_Rotation = new Vector3(0, 0, -360);

        private void Start()
        {
            if (PlayOnStart)
                SetActive(true);
        }

        public void SetActive(bool active)
        {
            if (gameObject.activeSelf != active)
                gameObject.SetActive(active);

            if (m_Throbber != null)
            {
                // Deactivating calls DOKill(true), which completes the rotation before killing it,
                // so it stops at its end value.
                if (active)
                {
                    // Killing first keeps repeated SetActive(true) calls from stacking rotation
                    // tweens on the same target.
                    m_Throbber.DOKill();
                    m_Throbber.DOLocalRotate(m_Rotation, ROTATION_SPEED, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
                }
                else
                    m_Throbber.DOKill(true);
            }
        }
    }
}
