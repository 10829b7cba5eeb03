using System.Collections.Generic;

namespace Norravik.Smartfox.Networking
{
	/// <summary>
	/// An event for the server, as an ordered list of values: an event code first (10001 for a
	/// panel's answer), then what that event carries. NetActorComponent.PostEvent sends it.
	/// </summary>
	public class ProtocolMessage
	{
		private readonly List<object> m_Values = new List<object>();

		public void AddInt(int value)
		{
			m_Values.Add(value);
		}

		/// <summary>Adds the value as text (an id given as a number goes as its digits).</summary>
		public void AddString(object value)
		{
			m_Values.Add(value?.ToString());
		}

		public object[] ToArray()
		{
			return m_Values.ToArray();
		}
	}
}
