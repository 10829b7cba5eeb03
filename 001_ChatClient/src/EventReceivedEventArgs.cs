using System;

namespace ChatClient
{
    /// <summary>
    /// Data which contain an information about incoming event.
    /// </summary>
    public class EventReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the event.
        /// </summary>
        /// <value>
        /// The event.
        /// </value>
        public IEvent Event { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EventReceivedEventArgs"/> class.
        /// </summary>
        /// <param name="e">The e.</param>
        public EventReceivedEventArgs(IEvent e)
        {
            // Stored as passed with no null check; the events manager raises this only for events
            // it has just added.
            Event = e;
        }
    }
}
