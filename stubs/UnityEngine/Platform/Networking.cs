// Stand-in for the Unity engine (UnityEngine.UnityWebRequestModule, AssetBundleModule): UnityWebRequest and WWW make
// real HTTP requests with HttpClient (file:// URLs read the file) and complete on the player loop; asset bundles
// keep their bytes and hand out blank placeholders for their assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public partial class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress = 0,
            Success = 1,
            ConnectionError = 2,
            ProtocolError = 3,
            DataProcessingError = 4
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        static readonly HttpClient s_Client = new HttpClient();
        readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> m_ResponseHeaders;
        CancellationTokenSource m_Cancel;
        UnityWebRequestAsyncOperation m_Operation;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri.AbsoluteUri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.AbsoluteUri; } }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        /// <summary>
        /// Stored but never used here: no certificate check runs through it, so ValidateCertificate
        /// is never called, unlike Unity.
        /// </summary>
        public CertificateHandler certificateHandler { get; set; }
        public int timeout { get; set; }
        /// <summary>
        /// Stored but ignored here; redirects follow the shared HttpClient's own handling.
        /// </summary>
        public int redirectLimit { get; set; } = 32;
        public bool useHttpContinue { get; set; } = true;
        public bool chunkedTransfer { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isModifiable => m_Operation == null;
        [Obsolete] public bool isNetworkError => result == Result.ConnectionError;
        [Obsolete] public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Only 0 or 1 here; Unity reports fractions as the transfer goes on.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data?.Length ?? 0);
        public ulong uploadedBytes => (ulong)(uploadHandler?.data?.Length ?? 0);

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Get(Uri uri) => Get(uri.AbsoluteUri);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest Head(Uri uri) => Head(uri.AbsoluteUri);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData));
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)));
            r.uploadHandler.contentType = contentType;
            return r;
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            foreach (KeyValuePair<string, string> kv in formFields) form.AddField(kv.Key, kv.Value);
            return Post(uri, form);
        }
        /// <summary>
        /// Uri.EscapeDataString writes a space as %20, where Unity's EscapeURL writes +.
        /// </summary>
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");

        public void SetRequestHeader(string name, string value) => m_RequestHeaders[name] = value;
        public string GetRequestHeader(string name) => m_RequestHeaders.TryGetValue(name, out string v) ? v : null;
        public string GetResponseHeader(string name) => m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out string v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its parameters cannot be modified");
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            EngineLoop.WebRequestSent();
            Task.Run(() => Send(m_Cancel.Token)).ContinueWith(t =>
            {
                EngineLoop.WebRequestAnswered();
                // Done as soon as the answer is in; the operation's completed handlers run on the loop.
                downloadHandler?.MarkDone();
                isDone = true;
                EngineLoop.Post(Finish);
            });
            return m_Operation;
        }

        [Obsolete] public AsyncOperation Send() => SendWebRequest();

        async Task Send(CancellationToken token)
        {
            try
            {
                if (url != null && (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase)))
                {
                    byte[] bytes = ReadLocal(url);
                    if (bytes == null)
                    {
                        Fail(Result.ConnectionError, "404 Not Found", 404);
                        return;
                    }
                    responseCode = 200;
                    m_ResponseHeaders = new Dictionary<string, string>();
                    downloadHandler?.ReceiveData(bytes, this);
                    result = Result.Success;
                    return;
                }
                using (var msg = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (uploadHandler != null && uploadHandler.data != null)
                    {
                        msg.Content = new ByteArrayContent(uploadHandler.data);
                        if (!string.IsNullOrEmpty(uploadHandler.contentType)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (KeyValuePair<string, string> h in m_RequestHeaders)
                    {
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        {
                            if (msg.Content == null) msg.Content = new ByteArrayContent(new byte[0]);
                            msg.Content.Headers.Remove(h.Key);
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(msg, token).ConfigureAwait(false))
                    {
                        responseCode = (long)response.StatusCode;
                        m_ResponseHeaders = response.Headers.Concat(response.Content.Headers)
                            .GroupBy(h => h.Key, StringComparer.OrdinalIgnoreCase)
                            .ToDictionary(g => g.Key, g => string.Join(", ", g.SelectMany(h => h.Value)), StringComparer.OrdinalIgnoreCase);
                        byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                        downloadHandler?.ReceiveData(body, this);
                        if (responseCode >= 400) Fail(Result.ProtocolError, "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase, responseCode);
                        else result = Result.Success;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Fail(Result.ConnectionError, m_Aborted ? "Request aborted" : "Request timeout", 0);
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UriFormatException || e is InvalidOperationException || e is ArgumentException)
            {
                Fail(Result.ConnectionError, "Cannot connect to destination host", 0);
            }
        }

        /// <summary>A file:// address, or jar:file://archive!/entry (an entry of a zip such as an APK); null if missing.</summary>
        static byte[] ReadLocal(string address)
        {
            try
            {
                const string jar = "jar:file://";
                if (address.StartsWith(jar, StringComparison.OrdinalIgnoreCase))
                {
                    string[] parts = address.Substring(jar.Length).Split('!');
                    using (var archive = System.IO.Compression.ZipFile.OpenRead(Uri.UnescapeDataString(parts[0])))
                    {
                        var entry = archive.GetEntry(parts.Length > 1 ? parts[1].TrimStart('/') : "");
                        if (entry == null) return null;
                        using (Stream stream = entry.Open())
                        using (var buffer = new MemoryStream())
                        {
                            stream.CopyTo(buffer);
                            return buffer.ToArray();
                        }
                    }
                }
                string path = new Uri(address).LocalPath;
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        void Fail(Result r, string message, long code)
        {
            result = r;
            error = message;
            responseCode = code;
        }

        void Finish()
        {
            downloadHandler?.Complete(this);
            m_Operation.Complete();
        }

        bool m_Aborted;

        public void Abort()
        {
            m_Aborted = true;
            m_Cancel?.Cancel();
        }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            m_Cancel?.Dispose();
        }
    }

    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public partial class DownloadHandler : IDisposable
    {
        byte[] m_Data;

        public bool isDone { get; private set; }
        public string error { get; internal set; }
        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => m_Data;
        protected virtual string GetText() => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
        protected virtual bool ReceiveData(byte[] data, int dataLength) => true;

        internal virtual void ReceiveData(byte[] data, UnityWebRequest request) { m_Data = data; }

        internal void MarkDone() { isDone = true; }

        internal virtual void Complete(UnityWebRequest request) { CompleteContent(); }

        protected virtual void CompleteContent() { }

        public virtual void Dispose() { }

        protected static T GetCheckedDownloader<T>(UnityWebRequest www) where T : DownloadHandler
        {
            if (www == null) throw new ArgumentNullException(nameof(www));
            if (!(www.downloadHandler is T t)) throw new InvalidOperationException("Can't get content from a request of another download handler type");
            return t;
        }
    }

    public sealed partial class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => GetCheckedDownloader<DownloadHandlerBuffer>(www).text;
    }

    public sealed partial class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_Path;

        public DownloadHandlerFile(string path) { m_Path = path; }
        public bool removeFileOnAbort { get; set; }

        /// <summary>
        /// Writes the file only for a response under 400 and also keeps the bytes in memory, so
        /// data and text work here, where Unity's file handler throws NotSupportedException for
        /// them. removeFileOnAbort is never read.
        /// </summary>
        internal override void ReceiveData(byte[] data, UnityWebRequest request)
        {
            base.ReceiveData(data, request);
            if (request.responseCode < 400) File.WriteAllBytes(m_Path, data);
        }
    }

    public sealed partial class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;

        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored here.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && data != null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(data);
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => GetCheckedDownloader<DownloadHandlerTexture>(www).texture;
    }

    public sealed partial class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle m_Bundle;

        /// <summary>
        /// url, version, hash and crc are all ignored, so no CRC check or caching happens here,
        /// unlike Unity.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { }

        public AssetBundle assetBundle => m_Bundle ?? (data != null ? m_Bundle = AssetBundle.LoadFromMemory(data) : null);
        /// <summary>
        /// Ignored here: the bundle is made from the bytes on the first read of assetBundle either
        /// way.
        /// </summary>
        public bool autoLoadAssetBundle { get; set; } = true;

        public static AssetBundle GetContent(UnityWebRequest www) => GetCheckedDownloader<DownloadHandlerAssetBundle>(www).assetBundle;
    }

    public sealed partial class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly AudioType m_Type;
        AudioClip m_Clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType) { m_Type = audioType; }
        public DownloadHandlerAudioClip(Uri uri, AudioType audioType) { m_Type = audioType; }

        public AudioClip audioClip => m_Clip ?? (data != null ? m_Clip = Decoded(data) : null);
        /// <summary>
        /// streamAudio and compressed are stored but never read here.
        /// </summary>
        public bool streamAudio { get; set; }
        public bool compressed { get; set; }

        public static AudioClip GetContent(UnityWebRequest www) => GetCheckedDownloader<DownloadHandlerAudioClip>(www).audioClip;
    }

    public partial class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public float progress => 1f;
        public virtual void Dispose() { }
    }

    public sealed partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public partial class CertificateHandler : IDisposable
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
        public void Dispose() { }
    }

    public static partial class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
        /// <summary>
        /// nonReadable is ignored here.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => GetTexture(uri);
    }

    public static partial class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0u);
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
        /// <summary>
        /// version, hash and cachedAssetBundle are dropped, so no caching happens here; Unity uses
        /// them to cache the bundle.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => GetAssetBundle(uri, crc);
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc = 0) => GetAssetBundle(uri, crc);
        public static UnityWebRequest GetAssetBundle(string uri, CachedAssetBundle cachedAssetBundle, uint crc = 0) => GetAssetBundle(uri, crc);
        public static UnityWebRequest GetAssetBundle(Uri uri, uint crc = 0) => GetAssetBundle(uri.AbsoluteUri, crc);
    }

    public static partial class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
        public static UnityWebRequest GetAudioClip(Uri uri, AudioType audioType) => GetAudioClip(uri.AbsoluteUri, audioType);
    }
}

