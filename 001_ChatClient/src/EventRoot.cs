using System;

namespace ChatClient
{
    /// <summary>
    /// Readonly struct: every field is set once in the constructor, so a copy held by an event
    /// cannot be changed afterwards.
    /// </summary>
    public readonly struct EventRoot
    {
        /// <summary>
        /// The event ID.
        /// </summary>
        public readonly string ID;

        /// <summary>
        /// The original event's ancestor event ID. 
        /// </summary>
        public readonly string ParentID;

        /// <summary>
        /// Related message ID - like edited message ID.
        /// </summary>
        public readonly string MessageID;

        /// <summary>
        /// The original event sender.
        /// </summary>
        public readonly string UserID;

        /// <summary>
        /// The event timestamp.
        /// </summary>
        public readonly DateTime Timestamp;

        /// <summary>
        /// Initializes a new instance of the <see cref="EventRoot"/> structure.
        /// </summary>
        /// <param name="id">The event ID.</param>
        /// <param name="parentID">The ancestor event ID.</param>
        /// <param name="clientID">The related message ID.</param>
        /// <param name="userID">The event sender ID.</param>
        /// <param name="timestamp">The event timestamp.</param>
        public EventRoot(string id, string parentID, string clientID, string userID, DateTime timestamp)
        {
            ID = id;
            ParentID = parentID;
            // The clientID argument is stored as MessageID; ToString still prints it under the
            // ClientID label.
            MessageID = clientID;
            UserID = userID;
            // Stored as given; the events manager supplies local time converted from a Unix
            // timestamp in seconds.
            Timestamp = timestamp;
        }

        /// <summary>
        /// Returns a string that represents the root event instance.
        /// </summary>
        /// <returns>The <see cref="string"/> which represents the root event.</returns>
        public override string ToString()
        {
            return $"Root(ID: {ID}, ParentID: {ParentID}, ClientID: {MessageID}, UserID: {UserID}, Timestamp: {Timestamp})";
        }
    }
}
