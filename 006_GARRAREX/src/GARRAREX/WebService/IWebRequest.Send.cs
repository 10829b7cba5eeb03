using Cysharp.Threading.Tasks;

namespace GARRAREX.WebService
{
	public partial interface IWebRequest
	{
		/// <summary>Sends the request if it has not been sent yet, and waits for its answer.</summary>
		UniTask Send()
		{
			WebServices.SubmitRequest(this);
			return UniTask;
		}
	}
}
