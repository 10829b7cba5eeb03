/*
 * Defines the protobuf schema and message plumbing for the chat public API's common envelope
 * types. CommonReflection's static constructor decodes an embedded file descriptor and links it to
 * the descriptors it depends on. It also binds the CLR types Request, Response (with its nested
 * Diagnostics) and Packet to their parsers and property names. Packet wraps a one-of that can hold
 * only an Event. That one-of lives in two fields, packet_ and packetCase_, which every setter and
 * merge keeps in step. Packet serializes and parses that Event under wire tag 10.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace Chat.Api.Pub
{
    // Reflection information for chat/api/pub/common.proto
    public static class CommonReflection
    {
        /// <summary>
        /// Assigned once by the static constructor and only read afterwards through Descriptor.
        /// </summary>
        private static FileDescriptor descriptor;

        // File descriptor for chat/api/pub/common.proto
        public static FileDescriptor Descriptor
        {
            // The first access to this property runs the static constructor, so the descriptor is
            // built lazily and only once per application domain.
            get { return descriptor; }
        }

        /// <summary>
        /// Any exception thrown here, such as a malformed descriptor or a failing dependency,
        /// surfaces as a TypeInitializationException on every later use of this class.
        /// </summary>
        static CommonReflection()
        {
            // Holds the serialized FileDescriptorProto for the file. Convert.FromBase64String
            // throws FormatException if the text is not valid base64.
            byte[] descriptorData = Convert.FromBase64String("ChljaGF0L2FwaS9wdWIvY29tbW9uLnByb3RvEgxjaGF0LmFwaS5wdWIaFGNoYXQvYXBpL2Vycm9yLnByb3RvGhpjaGF0L2FwaS9wdWIvc2VydmljZS5wcm90bxoZY2hhdC9hcGkvcHViL3RocmVhZC5wcm90bxoaY2hhdC9hcGkvcHViL21lc3NhZ2UucHJvdG8aF2NoYXQvYXBpL3B1Yi91c2VyLnByb3RvGhljaGF0L2FwaS9wdWIvcm9zdGVyLnByb3RvGhxjaGF0L2FwaS9wdWIvaXRpbmVyYXJ5LnByb3RvGhpjaGF0L2FwaS9wdWIvc2Vzc2lvbi5wcm90bxoZY2hhdC9hcGkvcHViL2NsaWVudC5wcm90bxoUY2hhdC9vYmovZXZlbnQucHJvdG8iyhAKB1JlcXVlc3QSLgoEaW5mbxgQIAEoCzIeLmNoYXQuYXBpLnB1Yi5zZXJ2aWNlLkluZm9fUmVxSAASLgoEcGluZxgRIAEoCzIeLmNoYXQuYXBpLnB1Yi5zZXJ2aWNlLlBpbmdfUmVxSAASMgoKdGhyZWFkX2dldBgCIAEoCzIcLmNoYXQuYXBpLnB1Yi50aHJlYWQuR2V0X1JlcUgAEjoKDnRocmVhZF9yZXNvbHZlGAMgASgLMiAuY2hhdC5hcGkucHViLnRocmVhZC5SZXNvbHZlX1JlcUgAEj4KEHRocmVhZF9zdWJzY3JpYmUYBCABKAsyIi5jaGF0LmFwaS5wdWIudGhyZWFkLlN1YnNjcmliZV9SZXFIABJCChJ0aHJlYWRfdW5zdWJzY3JpYmUYBSABKAsyJC5jaGF0LmFwaS5wdWIudGhyZWFkLlVuc3Vic2NyaWJlX1JlcUgAEjoKDnRocmVhZF9oaXN0b3J5GBIgASgLMiAuY2hhdC5hcGkucHViLnRocmVhZC5IaXN0b3J5X1JlcUgAEjQKC3RocmVhZF9kYXRhGCAgASgLMh0uY2hhdC5hcGkucHViLnRocmVhZC5EYXRhX1JlcUgAEjYKDG1lc3NhZ2VfcG9zdBgGIAEoCzIeLmNoYXQuYXBpLnB1Yi5tZXNzYWdlLlBvc3RfUmVxSAASPAoPbWVzc2FnZV9yZXBsYWNlGBMgASgLMiEuY2hhdC5hcGkucHViLm1lc3NhZ2UuUmVwbGFjZV9SZXFIABI6Cg5tZXNzYWdlX2RlbGV0ZRgXIAEoCzIgLmNoYXQuYXBpLnB1Yi5tZXNzYWdlLkRlbGV0ZV9SZXFIABJCChJtZXNzYWdlX3N1cHBsZW1lbnQYByABKAsyJC5jaGF0LmFwaS5wdWIubWVzc2FnZS5TdXBwbGVtZW50X1JlcUgAEjoKDm1lc3NhZ2VfdHlwaW5nGAggASgLMiAuY2hhdC5hcGkucHViLm1lc3NhZ2UuVHlwaW5nX1JlcUgAEi4KCHVzZXJfZ2V0GAkgASgLMhouY2hhdC5hcGkucHViLnVzZXIuR2V0X1JlcUgAEjAKCXVzZXJfZGF0YRgUIAEoCzIbLmNoYXQuYXBpLnB1Yi51c2VyLkRhdGFfUmVxSAASNgoMdXNlcl9yZXNvbHZlGBggASgLMh4uY2hhdC5hcGkucHViLnVzZXIuUmVzb2x2ZV9SZXFIABI3Cg11c2VyX3NldF9sYW5nGCcgASgLMh4uY2hhdC5hcGkucHViLnVzZXIuU2V0TGFuZ19SZXFIABI6Cg5yb3N0ZXJfbWVtYmVycxgKIAEoCzIgLmNoYXQuYXBpLnB1Yi5yb3N0ZXIuTWVtYmVyc19SZXFIABI+Cg5yb3N0ZXJfdGhyZWFkcxgVIAEoCzIgLmNoYXQuYXBpLnB1Yi5yb3N0ZXIuVGhyZWFkc19SZXFCAhgBSAASOAoNcm9zdGVyX2N1cnNvchgLIAEoCzIfLmNoYXQuYXBpLnB1Yi5yb3N0ZXIuQ3Vyc29yX1JlcUgAEjYKDHJvc3Rlcl9ub2lzZRgkIAEoCzIeLmNoYXQuYXBpLnB1Yi5yb3N0ZXIuTm9pc2VfUmVxSAASQAoRaXRpbmVyYXJ5X3RocmVhZHMYISABKAsyIy5jaGF0LmFwaS5wdWIuaXRpbmVyYXJ5LlRocmVhZHNfUmVxSAASOgoOaXRpbmVyYXJ5X2J1bXAYIiABKAsyIC5jaGF0LmFwaS5wdWIuaXRpbmVyYXJ5LkJ1bXBfUmVxSAASSgoXaXRpbmVyYXJ5X21hcmtfYWxsX3JlYWQYKCABKAsyJy5jaGF0LmFwaS5wdWIuaXRpbmVyYXJ5Lk1hcmtBbGxSZWFkX1JlcUgAEjoKDnNlc3Npb25fZXZlbnRzGBYgASgLMiAuY2hhdC5hcGkucHViLnNlc3Npb24uRXZlbnRzX1JlcUgAEkUKFGNsaWVudF9lbmFibGVkX2NoZWNrGBkgASgLMiUuY2hhdC5hcGkucHViLmNsaWVudC5FbmFibGVkQ2hlY2tfUmVxSAASPQoQY2xpZW50X2RtX2V4aXN0cxgaIAEoCzIhLmNoYXQuYXBpLnB1Yi5jbGllbnQuRG1FeGlzdHNfUmVxSAASPQoQY2xpZW50X2RtX2NyZWF0ZRgbIAEoCzIhLmNoYXQuYXBpLnB1Yi5jbGllbnQuRG1DcmVhdGVfUmVxSAASPwoRY2xpZW50X2RtX2Rlc3Ryb3kYIyABKAsyIi5jaGF0LmFwaS5wdWIuY2xpZW50LkRtRGVzdHJveV9SZXFIABJDChNjbGllbnRfZ3JvdXBfY3JlYXRlGBwgASgLMiQuY2hhdC5hcGkucHViLmNsaWVudC5Hcm91cENyZWF0ZV9SZXFIABI9ChBjbGllbnRfZ3JvdXBfYWRkGB0gASgLMiEuY2hhdC5hcGkucHViLmNsaWVudC5Hcm91cEFkZF9SZXFIABJDChNjbGllbnRfZ3JvdXBfcmVtb3ZlGB4gASgLMiQuY2hhdC5hcGkucHViLmNsaWVudC5Hcm91cFJlbW92ZV9SZXFIABI/ChFjbGllbnRfZ3JvdXBfYXV0aBglIAEoCzIiLmNoYXQuYXBpLnB1Yi5jbGllbnQuR3JvdXBBdXRoX1JlcUgAEkEKEmNsaWVudF9ncm91cF9jbG9zZRgmIAEoCzIjLmNoYXQuYXBpLnB1Yi5jbGllbnQuR3JvdXBDbG9zZV9SZXFIAEIJCgdyZXF1ZXN0SgQIDBANSgQIDRAOSgQIDhAPSgQIDxAQSgQIARACSgQIHxAgIvURCghSZXNwb25zZRIgCgVlcnJvchgBIAEoDjIPLmNoYXQuYXBpLkVycm9ySAASLwoEaW5mbxgQIAEoCzIfLmNoYXQuYXBpLnB1Yi5zZXJ2aWNlLkluZm9fUmVzcEgAEi8KBHBpbmcYESABKAsyHy5jaGF0LmFwaS5wdWIuc2VydmljZS5QaW5nX1Jlc3BIABIzCgp0aHJlYWRfZ2V0GAIgASgLMh0uY2hhdC5hcGkucHViLnRocmVhZC5HZXRfUmVzcEgAEjsKDnRocmVhZF9yZXNvbHZlGAMgASgLMiEuY2hhdC5hcGkucHViLnRocmVhZC5SZXNvbHZlX1Jlc3BIABI/ChB0aHJlYWRfc3Vic2NyaWJlGAQgASgLMiMuY2hhdC5hcGkucHViLnRocmVhZC5TdWJzY3JpYmVfUmVzcEgAEkMKEnRocmVhZF91bnN1YnNjcmliZRgFIAEoCzIlLmNoYXQuYXBpLnB1Yi50aHJlYWQuVW5zdWJzY3JpYmVfUmVzcEgAEjsKDnRocmVhZF9oaXN0b3J5GBIgASgLMiEuY2hhdC5hcGkucHViLnRocmVhZC5IaXN0b3J5X1Jlc3BIABI1Cgt0aHJlYWRfZGF0YRggIAEoCzIeLmNoYXQuYXBpLnB1Yi50aHJlYWQuRGF0YV9SZXNwSAASNwoMbWVzc2FnZV9wb3N0GAYgASgLMh8uY2hhdC5hcGkucHViLm1lc3NhZ2UuUG9zdF9SZXNwSAASPQoPbWVzc2FnZV9yZXBsYWNlGBMgASgLMiIuY2hhdC5hcGkucHViLm1lc3NhZ2UuUmVwbGFjZV9SZXNwSAASOwoObWVzc2FnZV9kZWxldGUYFyABKAsyIS5jaGF0LmFwaS5wdWIubWVzc2FnZS5EZWxldGVfUmVzcEgAEkMKEm1lc3NhZ2Vfc3VwcGxlbWVudBgHIAEoCzIlLmNoYXQuYXBpLnB1Yi5tZXNzYWdlLlN1cHBsZW1lbnRfUmVzcEgAEjsKDm1lc3NhZ2VfdHlwaW5nGAggASgLMiEuY2hhdC5hcGkucHViLm1lc3NhZ2UuVHlwaW5nX1Jlc3BIABIvCgh1c2VyX2dldBgJIAEoCzIbLmNoYXQuYXBpLnB1Yi51c2VyLkdldF9SZXNwSAASMQoJdXNlcl9kYXRhGBQgASgLMhwuY2hhdC5hcGkucHViLnVzZXIuRGF0YV9SZXNwSAASNwoMdXNlcl9yZXNvbHZlGBggASgLMh8uY2hhdC5hcGkucHViLnVzZXIuUmVzb2x2ZV9SZXNwSAASOAoNdXNlcl9zZXRfbGFuZxgnIAEoCzIfLmNoYXQuYXBpLnB1Yi51c2VyLlNldExhbmdfUmVzcEgAEjsKDnJvc3Rlcl9tZW1iZXJzGAogASgLMiEuY2hhdC5hcGkucHViLnJvc3Rlci5NZW1iZXJzX1Jlc3BIABI/Cg5yb3N0ZXJfdGhyZWFkcxgVIAEoCzIhLmNoYXQuYXBpLnB1Yi5yb3N0ZXIuVGhyZWFkc19SZXNwQgIYAUgAEjkKDXJvc3Rlcl9jdXJzb3IYCyABKAsyIC5jaGF0LmFwaS5wdWIucm9zdGVyLkN1cnNvcl9SZXNwSAASNwoMcm9zdGVyX25vaXNlGCQgASgLMh8uY2hhdC5hcGkucHViLnJvc3Rlci5Ob2lzZV9SZXNwSAASQQoRaXRpbmVyYXJ5X3RocmVhZHMYISABKAsyJC5jaGF0LmFwaS5wdWIuaXRpbmVyYXJ5LlRocmVhZHNfUmVzcEgAEjsKDml0aW5lcmFyeV9idW1wGCIgASgLMiEuY2hhdC5hcGkucHViLml0aW5lcmFyeS5CdW1wX1Jlc3BIABJLChdpdGluZXJhcnlfbWFya19hbGxfcmVhZBgoIAEoCzIoLmNoYXQuYXBpLnB1Yi5pdGluZXJhcnkuTWFya0FsbFJlYWRfUmVzcEgAEjsKDnNlc3Npb25fZXZlbnRzGBYgASgLMiEuY2hhdC5hcGkucHViLnNlc3Npb24uRXZlbnRzX1Jlc3BIABJGChRjbGllbnRfZW5hYmxlZF9jaGVjaxgZIAEoCzImLmNoYXQuYXBpLnB1Yi5jbGllbnQuRW5hYmxlZENoZWNrX1Jlc3BIABI+ChBjbGllbnRfZG1fZXhpc3RzGBogASgLMiIuY2hhdC5hcGkucHViLmNsaWVudC5EbUV4aXN0c19SZXNwSAASPgoQY2xpZW50X2RtX2NyZWF0ZRgbIAEoCzIiLmNoYXQuYXBpLnB1Yi5jbGllbnQuRG1DcmVhdGVfUmVzcEgAEkAKEWNsaWVudF9kbV9kZXN0cm95GCMgASgLMiMuY2hhdC5hcGkucHViLmNsaWVudC5EbURlc3Ryb3lfUmVzcEgAEkQKE2NsaWVudF9ncm91cF9jcmVhdGUYHCABKAsyJS5jaGF0LmFwaS5wdWIuY2xpZW50Lkdyb3VwQ3JlYXRlX1Jlc3BIABI+ChBjbGllbnRfZ3JvdXBfYWRkGB0gASgLMiIuY2hhdC5hcGkucHViLmNsaWVudC5Hcm91cEFkZF9SZXNwSAASRAoTY2xpZW50X2dyb3VwX3JlbW92ZRgeIAEoCzIlLmNoYXQuYXBpLnB1Yi5jbGllbnQuR3JvdXBSZW1vdmVfUmVzcEgAEkAKEWNsaWVudF9ncm91cF9hdXRoGCUgASgLMiMuY2hhdC5hcGkucHViLmNsaWVudC5Hcm91cEF1dGhfUmVzcEgAEkIKEmNsaWVudF9ncm91cF9jbG9zZRgmIAEoCzIkLmNoYXQuYXBpLnB1Yi5jbGllbnQuR3JvdXBDbG9zZV9SZXNwSAASOQoLZGlhZ25vc3RpY3MYHyABKAsyIi5jaGF0LmFwaS5wdWIuUmVzcG9uc2UuRGlhZ25vc3RpY3NIARocCgtEaWFnbm9zdGljcxINCgVlcnJvchgBIAEoCUIKCghyZXNwb25zZUIWChRvcHRpb25hbF9kaWFnbm9zdGljc0oECAwQDUoECA0QDkoECA4QD0oECA8QECI0CgZQYWNrZXQSIAoFZXZlbnQYASABKAsyDy5jaGF0Lm9iai5FdmVudEgAQggKBnBhY2tldEIzWjFnaXRodWIuY29tL2xrd2QvbGt3ZC1wcm90by1nby9jaGF0L2FwaS9wdWIvY29tbW9uYgZwcm90bzM=");

            // Reading each dependency's Descriptor runs that class's static constructor first, so
            // the imported files are resolved before this one is cross-linked. The property-name
            // arrays must follow the field order of each message in the descriptor. The one-of
            // name arrays must do the same: one name for Request and for Packet, two for Response.
            // Response's nested-type array registers Diagnostics under it.
            descriptor = FileDescriptor.FromGeneratedCode(descriptorData,
                new FileDescriptor[]
                {
                    ErrorReflection.Descriptor,
                    global::Chat.Api.Pub.Service.ServiceReflection.Descriptor,
                    global::Chat.Api.Pub.Thread.ThreadReflection.Descriptor,
                    global::Chat.Api.Pub.Message.MessageReflection.Descriptor,
                    global::Chat.Api.Pub.User.UserReflection.Descriptor,
                    global::Chat.Api.Pub.Roster.RosterReflection.Descriptor,
                    global::Chat.Api.Pub.Itinerary.ItineraryReflection.Descriptor,
                    global::Chat.Api.Pub.Session.SessionReflection.Descriptor,
                    global::Chat.Api.Pub.Client.ClientReflection.Descriptor,
                    global::Chat.Obj.EventReflection.Descriptor,
                },
                new GeneratedClrTypeInfo(null, new GeneratedClrTypeInfo[]
                {
                    new GeneratedClrTypeInfo(typeof(Request), Request.Parser,
                        new[]
                        {
                            "Info", "Ping", "ThreadGet", "ThreadResolve", "ThreadSubscribe", "ThreadUnsubscribe",
                            "ThreadHistory", "ThreadData", "MessagePost", "MessageReplace", "MessageDelete",
                            "MessageSupplement", "MessageTyping", "UserGet", "UserData", "UserResolve", "UserSetLang",
                            "RosterMembers", "RosterThreads", "RosterCursor", "RosterNoise", "ItineraryThreads",
                            "ItineraryBump", "ItineraryMarkAllRead", "SessionEvents", "ClientEnabledCheck",
                            "ClientDmExists", "ClientDmCreate", "ClientDmDestroy", "ClientGroupCreate",
                            "ClientGroupAdd", "ClientGroupRemove", "ClientGroupAuth", "ClientGroupClose"
                        },
                        new[] { "Request" }, null, null),
                    new GeneratedClrTypeInfo(typeof(Response), Response.Parser,
                        new[]
                        {
                            "Error", "Info", "Ping", "ThreadGet", "ThreadResolve", "ThreadSubscribe",
                            "ThreadUnsubscribe", "ThreadHistory", "ThreadData", "MessagePost", "MessageReplace",
                            "MessageDelete", "MessageSupplement", "MessageTyping", "UserGet", "UserData",
                            "UserResolve", "UserSetLang", "RosterMembers", "RosterThreads", "RosterCursor",
                            "RosterNoise", "ItineraryThreads", "ItineraryBump", "ItineraryMarkAllRead",
                            "SessionEvents", "ClientEnabledCheck", "ClientDmExists", "ClientDmCreate",
                            "ClientDmDestroy", "ClientGroupCreate", "ClientGroupAdd", "ClientGroupRemove",
                            "ClientGroupAuth", "ClientGroupClose", "Diagnostics"
                        },
                        new[] { "Response", "OptionalDiagnostics" }, null,
                        new GeneratedClrTypeInfo[]
                        {
                            new GeneratedClrTypeInfo(typeof(Response.Types.Diagnostics),
                                Response.Types.Diagnostics.Parser, new[] { "Error" }, null, null, null)
                        }),
                    new GeneratedClrTypeInfo(typeof(Packet), Packet.Parser,
                        new[] { "Event" }, new[] { "Packet" }, null, null)
                }));
        }
    }

    /// <summary>
    /// A message whose only content is a one-of holding a Chat.Obj.Event. It supports copying,
    /// equality, hashing, JSON diagnostics and protobuf binary reading and writing.
    /// </summary>
    public sealed class Packet : IMessage<Packet>, IEquatable<Packet>, IDeepCloneable<Packet>
    {
        /// <summary>
        /// Shared factory-based parser. Each parse starts from a fresh empty Packet created by the
        /// lambda.
        /// </summary>
        private static readonly MessageParser<Packet> _parser = new MessageParser<Packet>(() => new Packet());

        // Field number for the "event" field.
        public const int EventFieldNumber = 1;

        /// <summary>
        /// Holds the value of whichever one-of case is active, and is null when the case is None.
        /// </summary>
        private object packet_;
        /// <summary>
        /// Tells which member packet_ holds. Any code that writes packet_ must also update this
        /// field, or the Event getter will return the wrong value.
        /// </summary>
        private PacketOneofCase packetCase_ = PacketOneofCase.None;

        [DebuggerNonUserCode]
        public static MessageParser<Packet> Parser
        {
            get { return _parser; }
        }

        [DebuggerNonUserCode]
        public static MessageDescriptor Descriptor
        {
            // Depends on Packet being at index 2 of the file's message types. This matches its
            // third position in the type info array of the static constructor. Reordering that
            // schema would shift the index.
            get { return CommonReflection.Descriptor.MessageTypes[2]; }
        }

        [DebuggerNonUserCode]
        MessageDescriptor IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [DebuggerNonUserCode]
        public Packet()
        {
        }

        [DebuggerNonUserCode]
        public Packet(Packet other) : this()
        {
            // A deep copy: Event is cloned rather than shared, so later changes to either packet's
            // Event do not affect the other. Passing a null other throws when PacketCase is read.
            switch (other.PacketCase)
            {
                case PacketOneofCase.Event:
                    Event = other.Event.Clone();
                    break;
            }
        }

        [DebuggerNonUserCode]
        public Packet Clone()
        {
            return new Packet(this);
        }

        [DebuggerNonUserCode]
        public global::Chat.Obj.Event Event
        {
            // Returns null whenever another case, or None, is active, even if packet_ happens to
            // hold an object.
            get { return packetCase_ == PacketOneofCase.Event ? (global::Chat.Obj.Event)packet_ : null; }
            set
            {
                // The value is stored before the case is chosen. Assigning null therefore both
                // clears packet_ and resets the case to None, which has the same effect as
                // ClearPacket.
                packet_ = value;
                packetCase_ = value == null ? PacketOneofCase.None : PacketOneofCase.Event;
            }
        }

        // Enum of possible cases for the "packet" oneof.
        public enum PacketOneofCase
        {
            /// <summary>
            /// None is the default state of a new Packet and the state after ClearPacket or setting
            /// Event to null.
            /// </summary>
            None = 0,
            Event = 1,
        }

        [DebuggerNonUserCode]
        public PacketOneofCase PacketCase
        {
            get { return packetCase_; }
        }

        [DebuggerNonUserCode]
        public void ClearPacket()
        {
            // The case and the stored value are reset together so that the Event getter cannot
            // return a stale object.
            packetCase_ = PacketOneofCase.None;
            packet_ = null;
        }

        [DebuggerNonUserCode]
        public override bool Equals(object other)
        {
            // A null argument, or an object of another type, becomes null through the as cast, and
            // Equals(Packet) then returns false.
            return Equals(other as Packet);
        }

        [DebuggerNonUserCode]
        public bool Equals(Packet other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Events are compared by value through their own Equals. Two packets that both have
            // case None compare equal, because both Event getters return null.
            if (!object.Equals(Event, other.Event)) return false;
            // This check covers case mismatches that the Event comparison alone might miss.
            if (PacketCase != other.PacketCase) return false;
            return true;
        }

        [DebuggerNonUserCode]
        public override int GetHashCode()
        {
            // An empty packet hashes to 1, since 1 ^ 0 is 1. A packet with an Event hashes to 1 ^
            // eventHash ^ 1, which equals eventHash. This keeps the result consistent with Equals.
            int hash = 1;
            if (packetCase_ == PacketOneofCase.Event) hash ^= Event.GetHashCode();
            hash ^= (int)packetCase_;
            return hash;
        }

        [DebuggerNonUserCode]
        public override string ToString()
        {
            // Produces the JSON form for debugging. It is not meant for parsing back.
            return JsonFormatter.ToDiagnosticString(this);
        }

        [DebuggerNonUserCode]
        public void WriteTo(CodedOutputStream output)
        {
            if (packetCase_ == PacketOneofCase.Event)
            {
                // Tag 10 is field number 1 shifted left by 3 and combined with wire type 2
                // (length-delimited): 1 << 3 | 2 = 10. Nothing is written when the case is None.
                output.WriteRawTag(10);
                output.WriteMessage(Event);
            }
        }

        [DebuggerNonUserCode]
        public int CalculateSize()
        {
            int size = 0;
            if (packetCase_ == PacketOneofCase.Event)
            {
                // One byte for tag 10 plus the length-prefixed message size. For example, an Event
                // whose body is 5 bytes gives a ComputeMessageSize of 6 (a 1-byte length plus 5),
                // so size becomes 7.
                size += 1 + CodedOutputStream.ComputeMessageSize(Event);
            }
            return size;
        }

        [DebuggerNonUserCode]
        public void MergeFrom(Packet other)
        {
            // Merging from null leaves this packet unchanged. The same holds when other has case
            // None, because the switch has no case for it.
            if (other == null)
            {
                return;
            }
            switch (other.PacketCase)
            {
                case PacketOneofCase.Event:
                {
                    // A fresh Event is built so that neither packet's existing Event object is
                    // changed in place. The current Event is merged in first and other's second,
                    // so other's set fields take precedence.
                    global::Chat.Obj.Event merged = new global::Chat.Obj.Event();
                    if (packetCase_ == PacketOneofCase.Event)
                    {
                        merged.MergeFrom(Event);
                    }
                    merged.MergeFrom(other.Event);
                    Event = merged;
                    break;
                }
            }
        }

        [DebuggerNonUserCode]
        public void MergeFrom(CodedInputStream input)
        {
            uint tag;
            // ReadTag returns 0 at the end of the input, which ends the loop. A packet can
            // therefore be merged from an empty stream and stay as it was.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        // Fields other than tag 10 are skipped and discarded. Packet keeps no
                        // unknown-field set, so they are not written back by WriteTo.
                        input.SkipLastField();
                        break;
                    case 10:
                    {
                        // If tag 10 appears more than once, each occurrence is merged into the
                        // Event already held rather than replacing it, following protobuf's rule
                        // for embedded messages.
                        global::Chat.Obj.Event subBuilder = new global::Chat.Obj.Event();
                        if (packetCase_ == PacketOneofCase.Event)
                        {
                            subBuilder.MergeFrom(Event);
                        }
                        input.ReadMessage(subBuilder);
                        // Assigning through the Event property also sets packetCase_ to Event,
                        // which keeps the one-of fields consistent.
                        Event = subBuilder;
                        break;
                    }
                }
            }
        }
    }
}
