using UnityEngine;

namespace GARRAREX.WebService.Environment
{
	/// <summary>
	/// Where the web API lives and how it is signed. The three built-in environments point at the
	/// game's server stand-in; its address is a setting (WEB_API_ENDPOINT, or
	/// main.web_service_custom_api in the game's configuration, which makes a Custom environment).
	/// </summary>
	public class Environment
	{
		/// <summary>The stand-in server on this machine (stubs/Server); WEB_API_ENDPOINT overrides it.</summary>
		public const string DefaultEndpoint = "http://127.0.0.1:5080/";
		const string EndpointSetting = "WEB_API_ENDPOINT";
		const string DefaultAPIVersion = "1";
		const string DefaultProjectName = "avakinlife";
		const string DefaultItemCostVersion = "1";

		public static readonly Environment ProductionEnvironment = Create(eEnvironmentType.Production);
		public static readonly Environment StagingEnvironment = Create(eEnvironmentType.Staging);
		public static readonly Environment DevelopmentEnvironment = Create(eEnvironmentType.Development);

		public eEnvironmentType EnvironmentType { get; private set; }
		/// <summary>Base URL of the API, always ending in '/'; routes such as "ws/1/popup/1/list" are appended.</summary>
		public string APIEndpoint { get; private set; }
		public string APIKey { get; private set; }
		public string APIVersion { get; private set; }
		public string ProjectName { get; private set; }
		public string APISecret { get; private set; }
		public string ItemCostVersion { get; private set; }
		public bool DebugData { get; private set; }

		/// <summary>The server stand-in's address: WEB_API_ENDPOINT, else the default; the CDN and the other services live under it.</summary>
		public static string ServerEndpoint
		{
			get
			{
				string endpoint = global::System.Environment.GetEnvironmentVariable(EndpointSetting);
				return string.IsNullOrEmpty(endpoint) ? DefaultEndpoint : endpoint.EndsWith("/") ? endpoint : endpoint + "/";
			}
		}

		static Environment Create(eEnvironmentType type)
		{
			Environment environment = CreateEnvironment(ServerEndpoint, null, DefaultAPIVersion, DefaultProjectName, null, DefaultItemCostVersion);
			environment.EnvironmentType = type;
			return environment;
		}

		/// <summary>A Custom environment at apiEndpoint, with the given key, version, project, secret and cost version.</summary>
		public static Environment CreateEnvironment(string apiEndpoint, string apiKey, string apiVersion, string projectName, string apiSecret, string itemCostVersion)
		{
			return new Environment
			{
				EnvironmentType = eEnvironmentType.Custom,
				APIEndpoint = apiEndpoint.EndsWith("/") ? apiEndpoint : apiEndpoint + "/",
				APIKey = apiKey,
				APIVersion = apiVersion,
				ProjectName = projectName,
				APISecret = apiSecret,
				ItemCostVersion = itemCostVersion,
			};
		}

		public void SetAPIKey(string apiKey)
		{
			APIKey = apiKey;
		}

		/// <summary>Debug builds ask the server for its debug fields (sent as a header).</summary>
		public void SetDebugData()
		{
			DebugData = Debug.isDebugBuild;
		}

		public override string ToString() => EnvironmentType + " " + APIEndpoint;
	}
}
