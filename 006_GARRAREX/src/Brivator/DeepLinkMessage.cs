using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	/// <summary>
	/// A deep link carried by a message (an invite to a friend's scene, a fashion contest): its
	/// type, its data and when it stops being valid. Run follows it.
	/// </summary>
	public class DeepLinkMessage
	{
		public enum eType
		{
			unknown,
			scene,
			fashion
		}

		public const string KEY_TYPE = "type";
		public const string KEY_EXPIRE_TIME = "expiry";
		public const string DEEP_LINK_SCHEME = "avakinlife://";

		public eType Type { get; private set; }

		/// <summary>When it expires, in Unix seconds; -1 when it does not.</summary>
		public long ExpireTime { get; private set; } = -1;

		public bool HasExpired => ExpireTime >= 0 && DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= ExpireTime;

		private readonly Dictionary<string, object> m_Data;

		public DeepLinkMessage(Dictionary<string, object> data)
		{
			m_Data = data ?? new Dictionary<string, object>();
			Type = m_Data.TryGetValue(KEY_TYPE, out object type) && Enum.TryParse(Convert.ToString(type, CultureInfo.InvariantCulture), true, out eType parsed) ? parsed : eType.unknown;
			if (m_Data.TryGetValue(KEY_EXPIRE_TIME, out object expire) && double.TryParse(Convert.ToString(expire, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out double expireTime))
			{
				ExpireTime = (long)expireTime;
			}
		}

		/// <summary>The link: its type as the route and the other values as its query.</summary>
		private string ToUrl()
		{
			var url = new StringBuilder(DEEP_LINK_SCHEME).Append(Type);
			char separator = '?';
			foreach (KeyValuePair<string, object> pair in m_Data)
			{
				if (pair.Key == KEY_TYPE || pair.Value == null)
				{
					continue;
				}
				string value = pair.Value as string ?? pair.Value.GetJsonString();
				url.Append(separator).Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(value));
				separator = '&';
			}
			return url.ToString();
		}

		/// <summary>Follows the link, unless it has expired.</summary>
		public void Run()
		{
			if (HasExpired)
			{
				LogService.LogWarning("DeepLinkMessage", "Expired link: " + Type);
				return;
			}
			Services.DeepLinkingService.ProcessDeepLinkAsync(ToUrl());
		}
	}
}
