/*
 * Automation message transport that is started and stopped, sends raw strings and raises an event
 * on received ones.
 */
using System;

namespace GARRAREX.Automation.Runtime
{
    public interface ITransport
    {
        event Action<string> OnReceivedMessage;

        void Start();
        void Stop();

        void SendMessage(string rawMessage);
    }
}
