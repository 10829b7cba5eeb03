/*
 * Sends log lines to a host callback and drops them unless verbose logging is on or the caller
 * passes overrideVerbose. The verbose flag and the static callback are shared by all instances:
 * the most recently constructed Logging sets the flag, and the last SetLogCallback call sets the
 * callback used by LogStaticMessage.
 */
using System;

namespace LibChat;

public class Logging
{
    internal Logging(Action<Logging.LogLevel, string> logCallback, bool verbose)
    {
        _verbose = verbose;
        SetLogCallback(logCallback);
    }

    private static bool _verbose;
    
    private Action<Logging.LogLevel, string> _logCallback;
    private static Action<Logging.LogLevel, string> _logCallbackStatic;

    public enum LogLevel
    {
        Info,
        Warning,
        Error
    }

    internal void LogMessage(LogLevel logLevel, string message, bool overrideVerbose = false)
    {
        if (_verbose || overrideVerbose)
            _logCallback?.Invoke(logLevel, message);
    }

    internal static void LogStaticMessage(LogLevel logLevel, string message, bool overrideVerbose = false)
    {
        if (_verbose || overrideVerbose)
            _logCallbackStatic?.Invoke(logLevel, message);
    }

    public void RemoveLogCallback()
    {
        // Clears only the instance callback; LogStaticMessage keeps using the static one.
        _logCallback = null;
    }

    public void SetLogCallback(Action<LogLevel, string> logCallback)
    {
        _logCallback = logCallback;
        _logCallbackStatic = logCallback;
    }
}
