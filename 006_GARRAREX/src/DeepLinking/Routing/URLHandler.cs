/*
 * Opens an external web address carried in a deeplink with Application.OpenURL.
 * LoadParametersofURL accepts exactly two segments and stores the second one only if it is an
 * absolute http or https URI. EnterCoroutine then stops during Init or Loading, makes sure the
 * frontend state exists when in the frontend, and opens the stored address.
 */
using System.Collections;
using GARRAREX;
using static GARRAREX.Services;
using UnityEngine;
using Main = GARRAREX.Main;

namespace DeepLinking.Routing
{
    /// <summary>
    /// This handler is given an external url via a deeplink.  It will use Application.OpenURL to open that URL.
    /// </summary>
    public class URLHandler : IRouteHandler
    {
        private string m_URL = string.Empty;

        public string Route
        {
            get { return "http"; }
        }

        /// <summary>
        /// Open the given URL, if we are in a valid app state.
        /// </summary>
        public IEnumerator EnterCoroutine()
        {
            // Unlike the other handlers, there is no initial one-frame yield, so this check runs
            // on the coroutine's first step.
            switch (Services.Main.AppState)
            {
                case Main.eAppState.Init:
                case Main.eAppState.Loading:
                    LogService.LogError("Trying to JoinGame While Loading is not possible");
                    yield break;

                case Main.eAppState.Frontend:
                    State_FrontEnd.PushIfNotExisting();
                    break;
            }

            if (!string.IsNullOrEmpty(m_URL))
            {
                Application.OpenURL(m_URL);
            }

            yield return null;
        }

        public void Reset()
        {
        }

        public bool LoadParametersofURL(string[] lPathSegments, string url)
        {
            // Cleared first, so a rejected link leaves nothing for EnterCoroutine to open.
            m_URL = string.Empty;

            if (lPathSegments is not { Length: 2 })
                return false;

            if (!IsWebUrl(lPathSegments[1]))
                return false;

            m_URL = lPathSegments[1];
            return true;
        }

        /// <summary>
        /// Relative paths and other schemes, such as mailto or ftp, fail this check.
        /// </summary>
        private static bool IsWebUrl(string candidate)
        {
            return System.Uri.TryCreate(candidate, System.UriKind.Absolute, out System.Uri uri)
                && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
        }
    }
}
