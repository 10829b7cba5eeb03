using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using BestHTTP;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using JsonFx.Json;

namespace GARRAREX.WebService
{
	/// <summary>
	/// A call to the web API over BestHTTP. The endpoint is a route under the environment's
	/// APIEndpoint ("auth/1/login/1") or a full URL. WebServices.SubmitRequest sends it; the
	/// response is read on the player loop, then OnFinished runs once.
	/// Status mapping: a 2xx or 304 answer is Successful, anything else (or no answer, StatusCode
	/// HTTPStatusCode.NULL) is Failed. A Replayable request is resent after no answer or a 5xx,
	/// up to MaxAttempts sends in all.
	/// </summary>
	public class WebRequest : IWebRequest
	{
		public const string JourneySeqHeader = "X-Norravik-Journey-Seq";
		public const string JWTSessionHeader = "X-Norravik-JWTSession";
		public const string SessionHeader = "X-Norravik-Session";
		public const string ClientPlatformHeader = "X-Norravik-ClientPlatform";
		public const string ClientVersionHeader = "X-Norravik-ClientVersion";
		public const string APIKeyHeader = "X-Norravik-ApiKey";
		public const string DebugHeader = "X-Norravik-Debug";
		public const int MaxAttempts = 3;

		readonly string m_Endpoint;
		readonly Dictionary<string, object> m_Parameters;
		readonly string m_Body;
		readonly eWebRequestType m_Type;
		readonly eHTTPMethod m_Method;
		readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		readonly TaskCompletionSource<IWebRequest> m_Completion = new TaskCompletionSource<IWebRequest>();
		int m_Attempts;

		public string API { get; private set; }
		public eResponseStatus ResponseStatus { get; private set; } = eResponseStatus.Pending;
		public int StatusCode { get; private set; } = HTTPStatusCode.NULL;
		public Dictionary<string, object> ResponseData { get; private set; } = new Dictionary<string, object>();
		public byte[] ResponseBytes { get; private set; }
		public string ResponseText { get; private set; }
		public Dictionary<string, List<string>> ResponseHeaders { get; private set; } = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
		public object AdditionalData { get; set; }
		/// <summary>The HTTP request of the latest attempt (null before the first).</summary>
		public HTTPRequest HTTPRequest { get; private set; }
		public Action<IWebRequest> OnFinished { get; set; }
		/// <summary>Runs on the answer before OnFinished (the layer's own reading of it, e.g. a new session).</summary>
		internal Action<WebRequest> OnResponse;
		public bool IsDone { get; private set; }
		public bool IsSuccess => IsDone && ResponseStatus == eResponseStatus.Successful;
		public eWebRequestType RequestType => m_Type;
		public bool IsSubmitted => m_Attempts > 0;
		public UniTask<IWebRequest> UniTask => new UniTask<IWebRequest>(m_Completion.Task);
		public Task Task => m_Completion.Task;

		public WebRequest(string endpoint, Dictionary<string, object> parameters, eWebRequestType type, eHTTPMethod method = eHTTPMethod.POST)
		{
			m_Endpoint = endpoint;
			m_Parameters = parameters;
			m_Type = type;
			m_Method = method;
			API = endpoint;
		}

		/// <summary>A request whose body is already text (JSON when RawJSONContent).</summary>
		public WebRequest(string endpoint, string body, eWebRequestType type, eHTTPMethod method = eHTTPMethod.POST)
			: this(endpoint, (Dictionary<string, object>)null, type, method)
		{
			m_Body = body;
		}

		public void AddHeader(string name, string value)
		{
			m_Headers[name] = value;
		}

		/// <summary>
		/// The headers every call to the game's servers carries: platform, client version, API key,
		/// the journey sequence, and the session tokens once there is a session.
		/// </summary>
		public static void InjectSystemHeaders(HTTPRequest request)
		{
			WebService.Environment.Environment environment = WebServices.Environment;
			Session.SessionData session = WebServices.Session;

			request.SetHeader(ClientPlatformHeader, UnityEngine.Application.platform.ToString());
			if (!string.IsNullOrEmpty(session.ClientVersion))
			{
				request.SetHeader(ClientVersionHeader, session.ClientVersion);
			}
			if (environment != null && !string.IsNullOrEmpty(environment.APIKey))
			{
				request.SetHeader(APIKeyHeader, environment.APIKey);
			}
			if (environment != null && environment.DebugData)
			{
				request.SetHeader(DebugHeader, "1");
			}
			if (!request.HasHeader(JourneySeqHeader))
			{
				PerfMetrics.GetJourneyTag().Deconstruct(out string key, out string value);
				request.SetHeader(key, value);
			}
			if (!string.IsNullOrEmpty(session.JWTSessionToken))
			{
				request.SetHeader(JWTSessionHeader, session.JWTSessionToken);
			}
			if (!string.IsNullOrEmpty(session.SessionToken))
			{
				request.SetHeader(SessionHeader, session.SessionToken);
			}
		}

		/// <summary>The full URL: a route is put under the environment's endpoint.</summary>
		public Uri BuildUri()
		{
			if (m_Endpoint.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_Endpoint.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
				|| m_Endpoint.StartsWith("ws://", StringComparison.OrdinalIgnoreCase))
			{
				return new Uri(m_Endpoint);
			}
			return new Uri(new Uri(WebServices.Environment.APIEndpoint), m_Endpoint.TrimStart('/'));
		}

