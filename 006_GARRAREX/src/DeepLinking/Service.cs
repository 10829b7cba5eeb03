using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DeepLinking.Routing;
using GARRAREX;
using UnityEngine;

namespace DeepLinking
{
	/// <summary>
	/// Routes the game's deep links (avakinlife://route/segment/...) to the handler of their route,
	/// whose EnterCoroutine then takes the player there; a link with an unknown route goes to the
	/// UnknownHandler. From BootupSetup until the front end unlocks it, links wait as the pending
	/// link, which the front end consumes (ProcessDeepLink) on its first pass; a forced link runs at
	/// once. Scene object of the systems bootstrap (Services.DeepLinkingService).
	/// </summary>
	public class Service : MonoBehaviour
	{
		/// <summary>
		/// Adds each name=value pair of the query ("?a=1&amp;b=2", the "?" optional) to the
		/// collection, both sides URL-decoded with the encoding; a name without "=" gets a null value.
		/// </summary>
		public static void ParseQueryString(string query, System.Text.Encoding encoding, System.Collections.Specialized.NameValueCollection result)
		{
			if (string.IsNullOrEmpty(query))
			{
				return;
			}
			foreach (string pair in query.TrimStart('?').Split('&'))
			{
				if (pair.Length == 0)
				{
					continue;
				}
				int equals = pair.IndexOf('=');
				string name = equals < 0 ? pair : pair.Substring(0, equals);
				string value = equals < 0 ? null : pair.Substring(equals + 1);
				result.Add(System.Web.HttpUtility.UrlDecode(name, encoding), value == null ? null : System.Web.HttpUtility.UrlDecode(value, encoding));
			}
		}

		public enum eOrigin
		{
			None,
			MarketingFeed,
			Profile
		}

		private const string Scheme = "avakinlife";

		private readonly Dictionary<string, IRouteHandler> m_Handlers = new Dictionary<string, IRouteHandler>(StringComparer.OrdinalIgnoreCase);
		private IRouteHandler m_UnknownHandler;
		private bool m_Locked;
		private bool m_PendingConsume;
		private Coroutine m_Running;

		private string m_DeepLinkURL;

		/// <summary>
		/// The last link taken: the pending one until it is consumed, then the one being handled. A link set
		/// here is the pending one (the next ProcessDeepLink takes it), as the e-commerce debug page hands it in.
		/// </summary>
		public string DeepLinkURL
		{
			get { return m_DeepLinkURL; }
			set
			{
				m_DeepLinkURL = value;
				m_PendingConsume = value != null;
			}
		}

		private void Awake()
		{
			foreach (Type lType in typeof(Service).Assembly.GetTypes())
			{
				if (!typeof(IRouteHandler).IsAssignableFrom(lType) || lType.IsAbstract || lType.IsInterface || lType.GetConstructor(Type.EmptyTypes) == null)
				{
					continue;
				}

				var lHandler = (IRouteHandler)Activator.CreateInstance(lType);
				if (lType.Name == "UnknownHandler")
				{
					m_UnknownHandler = lHandler;
				}
				else
				{
					m_Handlers[lHandler.Route] = lHandler;
				}
			}
		}

		private void OnDestroy()
		{
			Application.deepLinkActivated -= OnDeepLinkActivated;
		}

		/// <summary>
		/// At the start of the boot: links wait from now on until the front end unlocks them, and
		/// the link the game was launched with becomes the pending one.
		/// </summary>
		public void BootupSetup()
		{
			m_Locked = true;
			Application.deepLinkActivated -= OnDeepLinkActivated;
			Application.deepLinkActivated += OnDeepLinkActivated;

			string lLaunchUrl = Application.absoluteURL;
			if (IsValidDeepLink(lLaunchUrl))
			{
				SetPending(lLaunchUrl);
			}
		}

		/// <summary>
		/// The launch parameters: key=value arguments on the command line and the query of the
		/// launch link.
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> GetAllParameters()
		{
			var lParameters = new Dictionary<string, string>();
			foreach (string lArgument in System.Environment.GetCommandLineArgs().Skip(1))
			{
				AddParameter(lParameters, lArgument.TrimStart('-'));
			}

			string lLaunchUrl = Application.absoluteURL;
			int lQuery = string.IsNullOrEmpty(lLaunchUrl) ? -1 : lLaunchUrl.IndexOf('?');
			if (lQuery >= 0)
			{
				foreach (string lPair in lLaunchUrl.Substring(lQuery + 1).Split('&'))
				{
					AddParameter(lParameters, Uri.UnescapeDataString(lPair));
				}
			}
			return lParameters;
		}