namespace UnityEngine
{
    public partial struct Hash128 : IEquatable<Hash128>
    {
        ulong m_U64_0;
        ulong m_U64_1;

        public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
        {
            m_U64_0 = ((ulong)u32_1 << 32) | u32_0;
            m_U64_1 = ((ulong)u32_3 << 32) | u32_2;
        }
        public Hash128(ulong u64_0, ulong u64_1) { m_U64_0 = u64_0; m_U64_1 = u64_1; }

        public bool isValid => m_U64_0 != 0 || m_U64_1 != 0;

        public static Hash128 Parse(string hashString)
        {
            string s = (hashString ?? "").PadRight(32, '0');
            return new Hash128(Convert.ToUInt64(s.Substring(0, 16), 16), Convert.ToUInt64(s.Substring(16, 16), 16));
        }
        /// <summary>
        /// MD5 of the UTF-8 bytes, so the values won't match Unity's Hash128.Compute.
        /// </summary>
        public static Hash128 Compute(string data)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] h = md5.ComputeHash(Encoding.UTF8.GetBytes(data ?? ""));
                return new Hash128(BitConverter.ToUInt64(h, 0), BitConverter.ToUInt64(h, 8));
            }
        }
        public override string ToString() => m_U64_0.ToString("x16") + m_U64_1.ToString("x16");
        public bool Equals(Hash128 other) => m_U64_0 == other.m_U64_0 && m_U64_1 == other.m_U64_1;
        public override bool Equals(object obj) => obj is Hash128 h && Equals(h);
        public override int GetHashCode() => m_U64_0.GetHashCode() ^ m_U64_1.GetHashCode();
        public static bool operator ==(Hash128 a, Hash128 b) => a.Equals(b);
        public static bool operator !=(Hash128 a, Hash128 b) => !a.Equals(b);
    }

    public partial struct CachedAssetBundle
    {
        public CachedAssetBundle(string name, Hash128 hash) { this.name = name; this.hash = hash; }
        public string name { get; set; }
        public Hash128 hash { get; set; }
    }

    public sealed partial class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        /// <summary>
        /// Binary data becomes a base64 text field of the url-encoded body, dropping fileName and
        /// mimeType; Unity sends such a form as multipart/form-data with the raw bytes.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents) => AddField(fieldName, Convert.ToBase64String(contents));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => AddBinaryData(fieldName, contents);
        public Dictionary<string, string> headers => m_Headers;
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value))));
    }

    /// <summary>The old download object: the load starts when it is made and is done on a later frame.</summary>
    [Obsolete("Use UnityWebRequest")]
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Networking.UnityWebRequest m_Request;

        public WWW(string url)
        {
            this.url = url;
            m_Request = Networking.UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            m_Request = Networking.UnityWebRequest.Post(url, form);
            m_Request.SendWebRequest();
        }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            m_Request = new Networking.UnityWebRequest(url, "POST", new Networking.DownloadHandlerBuffer(), new Networking.UploadHandlerRaw(postData));
            m_Request.SendWebRequest();
        }

        public string url { get; }
        public bool isDone => m_Request.isDone;
        public override bool keepWaiting => !m_Request.isDone;
        public float progress => m_Request.downloadProgress;
        public string error => m_Request.isDone ? m_Request.error : null;
        public byte[] bytes => m_Request.isDone ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0];
        public string text => m_Request.isDone ? m_Request.downloadHandler.text ?? "" : "";
        public int bytesDownloaded => bytes.Length;
        public Dictionary<string, string> responseHeaders => m_Request.GetResponseHeaders() ?? new Dictionary<string, string>();
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
        public AssetBundle assetBundle => AssetBundle.LoadFromMemory(bytes);
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");
        public void Dispose() => m_Request.Dispose();
    }

    /// <summary>A bundle keeps its bytes; each asset asked for is a blank placeholder of the type asked.</summary>
    public partial class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();

        internal byte[] m_Bytes;

        public bool isStreamedSceneAssetBundle => false;

        static AssetBundle Make(byte[] bytes, string name)
        {
            var b = new AssetBundle { m_Bytes = bytes, name = name };
            lock (s_Loaded) s_Loaded.Add(b);
            return b;
        }

        public static AssetBundle LoadFromMemory(byte[] binary) => LoadFromMemory(binary, 0);
        /// <summary>
        /// The crc is ignored and any non-empty bytes give a bundle; Unity reads the data and
        /// returns null when it is not a valid bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) => binary == null || binary.Length == 0 ? null : Make(binary, "");
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => LoadFromMemoryAsync(binary, 0);
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
        {
            var r = new AssetBundleCreateRequest { m_Bundle = LoadFromMemory(binary, crc) };
            r.CompleteNextFrame();
            return r;
        }
        public static AssetBundle LoadFromFile(string path) => LoadFromFile(path, 0, 0);
        public static AssetBundle LoadFromFile(string path, uint crc) => LoadFromFile(path, crc, 0);
        /// <summary>
        /// crc and offset are ignored; the whole file becomes the bundle.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset)
            => File.Exists(path) ? Make(File.ReadAllBytes(path), Path.GetFileName(path)) : null;
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => LoadFromFileAsync(path, 0, 0);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => LoadFromFileAsync(path, crc, 0);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
        {
            var r = new AssetBundleCreateRequest { m_Bundle = LoadFromFile(path, crc, offset) };
            r.CompleteNextFrame();
            return r;
        }
        public static AssetBundle LoadFromStream(Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return LoadFromMemory(ms.ToArray());
            }
        }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles()
        {
            lock (s_Loaded) return s_Loaded.ToArray();
        }
        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in GetAllLoadedAssetBundles()) b.Unload(unloadAllObjects);
        }

        /// <summary>
        /// True for any name here; Unity checks the bundle's contents.
        /// </summary>
        public bool Contains(string name) => true;
        /// <summary>
        /// Lists only the keys of assets already loaded, each as the type's full name, a bar and
        /// the asked name; Unity lists every asset in the bundle.
        /// </summary>
        public string[] GetAllAssetNames() => m_Assets.Keys.ToArray();
        /// <summary>
        /// No scenes in this stub: scene paths are always empty and isStreamedSceneAssetBundle is
        /// false.
        /// </summary>
        public string[] GetAllScenePaths() => new string[0];

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type)
        {
            string key = type.FullName + "|" + name;
            if (!m_Assets.TryGetValue(key, out Object asset) || !asset)
            {
                asset = Shipped(name, type) ?? Placeholder.Create(type, Path.GetFileNameWithoutExtension(name));
                if (asset is Component c && type == typeof(GameObject)) asset = c.gameObject;
                m_Assets[key] = asset;
            }
            return asset;
        }
        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { m_Asset = LoadAsset(name, type) };
            r.CompleteNextFrame();
            return r;
        }
        /// <summary>
        /// These return only assets already loaded through LoadAsset, not the whole bundle as in
        /// Unity.
        /// </summary>
        public Object[] LoadAllAssets() => m_Assets.Values.ToArray();
        public T[] LoadAllAssets<T>() where T : Object => m_Assets.Values.OfType<T>().ToArray();
        public Object[] LoadAllAssets(Type type) => m_Assets.Values.Where(type.IsInstanceOfType).ToArray();
        public AssetBundleRequest LoadAllAssetsAsync()
        {
            var r = new AssetBundleRequest { m_AllAssets = LoadAllAssets() };
            r.CompleteNextFrame();
            return r;
        }
        /// <summary>
        /// T is ignored here: every already loaded asset is returned.
        /// </summary>
        public AssetBundleRequest LoadAllAssetsAsync<T>() => LoadAllAssetsAsync();

        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (s_Loaded) s_Loaded.Remove(this);
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in m_Assets.Values) Destroy(o);
            }
            m_Assets.Clear();
            m_Bytes = null;
            m_Destroyed = true;
        }
        public AsyncOperation UnloadAsync(bool unloadAllLoadedObjects)
        {
            Unload(unloadAllLoadedObjects);
            var op = new AsyncOperation();
            op.CompleteNextFrame();
            return op;
        }
    }

    public partial class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;
        public AssetBundle assetBundle => m_Bundle;
    }

    public partial class AssetBundleRequest : ResourceRequest
    {
        internal Object[] m_AllAssets;
        public Object[] allAssets => m_AllAssets ?? (asset != null ? new[] { asset } : new Object[0]);
    }
}
