using System;
using System.Collections.Generic;

namespace GARRAREX
{
    /// <summary>
    /// The game's log: every part writes its messages through here. A message may carry a tag
    /// ("State", "Telemetry", ...) and a context object; a message given as null shows the tag
    /// alone. The last messages are also kept as crumbs for crash reports.
    /// </summary>
    public static class LogService
    {
        private const int MAX_CRUMBS = 64;
        private static readonly Queue<string> s_Crumbs = new Queue<string>();
        private static bool s_Verbose;

        public static bool VerboseLogging => s_Verbose;

        public static void Initialize()
        {
            lock (s_Crumbs)
            {
                s_Crumbs.Clear();
            }
        }

        public static void EnableVerboseLogging()
        {
            s_Verbose = true;
        }

        public static void EnableAllDebugLogging()
        {
            s_Verbose = true;
        }

        public static void Log(object message, object context = null, object extra = null)
        {
            Write(LogLevel.Log, null, message);
        }

        public static void Log(string tag, string message, object context = null, object extra = null)
        {
            Write(LogLevel.Log, tag, message);
        }

        public static void LogWarning(object message, object context = null, object extra = null)
        {
            Write(LogLevel.Warning, null, message);
        }

        public static void LogWarning(string tag, string message, object context = null, object extra = null)
        {
            Write(LogLevel.Warning, tag, message);
        }

        public static void LogError(object message, object context = null, object extra = null)
        {
            Write(LogLevel.Error, null, message);
        }

        public static void LogError(string tag, string message, object context = null, object extra = null)
        {
            Write(LogLevel.Error, tag, message);
        }

        /// <summary>
        /// The last crumbs, oldest first.
        /// </summary>
        public static string[] GetCrumbs()
        {
            lock (s_Crumbs)
            {
                return s_Crumbs.ToArray();
            }
        }

        private enum LogLevel
        {
            Log,
            Warning,
            Error
        }

        private static void Write(LogLevel level, string tag, object message)
        {
            string text = message == null ? tag : (tag == null ? message.ToString() : "[" + tag + "] " + message);
            Crumb(text);
            switch (level)
            {
                case LogLevel.Warning:
                    Console.WriteLine("Warning: " + text);
                    break;
                case LogLevel.Error:
                    Console.Error.WriteLine("Error: " + text);
                    break;
                default:
                    Console.WriteLine(text);
                    break;
            }
        }

        private static void Crumb(string text)
        {
            lock (s_Crumbs)
            {
                s_Crumbs.Enqueue(text);
                while (s_Crumbs.Count > MAX_CRUMBS)
                {
                    s_Crumbs.Dequeue();
                }
            }
        }
    }
}
