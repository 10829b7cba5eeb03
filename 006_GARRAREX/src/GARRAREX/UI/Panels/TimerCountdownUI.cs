using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// Class for dealing with timer things on the UI
	/// </summary>
	public class TimerCountdownUI : MonoBehaviour
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_timeText = null;
		[SerializeField] private Image m_timeFillImage = null;
		[SerializeField] private Image m_clockImage = null;
		[SerializeField] private RectTransform m_rectTransform = null;

		// Events
		public event Action OnTimeIsUpEvent = null;
		public event Action<float> OnUpdateTimeEvent = null;

		// Local fields
		private Vector2 m_size = Vector2.one;
		private bool m_updateFillTime = false;
		private float m_totalTimeInSeconds = 0f;

		private TimeSpan m_timeRemaining = TimeSpan.Zero;
		private CountDownTimer m_countdownTimer = null;

		// Constants
		private const float FILL_FULL_TIME = 1f;
		private const float FILL_NO_TIME = 0f;

		private const int SECONDS_IN_ONE_HOUR = 3600;
		private const int HOURS_IN_ONE_DAY = 24;
		private const int SECONDS_IN_ONE_MINUTE = 60;

		/// <summary>
		/// Earliest point at which someone might try and access a component of this UI.
		/// This can be checked to avoid the null reference exceptions
		/// </summary>
		/// <returns>Whether the timer UI is valid or not</returns>
		public bool IsValid()
		{
			// Checks only the text reference, not the fill or clock images.
			return (m_timeText != null);
		}

		/// <summary>
		/// Get whether this is finished or not
		/// </summary>
		public bool HasEnded()
		{
			// A timer that was never started counts as ended.
			if (m_countdownTimer == null)
			{
				return true;
			}

			return m_countdownTimer.HasEnded();
		}

		/// <summary>
		/// Get the total time of the countdown
		/// </summary>
		public float GetTotalTime()
		{
			if (m_countdownTimer == null)
			{
				return 0f;
			}

			return m_countdownTimer.GetLength();
		}

		/// <summary>
		/// Start the timer
		/// </summary>
		/// <param name="timeSpan">Remaining time in milliseconds</param>
		/// <param name="totalTimeInSeconds">Total time in seconds used for the fill amount</param>
		public void StartTimer(long timeSpan, float totalTimeInSeconds = -1f)
		{
			m_totalTimeInSeconds = totalTimeInSeconds;

			m_timeRemaining = TimeSpan.FromMilliseconds(timeSpan);
			float timerLength = (float)m_timeRemaining.TotalSeconds;

			if (m_countdownTimer == null)
			{
				m_countdownTimer = new CountDownTimer(timerLength);
			}
			else
			{
				m_countdownTimer.SetLength(timerLength);
			}

			InitialiseTimer();
		}

		/// <summary>
		/// Set the visibility of the object
		/// </summary>
		/// <param name="visible">Make it visible or not</param>
		public void SetVisibility(bool visible)
		{
			// Changes the active state only when it differs from the current one.
			if (gameObject.activeSelf != visible)
			{
				gameObject.SetActive(visible);
			}
		}

		/// <summary>
		/// Set whether the clock image should be visible
		/// </summary>
		/// <param name="visible">Make it visible or not</param>
		public void SetClockImageVisibility(bool visible)
		{
			if (m_clockImage == null)
				return;

			m_clockImage.gameObject.SetActive(visible);
		}

		/// <summary>
		/// Set the UI's colours
		/// </summary>
		/// <param name="textColour">Colour of the time text</param>
		/// <param name="iconColour">Colour of the clock image</param>
		public void SetUIColours(Color textColour, Color iconColour)
		{
			if (m_clockImage != null)
			{
				m_clockImage.color = iconColour;
			}

			if (m_timeText != null)
			{
				m_timeText.color = textColour;
			}
		}

		/// <summary>
		/// Set the text anchor
		/// </summary>
		/// <param name="anchorValue">Anchor value to set</param>
		public void SetTextAnchor(TextAnchor anchorValue)
		{
			if (m_timeText != null)
			{
				m_timeText.alignment = GARRAREXTextMeshProUGUI.ConvertUnityTextAnchor(anchorValue, false);
			}
		}

		public void SetCellWidth(float width)
		{
			if (m_rectTransform == null)
			{
				LogService.LogError($"Invalid {nameof(RectTransform)} reference on {nameof(TimerCountdownUI)} - {name}");
				return;
			}

			// A width of zero or less is ignored and the current size is kept. Only the x of
			// sizeDelta is replaced.
			if (width <= 0f)
				return;

			m_size = m_rectTransform.sizeDelta;
			m_size.x = width;

			m_rectTransform.sizeDelta = m_size;
		}

		/// <summary>
		/// Check whether the clock has been less than a certain percentage of time left
		/// </summary>
		/// <param name="percentageTimePassed">Percentage that has passed</param>
		public bool HasAmountTimePassed(float percentageTimePassed)
		{
			if (m_countdownTimer == null)
				return false;

			// Elapsed fraction = 1 - remaining / length; 30 s left of 120 gives 0.75. The argument
			// is compared as a 0–1 fraction, so passing 75 never returns true.
			if ((1f - m_countdownTimer.GetTimeRemaining() / m_countdownTimer.GetLength()) >= percentageTimePassed)
				return true;

			return false;
		}

		/// <summary>
		/// Get the active number of seconds in a time that has been formatted to minutes and hours
		/// </summary>
		/// <param name="time">Time to deal with</param>
		/// <returns>Number of seconds</returns>
		public int GetNumberSecondsInTime(float time)
		{
			// Seconds within the minute: 3725 s gives 5.
			return (int)(time % SECONDS_IN_ONE_MINUTE);
		}

		/// <summary>
		/// Get the active number of minutes in a time that has been formatted to minutes and hours
		/// </summary>
		/// <param name="time">Time to deal with</param>
		/// <returns>Number of minutes</returns>
		public int GetNumberMinutesInTime(float time)
		{
			// Minutes within the hour, with 60 as minutes per hour: 3725 / 60 = 62.08, and 62.08 %
			// 60 gives 2.
			return (int)((time / SECONDS_IN_ONE_MINUTE) % SECONDS_IN_ONE_MINUTE);
		}

		/// <summary>
		/// Get the active number of hours in a time that has been formatted to minutes and hours
		/// </summary>
		/// <param name="time">Time to deal with</param>
		/// <returns>Number of hours</returns>
		public int GetNumberHoursInTime(float time)
		{
			// Hours within the day: 3725 / 3600 gives 1. Whole days wrap away at 24.
			return (int)((time / SECONDS_IN_ONE_HOUR) % HOURS_IN_ONE_DAY);
		}

		private void Update()
		{
			UpdateTimer();
		}

		/// <summary>
		/// Reset timer UI back to default
		/// </summary>
		private void ResetTimer()
		{
			m_updateFillTime = false;
			// Back to -1 so later fill uses the countdown length unless StartTimer supplies a
			// total.
			m_totalTimeInSeconds = -1f;

			if (m_timeText != null)
			{
				// 0f.ToString() shows "0", not the two-digit "00" used while running.
				m_timeText.text = 0f.ToString();
			}

			if (m_timeFillImage != null)
			{
				m_timeFillImage.fillAmount = FILL_NO_TIME;
			}
		}

		/// <summary>
		/// Initialise the timer UI
		/// </summary>
		private void InitialiseTimer()
		{
			if (m_countdownTimer == null)
				return;

			m_updateFillTime = true;

			if (m_timeText != null)
			{
				// "00" rounds and pads, so a 5 s length shows "05" and 4.6 s also shows "05".
				m_timeText.text = m_countdownTimer.GetLength().ToString("00");
			}

			if (m_timeFillImage != null)
			{
				float fillAmount = 1f;
				// With a total given, the fill starts partway; 30 s left of a 60 s total gives
				// 0.5.
				if (m_totalTimeInSeconds > 0f)
				{
					fillAmount = m_countdownTimer.GetLength() / m_totalTimeInSeconds;
				}

				m_timeFillImage.fillAmount = fillAmount;
			}
		}

		/// <summary>
		/// Update the timer each frame
		/// </summary>
		private void UpdateTimer()
		{
			// Nothing runs until StartTimer. ResetTimer clears the flag, so OnTimeIsUpEvent fires
			// once per start.
			if (m_updateFillTime == false || m_countdownTimer == null)
				return;

			if (m_countdownTimer.HasEnded())
			{
				// Resetting before the event lets a handler call StartTimer again; resetting
				// afterwards would undo that restart.
				ResetTimer();
				OnTimeIsUpEvent?.Invoke();

				return;
			}

			float timeRemaining = m_countdownTimer.GetTimeRemaining();

			if (m_timeFillImage != null)
			{
				float fillAmount = 0f;

				if (m_totalTimeInSeconds > 0f)
				{
					fillAmount = timeRemaining / m_totalTimeInSeconds;
				}
				else
				{
					fillAmount = timeRemaining / m_countdownTimer.GetLength();
				}

				m_timeFillImage.fillAmount = Mathf.Clamp(fillAmount, 0f, 1f);
			}

			if (m_timeText != null)
			{
				// Ceil keeps 0.2 s showing "01", so "00" is never shown while time remains.
				m_timeText.text = Mathf.Ceil(timeRemaining).ToString("00");
			}

			// Handlers get the float seconds remaining on every frame while running.
			OnUpdateTimeEvent?.Invoke(timeRemaining);
		}
	}
}