		/// <summary>
		/// Launched with the debug parameter set (debug, debug=1 or debug=true).
		/// </summary>
		public bool IsDebugLaunch()
		{
			foreach (KeyValuePair<string, string> lPair in GetAllParameters())
			{
				if (string.Equals(lPair.Key, "debug", StringComparison.OrdinalIgnoreCase))
				{
					return lPair.Value == "" || lPair.Value == "1" || string.Equals(lPair.Value, "true", StringComparison.OrdinalIgnoreCase);
				}
			}
			return false;
		}

		/// <summary>
		/// A game link whose route has a handler (the unknown route counts as known).
		/// </summary>
		public bool IsValidDeepLink(string url)
		{
			return TryParse(url, out string[] lSegments) && (m_Handlers.ContainsKey(lSegments[0]) || string.Equals(lSegments[0], "unknown", StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Takes the player where the link leads. While links are locked it waits as the pending
		/// link, unless forced.
		/// </summary>
		public void ProcessDeepLinkAsync(string url, bool force = false, eOrigin origin = eOrigin.None)
		{
			if (!TryParse(url, out string[] lSegments))
			{
				LogService.LogWarning("DeepLinking", "Not a deep link: " + url);
				return;
			}

			if (m_Locked && !force)
			{
				SetPending(url);
				return;
			}

			m_DeepLinkURL = url;
			Enter(lSegments, url, origin);
		}

		/// <summary>
		/// A link from a local notification: it waits or runs like any other.
		/// </summary>
		public void ProcessLocalNotificationAsync(string deepLink)
		{
			ProcessDeepLinkAsync(deepLink);
		}

		public bool IsPendingDeepLinkConsume()
		{
			return m_PendingConsume;
		}

		/// <summary>
		/// Consumes the pending link; true when a handler took it.
		/// </summary>
		public bool ProcessDeepLink()
		{
			if (!m_PendingConsume)
			{
				return false;
			}

			m_PendingConsume = false;
			return TryParse(DeepLinkURL, out string[] lSegments) && Enter(lSegments, DeepLinkURL, eOrigin.None);
		}

		public void ClearPendingDeepLink()
		{
			m_PendingConsume = false;
			DeepLinkURL = null;
		}

		/// <summary>
		/// Links run as they come from now on; owner is the one that held them back.
		/// </summary>
		public void UnLock(object owner)
		{
			if (m_Locked)
			{
				LogService.Log("DeepLinking", "Unlocked by " + owner);
			}
			m_Locked = false;
		}

		/// <summary>
		/// Facebook's deferred app links: there is no Facebook SDK here, so there is none to take.
		/// </summary>
		public void CheckForFBDeepLink()
		{
			LogService.Log("DeepLinking", "No Facebook deferred deep link (no Facebook SDK)");
		}

		private void OnDeepLinkActivated(string url)
		{
			ProcessDeepLinkAsync(url);
		}

		private void SetPending(string url)
		{
			DeepLinkURL = url;
			m_PendingConsume = true;
		}

		private bool Enter(string[] segments, string url, eOrigin origin)
		{
			IRouteHandler lHandler = m_Handlers.TryGetValue(segments[0], out IRouteHandler lFound) ? lFound : m_UnknownHandler;
			if (lHandler == null || !lHandler.LoadParametersofURL(segments, url))
			{
				LogService.LogWarning("DeepLinking", "No handler took " + url);
				return false;
			}

			(lHandler as IDeeplinkOrigin)?.SetOrigin(origin, url);
			if (m_Running != null)
			{
				StopCoroutine(m_Running);
			}
			m_Running = StartCoroutine(Run(lHandler));
			return true;
		}

		private IEnumerator Run(IRouteHandler handler)
		{
			yield return handler.EnterCoroutine();
			handler.Reset();
			m_Running = null;
		}

		/// <summary>
		/// avakinlife://route/a/b gives route, a, b.
		/// </summary>
		private static bool TryParse(string url, out string[] segments)
		{
			segments = null;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri lUri) || !string.Equals(lUri.Scheme, Scheme, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(lUri.Host))
			{
				return false;
			}

			var lSegments = new List<string> { lUri.Host };
			lSegments.AddRange(lUri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString));
			segments = lSegments.ToArray();
			return true;
		}

		private static void AddParameter(Dictionary<string, string> parameters, string pair)
		{
			int lEquals = pair.IndexOf('=');
			if (lEquals > 0)
			{
				parameters[pair.Substring(0, lEquals)] = pair.Substring(lEquals + 1);
			}
			else if (pair.Length > 0)
			{
				parameters[pair] = "";
			}
		}
	}
}
