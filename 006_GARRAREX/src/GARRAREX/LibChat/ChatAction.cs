/*
 * Base for timestamped chat thread events, each carrying an id, an eAction kind and the time it
 * happened.
 */
using System;
using GARRAREX.WebService;

namespace GARRAREX.LibChat
{
    public abstract class ChatAction
    {
        public enum eAction
        {
            NameChange = 0,
            PlayerJoin = 1,
            PlayerRemoved = 2,
            Message = 3
        }

        public long Id { get; }
        public eAction Action { get; }
        public DateTime DateTime { get; }

        protected ChatAction(long id, eAction action, DateTime dateTime)
        {
            Id = id;
            Action = action;
            DateTime = dateTime;
        }

        /// <summary>
        /// Returns the seconds from DateTime to the server time converted to local time, truncated.
        /// An event 90.7 s old gives 90, and a time in the future gives 0.
        /// </summary>
        public ulong TimeSince()
        {
            double timeSince = (WebServices.ServerTime.ToLocalTime() - DateTime).TotalSeconds;
            return timeSince <= 0 ? 0 : (ulong) timeSince;
        }
    }
}
