using System;
using Cysharp.Threading.Tasks;
using GARRAREX;
using UnityEngine;

namespace Brivator
{
	/// <summary>
	/// Calls back every lInterval seconds on the player loop, from its creation until it is
	/// stopped. Stop pauses it and Start starts the count again from zero; Remove ends it for good.
	/// TimeDelta counts scaled game time, RealTime unscaled time.
	/// </summary>
	public class Timer
	{
		public enum eMode
		{
			TimeDelta,
			RealTime
		}

		public delegate void OnTimeElapsedDelegate(Timer lTimer);

		private readonly float m_Interval;
		private readonly OnTimeElapsedDelegate m_Callback;
		private readonly eMode m_Mode;
		private float m_Elapsed;
		private bool m_Running;
		private bool m_Removed;
		private bool m_Hooked;

		public Timer(float lInterval, OnTimeElapsedDelegate lCallback, eMode lMode = eMode.TimeDelta)
		{
			m_Interval = lInterval;
			m_Callback = lCallback;
			m_Mode = lMode;
			Start();
		}

		public bool IsRunning => m_Running && !m_Removed;

		public bool IsPlaying => IsRunning;

		/// <summary>Seconds between calls.</summary>
		public float Interval => m_Interval;

		/// <summary>Seconds counted since the last call (or the start); Interval - Count is the time left.</summary>
		public float Count => m_Elapsed;

		public float TimeSinceStart => m_Elapsed;

		public void Start()
		{
			if (m_Removed)
			{
				return;
			}
			m_Elapsed = 0.0f;
			m_Running = true;
			if (!m_Hooked)
			{
				m_Hooked = true;
				PlayerLoopHelper.AddAction(PlayerLoopTiming.Update, Step);
			}
		}

		public void Stop()
		{
			m_Running = false;
		}

		public void Remove()
		{
			m_Running = false;
			m_Removed = true;
		}

		/// <summary>
		/// One frame: false once the timer is removed or stopped, which unhooks it.
		/// </summary>
		private bool Step()
		{
			if (m_Removed || !m_Running)
			{
				m_Hooked = false;
				return false;
			}
			m_Elapsed += m_Mode == eMode.RealTime ? Time.unscaledDeltaTime : Time.deltaTime;
			if (m_Elapsed >= m_Interval)
			{
				m_Elapsed -= Mathf.Max(m_Interval, 0.0f);
				if (m_Interval <= 0.0f)
				{
					m_Elapsed = 0.0f;
				}
				try
				{
					m_Callback?.Invoke(this);
				}
				catch (Exception lException)
				{
					LogService.LogError("Timer: the callback threw: " + lException);
				}
			}
			if (m_Removed || !m_Running)
			{
				m_Hooked = false;
				return false;
			}
			return true;
		}
	}
}