		/// <summary>Sends the request (WebServices.SubmitRequest calls this).</summary>
		internal void Send()
		{
			m_Attempts++;
			ResponseStatus = eResponseStatus.Pending;

			if (WebServices.TryGetMockAPIFunction(API, out MockAPIFunction mock))
			{
				// A registered mock answers at once, without the network.
				StatusCode = mock.StatusCode;
				ResponseData = mock.Respond(m_Parameters ?? new Dictionary<string, object>()) ?? new Dictionary<string, object>();
				ResponseStatus = StatusCode >= 200 && StatusCode < 300 ? eResponseStatus.Successful : eResponseStatus.Failed;
				Finish();
				return;
			}

			var request = new HTTPRequest(BuildUri(), m_Method == eHTTPMethod.GET ? HTTPMethods.Get : ToMethod(m_Method), OnHTTPResponse);
			HTTPRequest = request;
			request.Timeout = TimeSpan.FromSeconds(WebServices.RequestTimeoutSeconds);
			InjectSystemHeaders(request);
			foreach (KeyValuePair<string, string> header in m_Headers)
			{
				request.SetHeader(header.Key, header.Value);
			}

			if (m_Method != eHTTPMethod.GET)
			{
				if (m_Body != null)
				{
					request.RawData = Encoding.UTF8.GetBytes(m_Body);
					SetContentType(request, (m_Type & eWebRequestType.FormURLEncoded) != 0 ? "application/x-www-form-urlencoded" : "application/json");
				}
				else if ((m_Type & eWebRequestType.FormURLEncoded) != 0 && m_Parameters != null)
				{
					request.RawData = Encoding.UTF8.GetBytes(FormEncode(m_Parameters));
					SetContentType(request, "application/x-www-form-urlencoded");
				}
				else
				{
					request.RawData = Encoding.UTF8.GetBytes(JsonWriter.Serialize(m_Parameters ?? new Dictionary<string, object>()));
					SetContentType(request, "application/json");
				}
			}
			request.Send();
		}

		static void SetContentType(HTTPRequest request, string contentType)
		{
			if (!request.HasHeader("Content-Type"))
			{
				request.SetHeader("Content-Type", contentType);
			}
		}

		static HTTPMethods ToMethod(eHTTPMethod method)
		{
			switch (method)
			{
				case eHTTPMethod.PUT: return HTTPMethods.Put;
				case eHTTPMethod.DELETE: return HTTPMethods.Delete;
				case eHTTPMethod.GET: return HTTPMethods.Get;
				default: return HTTPMethods.Post;
			}
		}

		static string FormEncode(Dictionary<string, object> parameters)
		{
			var builder = ZString.CreateStringBuilder();
			try
			{
				foreach (KeyValuePair<string, object> entry in parameters)
				{
					if (builder.Length > 0)
					{
						builder.Append('&');
					}
					builder.Append(Uri.EscapeDataString(entry.Key));
					builder.Append('=');
					builder.Append(Uri.EscapeDataString(entry.Value is string text ? text : JsonWriter.Serialize(entry.Value)));
				}
				return builder.ToString();
			}
			finally
			{
				builder.Dispose();
			}
		}

		void OnHTTPResponse(HTTPRequest request, HTTPResponse response)
		{
			if (response == null)
			{
				StatusCode = HTTPStatusCode.NULL;
				ResponseText = request.Exception?.Message;
			}
			else
			{
				StatusCode = response.StatusCode;
				ResponseBytes = response.Data;
				ResponseText = response.DataAsText;
				ResponseHeaders = new Dictionary<string, List<string>>(response.Headers, StringComparer.OrdinalIgnoreCase);
				ResponseData = ParseBody(ResponseText);
				PerfMetrics.ReadServerTime(response.GetFirstHeaderValue("Date"));
			}

			bool successful = StatusCode >= 200 && StatusCode < 300 || StatusCode == HTTPStatusCode.NOT_MODIFIED;
			bool replay = !successful && (m_Type & eWebRequestType.Replayable) != 0 && m_Attempts < MaxAttempts
				&& (StatusCode == HTTPStatusCode.NULL || StatusCode >= 500);
			if (replay)
			{
				LogService.LogWarning(ZString.Format("WebRequest {0}: {1}, sending again ({2}/{3})", API, StatusCode, m_Attempts + 1, MaxAttempts));
				Send();
				return;
			}

			ResponseStatus = successful ? eResponseStatus.Successful : eResponseStatus.Failed;
			if (!successful)
			{
				string message = ZString.Format("WebRequest {0} failed: {1} {2}", API, StatusCode, ResponseText);
				if ((m_Type & eWebRequestType.NonCritical) != 0)
				{
					LogService.LogWarning(message);
				}
				else
				{
					LogService.Log(message);
				}
			}
			Finish();
		}

		/// <summary>The body's JSON object; a JSON array is kept under "data"; anything else gives an empty dictionary.</summary>
		internal static Dictionary<string, object> ParseBody(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				return new Dictionary<string, object>();
			}
			try
			{
				object parsed = JsonReader.Deserialize(text);
				if (parsed is Dictionary<string, object> dictionary)
				{
					return dictionary;
				}
				if (parsed is Array)
				{
					return new Dictionary<string, object> { { "data", parsed } };
				}
			}
			catch (Exception)
			{
			}
			return new Dictionary<string, object>();
		}

		/// <summary>Ends the request without sending it (used for calls that are not allowed, e.g. without a session).</summary>
		internal void Fail(int statusCode, string error)
		{
			StatusCode = statusCode;
			ResponseData = new Dictionary<string, object> { { "errors", new[] { error } } };
			ResponseStatus = eResponseStatus.Failed;
			Finish();
		}

		void Finish()
		{
			IsDone = true;
			try
			{
				OnResponse?.Invoke(this);
				OnFinished?.Invoke(this);
			}
			catch (Exception exception)
			{
				LogService.LogError(exception);
			}
			m_Completion.TrySetResult(this);
		}

		public object Current => null;

		public bool MoveNext() => !IsDone;

		public void Reset()
		{
		}
	}
}
