using Cysharp.Threading.Tasks;
using GARRAREX.WebService;

namespace GARRAREX.Playground
{
	/// <summary>How the playground's requests are sent and awaited.</summary>
	public static class PlaygroundRequestExtensions
	{
		/// <summary>Sends request, unless it was sent already, and waits for its answer.</summary>
		public static UniTask RequestAsync(this IWebRequest client, IWebRequest request)
		{
			return request.Send();
		}
	}
}
