/*
 * Holds the protobuf file descriptor for chat/obj/message.proto and builds it once, from an
 * embedded serialized descriptor, the first time the class is used. The static constructor decodes
 * the Base64 text into bytes. It then passes them to FileDescriptor.FromGeneratedCode together
 * with the roster file's descriptor, which this file depends on, and a tree of CLR type mappings.
 * The mappings cover Message and its nested Post, Replace, Delete, Supplement, Join, Leave, Skip,
 * Delayed, AuthChange and Attribute types. Each mapping must stay aligned with the encoded
 * descriptor.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using System;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Chat.Obj {

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static partial class MessageReflection {

    #region Descriptor
    /// <summary>File descriptor for chat/obj/message.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the descriptor built by the static constructor; the runtime runs that constructor
      // to completion before this getter first returns.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once, in the static constructor, and written nowhere else in this class.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first member access; if decoding or building throws, the type
    /// initializer failure makes every later use of this class throw as well.
    /// </summary>
    static MessageReflection() {
      // The serialized descriptor is split into string pieces only to keep lines short; Concat
      // joins them before Base64 decoding, so no single piece can be reordered or edited on its
      // own.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChZjaGF0L29iai9tZXNzYWdlLnByb3RvEghjaGF0Lm9iahoVY2hhdC9vYmov",
            "cm9zdGVyLnByb3RvIo4KCgdNZXNzYWdlEgsKA3RzbhgBIAEoBBImCgRwb3N0",
            "GAQgASgLMhYuY2hhdC5vYmouTWVzc2FnZS5Qb3N0SAASLAoHcmVwbGFjZRgF",
            "IAEoCzIZLmNoYXQub2JqLk1lc3NhZ2UuUmVwbGFjZUgAEioKBmRlbGV0ZRgG",
            "IAEoCzIYLmNoYXQub2JqLk1lc3NhZ2UuRGVsZXRlSAASMgoKc3VwcGxlbWVu",
            "dBgHIAEoCzIcLmNoYXQub2JqLk1lc3NhZ2UuU3VwcGxlbWVudEgAEiYKBGpv",
            "aW4YDSABKAsyFi5jaGF0Lm9iai5NZXNzYWdlLkpvaW5IABIoCgVsZWF2ZRgO",
            "IAEoCzIXLmNoYXQub2JqLk1lc3NhZ2UuTGVhdmVIABImCgRza2lwGA8gASgL",
            "MhYuY2hhdC5vYmouTWVzc2FnZS5Ta2lwSAASLAoHZGVsYXllZBgQIAEoCzIZ",
            "LmNoYXQub2JqLk1lc3NhZ2UuRGVsYXllZEgAEjMKC2F1dGhfY2hhbmdlGBIg",
            "ASgLMhwuY2hhdC5vYmouTWVzc2FnZS5BdXRoQ2hhbmdlSAAabQoEUG9zdBIP",
            "Cgd1c2VyX2lkGAEgASgJEgoKAmF0GAIgASgEEg8KB3BheWxvYWQYAyABKAwS",
            "IgoHdXBkYXRlcxgEIAMoCzIRLmNoYXQub2JqLk1lc3NhZ2USEwoLdHJhY2tp",
            "bmdfaWQYBSABKAkaXAoHUmVwbGFjZRIOCgZ0YXJnZXQYASABKAQSDwoHdXNl",
            "cl9pZBgCIAEoCRIKCgJhdBgDIAEoBBIPCgdwYXlsb2FkGAQgASgMEhMKC3Ry",
            "YWNraW5nX2lkGAUgASgJGkoKBkRlbGV0ZRIOCgZ0YXJnZXQYASABKAQSDwoH",
            "dXNlcl9pZBgCIAEoCRIKCgJhdBgDIAEoBBITCgt0cmFja2luZ19pZBgFIAEo",
            "CRpfCgpTdXBwbGVtZW50Eg4KBnRhcmdldBgBIAEoBBIPCgd1c2VyX2lkGAIg",
            "ASgJEgoKAmF0GAMgASgEEg8KB3BheWxvYWQYBCABKAwSEwoLdHJhY2tpbmdf",
            "aWQYBSABKAkalwEKBEpvaW4SDwoHdXNlcl9pZBgBIAEoCRIKCgJhdBgCIAEo",
            "BBIuCgRhdXRoGAMgASgOMh4uY2hhdC5vYmouUm9zdGVyVXNlci5BdXRoTGV2",
            "ZWxIABIXCg1vcmlnaW5hdG9yX2lkGAQgASgJSAFCDwoNb3B0aW9uYWxfYXV0",
            "aEIYChZvcHRpb25hbF9vcmlnaW5hdG9yX2lkGlcKBUxlYXZlEg8KB3VzZXJf",
            "aWQYASABKAkSCgoCYXQYAiABKAQSFwoNb3JpZ2luYXRvcl9pZBgDIAEoCUgA",
            "QhgKFm9wdGlvbmFsX29yaWdpbmF0b3JfaWQaFQoEU2tpcBINCgVjb3VudBgB",
            "IAEoBBokCgdEZWxheWVkEhMKC3RyYWNraW5nX2lkGAIgASgJSgQIARACGoMB",
            "CgpBdXRoQ2hhbmdlEiwKBGZyb20YASABKA4yHi5jaGF0Lm9iai5Sb3N0ZXJV",
            "c2VyLkF1dGhMZXZlbBIqCgJ0bxgCIAEoDjIeLmNoYXQub2JqLlJvc3RlclVz",
            "ZXIuQXV0aExldmVsEg8KB3VzZXJfaWQYAyABKAkSCgoCYXQYBCABKAQaKAoJ",
            "QXR0cmlidXRlEgwKBG5hbWUYASABKAkSDQoFdmFsdWUYAiABKAlCCQoHbWVz",
            "c2FnZUIoWiZnaXRodWIuY29tL2xrd2QvbGt3ZC1wcm90by1nby9jaGF0L29i",
            "amIGcHJvdG8z"));
      // Reading RosterReflection.Descriptor here forces the roster descriptor to be built first.
      // Property-name arrays are matched by position to the fields in the descriptor, and the
      // nested array to the nested message types, so moving an entry binds a name to the wrong
      // field. Join and Leave also list oneof names for their optional fields, following the
      // pattern RosterThread uses, and Message lists one oneof named Message.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Chat.Obj.RosterReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message), global::Chat.Obj.Message.Parser, new[]{ "Tsn", "Post", "Replace", "Delete", "Supplement", "Join", "Leave", "Skip", "Delayed", "AuthChange" }, new[]{ "Message" }, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.Post), global::Chat.Obj.Message.Types.Post.Parser, new[]{ "UserId", "At", "Payload", "Updates", "TrackingId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.Replace), global::Chat.Obj.Message.Types.Replace.Parser, new[]{ "Target", "UserId", "At", "Payload", "TrackingId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.Delete), global::Chat.Obj.Message.Types.Delete.Parser, new[]{ "Target", "UserId", "At", "TrackingId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.Supplement), global::Chat.Obj.Message.Types.Supplement.Parser, new[]{ "Target", "UserId", "At", "Payload", "TrackingId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.Join), global::Chat.Obj.Message.Types.Join.Parser, new[]{ "UserId", "At", "Auth", "OriginatorId" }, new[]{ "OptionalAuth", "OptionalOriginatorId" }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.Leave), global::Chat.Obj.Message.Types.Leave.Parser, new[]{ "UserId", "At", "OriginatorId" }, new[]{ "OptionalOriginatorId" }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.Skip), global::Chat.Obj.Message.Types.Skip.Parser, new[]{ "Count" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.Delayed), global::Chat.Obj.Message.Types.Delayed.Parser, new[]{ "TrackingId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.AuthChange), global::Chat.Obj.Message.Types.AuthChange.Parser, new[]{ "From", "To", "UserId", "At" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Message.Types.Attribute), global::Chat.Obj.Message.Types.Attribute.Parser, new[]{ "Name", "Value" }, null, null, null)})
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
