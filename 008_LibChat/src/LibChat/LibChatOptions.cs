/*
 * Holds the settings a LibChatConnection reads: the log callback and verbosity, the cache
 * provider, the request timeout passed to the transport, and sizes, counts and timers for other
 * components. Only code inside the assembly can construct it, through the internal constructor.
 */
using System;

namespace LibChat
{
    public class LibChatOptions
    {
        public Action<Logging.LogLevel, string> LogCallback { get; set; }
        public ChatCacheProvider ChatCacheProvider { get; set; }

        public bool Verbose { get; set; }

        public int RequestTimeout { get; set; }

        public int TypingNotificationDebounceTimer { get; set; }

        public int MessageBlockSize { get; set; }

        //Total amount of rooms to be requested from the backend + batch size
        public int ItineraryFetchSize { get; set; }

        public int ItineraryInitialFetchAmount { get; set; }

        public int PersistHistoryCacheAmount { get; set; }
        
        public int TsnGapLimitToDrop { get; set; }

        public int GroupAddPollingCount { get; set; }

        public int DMCreatePollingCount { get; set; }

        //In Milliseconds
        public int ItineraryBumpDebounceTimer { get; set; }

        internal LibChatOptions()
        {
        }
    }
    
}
