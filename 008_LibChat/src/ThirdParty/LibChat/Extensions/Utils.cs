/*
 * Maps wire chat messages, events, requests and responses to a type tag by returning the first set
 * sub-message in a fixed check order. It also offers two small conversions: an epoch-based
 * timestamp to a DateTime, and a single-user auth lookup from a roster change. MessageConversions
 * relies on DiscernMessageType to choose its converter, so changing the check order changes how
 * messages with several set fields are converted.
 */
using Chat.Api.Pub;
using Chat.Obj;
using LibChat.API;
using LibChat.Extensions;
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Event = Chat.Obj.Event;
using EventType = LibChat.API.EventType;
using Message = Chat.Obj.Message;
using Request = Chat.Api.Pub.Request;
using Response = Chat.Api.Pub.Response;
namespace ThirdParty.LibChat.Extensions
{
    internal static class Utils
    {
         /// <summary>
         /// Checks in the order Delete, Join, Leave, Post, Replace, Skip, Supplement, Delayed,
         /// AuthChange and returns the first non-null; for example, a message with both Post and
         /// Replace set is a Post.
         /// </summary>
         internal static MessageType DiscernMessageType(Message m) 
        {
            if (m.Delete != null)
            {
                return MessageType.Delete;
            }
            if (m.Join != null)
            {
                return MessageType.Join;
            }
            if (m.Leave != null)
            {
                return MessageType.Leave;
            }
            if (m.Post != null)
            {
                return MessageType.Post;
            }
            if (m.Replace != null)
            {
                return MessageType.Replace;
            }
            if (m.Skip != null)
            {
                return MessageType.Skip;
            }
            if (m.Supplement != null)
            {
                return MessageType.Supplement;
            }
            if (m.Delayed != null)
            {
                return MessageType.Delayed;
            }
            if (m.AuthChange != null)
            {
                return MessageType.AuthChange;
            }

            // Skip is the fallback for a message with no sub-message set, and ConvertToSkipMessage
            // then gives Count 0 because Skip is null.
            return MessageType.Skip;
        }
         /// <summary>
         /// Uses the same first-match scan for events; anything outside the six listed kinds maps
         /// to NotSupported.
         /// </summary>
         internal static EventType DiscernEventType(this Event e) 
        {
            if (e.Delivery != null) return EventType.Delivery;
            if (e.Typing != null) return EventType.Typing;
            if (e.CursorChange != null) return EventType.CursorChange;
            if (e.NewPost != null) return EventType.NewPost;
            if (e.RosterChange != null) return EventType.RosterChange;
            if (e.ThreadChange != null) return EventType.ThreadChange;
            // An event with no field set also lands here.
            return EventType.NotSupported;
        }
        /// <summary>
        /// Returns the name of the first set request field, checked top to bottom, or an empty
        /// string when none of the listed fields is set.
        /// </summary>
        internal static string DiscernRequestType(this Request r) 
        {
            if (r.Info != null) return "Info";
            if (r.Ping != null) return "Ping";
            if (r.ItineraryBump != null) return "ItineraryBump";
            if (r.ItineraryThreads != null) return "ItineraryThreads";
            if (r.MessageDelete != null) return "MessageDelete";
            if (r.MessagePost != null) return "MessagePost";
            if (r.MessageReplace != null) return "MessageReplace";
            if (r.MessageSupplement != null) return "MessageSupplement";
            if (r.MessageTyping != null) return "MessageTyping";
            if (r.RosterCursor != null) return "RosterCursor";
            if (r.RosterMembers != null) return "RosterMembers";
            if (r.RosterNoise != null) return "RosterNoise";
            if (r.RosterThreads != null) return "RosterThreads";
            if (r.SessionEvents != null) return "SessionEvents";
            if (r.ThreadData != null) return "ThreadData";
            if (r.ThreadGet != null) return "ThreadGet";
            if (r.ThreadHistory != null) return "ThreadHistory";
            if (r.ThreadResolve != null) return "ThreadResolve";
            if (r.ThreadSubscribe != null) return "ThreadSubscribe";
            if (r.ThreadUnsubscribe != null) return "ThreadUnsubscribe";
            if (r.UserData != null) return "UserData";
            if (r.UserGet != null) return "UserGet";
            if (r.UserResolve != null) return "UserResolve";
            if (r.ClientDmCreate != null) return "ClientDmCreate";
            if (r.ClientDmDestroy != null) return "ClientDmDestroy";
            if (r.ClientDmExists != null) return "ClientDmExists";
            if (r.ClientEnabledCheck != null) return "ClientEnabledCheck";
            if (r.ClientGroupAdd != null) return "ClientGroupAdd";
            if (r.ClientGroupAuth != null) return "ClientGroupAuth";
            if (r.ClientGroupCreate != null) return "ClientGroupCreate";
            if (r.ClientGroupRemove != null) return "ClientGroupRemove";
            return string.Empty;
        }
        /// <summary>
        /// Mirrors DiscernRequestType for responses, but checks Diagnostics first.
        /// </summary>
        internal static string DiscernResponseType(this Response r) 
        {
            if (r.Diagnostics != null) return "Diagnostics";
            if (r.Info != null) return "Info";
            if (r.Ping != null) return "Ping";
            if (r.ItineraryBump != null) return "ItineraryBump";
            if (r.ItineraryThreads != null) return "ItineraryThreads";
            if (r.MessageDelete != null) return "MessageDelete";
            if (r.MessagePost != null) return "MessagePost";
            if (r.MessageReplace != null) return "MessageReplace";
            if (r.MessageSupplement != null) return "MessageSupplement";
            if (r.MessageTyping != null) return "MessageTyping";
            if (r.RosterCursor != null) return "RosterCursor";
            if (r.RosterMembers != null) return "RosterMembers";
            if (r.RosterNoise != null) return "RosterNoise";
            if (r.RosterThreads != null) return "RosterThreads";
            if (r.SessionEvents != null) return "SessionEvents";
            if (r.ThreadData != null) return "ThreadData";
            if (r.ThreadGet != null) return "ThreadGet";
            if (r.ThreadHistory != null) return "ThreadHistory";
            if (r.ThreadResolve != null) return "ThreadResolve";
            if (r.ThreadSubscribe != null) return "ThreadSubscribe";
            if (r.ThreadUnsubscribe != null) return "ThreadUnsubscribe";
            if (r.UserData != null) return "UserData";
            if (r.UserGet != null) return "UserGet";
            if (r.UserResolve != null) return "UserResolve";
            if (r.ClientDmCreate != null) return "ClientDmCreate";
            if (r.ClientDmDestroy != null) return "ClientDmDestroy";
            if (r.ClientDmExists != null) return "ClientDmExists";
            if (r.ClientEnabledCheck != null) return "ClientEnabledCheck";
            if (r.ClientGroupAdd != null) return "ClientGroupAdd";
            if (r.ClientGroupAuth != null) return "ClientGroupAuth";
            if (r.ClientGroupCreate != null) return "ClientGroupCreate";
            if (r.ClientGroupRemove != null) return "ClientGroupRemove";
            return string.Empty;
        }
        /// <summary>
        /// Treats at as nanoseconds since the Unix epoch in UTC: integer division by 1,000,000
        /// gives whole milliseconds, so 1,500,000,000 becomes 1500 ms, or 1970-01-01 00:00:01.500
        /// UTC; any sub-millisecond remainder is dropped.
        /// </summary>
        internal static DateTime ToDateTime(this ulong at) 
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // AddMilliseconds takes a double, so the quotient is converted only after the integer
            // division has truncated it.
            epoch = epoch.AddMilliseconds(at / 1000000);
            return epoch;
        }
        /// <summary>
        /// Returns a dictionary with exactly one entry, keyed by userId, holding the auth level of
        /// the first change for that user. When no change matches, FirstOrDefault supplies the
        /// default auth value, which is still converted and stored.
        /// </summary>
        internal static Dictionary<string, AuthLevel> GetAuthLevelsForRosterChange(string userId, Event.Types.RosterChange rosterChange)
        {
            var authLookupDictionary = new Dictionary<string, AuthLevel>();
            // x.Added is dereferenced for each matching change, so every matching change is
            // expected to carry an Added entry; ToList gathers all matching auth values before the
            // first is taken.
            var authLevel = rosterChange.Changes.Where(x => x.UserId == userId).Select(x => x.Added.Auth).ToList()
                .FirstOrDefault();
            authLookupDictionary.Add(userId, authLevel.ConvertToAuthLevel());
            return authLookupDictionary;
        }
    }
}
