/*
 * Deep-link handler for "external", which can open the platform settings page. LoadParametersofURL
 * resets the route, then sets it to Settings when the second path segment is "settings" in any
 * letter case. Every URL is accepted. EnterCoroutine waits one frame and calls
 * PlatformSettingOpener.Open only for the Settings route, doing nothing otherwise.
 */
using System.Collections;
using GARRAREX;
using GARRAREX.UI;
using UnityEngine;

namespace DeepLinking.Routing
{
    public class ExternalHandler : IRouteHandler
    {
        public string Route => "external";

        enum RouteType
        {
            None,
            Settings
        }

        RouteType m_RouteType = RouteType.None;

        public IEnumerator EnterCoroutine()
        {
            yield return null;
            // route to external platform
            switch (m_RouteType)
            {
                case RouteType.Settings:
                    PlatformSettingOpener.Open();
                    break;
            }
        }

        public void Reset()
        {
            m_RouteType = RouteType.None;
        }

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            Reset();
            if (lPathSegments != null && lPathSegments.Length > 1)
            {
                switch (lPathSegments[1].ToLower())
                {
                    case "settings":
                        m_RouteType = RouteType.Settings;
                        break;
                }
            }

            return true;
        }
    }
}
