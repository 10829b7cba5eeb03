namespace ChatClient
{
    /// <summary>
    /// Result of the message to the target channel delivery.
    /// </summary>
    public readonly struct MessageDeliveryResult
    {
        /// <summary>
        /// Message delivery status.
        /// </summary>
        public enum DeliveryStatus
        {
            /// <summary>Message accepted by the server.</summary>
            Accepted = 0, 

            /// <summary>Message filtered out by the server if the message pass monitoring but does not pass processing, 
            /// e.g. because the filter wasn't passed.
            /// </summary>
            FilteredOut,

            /// <summary>Message filtered out by the server because it is duplicated, e.g. client sends the same message twice.</summary>
            Duplicated
        }

        /// <summary>
        /// The message ID.
        /// </summary>
        public readonly string MessageID;

        /// <summary>
        /// The delivery status.
        /// </summary>
        public readonly DeliveryStatus Status;

        /// <summary>
        /// Creates a new delivery result instance.
        /// </summary>
        /// <param name="messageID">The delivered message ID.</param>
        /// <param name="status">The delivery status.</param>
        public MessageDeliveryResult(string messageID, DeliveryStatus status)
        {
            // Both values are set only here; a readonly struct copy cannot be altered.
            MessageID = messageID;
            // Accepted is 0, so a default-constructed result reports Accepted with a null
            // MessageID.
            Status = status;
        }
    }
}
