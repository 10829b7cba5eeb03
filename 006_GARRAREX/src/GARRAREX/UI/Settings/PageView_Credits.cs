/*
 * Credits page view that spins a loading icon until the credit blocks arrive, then lets the scroll
 * rect auto-scroll. Initialize starts two coroutines: one rotates the icon every frame while
 * m_Loaded is false, and the other waits 1.25 s, then waits for m_Loaded, then turns AutoScroll
 * on. UpdateCredit builds the block views, sets m_Loaded and hides the icon, which releases both
 * coroutines. ResetView only flags a restart; the next OnEnable re-arms auto-scrolling with no
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UI.Overhaul.Components.ButtonPrompts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GARRAREX.UI.Framework.Scroller;

namespace GARRAREX.UI.Settings
{
    public class PageView_Credits : PageView
    {
        [SerializeField]
        [Tooltip("The scroll rect component")]
        private GARRAREXScrollRect m_ScrollRect;

        [SerializeField]
        [Tooltip("The rect transform of the loading icon")]
        private RectTransform m_RT_Loading;

        [SerializeField]
        [Tooltip("The parent of all Credits Came block views")]
        private Transform m_CreditsNameBlockHolder;

        [SerializeField]
        [Tooltip("The Prefab of the Credits Name Block View")]
        private CreditsNameBlockView m_ViewPrefab;

        /// <summary>
        /// Degrees per second about the z axis; multiplied by Time.deltaTime, it gives one full
        /// turn per second at any frame rate.
        /// </summary>
        private const float m_SpinningSpeed = -360.0f;

        private const float m_StartAutoScrollingInSeconds = 1.25f;

        private bool m_Loaded = false;
        private bool m_RestartAutoScroll = false;

        /// <summary>
        /// Unity stops a behaviour's coroutines when its GameObject is deactivated, so the restart
        /// flagged by ResetView runs on re-enable; the load wait still applies.
        /// </summary>
        private void OnEnable()
        {
            if(m_RestartAutoScroll)
            {
                m_RestartAutoScroll = false;
                StartCoroutine(StartAutoScrollingInSeconds(0.0f));
            }
        }

        public override void Initialize()
        {
            StartCoroutine(SpinLoadingIcon());

            StartCoroutine(StartAutoScrollingInSeconds(m_StartAutoScrollingInSeconds));
        }

        /// <summary>
        /// Each call adds new views under the holder without removing earlier ones.
        /// </summary>
        public void UpdateCredit(List<CreditsNameBlockData> Data)
        {
            for(int i = 0; i < Data.Count; ++i)
            {
                CreditsNameBlockView CreditView = Instantiate(m_ViewPrefab, m_CreditsNameBlockHolder);
                CreditView.Initialize(Data[i]);
            }

            m_Loaded = true;

            m_RT_Loading.gameObject.SetActive(false);
        }

        public void ResetView()
        {
            m_RestartAutoScroll = true;
        }

        private IEnumerator StartAutoScrollingInSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);

            // Holds auto-scrolling back until UpdateCredit has run, however long after the delay.
            yield return new WaitUntil(() => m_Loaded);

            // Auto-scroll isn't switched on if the player has already scrolled.
            if (!m_ScrollRect.UserScrolled)
            {
                m_ScrollRect.AutoScroll = true;
            }
        }

        private IEnumerator SpinLoadingIcon()
        {
            // Ends on the first frame after UpdateCredit sets m_Loaded.
            while(!m_Loaded)
            {
                m_RT_Loading.Rotate(0.0f, 0.0f, m_SpinningSpeed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
