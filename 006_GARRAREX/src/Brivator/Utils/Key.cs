using System;

namespace Brivator.Utils
{
	/// <summary>Short identifiers the client makes up on its own.</summary>
	public static class Key
	{
		/// <summary>
		/// A fresh 16-hex-digit identifier (half a GUID): unique enough to tell one login of the
		/// client from another.
		/// </summary>
		public static string GenerateMicroUniqueIdentifer()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 16);
		}
	}
}
