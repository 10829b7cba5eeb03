using System;
using System.Collections.Generic;

namespace GARRAREX.WebService
{
	/// <summary>
	/// Builds a request to one of the game's REST routes (ServerManagerRestKeys) from named
	/// parameters; the request is sent by its Send.
	/// </summary>
	public class RestClient
	{
		private const eWebRequestType k_RequestType = eWebRequestType.RequiresSession | eWebRequestType.RawJSONContent | eWebRequestType.Microservice;

		public RequestBuilder Builder()
		{
			return new RequestBuilder();
		}

		public class RequestBuilder
		{
			private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

			/// <summary>Adds a parameter; an enum goes as its name.</summary>
			public RequestBuilder WithParameter(string name, object value)
			{
				m_Parameters[name] = value is Enum ? value.ToString() : value;
				return this;
			}

			/// <summary>The request for route with the parameters given, not yet sent.</summary>
			public void Build(string route, out IWebRequest request)
			{
				request = WebServices.CreateRequest(route, m_Parameters, k_RequestType);
			}
		}
	}
}
