using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace GARRAREX
{
	/// <summary>
	/// The downloaders' settings from the "DownloaderConfig" configuration: its shared values,
	/// with those under this device's platform key on top.
	/// </summary>
	public static class DownloadConfig
	{
		public static IDictionary<string, object> GetConfig(Dictionary<string, object> config)
		{
			var result = new Dictionary<string, object>();
			if (config == null)
			{
				return result;
			}
			string platform = Brivator.Hub.GetDevicePlatform();
			foreach (KeyValuePair<string, object> entry in config)
			{
				if (entry.Key != platform)
				{
					result[entry.Key] = entry.Value;
				}
			}
			if (config.GetValidEntry(platform, out Dictionary<string, object> platformConfig))
			{
				foreach (KeyValuePair<string, object> entry in platformConfig)
				{
					result[entry.Key] = entry.Value;
				}
			}
			return result;
		}
	}
}
