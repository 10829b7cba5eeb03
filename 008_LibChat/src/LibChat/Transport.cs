/*
 * Wraps delegates supplied by the host: ReceiveMessage takes request bytes and a timeout and
 * returns response bytes, GetServerTime supplies the server clock, and SendMessage is an optional
 * outgoing hook.
 */
using System;
using System.Threading.Tasks;
using Chat.Api.Pub;

namespace LibChat
{
    public class Transport
    {
        //Outgoing public functions
        public Action<Request>? SendMessage { get; set; }

        //Incoming internal functions
        internal Func<byte[], int, Task<byte[]>> ReceiveMessage { get; set; }

        //Incoming public functions
        public Func<DateTime> GetServerTime { get; set; }

        public Transport(Func<byte[], int, Task<byte[]>> receiveMessageHandler, Func<DateTime> getServerTime)
        {
            ReceiveMessage = receiveMessageHandler;
            GetServerTime = getServerTime;
        }
    }
}
