/*
 * Friend-code reset view that shows the current code and a description and relays the reset and
 * help presses to public delegates. SetTimer starts a countdown coroutine that rewrites the
 * description with the hours and minutes left. It first waits out the leftover seconds so later
 * updates fall on whole minutes, then ticks once a minute. When the time is up it waits five more
 * seconds and invokes the callback with true.
 */
using Cysharp.Text;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Settings
{
    public class PageView_ResetFriendCode : PageView
    {
        private const string LKEY_CURRENT_FRIEND_CODE = "CurrentFriendCode";

        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtCurrentFriendCode;
        [SerializeField] private GARRAREXButton m_BtnReset;
        [SerializeField] private GARRAREXTextMeshProUGUI m_TxtDescription;

        public Action OnBtnResetPressedEvent;
        public Action OnBtnHelpShiftPressedEvent;


        public void SetCurrentCode(string code)
        {
            // Produces "<localised CurrentFriendCode text>: <code>".
            m_TxtCurrentFriendCode.text = ZString.Format("{0}: {1}", Brivator.Localisation.GetText(LKEY_CURRENT_FRIEND_CODE), code);
        }

        public void SetDescription(string text)
        {
            m_TxtDescription.text = text;
        }

        public void SetBtnReset(bool interactable)
        {
            m_BtnReset.SetInteractable(interactable);
        }

        /// <summary>
        /// timeStamp is Unix time in seconds, compared with UnixTime.Now(). Each call starts
        /// another coroutine and leaves earlier ones running.
        /// </summary>
        public void SetTimer(long timeStamp, Action<bool> callback)
        {
            StartCoroutine(Timer(timeStamp, callback));
        }

        public void OnBtnResetPressed()
        {
            OnBtnResetPressedEvent.AttemptInvoke();
        }

        public void OnBtnHelpShiftPressed()
        {
            OnBtnHelpShiftPressedEvent.AttemptInvoke();
        }

        private void SetTimerText(TimeSpan timeSpan)
        {
            // Seconds are dropped and whole days count as hours. For example, 90,061 s (1 d 1 h 1 m 1 s)
            // shows as "25h 1m".
            string time = ZString.Format("{0}h {1}m", (int)timeSpan.TotalHours, timeSpan.Minutes);
            SetDescription(LocalisationKeys.FriendCodeResetAvailableTimer.LocaliseWithReplacement("<TIME>", time));
        }

        private IEnumerator Timer(long timestamp, Action<bool> callback)
        {
            TimeSpan ts = TimeSpan.FromSeconds(timestamp - UnixTime.Now());
            // Seconds past the last whole minute, e.g. 125 s remaining gives 5.
            long seconds = (long)ts.TotalSeconds % 60;

            // For 125 s the coroutine shows "0h 2m" and waits 5 s, then the loop updates about
            // once a minute until the remainder reaches zero. A whole-minute or non-positive
            // remainder skips this step.
            if (ts.TotalSeconds > 0 && seconds > 0)
            {
                SetTimerText(ts);
                yield return new WaitForSeconds(seconds);
                ts = TimeSpan.FromSeconds(timestamp - UnixTime.Now());
            }

            WaitForSeconds wait = new WaitForSeconds(60);
            //Once seconds is done loading, do this part. Loop until timer is done.
            while (ts.TotalSeconds > 0)
            {
                SetTimerText(ts);
                yield return wait;
                ts = TimeSpan.FromSeconds(timestamp - UnixTime.Now());
            }

            // The callback fires five seconds after the remainder first reaches zero or below, and
            // always with true.
            yield return new WaitForSeconds(5);
            callback.AttemptInvoke(true);
        }
    }
}
