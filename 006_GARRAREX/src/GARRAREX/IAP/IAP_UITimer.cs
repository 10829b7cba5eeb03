/*
 * Shows a countdown for an offer's start or expiry, or for a shop item's end time. Initialise
 * takes the remaining time from server time once and records a real-time stamp. SetData then
 * subtracts the real time elapsed since that stamp, so the count does not drift with frame timing.
 * SetData also returns how long to wait until the shown value next changes, which drives
 * UpdateCoroutine. The flags set by SetData decide whether the timer keeps ticking, stops, or
 * hides the object.
 */
using System;
using Cysharp.Text;
using GARRAREX.Utils;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX.IAP
{
    public class IAP_UITimer : MonoBehaviour
    {
        /// <summary>
        /// More than this many whole days left makes SetData set _shouldDisable, and Initialise
        /// then hides the timer.
        /// </summary>
        private const int DontShowDays = 30;
        private const string TimeReplacement = "<TIME>";

        [SerializeField] private GameObject m_TimeGo;
        [SerializeField] private UI.Components.GARRAREXTextMeshProUGUI m_TxtType;
        [SerializeField] private UI.Components.GARRAREXTextMeshProUGUI m_TxtValue;

        /// <summary>
        /// _shouldUpdate keeps the coroutine looping and goes false once the display is static
        /// (days) or finished. _shouldDisable marks a countdown too long to show. _hideOnComplete
        /// picks hiding over the last-chance text when the countdown reaches zero.
        /// </summary>
        private bool _shouldUpdate = false;
        private bool _shouldDisable = false;
        private bool _hideOnComplete = false;
        private TimeSpan _remaining;

        private Coroutine _coroutine;
        private float _timeStamp;
        
        private void OnEnable()
        {
            // Coroutines stop when the GameObject is deactivated, so the countdown is refreshed
            // and restarted here on re-enable.
            if (_shouldUpdate && !_shouldDisable)
            {
                SetData();
                StartTimerCoroutine();
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Refreshes the text once when the app resumes, because the wait in progress may now
            // be stale.
            if (!pauseStatus && _shouldUpdate && !_shouldDisable)
            {
                SetData();
            }
        }

        public void Initialise(IAPOffer itemData)
        {
            if (itemData == null)
            {
                gameObject.SetActive(false);
                return;
            }

            if (!itemData.HasTimeLeft)
            {
                gameObject.SetActive(false);
                return;
            }
            
            // ComingSoon counts down to StartTime and hides the time object at zero. Expiring
            // counts down to ExpirationTime and shows the last-chance text. Any other availability
            // hides the timer.
            switch (itemData.Availability)
            {
                case IAPOffer.eAvailability.ComingSoon:
                    _hideOnComplete = true;
                    m_TxtType.text = LocalisationKeys.IapComingSoon.Localise();
                    _remaining = UnixTime.SecondsToDateTimeUTC(itemData.StartTime).Subtract(WebServices.ServerTime);
                    break;
                case IAPOffer.eAvailability.Expiring:
                    _hideOnComplete = false;
                    m_TxtType.text = LocalisationKeys.IapExpiringSoon.Localise();
                    _remaining = UnixTime.SecondsToDateTimeUTC(itemData.ExpirationTime).Subtract(WebServices.ServerTime);
                    break;
                default:
                    gameObject.SetActive(false);
                    return;
            }

            _timeStamp = UnityEngine.Time.realtimeSinceStartup;
            _shouldUpdate = true;
            _shouldDisable = false;
            
            // The object is activated before SetData and StartCoroutine, because a coroutine
            // cannot start on an inactive object. StartTimerCoroutine stops any coroutine OnEnable
            // may have just started, so only one runs.
            gameObject.SetActive(true);
            
            SetData();

            if (_shouldDisable)
            {
                gameObject.SetActive(false);
            }
            else if (_shouldUpdate)
            {
                StartTimerCoroutine();
            }
        }

        /// <summary>
        /// Returns false and hides the timer when the item has no availability. The type label is
        /// hidden and the countdown runs to EndTimestamp, ending on the last-chance text.
        /// </summary>
        public bool Initialise(ShopItem shopItem)
        {
            if (shopItem?.Availability == null)
            {
                gameObject.SetActive(false);
                return false;
            }
            
            gameObject.SetActive(true);
            
            m_TxtType.gameObject.SetActive(false);
            
            _hideOnComplete = false;
            _remaining = UnixTime.SecondsToDateTimeUTC((long)shopItem.Availability.EndTimestamp).Subtract(WebServices.ServerTime);
            _timeStamp = UnityEngine.Time.realtimeSinceStartup;

            _shouldUpdate = true;
            _shouldDisable = false;
            
            SetData();

            if (_shouldDisable)
            {
                gameObject.SetActive(false);
            }
            else if (_shouldUpdate)
            {
                StartTimerCoroutine();
            }

            return true;
        }

        private void StartTimerCoroutine()
        {
            // Stopping the previous coroutine stops two loops from updating the same text.
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            
            _coroutine = StartCoroutine(UpdateCoroutine());
        }
        
        private System.Collections.IEnumerator UpdateCoroutine()
        {
            // When SetData returns 0 it has also cleared _shouldUpdate, so the loop exits instead
            // of spinning every frame.
            while (_shouldUpdate)
            {
                yield return new WaitForSeconds(SetData());
            }
        }
        
        private float SetData()
        {
            var elapsed = TimeSpan.FromSeconds(Time.realtimeSinceStartup - _timeStamp);
            var remainder = _remaining.Subtract(elapsed);
            
            // With a day or more left, only the day count shows and ticking stops. A past end time
            // makes every component negative and falls through to the finished branch.
            if (remainder.Days > 0)
            {
                m_TxtValue.text = LocalisationKeys.FeedDaysLeft.LocaliseWithReplacement(TimeReplacement, remainder.Days.ToString());
                _shouldUpdate = false;
                _shouldDisable = remainder.Days > DontShowDays;
            }
            else if (remainder.Hours > 0)
            {
                m_TxtValue.text = LocalisationKeys.FeedHoursLeft.LocaliseWithReplacement(TimeReplacement, remainder.Hours.ToString());
                // This waits until the hour figure drops. With 2 h 15 m left, TotalHours is 2.25,
                // so the wait is 0.25 × 3600 = 900 seconds.
                return (float)(remainder.TotalHours - remainder.Hours) * 3600f;
            }
            else if (remainder.Minutes > 0)
            {
                m_TxtValue.text = LocalisationKeys.FeedMinutesLeft.LocaliseWithReplacement(TimeReplacement, remainder.Minutes.ToString());
                // With 5 m 20 s left, TotalMinutes is about 5.333, so the wait is 0.333 × 60 = 20
                // seconds, until the display changes to 4 minutes.
                return (float)(remainder.TotalMinutes - remainder.Minutes) * 60f;
            }
            else if (remainder.Seconds > 0)
            {
                m_TxtValue.text = LocalisationKeys.FeedSecondsLeft.LocaliseWithReplacement(TimeReplacement, remainder.Seconds.ToString());
                return 1.0f;
            }
            else
            {
                if (_hideOnComplete)
                {
                    m_TimeGo.SetActive(false);
                }
                else
                {
                    m_TxtValue.text = LocalisationKeys.LastChance.Localise();
                }

                _shouldUpdate = false;
            }
            
            // Reached only from the days branch and the finished branch, both of which have
            // already cleared _shouldUpdate.
            return 0.0f;
        }
    }
}
