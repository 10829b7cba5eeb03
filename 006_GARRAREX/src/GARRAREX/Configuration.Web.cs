using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace GARRAREX
{
	/// <summary>
	/// The configuration's calls to the web API: the restricted entries and the ping check.
	/// </summary>
	public partial class Configuration
	{
		public const string RestrictedEntriesRoute = "cfg/1/restricted_entries/1/list";
		public const string PingCheckRoute = "ws/1/ping/1/get";

		/// <summary>
		/// Asks the web API for the restricted entries ({"entries": {key: value}}) and sets them at
		/// RESTRICTED when they come.
		/// </summary>
		public IWebRequest GetRestrictedEntries(EntryType lType = EntryType.All)
		{
			return RequestRestrictedEntries(new Dictionary<string, object> { { "type", lType.ToString() } });
		}

		/// <summary>
		/// The restricted entry of one key, awaited.
		/// </summary>
		public async UniTask GetRestrictedEntries(string key)
		{
			IWebRequest lRequest = RequestRestrictedEntries(new Dictionary<string, object> { { "key", key } });
			await lRequest.ToUniTask();
		}

		/// <summary>
		/// The server's health check; its body's "status" is "ok" when the service is up.
		/// </summary>
		public IWebRequest GetPingCheck()
		{
			return WebServices.SubmitRequest(new WebRequest(PingCheckRoute, new Dictionary<string, object>(), eWebRequestType.RawJSONContent | eWebRequestType.Microservice));
		}

		/// <summary>The player's own restricted entries (from his profile), over the restricted level.</summary>
		public void LoadUserRestrictedEntries(Dictionary<string, object> lEntries)
		{
			if (lEntries == null)
			{
				return;
			}
			foreach (KeyValuePair<string, object> lPair in lEntries)
			{
				Override(lPair.Key, ValueOverrideLevel.RESTRICTED, lPair.Value);
			}
		}

		private IWebRequest RequestRestrictedEntries(Dictionary<string, object> lParameters)
		{
			var lRequest = new WebRequest(RestrictedEntriesRoute, lParameters, eWebRequestType.RawJSONContent | eWebRequestType.Microservice);
			lRequest.OnFinished = lFinished =>
			{
				if (lFinished.IsSuccess && lFinished.ResponseData.GetValidEntry("entries", out Dictionary<string, object> lEntries))
				{
					foreach (KeyValuePair<string, object> lPair in lEntries)
					{
						Override(lPair.Key, ValueOverrideLevel.RESTRICTED, lPair.Value);
					}
					// The currency definitions (entry CurrencyDef) are static, kept by the Wallet.
					Wallet.Deserialise(lEntries);
					// The daily tasks' switch (entry DailyTasks: {"Enabled"}) is static, kept by the TaskManager.
					if (lEntries.GetValidEntry("DailyTasks", out Dictionary<string, object> lDailyTasks))
					{
						TaskManager.ProcessRestrictedEntries(lDailyTasks);
					}
				}
			};
			return WebServices.SubmitRequest(lRequest);
		}
	}
}
