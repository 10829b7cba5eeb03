/*
 * Returns the "Logs" folder under Unity's persistent data path and creates it first, so callers
 * always receive an existing directory.
 */
using System.IO;
using UnityEngine;

namespace GARRAREX
{
    public static class PlatformLogPath
    {
        private const string LOGS_FOLDER_NAME = "Logs";

        public static string GetLogsDirectory()
        {
            string logsDirectory = BuildLogsDirectory();
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(logsDirectory);

            return logsDirectory;
        }

        private static string BuildLogsDirectory()
        {
            return Path.Combine(Application.persistentDataPath, LOGS_FOLDER_NAME);
        }
    }
}
