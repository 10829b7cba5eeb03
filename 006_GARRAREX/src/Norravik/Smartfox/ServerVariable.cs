using System;
using System.Globalization;

namespace Norravik.Smartfox
{
	/// <summary>
	/// One value kept on the server (a user, room or actor variable) as the client last heard it.
	/// Whoever created it feeds it with SetValue; OnChanged fires on each change of value. Dispose
	/// drops the listeners and marks the binding dead, so a late update changes nothing.
	/// </summary>
	public class ServerVariable : IDisposable
	{
		public readonly string Key;
		public event Action OnChanged;

		private object m_Value;
		private bool m_HasValue;
		private bool m_Disposed;

		public ServerVariable(string lKey)
		{
			Key = lKey;
		}

		public bool IsDisposed => m_Disposed;

		public object Value => m_Value;

		public bool HasValue() => m_HasValue;

		/// <summary>A null value clears the variable (the server deleted it).</summary>
		public void SetValue(object lValue)
		{
			if (m_Disposed)
				return;

			bool hadValue = m_HasValue;
			m_HasValue = lValue != null;
			if (hadValue == m_HasValue && Equals(m_Value, lValue))
				return;

			m_Value = lValue;
			OnChanged?.Invoke();
		}

		public string GetString()
		{
			return m_HasValue ? Convert.ToString(m_Value, CultureInfo.InvariantCulture) : null;
		}

		/// <summary>The value as a whole number; 0 when unset or not a number.</summary>
		public long GetLong()
		{
			if (!m_HasValue)
				return 0L;
			try
			{
				return Convert.ToInt64(m_Value, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return 0L;
			}
		}

		/// <summary>The value as an int; 0 when unset or not a number.</summary>
		public int GetInt()
		{
			return (int)GetLong();
		}

		public void Dispose()
		{
			m_Disposed = true;
			OnChanged = null;
		}
	}

	/// <summary>A server variable holding a server time (milliseconds since the Unix epoch).</summary>
	public class TimeVariable : ServerVariable
	{
		public TimeVariable(string lKey) : base(lKey)
		{
		}

		public DateTime GetDateTime() => DateTimeOffset.FromUnixTimeMilliseconds(GetLong()).UtcDateTime;
	}
}
