using System.Collections.Generic;
using GARRAREX.Metrics;

namespace GARRAREX.Ads
{
	/// <summary>
	/// The metric of one advert load (CAdManagerObserver): the device's web view version, how the
	/// advert ended, the advert shown and, for a failure, the error.
	/// </summary>
	public class CAdPerformanceMetricTracker
	{
		private const string k_EventName = "cad_performance";

		public string ChomeVersion;
		public string FinalState;
		public MaxSdkBase.AdInfo AdInfo;
		public MaxSdkBase.ErrorInfo ErrorInfo;

		public void Send()
		{
			var parameters = new Dictionary<string, object>
			{
				{ "chrome_version", ChomeVersion },
				{ "final_state", FinalState },
			};
			if (AdInfo != null)
			{
				parameters["ad_unit_id"] = AdInfo.AdUnitIdentifier;
				parameters["ad_format"] = AdInfo.AdFormat;
				parameters["network_name"] = AdInfo.NetworkName;
				parameters["network_placement"] = AdInfo.NetworkPlacement;
				parameters["placement"] = AdInfo.Placement;
				parameters["creative_id"] = AdInfo.CreativeIdentifier;
				parameters["revenue"] = AdInfo.Revenue;
			}
			if (ErrorInfo != null)
			{
				parameters["error_code"] = (int)ErrorInfo.Code;
				parameters["error_message"] = ErrorInfo.Message;
				parameters["mediated_network_error_code"] = ErrorInfo.MediatedNetworkErrorCode;
				parameters["mediated_network_error_message"] = ErrorInfo.MediatedNetworkErrorMessage;
			}
			MetricsManager.Lockwood(k_EventName, parameters);
		}
	}
}
