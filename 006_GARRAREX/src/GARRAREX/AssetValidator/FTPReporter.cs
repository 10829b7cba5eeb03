using System;
using System.IO;
using System.Net;
using System.Text;

namespace GARRAREX.AssetValidator
{
    public class FTPReporter : IReporter
    {
        private readonly string m_Server;
        private readonly NetworkCredential m_Credentials;
        /// <summary>
        /// Empty by default, so paths resolve from the server root.
        /// </summary>
        private string m_BasePath = "";
        public FTPReporter(string lServer, string lUsername, string lPassword)
        {
            m_Server = lServer;
            m_Credentials = new NetworkCredential(lUsername, lPassword);
        }

        public void SetBasePath(string lPath)
        {
            m_BasePath = lPath;
        }

        /// <summary>
        /// Sends one MakeDirectory request per path segment, each for the growing prefix. Example:
        /// base "r/" and path "a/b" give segments r, a and b, and requests for /r, /r/a and /r/a/b.
        /// Every segment, including the last, is created as a directory.
        /// </summary>
        public void MakeDirectory(string lFilePath)
        {
            //because this function is expected to make recursive directories
            //  split the filepath into its base level folders and make foreach
            string[] paths = (m_BasePath + lFilePath).Split('/');
            lFilePath = "";
            for(int idx = 0; idx < paths.Length; idx++)
            {
                lFilePath += ("/" + paths[idx]);
                try
                {
                    var request = (FtpWebRequest)WebRequest.Create("ftp://" + m_Server + "/" + lFilePath);
                    request.Method = WebRequestMethods.Ftp.MakeDirectory;
                    request.UsePassive = true;
                    request.UseBinary = true;
                    request.Credentials = m_Credentials;
                    // Only success or an exception matters, so the response is closed right away.
                    var response = request.GetResponse();
                    response.Close();
                }
                catch (Exception e)
                {
                    //errors thrown because folders already exist
                    LogService.LogError(e);
                }
            }
        }

        /// <summary>
        /// Downloads the whole file and decodes it with StreamReader's default UTF-8, which
        /// switches encoding if the data starts with a byte order mark; any failure returns null.
        /// </summary>
        public string ReadText(string lFilePath)
        {
            string result = null;
            try
            {
                lFilePath = "ftp://" + m_Server + "/" + m_BasePath + lFilePath;
                var request = (FtpWebRequest)FtpWebRequest.Create(lFilePath);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.UsePassive = true;
                request.UseBinary = true;
                request.Credentials = m_Credentials;

                using (var response = (FtpWebResponse)request.GetResponse())
                using (var stream = new StreamReader(response.GetResponseStream()))
                {
                    result = stream.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                LogService.LogError(e);
            }

            return result;        
        }

        /// <summary>
        /// Sends the contents as UTF-8 bytes with an FTP append request, which adds them to the end
        /// of the remote file.
        /// </summary>
        public void AppendText(string lFilePath, string lContents)
        {
            try
            {
                lFilePath = "ftp://" + m_Server + "/" + m_BasePath + lFilePath;
                var request = (FtpWebRequest)FtpWebRequest.Create(lFilePath);
                request.Method = WebRequestMethods.Ftp.AppendFile;
                request.UsePassive = true;
                request.UseBinary = true;
                request.Credentials = m_Credentials;

                byte[] bytes = Encoding.UTF8.GetBytes(lContents);
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception e)
            {
                LogService.LogError(e);
            }    
        }

        /// <summary>
        /// Uploads with an FTP store request, which replaces any file already at that path with
        /// lData.
        /// </summary>
        public void WriteFile(string lFilePath, byte[] lData)
        {
            try
            {
                lFilePath = "ftp://" + m_Server + "/" + m_BasePath+ lFilePath;
                var request = (FtpWebRequest)FtpWebRequest.Create(lFilePath);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.UsePassive = true;
                request.UseBinary = true;
                request.Credentials = m_Credentials;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(lData, 0, lData.Length);
                }
            }
            catch (Exception e)
            {
                LogService.LogError(e);
            }
        }
    }
}
