using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// A clock a panel reads each frame for the seconds it shows.
	/// </summary>
	public interface ITimer
	{
		float GetTime();
	}

	/// <summary>
	/// Counts down lLength seconds of game time from its creation (or the last Reset or SetLength);
	/// GetTime is the time remaining, never below zero.
	/// </summary>
	public class CountDownTimer : ITimer
	{
		private float m_Length;
		private float m_Start;

		public CountDownTimer(float lLength)
		{
			SetLength(lLength);
		}

		public void SetLength(float lLength)
		{
			m_Length = lLength;
			Reset();
		}

		public void Reset()
		{
			m_Start = Time.time;
		}

		public float GetLength()
		{
			return m_Length;
		}

		public float GetTimeRemaining()
		{
			return Mathf.Max(0.0f, m_Length - (Time.time - m_Start));
		}

		public float GetTime()
		{
			return GetTimeRemaining();
		}

		public bool HasEnded()
		{
			return GetTimeRemaining() <= 0.0f;
		}
	}

	/// <summary>
	/// Counts up from lStart seconds for as long as it lives; GetTime is the time so far.
	/// </summary>
	public class EndlessTimer : ITimer
	{
		private readonly float m_StartValue;
		private readonly float m_Start;

		public EndlessTimer(float lStart)
		{
			m_StartValue = lStart;
			m_Start = Time.time;
		}

		public float GetTime()
		{
			return m_StartValue + (Time.time - m_Start);
		}
	}
}
