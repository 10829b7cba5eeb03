using System.Collections;
using System.Collections.Generic;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.WebService
{
	/// <summary>
	/// Waiting for a web request and reading the errors of its body. An error body is
	/// {"errors": ["first", ...]} or {"error": "text"}.
	/// </summary>
	public static class WebRequestExtension
	{
		public static async UniTask<IWebRequest> ToUniTask(this IWebRequest request)
		{
			await request.Task;
			return request;
		}

		public static IEnumerator WaitForCompletionEnumerator(this IWebRequest request)
		{
			while (!request.IsDone)
			{
				yield return null;
			}
		}

		/// <summary>The first error of the body, or an empty string.</summary>
		public static string ExtractFirstResponseError(this IWebRequest request)
		{
			List<string> errors = request.ExtractResponseErrorList();
			return errors.Count > 0 ? errors[0] : string.Empty;
		}

		/// <summary>All errors of the body, joined with ", ".</summary>
		public static string ExtractResponseErrors(this IWebRequest request)
		{
			return string.Join(", ", request.ExtractResponseErrorList());
		}

		static List<string> ExtractResponseErrorList(this IWebRequest request)
		{
			var errors = new List<string>();
			Dictionary<string, object> data = request?.ResponseData;
			if (data == null)
			{
				return errors;
			}
			if (data.TryGetValue("errors", out object list) && list is IEnumerable entries && !(list is string))
			{
				foreach (object entry in entries)
				{
					if (entry != null)
					{
						errors.Add(entry.ToString());
					}
				}
			}
			if (errors.Count == 0 && data.GetValidEntry("error", out string error) && !string.IsNullOrEmpty(error))
			{
				errors.Add(error);
			}
			return errors;
		}

		/// <summary>Logs the failure (route, status and errors), on the channel when one is given, and returns the first error.</summary>
		public static string LogResponseError(this IWebRequest request, string channel = null)
		{
			string error = request.ExtractFirstResponseError();
			string message = ZString.Format("{0} failed - Status: {1} - Code: {2} - Errors: {3}", request.API, request.ResponseStatus, request.StatusCode, request.ExtractResponseErrors());
			if (channel != null)
			{
				LogService.LogError(channel, message);
			}
			else
			{
				LogService.LogError(message);
			}
			return error;
		}
	}
}
