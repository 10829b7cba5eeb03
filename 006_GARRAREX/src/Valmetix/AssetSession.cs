using BestHTTP;
using GARRAREX.WebService;
using GARRAREX.WebService.Environment;
using Brivator;
using GARRAREX.Downloading.BestHTTP;

namespace Valmetix
{
    /// <summary>
    /// Gives the game's own asset downloads (BestHTTPDownloader) the Avakin session:
    /// the client platform plus the JWT session token.
    ///
    /// SECURITY: both headers are scoped to the PRIVATE SERVER only — the origin
    /// PrivateServer.ApiBase plus a custom environment whose APIEndpoint is that same
    /// origin. The session token is never sent to any other origin.
    /// </summary>
    public static class AssetSession
    {
        private const string SessionHeader = "X-Norravik-JWTSession";
        private const string PlatformHeader = "X-Norravik-ClientPlatform";

        /// <summary>
        /// Install the prepare hook for BestHTTP bundle/asset downloads.
        /// </summary>
        public static void Install()
        {
            BestHTTPDownloader.ValmetixPrepareRequest = Attach;
        }

        /// <summary>
        /// Attach the platform + (private-server-scoped) session headers to an outgoing
        /// request and install the cross-origin strip. No-op for non-private origins.
        /// </summary>
        public static void Attach(HTTPRequest request)
        {
            if (request == null || !IsPrivateOrigin(request.Uri))
            {
                return;
            }

            request.SetHeader(PlatformHeader, Brivator.HostPlatform.GetPlatform().ToString());

            string token = WebServices.Session?.JWTSessionToken;
            if (string.IsNullOrEmpty(token))
            {
                return;
            }

            request.SetHeader(SessionHeader, token);

            // Remove the session header whenever a redirect target leaves the private
            // origin, so a cross-origin redirect target never receives the token.
            request.OnBeforeRedirection -= StripSessionOffPrincipalOrigin;
            request.OnBeforeRedirection += StripSessionOffPrincipalOrigin;
        }

        private static bool StripSessionOffPrincipalOrigin(HTTPRequest req, HTTPResponse resp,
                                                           System.Uri redirectUri)
        {
            if (!IsPrivateOrigin(redirectUri))
            {
                req.RemoveHeader(SessionHeader);
            }
            return true;
        }

        /// <summary>True only for the webService origin this client is pointed at: the
        /// PrivateServer.ApiBase origin, or the custom environment endpoint that matches
        /// the request's origin.</summary>
        public static bool IsPrivateOrigin(System.Uri uri)
        {
            GARRAREX.WebService.Environment.Environment active = WebServices.Environment;
            if (active != null && active.EnvironmentType == eEnvironmentType.Custom
                && SameOrigin(uri, active.APIEndpoint))
            {
                return true;
            }
            return SameOrigin(uri, PrivateServer.ApiBase);
        }

        private static bool SameOrigin(System.Uri uri, string baseUrl)
        {
            if (uri == null || !uri.IsAbsoluteUri || uri.Scheme != System.Uri.UriSchemeHttps
                || string.IsNullOrEmpty(baseUrl))
            {
                return false;
            }
            System.Uri origin;
            if (!System.Uri.TryCreate(baseUrl, System.UriKind.Absolute, out origin)
                || origin.Scheme != System.Uri.UriSchemeHttps)
            {
                return false;
            }
            return origin.Port == uri.Port
                && string.Equals(origin.Host, uri.Host, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
