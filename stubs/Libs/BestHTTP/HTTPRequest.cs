// Stand-in for BestHTTP (Best HTTP/2 asset): HTTPRequest, HTTPResponse and HTTPRequestStates over HttpClient.
// A sent request runs on the thread pool; its progress callbacks run on the player loop, as BestHTTP's do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Cysharp.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    public enum HTTPMethods
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }

    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>One HTTP request; Send starts it and State tells how far it got.</summary>
    public partial class HTTPRequest : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler
        {
            AutomaticDecompression = DecompressionMethods.All,
            AllowAutoRedirect = true
        })
        {
            Timeout = System.Threading.Timeout.InfiniteTimeSpan
        };

        private readonly Dictionary<string, List<string>> m_Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly CancellationTokenSource m_Cancellation = new CancellationTokenSource();
        private volatile HTTPRequestStates m_State = HTTPRequestStates.Initial;

        public HTTPRequest(Uri uri)
            : this(uri, HTTPMethods.Get, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, bool isKeepAlive, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, isKeepAlive, false, callback)
        {
        }

        public HTTPRequest(Uri uri, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, isKeepAlive, disableCache, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, OnRequestFinishedDelegate callback)
            : this(uri, methodType, isKeepAlive, false, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback)
            : this(uri, methodType, callback)
        {
            IsKeepAlive = isKeepAlive;
            DisableCache = disableCache;
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback = null)
        {
            Uri = uri;
            CurrentUri = uri;
            MethodType = methodType;
            Callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
            // ConnectTimeout is stored here but never applied. The only limit set on a send is
            // Timeout, which starts when the send starts and so also covers connecting. As a
            // result, State never becomes ConnectionTimedOut in this stub, whereas BestHTTP uses
            // that state when connecting alone takes longer than ConnectTimeout.
            ConnectTimeout = TimeSpan.FromSeconds(20);
        }

        public Uri Uri { get; }

        /// <summary>The address that answered, after redirects.</summary>
        public Uri CurrentUri { get; private set; }

        public HTTPMethods MethodType { get; set; }

        /// <summary>
        /// Neither IsKeepAlive nor DisableCache is read when the request is sent. In BestHTTP, the
        /// first decides whether the connection stays open after the answer, and the second makes
        /// the request skip BestHTTP's response cache.
        /// </summary>
        public bool IsKeepAlive { get; set; } = true;

        public bool DisableCache { get; set; }

        /// <summary>
        /// This stub never reads MaxRedirects. Redirects are followed by the HttpClientHandler
        /// under its own MaxAutomaticRedirections limit, which is 50 unless set, whereas BestHTTP
        /// stops after MaxRedirects.
        /// </summary>
        public int MaxRedirects { get; set; } = 10;

        public byte[] RawData { get; set; }

        public TimeSpan Timeout { get; set; }

        public TimeSpan ConnectTimeout { get; set; }

        public HTTPRequestStates State
        {
            get => m_State;
            private set => m_State = value;
        }

        public HTTPResponse Response { get; private set; }

        public Exception Exception { get; private set; }

        public OnRequestFinishedDelegate Callback { get; set; }

        public event OnDownloadProgressDelegate OnDownloadProgress;

        public void SetHeader(string name, string value)
        {
            m_Headers[name] = new List<string> { value };
        }

        public void AddHeader(string name, string value)
        {
            if (!m_Headers.TryGetValue(name, out List<string> values))
            {
                m_Headers[name] = values = new List<string>();
            }
            values.Add(value);
        }

        public bool HasHeader(string name) => m_Headers.ContainsKey(name);

        public bool RemoveHeader(string name) => m_Headers.Remove(name);

        public string GetFirstHeaderValue(string name)
        {
            return m_Headers.TryGetValue(name, out List<string> values) && values.Count > 0 ? values[0] : null;
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            UnityEngine.EngineLoop.WebRequestSent();
            Task.Run(RunAsync).ContinueWith(_ => UnityEngine.EngineLoop.WebRequestAnswered());
            return this;
        }

        /// <summary>Sends the request and completes with its response (null when none came).</summary>
        public async Task<HTTPResponse> GetHTTPResponseAsync(CancellationToken token = default)
        {
            using (token.Register(Abort))
            {
                State = HTTPRequestStates.Queued;
                await Task.Run(RunAsync).ConfigureAwait(false);
            }
            token.ThrowIfCancellationRequested();
            // If the request ends in an error, an abort or a timeout and the token was not
            // cancelled, this returns a null Response. BestHTTP's GetHTTPResponseAsync throws an
            // AsyncHTTPException in those states instead.
            return Response;
        }

        public void Abort()
        {
            if (State < HTTPRequestStates.Finished)
            {
                State = HTTPRequestStates.Aborted;
            }
            m_Cancellation.Cancel();
        }

        public virtual void Dispose()
        {
            m_Cancellation.Cancel();
        }

        private async Task RunAsync()
        {
            Prepare();
            var timeout = new CancellationTokenSource(Timeout);
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(m_Cancellation.Token, timeout.Token);
            try
            {
                using var message = new HttpRequestMessage(ToHttpMethod(MethodType), Uri);
                if (RawData != null)
                {
                    message.Content = new ByteArrayContent(RawData);
                }
                if (!m_Headers.ContainsKey("User-Agent") && HTTPManager.UserAgent != null)
                {
                    message.Headers.TryAddWithoutValidation("User-Agent", HTTPManager.UserAgent);
                }
                foreach (KeyValuePair<string, List<string>> header in m_Headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                    {
                        message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }

                State = HTTPRequestStates.Processing;
                using HttpResponseMessage answer = await s_Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, linked.Token).ConfigureAwait(false);
                CurrentUri = answer.RequestMessage?.RequestUri ?? Uri;

                long length = answer.Content.Headers.ContentLength ?? -1;
                var body = new MemoryStream();
                using (Stream stream = await answer.Content.ReadAsStreamAsync(linked.Token).ConfigureAwait(false))
                {
                    var buffer = new byte[16 * 1024];
                    int read;
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, linked.Token).ConfigureAwait(false)) > 0)
                    {
                        body.Write(buffer, 0, read);
                        ReportProgress(body.Length, length);
                    }
                }

                Response = new HTTPResponse(this, (int)answer.StatusCode, answer.ReasonPhrase, body.ToArray(), answer);
                State = HTTPRequestStates.Finished;
            }
            catch (OperationCanceledException) when (m_Cancellation.IsCancellationRequested)
            {
                State = HTTPRequestStates.Aborted;
            }
            catch (OperationCanceledException)
            {
                State = HTTPRequestStates.TimedOut;
            }
            catch (Exception exception)
            {
                Exception = exception;
                State = HTTPRequestStates.Error;
            }
            finally
            {
                timeout.Dispose();
            }

            OnRequestFinishedDelegate callback = Callback;
            if (callback != null)
            {
                PlayerLoopHelper.Post(PlayerLoopTiming.Update, () => callback(this, Response));
            }
        }

        private void ReportProgress(long downloaded, long length)
        {
            OnDownloadProgressDelegate handler = OnDownloadProgress;
            if (handler != null)
            {
                PlayerLoopHelper.Post(PlayerLoopTiming.Update, () => handler(this, downloaded, length));
            }
        }

        private static HttpMethod ToHttpMethod(HTTPMethods method)
        {
            switch (method)
            {
                case HTTPMethods.Head: return HttpMethod.Head;
                case HTTPMethods.Post: return HttpMethod.Post;
                case HTTPMethods.Put: return HttpMethod.Put;
                case HTTPMethods.Delete: return HttpMethod.Delete;
                case HTTPMethods.Patch: return HttpMethod.Patch;
                default: return HttpMethod.Get;
            }
        }
    }

    /// <summary>Settings shared by all requests.</summary>
    public static class HTTPManager
    {
        public static string UserAgent { get; set; }

        public static void SetUserAgent(string os, string osVersion, string buildVersion)
        {
            UserAgent = "BestHTTP (" + os + " " + osVersion + ") " + buildVersion;
        }
    }

    /// <summary>The answer to an HTTPRequest: status, headers and the whole body.</summary>
    public class HTTPResponse : IDisposable
    {
        private readonly Dictionary<string, List<string>> m_Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public HTTPResponse(HTTPRequest request, int statusCode, string message, byte[] data, HttpResponseMessage answer)
        {
            Request = request;
            StatusCode = statusCode;
            Message = message;
            Data = data;
            foreach (KeyValuePair<string, IEnumerable<string>> header in answer.Headers)
            {
                m_Headers[header.Key] = new List<string>(header.Value);
            }
            foreach (KeyValuePair<string, IEnumerable<string>> header in answer.Content.Headers)
            {
                m_Headers[header.Key] = new List<string>(header.Value);
            }
        }

        public HTTPRequest Request { get; }

        public int StatusCode { get; }

        public string Message { get; }

        public bool IsSuccess => StatusCode >= 200 && StatusCode < 300 || StatusCode == 304;

        public byte[] Data { get; private set; }

        public string DataAsText => Data == null ? null : System.Text.Encoding.UTF8.GetString(Data);

        public Dictionary<string, List<string>> Headers => m_Headers;

        public bool HasHeader(string name) => m_Headers.ContainsKey(name);

        public bool RemoveHeader(string name) => m_Headers.Remove(name);

        public string GetFirstHeaderValue(string name)
        {
            return m_Headers.TryGetValue(name, out List<string> values) && values.Count > 0 ? values[0] : null;
        }

        public List<string> GetHeaderValues(string name)
        {
            return m_Headers.TryGetValue(name, out List<string> values) ? values : null;
        }

        public void Dispose()
        {
            Data = null;
        }
    }
}
