// Stand-in for BestHTTP's HTTPRequest header reset and redirect hook: RemoveHeaders drops every header set so far; OnBeforeRedirection holds the handlers asked before a redirect is followed (the stand-in's HTTP client follows redirects itself and does not ask them).
using System;

namespace BestHTTP
{
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    public partial class HTTPRequest
    {
        public event OnBeforeRedirectionDelegate OnBeforeRedirection;

        public void RemoveHeaders()
        {
            m_Headers.Clear();
        }
    }
}
