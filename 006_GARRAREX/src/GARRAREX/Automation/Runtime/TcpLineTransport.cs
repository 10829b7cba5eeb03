using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GARRAREX.Automation.Runtime
{
  /// <summary>
  /// The plainest automation transport: a TCP listener on the loopback address at a given port. Each line a client
  /// sends is one message, raised on the thread that started the transport (the game's main thread); each message sent
  /// goes as one line to the client that sent the last one. Clients are served one after the other.
  /// </summary>
  public sealed class TcpLineTransport : ITransport
  {
    private readonly int m_Port;
    private TcpListener m_Listener;
    private SynchronizationContext m_Context;
    private TcpClient m_Client;
    private StreamWriter m_Writer;

    public event Action<string> OnReceivedMessage;

    public TcpLineTransport(int port)
    {
      m_Port = port;
    }

    public void Start()
    {
      m_Context = SynchronizationContext.Current;
      m_Listener = new TcpListener(IPAddress.Loopback, m_Port);
      m_Listener.Start();
      new Thread(Listen) { IsBackground = true, Name = "automation transport" }.Start();
    }

    public void Stop()
    {
      m_Listener?.Stop();
      m_Client?.Close();
    }

    public void SendMessage(string rawMessage)
    {
      m_Writer?.WriteLine(rawMessage);
    }

    private void Listen()
    {
      try
      {
        while (true)
        {
          m_Client = m_Listener.AcceptTcpClient();
          var reader = new StreamReader(m_Client.GetStream());
          var writer = new StreamWriter(m_Client.GetStream()) { AutoFlush = true };
          string line;
          while ((line = reader.ReadLine()) != null)
          {
            string message = line;
            m_Context.Post(_ =>
            {
              m_Writer = writer;
              OnReceivedMessage?.Invoke(message);
            }, null);
          }
          m_Client.Close();
        }
      }
      catch (Exception e) when (e is SocketException || e is IOException || e is ObjectDisposedException)
      {
        // Stopped: the listener or the client was closed.
      }
    }
  }
}
