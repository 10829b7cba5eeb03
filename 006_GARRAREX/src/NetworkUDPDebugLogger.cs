/*
 * Forwards UDP client manager log entries to LogService, passing on only Error, Warning and
 * Critical entries unless GeneralLogging is set.
 */
using System;
using AvakinUdpLib.Extensions.Logging;
using LifeClientShared;
using GARRAREX;
using AvakinUdpLib.Client;

public class NetworkUDPDebugLogger : ILogger< UdpClientManager >
{
    public static bool GeneralLogging = false;

    public void Log< TState >( LogLevel logLevel, int eventId, TState state, Exception exception, Func< TState, Exception, string > formatter )
    {
        var important = (logLevel == LogLevel.Error || logLevel == LogLevel.Warning || logLevel == LogLevel.Critical);
        if ( GeneralLogging || important )
        {
            // Prefixes local wall-clock time, giving e.g. "14:05:09-[Error] message".
            var version = DateTime.Now.ToString( "HH:mm:ss-" );
            var message = formatter( state, exception );
            LogService.Log( $"{version}[{logLevel}] {message}" );
        }
    }

    public bool IsEnabled( LogLevel logLevel )
    {
        // Filtering happens in Log, not here.
        return true;
    }

    public IDisposable BeginScope< TState >( TState state )
    {
        return null;
    }
}
