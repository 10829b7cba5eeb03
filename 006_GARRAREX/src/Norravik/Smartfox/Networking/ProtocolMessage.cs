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

		public void AddString(string value)
		{
			m_Values.Add(value);
		}

		public object[] ToArray()
		{
			return m_Values.ToArray();
		}
	}
}
