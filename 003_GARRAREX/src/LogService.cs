using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
    /// <summary>
    /// The game's log: every part writes its messages through here, to UnityEngine.Debug. A message
    /// may carry a tag ("State", "Telemetry", ...) and a context object; a message given as null
    /// shows the tag alone. The last messages are also kept as crumbs for crash reports.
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

        public static void Log(object message, object context = null, object color = null)
        {
            Write(LogType.Log, null, message, context);
        }

        public static void Log(string tag, string message, object context = null, object color = null)
        {
            Write(LogType.Log, tag, message, context);
        }

        public static void LogWarning(object message, object context = null, object extra = null)
        {
            Write(LogType.Warning, null, message, context);
        }

        public static void LogWarning(string tag, string message, object context = null, object extra = null)
        {
            Write(LogType.Warning, tag, message, context);
        }

        public static void LogError(object message, object context = null, object extra = null)
        {
            Write(LogType.Error, null, message, context);
        }

        public static void LogError(string tag, string message, object context = null, object extra = null)
        {
            Write(LogType.Error, tag, message, context);
        }

        /// <summary>
        /// Log and LogError for the callers that name their source file (the path of the file on
        /// the machine it was built on); the log keeps only the message.
        /// </summary>
        public static void Log(object message, string file)
        {
            Write(LogType.Log, null, message, null);
        }

        public static void LogError(object message, string file)
        {
            Write(LogType.Error, null, message, null);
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

        /// <summary>
        /// Keeps a crumb for crash reports without logging it.
        /// </summary>
        public static void AddCrumb(string crumb, LogType type = LogType.Log)
        {
            Crumb(type == LogType.Log ? crumb : type + ": " + crumb);
        }

        /// <summary>
        /// An advert's crumb: logged under the "Adverts" tag at its log type, and kept for crash
        /// reports like every logged line.
        /// </summary>
        public static void AdvertCrumbs(string crumb, LogType type = LogType.Log)
        {
            Write(type, "Adverts", crumb, null);
        }

        private static void Write(LogType type, string tag, object message, object context)
        {
            string text = message == null ? tag : (tag == null ? message.ToString() : "[" + tag + "] " + message);
            Crumb(text);
            var unityContext = context as Object;
            switch (type)
            {
                case LogType.Warning:
                    Debug.LogWarning(text, unityContext);
                    break;
                case LogType.Error:
                    Debug.LogError(text, unityContext);
                    break;
                default:
                    Debug.Log(text, unityContext);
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
