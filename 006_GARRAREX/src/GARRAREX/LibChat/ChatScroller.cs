/*
 * Tracks whether the user has scrolled a chat ScrollRect away from its bottom. Beginning a drag
 * sets ACTIVE and cancels any settling run. Ending a drag or turning the mouse wheel starts one
 * coroutine that waits for the list to stop moving. It then sets LOCKED when the list rests at the
 * bottom and UNLOCKED elsewhere. Listeners learn of each real change through
 * OnScrollStateChangeAction, and ResetScrollState forces LOCKED from outside.
 */
using System;
using System.Collections;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.LibChat
{
    public class ChatScroller : MonoBehaviour
    {
        public enum eScrollState
        {
            LOCKED,
            UNLOCKED,
            ACTIVE
        }

        //===========================================================================================
        //  DATA
        //===========================================================================================
        public Action<eScrollState> OnScrollStateChangeAction;
        public eScrollState ScrollState { get; private set; }

        //===========================================================================================
        //  REFERENCES
        //===========================================================================================
        [Header("Scroller")]
        [SerializeField] private ScrollRect m_ScrollRect;

        //===========================================================================================
        //  RUNTIME
        //===========================================================================================
        private Coroutine m_ScrollHandler;

        //===========================================================================================
        //  PUBLIC
        //===========================================================================================
        public void ResetScrollState() => SetScrollerState(eScrollState.LOCKED);

        //===========================================================================================
        //  MONO
        //===========================================================================================
        private void OnDisable() => m_ScrollHandler = null;

        //=======================================================================
        //  PRIVATE
        //=======================================================================
        private void SetScrollerState(eScrollState state)
        {
            // Only a real change is broadcast, so the ACTIVE set at the start of ScrollCoroutine
            // after a drag already set ACTIVE does not fire again.
            if (ScrollState != state)
            {
                ScrollState = state;
                OnScrollStateChangeAction.AttemptInvoke(ScrollState);
            }
        }

        //=======================================================================
        //  DRAG
        //=======================================================================
        public void OnScrollValueChanged(Vector2 val)
        {
            // Value changes also come from momentum and from code, so only a nonzero wheel axis
            // counts as the user scrolling. It settles like the end of a drag, and repeated wheel
            // ticks share the running coroutine.
            if (Input.GetAxis("Mouse ScrollWheel") != 0) OnEndDrag();
        }

        public void OnBeginDrag()
        {
            SetScrollerState(eScrollState.ACTIVE);
            // Stopping the settling run keeps it from choosing LOCKED or UNLOCKED while the finger
            // is still moving the list.
            if (m_ScrollHandler != null)
            {
                StopCoroutine(m_ScrollHandler);
                m_ScrollHandler = null;
            }
        }

        public void OnEndDrag()
        {
            // At most one settling coroutine runs at a time.
            if (m_ScrollHandler == null)
            {
                m_ScrollHandler = StartCoroutine(ScrollCoroutine());
            }
        }

        private IEnumerator ScrollCoroutine()
        {
            SetScrollerState(eScrollState.ACTIVE);
            // -1 lies outside the 0 to 1 range of the normalised position, so the loop samples at
            // least once.
            float scrollValue = -1f;
            var customYield = new WaitForSecondsRealtime(0.1f); //return same instance for GC

            // Polls every 0.1 seconds of real time, unaffected by time scale, until two samples
            // match. For example, positions 0.5, 0.32, 0.32 end the loop on the third check, once
            // the list has stopped.
            while (scrollValue != m_ScrollRect.verticalNormalizedPosition)
            {
                scrollValue = m_ScrollRect.verticalNormalizedPosition;
                yield return customYield;
            }

            // In a Unity ScrollRect a vertical position of 0 is the bottom; anything within 0.0001
            // is snapped there and counts as locked at the bottom.
            if (m_ScrollRect.verticalNormalizedPosition <= 0.0001f)
            {
                m_ScrollRect.verticalNormalizedPosition = 0;
                SetScrollerState(eScrollState.LOCKED);
            }
            else
            {
                SetScrollerState(eScrollState.UNLOCKED);
            }

            // Cleared last so the next drag end or wheel scroll can start a new run.
            m_ScrollHandler = null;
        }
    }
}
