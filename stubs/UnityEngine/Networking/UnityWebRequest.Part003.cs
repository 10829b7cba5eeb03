// Stand-in for UnityEngine.Networking.UnityWebRequest (UnityWebRequestModule): GET requests over HttpClient (and
// file:// reads); the operation completes when the whole body is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }

        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);

        public bool isDone { get; internal set; }

        public void Dispose()
        {
        }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public partial class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient s_Client = new HttpClient();

        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public static UnityWebRequest Get(Uri uri) => new UnityWebRequest(uri.AbsoluteUri, "GET");

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public long responseCode { get; private set; }

        public Result result { get; private set; } = Result.InProgress;

        public string error { get; private set; }

        public bool isDone { get; private set; }

        public int timeout { get; set; }

        public void SetRequestHeader(string name, string value) => m_RequestHeaders[name] = value;

        public string GetResponseHeader(string name) => m_ResponseHeaders.TryGetValue(name, out string value) ? value : null;

        public Dictionary<string, string> GetResponseHeaders() => new Dictionary<string, string>(m_ResponseHeaders);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(async () =>
            {
                await RunAsync();
                isDone = true;
                EngineLoop.Post(operation.Complete);
            });
            return operation;
        }

        private async Task RunAsync()
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    downloadHandler.data = System.IO.File.ReadAllBytes(uri.LocalPath);
                    responseCode = 200;
                    result = Result.Success;
                    return;
                }

                using var request = new HttpRequestMessage(new HttpMethod(method), uri);
                foreach (KeyValuePair<string, string> header in m_RequestHeaders)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using var cancel = CancellationTokenSource.CreateLinkedTokenSource(m_Cancel.Token);
                if (timeout > 0)
                {
                    cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                }
                using HttpResponseMessage response = await s_Client.SendAsync(request, cancel.Token);
                responseCode = (long)response.StatusCode;
                foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                {
                    m_ResponseHeaders[header.Key] = string.Join(", ", header.Value);
                }
                foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                {
                    m_ResponseHeaders[header.Key] = string.Join(", ", header.Value);
                }
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
                if (result == Result.ProtocolError)
                {
                    error = "HTTP/1.1 " + responseCode;
                }
            }
            catch (Exception exception)
            {
                result = Result.ConnectionError;
                error = exception.Message;
            }
            finally
            {
                downloadHandler.isDone = true;
            }
        }

        public void Abort()
        {
            m_Cancel.Cancel();
        }

        public void Dispose()
        {
            m_Cancel.Cancel();
        }
    }
}
