/*
 * Starts a chat connection in a fixed order: it stores the transport and options on the factory,
 * builds a LibChatConnection around the factory, verifies the cache and then the user. The
 * connection is handed back only if verification reports no error or maintenance. Default options
 * are provided as a fresh object on each access.
 */
using System;
using System.Threading.Tasks;
using Chat.Api;
using GARRAREX.LibChat.Payload;
using LibChat.API;
using ThirdParty.LibChat.API.Events.EventTypes.Events;

namespace LibChat
{
    /// <summary>
    /// The connection factory is used to connect/start instances
    /// of LibChat
    /// </summary>
    public class ConnectionFactory
    {
        public Transport Transport { get; set; }
        public LibChatOptions Options { get; set; }
        
        /// <summary>
        /// Expression-bodied, so each read builds a new LibChatOptions; changing one copy never
        /// alters the defaults seen later.
        /// </summary>
        public static LibChatOptions GetDefaultOptions => new LibChatOptions
        {
            Verbose = false,
            RequestTimeout = 1000,
            TypingNotificationDebounceTimer = 7,
            MessageBlockSize = 20,
            ItineraryFetchSize = 20,
            ItineraryInitialFetchAmount = 4,
            PersistHistoryCacheAmount = 50,
            TsnGapLimitToDrop = 50,
            GroupAddPollingCount = 50,
            DMCreatePollingCount = 50,
            ItineraryBumpDebounceTimer = 5,
        };

        public async Task<ILibChatConnection> CreateConnection(Transport transport, LibChatOptions options,
            string souqaId,
            LanguagesPayloadData languagesPayloadData)
        {
            // Both are set before the connection is built and given this factory; a null for
            // either throws ArgumentNullException.
            Transport = transport ?? throw new ArgumentNullException("transport cannot be null");
            Options = options ??
                      throw new ArgumentNullException(
                          "options cannot be null (use LibChatOptions.DefaultOptions)");

            var lcCon = new LibChatConnection(this);
            await lcCon.VerifyCacheAsync();
            var error = await lcCon.VerifyUserAsync(souqaId, languagesPayloadData);
            lcCon.Logging.LogMessage( Logging.LogLevel.Info, "LibChat Started.", true);
            lcCon.Logging.LogMessage( Logging.LogLevel.Info, "Verbose Mode on.", false);

            // Maintenance still returns the connection, after raising
            // OnConnectionMaintenanceEvent; every other error yields null.
            switch (error)
            {
                case Error.None:
                    return lcCon;
                case Error.Maintenance:
                    LibChatEventSubscriptionRouter.TriggerEvent(new OnConnectionMaintenanceEvent());
                    return lcCon;
                default:
                    return null;
            }
        }
    }
}
