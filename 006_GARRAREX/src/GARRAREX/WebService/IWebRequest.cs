using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;

namespace GARRAREX.WebService
{
	/// <summary>
	/// The outcome of a web request. The callers spell success several ways (and SmartFoxConnection
	/// compares with 0), so every success name is 0 and reads the same value; Failed is the only
	/// failure. Pending is the value while the request is in flight.
	/// </summary>
	public enum eResponseStatus
	{
		Successful = 0,
		OK = Successful,
		Success = Successful,
		success = Successful,
		Completed = Successful,
		Complete = Successful,
		STATUS_OK = Successful,
		NoError = Successful,
		STATUS_CODE_OK = Successful,
		PassedComplete = Successful,
		Succeeded = Successful,
		WPR_OK = Successful,
		None = Successful,
		Failed = 1,
		Pending = 2,
	}

	/// <summary>
	/// How a request is built and sent: RequiresSession adds the session headers, RawJSONContent
	/// sends the parameters as a JSON body (otherwise form fields), Replayable resends it after a
	/// connection error or a 5xx, NonCritical logs its failure as a warning.
	/// </summary>
	[Flags]
	public enum eWebRequestType
	{
		None = 0,
		RequiresSession = 1 << 0,
		RawJSONContent = 1 << 1,
		Microservice = 1 << 2,
		SSLPinned = 1 << 3,
		Replayable = 1 << 4,
		NonCritical = 1 << 5,
		FormURLEncoded = 1 << 6,
	}

	public enum eHTTPMethod
	{
		GET,
		POST,
		PUT,
		DELETE,
	}

	/// <summary>
	/// One call to the web API. It is yieldable: a coroutine that yields it resumes when the
	/// response has been read. ResponseData is the JSON object of the body (empty when the body is
	/// not a JSON object).
	/// </summary>
	public partial interface IWebRequest : IEnumerator
	{
		string API { get; }
		eResponseStatus ResponseStatus { get; }
		int StatusCode { get; }
		Dictionary<string, object> ResponseData { get; }
		byte[] ResponseBytes { get; }
		string ResponseText { get; }
		Dictionary<string, List<string>> ResponseHeaders { get; }
		object AdditionalData { get; set; }
		Action<IWebRequest> OnFinished { get; set; }
		bool IsDone { get; }
		bool IsSuccess { get; }
		UniTask<IWebRequest> UniTask { get; }
		Task Task { get; }

		void AddHeader(string name, string value);

		/// <summary>IsSuccess, under the name the sales code reads.</summary>
		bool WasSuccessful => IsSuccess;
	}
}
