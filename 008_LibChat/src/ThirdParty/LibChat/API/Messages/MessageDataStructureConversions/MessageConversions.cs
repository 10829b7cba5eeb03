/*
 * Turns wire-format chat messages into the library's message objects. ConvertToInternalMessage
 * picks a type with Utils.DiscernMessageType and dispatches to one converter per type. Converters
 * that need a user await ChatUser.ResolveUser, and the post and default converters recurse through
 * GetUpdates to convert attached updates. An absent sub-message produces zeroed timestamps, counts
 * and targets and null ids or payloads rather than an error.
 */
using Chat.Obj;
using LibChat.API;
using LibChat.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ThirdParty.LibChat.Extensions;
using Logging = LibChat.Logging;
using Message = Chat.Obj.Message;
using ApiMessage = LibChat.API.Message;

namespace ThirdParty.LibChat.API.Messages.MessageDataStructureConversions
{
    public static class MessageConversions
    {
        /// <summary>
        /// DiscernMessageType checks sub-messages in a fixed order, so a message with several set
        /// is converted by the first match; a message with none set becomes a Skip with count 0.
        /// </summary>
        public static async Task<BaseMessage> ConvertToInternalMessage(this Message item)
        {
            var messageType = Utils.DiscernMessageType(item);

            return messageType switch
            {
                MessageType.Replace => item.ConvertToSecondaryReplaceMessage(messageType),
                MessageType.Delete => item.ConvertToSecondaryDeleteMessage(messageType),
                MessageType.Supplement => item.ConvertToSecondarySupplementMessage(messageType),
                MessageType.AuthChange => await item.ConvertToAuthChangeMessage(messageType),
                MessageType.Join => await item.ConvertToJoinMessage(messageType),
                MessageType.Skip => item.ConvertToSkipMessage(messageType),
                MessageType.Post => await item.ConvertToPostMessage(messageType),
                MessageType.Leave => await item.ConvertLeaveMessage(messageType),
                MessageType.Delayed => item.ConvertDelayedMessage(messageType),
                _ => await item.ConvertDefaultPrimaryMessage(messageType),
            };
        }

        /// <summary>
        /// Builds a plain message with At and Count at zero; any attached post updates are
        /// converted recursively and kept.
        /// </summary>
        private static async Task<BaseMessage> ConvertDefaultPrimaryMessage(this Message item, MessageType messageType)
        {
            var message = new ApiMessage
            {
                MessageType = messageType,
                Tsn = (long)item.Tsn,
                At = 0,
                Count = 0,
            };
            if (item.Post?.Updates != null)
            {
                message.Updates = await item.Post.Updates.ToList().GetUpdates();
            }
            return message;
        }
        /// <summary>
        /// Only the tracking id is taken from the delayed sub-message; At and Count stay 0.
        /// </summary>
        private static BaseMessage ConvertDelayedMessage(this Message item, MessageType messageType)
        {
            var message = new ApiMessage
            {
                MessageType = messageType,
                Tsn = (long)item.Tsn,
                At = 0,
                Count = 0,
                TrackingId = item.Delayed?.TrackingId,
            };
            return message;
        }

        /// <summary>
        /// Resolves the leaving user and takes At from the leave sub-message, or 0 when it is
        /// absent.
        /// </summary>
        private static async Task<BaseMessage> ConvertLeaveMessage(this Message item, MessageType messageType)
        {
            var message = new ApiMessage
            {
                MessageType = messageType,
                Tsn = (long)item.Tsn,
                User = await ChatUser.ResolveUser(item.Leave?.UserId),
                At = (long)(item.Leave?.At ?? 0),
                Count = 0,
                TrackingId = item.Delayed?.TrackingId
            };
            return message;
        }
        /// <summary>
        /// Count comes from the skip sub-message and is 0 when it is absent; At is always 0.
        /// </summary>
        private static BaseMessage ConvertToSkipMessage(this Message item, MessageType messageType)
        {
            var message = new ApiMessage
            {
                MessageType = messageType,
                Tsn = (long)item.Tsn,
                At = 0,
                Count = (long)(item.Skip?.Count ?? 0),
            };
            return message;
        }

        /// <summary>
        /// Resolves the posting user and converts the payload to a byte array; a missing post
        /// passes a null user id to ResolveUser and leaves At at 0 and Payload null.
        /// </summary>
        private static async Task<BaseMessage> ConvertToPostMessage(this Message item, MessageType messageType)
        {
            var message = new PostMessage
            {
                MessageType = messageType,
                Tsn = (long)item.Tsn,
                User = await ChatUser.ResolveUser(item.Post?.UserId),
                At = (long)(item.Post?.At ?? 0),
                Count = 0,
                Payload = item.Post?.Payload?.ToByteArray()
            };
            if (item.Post?.Updates != null)
            {
                message.Updates = await item.Post.Updates.ToList().GetUpdates();
            }
            message.TrackingId = item.Post?.TrackingId;
            return message;
        }

