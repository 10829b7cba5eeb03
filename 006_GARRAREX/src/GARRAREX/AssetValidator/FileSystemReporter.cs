/*
 * Implements IReporter on the local disk, prefixing paths with the base path set through
 * SetBasePath by plain string concatenation.
 */
using System.IO;

namespace GARRAREX.AssetValidator
{
    public class FileSystemReporter : IReporter
    {
        private string m_BasePath = "";

        public void SetBasePath(string lPath)
        {
            m_BasePath = lPath;
        }

        /// <summary>
        /// Creates the parent directory of the given path, not the path itself, including any
        /// missing levels: base "out/" and path "img/a.png" create "out/img".
        /// </summary>
        public void MakeDirectory(string lFilePath)
        {
            var localPath = Path.GetDirectoryName(m_BasePath + lFilePath);
            if (Directory.Exists(localPath) == false)
            {
                Directory.CreateDirectory(localPath);
            }
        }

        public string ReadText(string lFilePath)
        {
            return File.ReadAllText(lFilePath);
        }

        public void AppendText(string lFilePath, string lContents)
        {
            lFilePath = m_BasePath + lFilePath;
            // File.AppendAllText creates the file if it does not exist.
            File.AppendAllText(lFilePath, lContents);
        }

        public void WriteFile(string lFilePath, byte[] lData)
        {
            lFilePath = m_BasePath + lFilePath;
            File.WriteAllBytes(lFilePath, lData);
        }
    }


}
