/*
 * General transport failure carrying a message and, optionally, the exception that caused it.
 */
namespace ChatClient.Transport
{
    public class TransportException : System.Exception
    {
        public TransportException(string message, System.Exception innerExc)
            : base(message, innerExc)
        { }

        public TransportException(string message) : base(message)
        {}
    }
}
