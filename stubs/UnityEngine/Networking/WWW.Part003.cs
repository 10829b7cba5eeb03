// Stand-in for UnityEngine.WWW: loads file:// addresses and jar:file://archive!/entry addresses (a zip such as an APK)
// on the thread pool; isDone turns true when the bytes or the error are in.
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        private volatile bool m_IsDone;
        private byte[] m_Bytes;
        private string m_Error;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(Load);
        }

        public string url { get; }

        public bool isDone => m_IsDone;

        public override bool keepWaiting => !m_IsDone;

        public byte[] bytes => m_Bytes ?? new byte[0];

        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        public string error => m_Error;

        public float progress => m_IsDone ? 1f : 0f;

        private void Load()
        {
            try
            {
                const string jar = "jar:file://";
                if (url.StartsWith(jar, StringComparison.Ordinal))
                {
                    string[] parts = url.Substring(jar.Length).Split('!');
                    using (ZipArchive archive = ZipFile.OpenRead(Uri.UnescapeDataString(parts[0])))
                    {
                        ZipArchiveEntry entry = archive.GetEntry(parts[1].TrimStart('/'));
                        if (entry == null)
                        {
                            m_Error = "404 Not Found";
                            return;
                        }
                        using (Stream stream = entry.Open())
                        {
                            var buffer = new MemoryStream();
                            stream.CopyTo(buffer);
                            m_Bytes = buffer.ToArray();
                        }
                    }
                }
                else
                {
                    var uri = new Uri(url);
                    if (!uri.IsFile)
                    {
                        m_Error = "Unsupported protocol";
                        return;
                    }
                    m_Bytes = File.ReadAllBytes(uri.LocalPath);
                }
            }
            catch (Exception exception)
            {
                m_Error = exception is FileNotFoundException || exception is DirectoryNotFoundException ? "404 Not Found" : exception.Message;
            }
            finally
            {
                m_IsDone = true;
            }
        }

        public void Dispose()
        {
        }
    }
}
