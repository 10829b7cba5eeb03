/*
 * Drives a countdown shown as text and optionally as a fill image on the same GameObject.
 * InitialiseHomebrewTime copies settings from a countdown element, parses the format string into
 * one prefix per time unit and resets the display; Update then lowers the remaining time each
 * frame while the timer runs. ResetTimer, shared by start, stop and reset, derives the starting
 * time from the end epoch or the full duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GARRAREX.UI.Components;
using Homebrew.Elements;

namespace GARRAREX.UI.Panels
{
    /// <summary>
    /// Countdown displays time remaining for special events
    /// </summary>
    
    public class HomebrewCountdownUI : MonoBehaviour
    {
        [SerializeField] private GARRAREXTextMeshProUGUI m_timeText = null;

        private GARRAREXImage m_timeImage = null;
        string m_FormatString = "";
        private float m_TimeLeft;
        private bool m_UpdateTimer;
        private bool m_AutoStartTimemr;
        private bool m_CountUp;
        private bool m_FormatTime;

        /// <summary>
        /// One entry per displayed unit, largest unit first; each entry is the prefix written
        /// before that unit's two digits.
        /// </summary>
        List<string> m_ParsedFormat = new List<string>();

        public float TotalDuration { get; set; }
        public long CounterEndTimeEpoch { get; set; }

        private void OnEnable()
        {
            // Each enable restarts from ResetTimer, so time spent disabled is caught up only when
            // an end epoch is set.
            if (m_AutoStartTimemr)
                StartTimer();
        }

        // Update is called once per frame
        private void Update()
        {
            UpdateTimer();
        }

        public void StartTimer()
        {
            ResetTimer();
            m_UpdateTimer = true;
        }

        public void StopTimer()
        {
            m_UpdateTimer = false;
            ResetTimer();
        }

        public void Reset()
        {
            ResetTimer();
        }

        public void InitialiseHomebrewTime(GARRAREXCountdownTimerElement data)
        {
            m_timeImage = gameObject.GetComponent<GARRAREXImage>();
            // Replaces the serialized text reference with the component on this GameObject, which
            // is null when there is none.
            m_timeText = gameObject.GetComponent<GARRAREXTextMeshProUGUI>();
            m_CountUp = data.CountUp;
            m_FormatTime = data.FormatTime;
            m_FormatString = data.FormatString;
            m_ParsedFormat.Clear();
            if (!string.IsNullOrEmpty(m_FormatString))
            {
                string[] strSeparator = { ":" };
                string[] stringString = m_FormatString.Trim().Split(strSeparator, StringSplitOptions.None);
                string parsedStr = "";
                foreach (string str in stringString)
                {
                    // A segment of three or more characters sets the prefix to its first letter;
                    // shorter ones reuse the last prefix. For example "hh:mm:ss" gives three empty
                    // prefixes and "Hrs:Min:Sec" gives H, M and S.
                    if (str.Length >= 3)
                    {
                        parsedStr = str[0].ToString();
                    }
                    m_ParsedFormat.Add(parsedStr);
                }
            }
            else if (m_FormatTime)
            {
                // Formatting without a format string shows minutes and seconds: 90 s gives 01:30.
                m_ParsedFormat.AddRange(new[] { "", "" });
            }
            TotalDuration = data.Duration;

            CounterEndTimeEpoch = data.EndTimeEpoch;

            // Reset runs after the duration and end epoch are stored so the display shows the new
            // values.
            Reset();
            m_AutoStartTimemr = data.StartOnInitialise;
            if (m_AutoStartTimemr)
                StartTimer();
        }

        private void ResetTimer()
        {
            if (CounterEndTimeEpoch != 0)
            {
                long nowEpochUTC = Brivator.Utils.DateTimeExtensions.TotalSeconds(System.DateTime.UtcNow);
                var remainingTime = CounterEndTimeEpoch - nowEpochUTC;                
                // Remaining seconds are clamped to the duration: an end 100 s away with a 60 s
                // duration starts at 60, and a past end starts at 0.
                m_TimeLeft = Mathf.Clamp(remainingTime, 0, TotalDuration);
            }
            else
            {
                m_TimeLeft = TotalDuration;
            }

            SetCountdownText(m_TimeLeft);
            if (m_timeImage != null)
                m_timeImage.fillAmount = 0f;
        }

        private void UpdateTimer()
        {
            if (!m_UpdateTimer)
                return;

            if (m_timeText == null && m_timeImage == null)
                return;

            m_TimeLeft -= Time.deltaTime;

            // Reaching zero stops the timer and pins the value at 0 so the display never shows a
            // negative time.
            if (m_TimeLeft <= 0f)
            {
                m_UpdateTimer = false;
                m_TimeLeft = 0f;
            }
            if (m_timeImage != null)
                m_timeImage.fillAmount = 1f - (m_TimeLeft / TotalDuration);

            SetCountdownText(m_TimeLeft);
        }

        private void SetCountdownText(float time)
        {
            if (m_timeText == null)
                return;

            int intTime = Mathf.CeilToInt(time);
            if (m_FormatTime || !string.IsNullOrEmpty(m_FormatString))
            {
                if (m_CountUp)
                {
                    // Counting up shows elapsed time: a 60 s duration with 14.2 s left rounds up
                    // to 15 and displays 45.
                    intTime = Mathf.CeilToInt(TotalDuration) - intTime;
                }

                int mins = intTime / 60;
                int hours = mins / 60;
                int secs = intTime - (mins * 60);

                string timeStr = "";

                List<int> parsedTime = new List<int>();                
                parsedTime.Add(secs);

                // With three or more units minutes wrap at 60 and hours are added; otherwise total
                // minutes are shown and may exceed 59. For 3725 s that gives 01:02:05 or 62:05.
                if (m_ParsedFormat.Count > 2)
                {
                    parsedTime.Add(mins - (hours * 60));
                    parsedTime.Add(hours);
                }
                else
                {
                    parsedTime.Add(mins);
                }

                for (int i = 0; i < m_ParsedFormat.Count; i++)
                {
                    timeStr += m_ParsedFormat[i];
                    // parsedTime is stored seconds first, so it is read backwards to match the
                    // largest-first format.
                    timeStr += parsedTime[m_ParsedFormat.Count - 1 - i].ToString("00");
                    if(i < m_ParsedFormat.Count - 1)
                    {
                        timeStr += ":";
                    }
                }

                m_timeText.text = timeStr;
            }
            else
            {
                m_timeText.text = intTime.ToString("00");
            }
        }
    }
}
