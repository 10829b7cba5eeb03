// Stand-in for AvakinUdpLib (the in-house UDP movement channel library; not published): the logging
// interface it reports through (AvakinUdpLib.Extensions.Logging, shaped like
// Microsoft.Extensions.Logging), a UdpClientManager that opens a UDP socket to the room's UDP
// endpoint, says hello with the session key and takes in what the room passes on, and the packet kinds shared with the server
// (LifeClientShared). The server stand-in's UDP side serves the areas SmartFox:UdpAreas names; other scenes say
// udp_enabled false.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using AvakinUdpLib.Extensions.Logging;
using LifeClientShared;

namespace AvakinUdpLib.Extensions.Logging
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Warning,
        Error,
        Critical,
        None,
    }

    public interface ILogger<TCategory>
    {
        void Log<TState>(LogLevel logLevel, int eventId, TState state, Exception exception, Func<TState, Exception, string> formatter);

        bool IsEnabled(LogLevel logLevel);

        IDisposable BeginScope<TState>(TState state);
    }
}

namespace LifeClientShared
{
    /// <summary>The first byte of every datagram.</summary>
    public enum UdpPacketType : byte
    {
        Hello = 1,
        Movement = 2,
        Bye = 3,
    }
}

namespace AvakinUdpLib.Client
{
    public class UdpClientManager : IDisposable
    {
        private readonly ILogger<UdpClientManager> m_Logger;
        private UdpClient m_Client;

        public UdpClientManager(ILogger<UdpClientManager> logger)
        {
            m_Logger = logger;
        }

        public bool IsOpen => m_Client != null;

        /// <summary>Opens the socket to host:port and sends Hello with the key; false when that fails.</summary>
        public bool Open(string host, int port, string key)
        {
            Close();
            try
            {
                m_Client = new UdpClient();
                m_Client.Connect(host, port);
                Send(UdpPacketType.Hello, Encoding.UTF8.GetBytes(key ?? string.Empty));
                Write(LogLevel.Information, $"UDP open to {host}:{port}");
                return true;
            }
            catch (SocketException e)
            {
                Write(LogLevel.Error, $"UDP open to {host}:{port} failed: {e.Message}");
                Close();
                return false;
            }
        }

        public void Send(UdpPacketType type, byte[] payload)
        {
            if (m_Client == null)
                return;
            var datagram = new byte[(payload?.Length ?? 0) + 1];
            datagram[0] = (byte)type;
            payload?.CopyTo(datagram, 1);
            try
            {
                m_Client.Send(datagram, datagram.Length);
            }
            catch (SocketException e)
            {
                Write(LogLevel.Warning, $"UDP send failed: {e.Message}");
            }
        }

        /// <summary>The next datagram that has come in, split into its kind and payload; false when none is waiting.</summary>
        public bool TryReceive(out UdpPacketType type, out byte[] payload)
        {
            type = 0;
            payload = null;
            if (m_Client == null || m_Client.Available == 0)
                return false;
            var from = new IPEndPoint(IPAddress.Any, 0);
            byte[] datagram;
            try
            {
                datagram = m_Client.Receive(ref from);
            }
            catch (SocketException e)
            {
                Write(LogLevel.Warning, $"UDP receive failed: {e.Message}");
                return false;
            }
            if (datagram.Length == 0)
                return false;
            type = (UdpPacketType)datagram[0];
            payload = datagram[1..];
            return true;
        }

        public void Close()
        {
            if (m_Client == null)
                return;
            Send(UdpPacketType.Bye, Array.Empty<byte>());
            m_Client.Dispose();
            m_Client = null;
        }

        public void Dispose() => Close();

        private void Write(LogLevel level, string message)
        {
            m_Logger?.Log(level, 0, message, null, (s, e) => s);
        }
    }
}
