using Adverts;
using Cysharp.Threading.Tasks;
using GARRAREX.Models.Playground.Templates.AdTokens;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Playground.Microservice
{
	/// <summary>
	/// Reads the playground's answer to an ad token request: whether an advert may be served for
	/// the placement ("serve": true). A request that failed serves nothing.
	/// </summary>
	public class ServeService
	{
		public UniTask<bool> GetServeResult(AdWatchRewardRequest request, ePlacementName placement)
		{
			bool serve = request != null && request.IsSuccess && request.ResponseData.GetValidEntry("serve", out bool allowed, false) && allowed;
			LogService.Log("ServeService: " + placement + " serve " + serve);
			return UniTask.FromResult(serve);
		}
	}
}