        /// <summary>
        /// Converts each update in list order, awaiting one at a time, and keeps only results that
        /// are SecondaryMessage; all other results are dropped.
        /// </summary>
        private static async Task<List<SecondaryMessage>> GetUpdates(this List<Message> updates)
        {
            var secondaryMessages = new List<SecondaryMessage>();
            for (var i = 0; i < updates.Count; i++)
            {
                if (await updates[i].ConvertToInternalMessage() is SecondaryMessage secondaryMessage)
                {
                    secondaryMessages.Add(secondaryMessage);
                }
            }
            return secondaryMessages;
        }

        /// <summary>
        /// The Delete, Supplement and Replace converters share one shape: At, Target, TrackingId
        /// and UserId come from their own sub-message, with 0 or null when it is absent. Delete
        /// carries no payload.
        /// </summary>
        private static BaseMessage ConvertToSecondaryDeleteMessage(this Message item, MessageType messageType)
        {
            var message = new SecondaryMessage
            {
                MessageType = messageType,
                At = (long)(item.Delete?.At ?? 0),
                Tsn = (long)item.Tsn,
                Target = (long)(item.Delete?.Target ?? 0),
                TrackingId = item.Delete?.TrackingId,
                UserId = item.Delete?.UserId,

            };
            return message;
        }
        private static BaseMessage ConvertToSecondarySupplementMessage(this Message item, MessageType messageType)
        {
            var message = new SecondaryMessage
            {
                MessageType = messageType,
                At = (long)(item.Supplement?.At ?? 0),
                Tsn = (long)item.Tsn,
                Target = (long)(item.Supplement?.Target ?? 0),
                TrackingId = item.Supplement?.TrackingId,
                UserId = item.Supplement?.UserId,
                Payload = item.Supplement?.Payload?.ToByteArray()
            };
            return message;
        }
        private static BaseMessage ConvertToSecondaryReplaceMessage(this Message item, MessageType messageType)
        {
            var message = new SecondaryMessage
            {
                MessageType = messageType,
                At = (long)(item.Replace?.At ?? 0),
                Tsn = (long)item.Tsn,
                Target = (long)(item.Replace?.Target ?? 0),
                TrackingId = item.Replace?.TrackingId,
                UserId = item.Replace?.UserId,
                Payload = item.Replace?.Payload?.ToByteArray()
            };
            return message;
        }
        
        /// <summary>
        /// Reads item.Join without null checks, so it expects a Join sub-message, which
        /// DiscernMessageType guarantees for the Join type. An empty originator id gives a null
        /// originator without a lookup.
        /// </summary>
        private static async Task<BaseMessage> ConvertToJoinMessage(this Message item, MessageType messageType)
        {
            var joinMessage = new JoinMessage
            {
                MessageType = messageType,
                Tsn = (long)item.Tsn,
                User = await ChatUser.ResolveUser(item.Join.UserId),
                At = (long)item.Join.At,
                Originiator = string.IsNullOrEmpty(item.Join.OriginatorId) ? null : await ChatUser.ResolveUser(item.Join.OriginatorId)
            };

            // AuthLevel is set only when the optional auth oneof holds Auth; otherwise it keeps
            // its default.
            if (item.Join.OptionalAuthCase == Message.Types.Join.OptionalAuthOneofCase.Auth)
            {
                joinMessage.AuthLevel = item.Join.Auth.ConvertToAuthLevel();
            }

            return joinMessage;
        }

        /// <summary>
        /// With no AuthChange sub-message, the user lookup gets a null id, At is 0, From and To
        /// keep their defaults, and an error is logged instead of throwing.
        /// </summary>
        private static async Task<BaseMessage> ConvertToAuthChangeMessage(this Message item, MessageType messageType)
        {
            var authChangeMessage = new AuthChangeMessage
            {
                MessageType = messageType,
                Tsn = (long)item.Tsn,
                User = await ChatUser.ResolveUser(item.AuthChange?.UserId),
                At = (long)(item.AuthChange?.At ?? 0),
            };
            if (item.AuthChange != null)
            {
                authChangeMessage.From = item.AuthChange.From.ConvertToAuthLevel();
                authChangeMessage.To = item.AuthChange.To.ConvertToAuthLevel();
            }
            else
            {
                Logging.LogStaticMessage( Logging.LogLevel.Error,"The AuthChange was null when trying to convert to an auth change message.", false);
            }
            return authChangeMessage;
        }

    }
}
