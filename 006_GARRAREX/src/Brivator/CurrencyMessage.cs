using System.Collections.Generic;

namespace Brivator
{
	/// <summary>
	/// The mail telling of a currency change (a refund, a grant): it is shown as read, with the
	/// server's data kept as sent.
	/// </summary>
	public class CurrencyMessage
	{
		public Dictionary<string, object> Data { get; private set; }

		public CurrencyMessage(Dictionary<string, object> data)
		{
			Data = data;
		}
	}

	/// <summary>The mail telling of a conversion between currencies, with the server's data kept as sent.</summary>
	public class ConvertMessage
	{
		public Dictionary<string, object> Data { get; private set; }

		public ConvertMessage(Dictionary<string, object> data)
		{
			Data = data;
		}
	}
}
