/*
 * Serves a fixed body from a loopback HTTP listener on a free port for the download facts. The
 * constructor picks the port, starts the listener and leaves ServeAsync running in the background.
 * ServeAsync answers one request at a time and counts each one in Hits, and Dispose ends that loop
 * by closing the listener.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Tests.Framework
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 for the download tests. Paths: /file (200 with an ETag,
    /// 304 when the ETag is sent back), /missing (404), /broken (500). Hits counts requests per path.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        public const string ETag = "\"v1\"";
        public static readonly byte[] Body = Encoding.ASCII.GetBytes("hello, cache");

        private readonly HttpListener m_Listener = new HttpListener();
        private readonly CancellationTokenSource m_Stop = new CancellationTokenSource();

        public LocalHttpServer()
        {
            // Binding a TCP listener to port 0 lets the system choose a free port, which is read
            // and released so that the HTTP listener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            m_Listener.Prefixes.Add(BaseUrl);
            m_Listener.Start();
            Task.Run(ServeAsync);
        }

        public string BaseUrl { get; }

        public ConcurrentDictionary<string, int> Hits { get; } = new ConcurrentDictionary<string, int>();

        private async Task ServeAsync()
        {
            while (!m_Stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener in Dispose makes this wait throw, which ends the loop.
                    context = await m_Listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                string path = context.Request.Url.AbsolutePath;
                // Every request is counted, including 304 answers and unknown paths, so a test can
                // tell whether a download reached the server at all.
                Hits.AddOrUpdate(path, 1, (_, n) => n + 1);
                HttpListenerResponse response = context.Response;
                switch (path)
                {
                    case "/file":
                        // A client that sends back the same ETag gets a 304 with no body, which is
                        // the conditional-request case.
                        if (context.Request.Headers["If-None-Match"] == ETag)
                        {
                            response.StatusCode = 304;
                            break;
                        }
                        response.StatusCode = 200;
                        response.Headers["ETag"] = ETag;
                        response.ContentLength64 = Body.Length;
                        response.OutputStream.Write(Body, 0, Body.Length);
                        break;
                    case "/missing":
                        response.StatusCode = 404;
                        break;
                    // Any other path, /broken included, gets a 500.
                    default:
                        response.StatusCode = 500;
                        break;
                }
                // Closing the response sends it to the client and ends this request before the
                // next wait.
                response.Close();
            }
        }

        public void Dispose()
        {
            m_Stop.Cancel();
            m_Listener.Close();
        }
    }
}
