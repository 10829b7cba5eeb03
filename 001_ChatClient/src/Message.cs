namespace ChatClient
{
    /// <summary>
    /// Base message class.
    /// </summary>
    /// <seealso cref="ChatClient.IMessage" />
    public abstract class Message: IMessage
    {
        /// <summary>
        /// Gets the message identifier.
        /// </summary>
        /// <value>
        /// The message identifier.
        /// </value>
        public string ID { get; }

        /// <summary>
        /// Creates a new message instance
        /// </summary>
        /// <param name="messageID"></param>
        public Message(string messageID)
        {
            // Stored without validation and cannot change after construction.
            ID = messageID;
        }
    }
}
