namespace ChatClient
{
    /// <summary>
    /// Signalize that sent message was not delivered to any consumer, e.g. it is match=miss.
    /// </summary>
    public class NotSubscribedException: ClientException
    {
        internal const Protocol.ErrorCode CODE = Protocol.ErrorCode.NotSubscribed;

        /// <summary>
        /// The code passed is the enum member name, not the ERR009 string. Cause is the stop of the
        /// connection keeper when that is what is reported.
        /// </summary>
        public NotSubscribedException(string message, System.Exception? cause = null): base(CODE.ToString(), message, cause)
        {
        }
    }
}
