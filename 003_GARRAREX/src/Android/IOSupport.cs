/*
 * Reads raw bytes out of zip archives on disk, including entries of archives nested inside other
 * archives, and checks whether an entry exists. The archive at the path captured by Init is opened
 * once and its handle cached until Shutdown, while any other archive is opened and closed per
 * call. The nested reader splits a path at each segment ending in ".zip" and pushes each opened
 * stream and ZipFile onto static stacks, disposing them all at the end. The stacks, path buffer
 * and StringBuilder are static and shared, so calls must not overlap.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Cysharp.Text;
using Unity.SharpZipLib.Zip;
using UnityEngine;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Android
{
    public class IOSupport
    {
        public const string ZIP_PATH_PREFIX = "jar:file://";
        
        private static string AppDataPath = string.Empty;
        /// <summary>
        /// Cached handle for the AppDataPath archive; IsStreamOwner makes closing it close the file
        /// as well.
        /// </summary>
        private static ZipFile m_APKFileHandle = null;
     
        //Recursive reader settings/containers
        private static Stack<Stream> m_RecursiveStreamStack = new Stack<Stream>(2);
        private static Stack<ZipFile> m_RecursiveZipFileStack = new Stack<ZipFile>(1);
        /// <summary>
        /// Two-slot output reused by GetZipPath: [0] is the path up to the first ".zip" segment,
        /// [1] the rest or null.
        /// </summary>
        private static string[] m_RecursivePathSegments = new string[2];
        private static StringBuilder m_StringBuilder = new StringBuilder();
        
        public static void Init()
        {
            AppDataPath = Application.dataPath;
        }

        private static bool IsZipPathAPKFile(string lZipPath)
        {
            return AppDataPath.Equals(lZipPath);
        }

        /// <summary>
        /// The AppDataPath archive gets the cached handle, opened on first use; any other path gets
        /// a fresh ZipFile that the caller must close.
        /// </summary>
        private static ZipFile OpenAPKFile(string lZipPath)
        {
            if (IsZipPathAPKFile(lZipPath))
            {
                if (m_APKFileHandle == null)
                {
                    m_APKFileHandle = new ZipFile(File.OpenRead(lZipPath));
                    m_APKFileHandle.IsStreamOwner = true;
                }

                return m_APKFileHandle;
            }

            return new ZipFile(File.OpenRead(lZipPath));
        }

        /// <summary>
        /// Sizes lData from the entry's recorded uncompressed Size. Returns false if the archive or
        /// entry is missing or anything throws (logged as a warning); rely on the return value, as
        /// lData may already be allocated when an exception lands.
        /// </summary>
        public static bool ZipEntryRead(string lZipPath, string lEntryPath, out byte[] lData)
        {
            var lSuccess = false;
            lData = null;

            ZipFile lZipFileHandle = null;

            try
            {
                if (File.Exists(lZipPath))
                {
                    lZipFileHandle = OpenAPKFile(lZipPath);

                    var lEntry = lZipFileHandle.GetEntry(lEntryPath);
                    if (lEntry != null)
                    {
                        lData = new byte[lEntry.Size];
                        lZipFileHandle.GetInputStream(lEntry).Read(lData, 0, lData.Length);
                        lSuccess = true;
                    }
                }

            }
            catch (System.Exception lException)
            {
                LogService.LogWarning(ZString.Format("Android::IOSupport::ZipEntryRead - Exception : {0}; EntryPath: {1}", lException.Message, lEntryPath));
            }
            finally
            {
                // The cached APK handle stays open for later calls; only per-call handles are
                // closed here.
                if (IsZipPathAPKFile(lZipPath) == false && lZipFileHandle != null)
                {
                    lZipFileHandle.IsStreamOwner = true;
                    lZipFileHandle.Close();
                }
            }

            return lSuccess;
        }

        public static bool ZipEntryExists(string lZipPath, string lEntryPath)
        {
            var lSuccess = false;

            ZipFile lZipFileHandle = null;

            try
            {
                if (File.Exists(lZipPath))
                {
                    lZipFileHandle = OpenAPKFile(lZipPath);
                    // ignoreCase is false, so the entry name must match case exactly.
                    if (lZipFileHandle.FindEntry(lEntryPath, false) >= 0)
                    {
                        lSuccess = true;
                    }

                }

            }
            catch (System.Exception lException)
            {
                LogService.LogWarning(ZString.Format("Android::IOSupport::ZipEntryExists - Exception : {0}; Entry Path:{1}", lException.Message, lEntryPath));
            }
            finally
            {
                if (IsZipPathAPKFile(lZipPath) == false && lZipFileHandle != null)
                {
                    lZipFileHandle.IsStreamOwner = true;
                    lZipFileHandle.Close();
                }
            }

            return lSuccess;
        }

        public static bool ZipEntryRead(string lFullPath, out byte[] lData)
        {
            lData = null;

            if (string.IsNullOrEmpty(lFullPath))
            {
                return false;
            }

            m_RecursiveStreamStack.Clear();
            m_RecursiveZipFileStack.Clear();

            if (lFullPath.CustomStartsWith(ZIP_PATH_PREFIX))
            {
                var lSplitPath = SplitZipPath(lFullPath);
                if (lSplitPath != null)
                {
                    GetZipPath(lSplitPath[1], ref m_RecursivePathSegments);
                    if (ZipEntryRead(lSplitPath[0], m_RecursivePathSegments[0], out lData))
                    {
                        m_RecursiveStreamStack.Push(new MemoryStream(lData));
                    }
                }
            }
            else
            {
                // Without the prefix, the part up to the first ".zip" segment is opened directly
                // as a file on disk; if it doesn't exist nothing is pushed and the call returns
                // false.
                GetZipPath(lFullPath, ref m_RecursivePathSegments);
                if (File.Exists(m_RecursivePathSegments[0]))
                    m_RecursiveStreamStack.Push(File.OpenRead(m_RecursivePathSegments[0]));
            }
            
            long lSize = m_RecursiveStreamStack.Count > 0 && m_RecursiveStreamStack.Peek() != null ? m_RecursiveStreamStack.Peek().Length : 0;
            var lFailed = false;
            // Each pass consumes one ".zip" level of m_RecursivePathSegments[1], opening a ZipFile
            // over the stream on top and pushing the named entry's stream; it stops when no
            // remainder is left, an entry is missing or an exception is caught.
            while (lFailed == false && m_RecursiveStreamStack.Count > 0 && m_RecursiveStreamStack.Peek() != null && m_RecursivePathSegments != null && string.IsNullOrEmpty(m_RecursivePathSegments[1]) == false)
            {
                GetZipPath(m_RecursivePathSegments[1], ref m_RecursivePathSegments);

                try
                {
                    var lZipFile = new ZipFile(m_RecursiveStreamStack.Peek());
                    lZipFile.IsStreamOwner = true;
                    
                    m_RecursiveZipFileStack.Push(lZipFile);
                    var lEntry = lZipFile.GetEntry(m_RecursivePathSegments[0]);
                    if (lEntry != null)
                    {
                        m_RecursiveStreamStack.Push(lZipFile.GetInputStream(lEntry));
                        lSize = lEntry.Size;
                    }
                    else
                    {
                        lFailed = true;
                    }
                }
                catch (System.Exception e)
                {
                    LogService.Log(ZString.Format("RecursiveRead::GetZipEntryStream - Exception: {0}", e.Message));
                    lData = null;
                    lFailed = true;
                }
            }
            
            if (lFailed == false && m_RecursiveStreamStack.Count > 0 && m_RecursiveStreamStack.Peek() != null)
            {
                lData = new byte[lSize];
                m_RecursiveStreamStack.Peek().Read(lData, 0, lData.Length);
            }
            else
            {
                lData = null;
            }

            // Runs whether or not the read succeeded, disposing every pushed stream and then
            // closing every opened ZipFile.
            while(m_RecursiveStreamStack.Count > 0)
                m_RecursiveStreamStack.Pop().Dispose();

            while (m_RecursiveZipFileStack.Count > 0)
            {
                var lZipFile = m_RecursiveZipFileStack.Pop();
                lZipFile.Close();
            }

            return lData != null ;
        }
        
        /// <summary>
        /// Splits path on Path.DirectorySeparatorChar at the first segment ending in ".zip"
        /// (case-sensitive). "a/b.zip/c/d" gives ["a/b.zip", "c/d"]; "a/b.zip" gives ["a/b.zip",
        /// null]; a path with no ".zip" segment puts the whole path in [0] and null in [1]. Arrays
        /// of any length other than 2 are left untouched.
        /// </summary>
        private static void GetZipPath(string path, ref string[] output)
        {
            if (output == null || output.Length != 2)
            {
                return;
            }
            
            output[0] = null;
            output[1] = null;
            
            var pathSegments = path.Split(Path.DirectorySeparatorChar);
            var index = 0;
            m_StringBuilder.Length = 0;
            
            //Get the first part of the path that leads up to a zip file
            for (; index < pathSegments.Length; index++)
            {
                m_StringBuilder.Append(pathSegments[index]);
                m_StringBuilder.Append(Path.DirectorySeparatorChar);
                
                if (pathSegments[index].EndsWith(".zip")) 
                    break;
            }
            
            //Grab the first path out to the zip file
            if(m_StringBuilder.Length > 0)
                output[0] = m_StringBuilder.ToString().TrimEnd(Path.DirectorySeparatorChar);
            
            // Skips the ".zip" segment itself; when none was found, index is already past the end,
            // so the second loop does nothing and [1] stays null, which ends the nested reader's
            // loop.
            index++;
            m_StringBuilder.Length = 0;

            //Get the rest of the string path
            for (; index < pathSegments.Length; index++)
            {
                m_StringBuilder.Append(pathSegments[index]);
                m_StringBuilder.Append(Path.DirectorySeparatorChar);
            }   
            
            //Add the rest of the file path, but don't attempt to clear the StringBuilder since it will be cleared at the beginning of the function
            if(m_StringBuilder.Length > 0)
                output[1] = m_StringBuilder.Length > 0 ? m_StringBuilder.ToString().TrimEnd(Path.DirectorySeparatorChar) : string.Empty;
        }

        public static void Shutdown()
        {
            if (m_APKFileHandle != null)
            {
                m_APKFileHandle.Close();
            }
        }

        public static string[] SplitZipPath(string lPath)
        {
            if (lPath.CustomStartsWith(ZIP_PATH_PREFIX))
            {
                lPath = lPath.Substring(ZIP_PATH_PREFIX.Length);

                var lSplitPath = lPath.Split('!');

                if (lSplitPath.Length >= 2)
                {
                    lSplitPath[1] = lSplitPath[1].TrimStart('/');

                    return lSplitPath;
                }
            }

            return null;
        }

    }
}
