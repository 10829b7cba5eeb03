namespace ChatClient
{
    /// <summary>
    /// A message carrying a text body. The ID is kept by the base Message.
    /// </summary>
    public class TextMessage : Message
    {
        /// <summary>
        /// The original text message.
        /// </summary>
        /// <value>Original text.</value>
        public string Message { get; }

        public TextMessage(string messageID, string message)
            : base(messageID)
        {
            this.Message = message;
        }
    }
}
