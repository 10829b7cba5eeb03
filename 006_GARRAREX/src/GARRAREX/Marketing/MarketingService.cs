using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.WebService;

namespace Marketing
{
	/// <summary>The player's marketing e-mail opt-in, kept by the server.</summary>
	[ServiceImplementation]
	public class MarketingService
	{
		/// <summary>Sets the opt-in; true when the server took it.</summary>
		public async UniTask<bool> UpdateMarketingPreferences(bool allowEmailMarketing)
		{
			IWebRequest request = await WebServices.MarketingPreferencesSet(allowEmailMarketing).ToUniTask();
			if (request.ResponseStatus != eResponseStatus.Successful)
			{
				request.LogResponseError();
				return false;
			}
			return true;
		}
	}
}
