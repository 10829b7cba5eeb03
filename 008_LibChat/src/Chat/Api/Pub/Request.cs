#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Api.Pub {

  #region Messages
  /// <summary>
  /// Wrapper message that carries one request payload at a time, so a caller can send many kinds of
  /// request through a single message type. Its state is just two fields: the boxed payload in
  /// request_ and its discriminator in requestCase_. The code keeps them consistent: the payload is
  /// non-null exactly when the case is not None. Each public payload property is a typed view over
  /// that shared pair.
  /// </summary>
  public sealed class Request : pb::IMessage<Request>
  {
    /// <summary>
    /// Shared parser instance; the factory lambda builds a fresh, empty Request for each parse, and
    /// the parser then fills it through MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<Request> _parser = new pb::MessageParser<Request>(() => new Request());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Request> Parser { get { return _parser; } }

    /// <summary>
    /// Reflection descriptor for this message, used by JSON formatting and other reflection-based
    /// tools such as ToString below.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Request is looked up as entry 0 of the message types registered in CommonReflection's file
      // descriptor, so that descriptor's message order has to keep Request first for this to
      // resolve to the right type.
      get { return global::Chat.Api.Pub.CommonReflection.Descriptor.MessageTypes[0]; }
    }

    /// <summary>
    /// Explicit IMessage implementation that forwards to the static Descriptor, so code holding
    /// only an IMessage reference sees the same descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// An empty Request starts with requestCase_ at None and request_ null, so every payload getter
    /// returns null and WriteTo writes no bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Request() {
    }

    /// <summary>
    /// Deep-copy constructor: it reads only other's active case and clones that one payload, so the
    /// new Request never shares a sub-message with other. other must be non-null, because the first
    /// step reads other.RequestCase.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Request(Request other) : this() {
      // If other's case is None, no branch matches and the copy stays empty, as in the default
      // constructor.
      switch (other.RequestCase) {
        case RequestOneofCase.Info:
          // The payload's own Clone makes the deep copy, and assigning it through the property
          // also sets requestCase_ to the matching case.
          Info = other.Info.Clone();
          break;
        case RequestOneofCase.Ping:
          Ping = other.Ping.Clone();
          break;
        case RequestOneofCase.ThreadGet:
          ThreadGet = other.ThreadGet.Clone();
          break;
        case RequestOneofCase.ThreadResolve:
          ThreadResolve = other.ThreadResolve.Clone();
          break;
        case RequestOneofCase.ThreadSubscribe:
          ThreadSubscribe = other.ThreadSubscribe.Clone();
          break;
        case RequestOneofCase.ThreadUnsubscribe:
          ThreadUnsubscribe = other.ThreadUnsubscribe.Clone();
          break;
        case RequestOneofCase.ThreadHistory:
          ThreadHistory = other.ThreadHistory.Clone();
          break;
        case RequestOneofCase.ThreadData:
          ThreadData = other.ThreadData.Clone();
          break;
        case RequestOneofCase.MessagePost:
          MessagePost = other.MessagePost.Clone();
          break;
        case RequestOneofCase.MessageReplace:
          MessageReplace = other.MessageReplace.Clone();
          break;
        case RequestOneofCase.MessageDelete:
          MessageDelete = other.MessageDelete.Clone();
          break;
        case RequestOneofCase.MessageSupplement:
          MessageSupplement = other.MessageSupplement.Clone();
          break;
        case RequestOneofCase.MessageTyping:
          MessageTyping = other.MessageTyping.Clone();
          break;
        case RequestOneofCase.UserGet:
          UserGet = other.UserGet.Clone();
          break;
        case RequestOneofCase.UserData:
          UserData = other.UserData.Clone();
          break;
        case RequestOneofCase.UserResolve:
          UserResolve = other.UserResolve.Clone();
          break;
        case RequestOneofCase.UserSetLang:
          UserSetLang = other.UserSetLang.Clone();
          break;
        case RequestOneofCase.RosterMembers:
          // RosterMembers is copied like every other case, by its own Clone, so the copy owns an
          // independent sub-message.
          RosterMembers = other.RosterMembers.Clone();
          break;
        case RequestOneofCase.RosterThreads:
          RosterThreads = other.RosterThreads.Clone();
          break;
        case RequestOneofCase.RosterCursor:
          RosterCursor = other.RosterCursor.Clone();
          break;
        case RequestOneofCase.RosterNoise:
          // Copying stays correct only while this switch lists every enum case; a new payload
          // added without a branch here would leave the copy empty for that case.
          RosterNoise = other.RosterNoise.Clone();
          break;
        case RequestOneofCase.ItineraryThreads:
          ItineraryThreads = other.ItineraryThreads.Clone();
          break;
        case RequestOneofCase.ItineraryBump:
          ItineraryBump = other.ItineraryBump.Clone();
          break;
        case RequestOneofCase.ItineraryMarkAllRead:
          ItineraryMarkAllRead = other.ItineraryMarkAllRead.Clone();
          break;
        case RequestOneofCase.SessionEvents:
          SessionEvents = other.SessionEvents.Clone();
          break;
        case RequestOneofCase.ClientEnabledCheck:
          ClientEnabledCheck = other.ClientEnabledCheck.Clone();
          break;
        case RequestOneofCase.ClientDmExists:
          ClientDmExists = other.ClientDmExists.Clone();
          break;
        case RequestOneofCase.ClientDmCreate:
          ClientDmCreate = other.ClientDmCreate.Clone();
          break;
        case RequestOneofCase.ClientDmDestroy:
          ClientDmDestroy = other.ClientDmDestroy.Clone();
          break;
        case RequestOneofCase.ClientGroupCreate:
          ClientGroupCreate = other.ClientGroupCreate.Clone();
          break;
        case RequestOneofCase.ClientGroupAdd:
          ClientGroupAdd = other.ClientGroupAdd.Clone();
          break;
        case RequestOneofCase.ClientGroupRemove:
          ClientGroupRemove = other.ClientGroupRemove.Clone();
          break;
        case RequestOneofCase.ClientGroupAuth:
          ClientGroupAuth = other.ClientGroupAuth.Clone();
          break;
        case RequestOneofCase.ClientGroupClose:
          ClientGroupClose = other.ClientGroupClose.Clone();
          break;
      }

    }

    /// <summary>
    /// Returns a deep copy through the copy constructor; later changes to either Request or its
    /// payload do not affect the other.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Request Clone() {
      return new Request(this);
    }

    /// <summary>Field number for the "Info" field.</summary>
    public const int InfoFieldNumber = 16;
    /// <summary>
    /// Payload for field 16. Since its field number is above 15, its wire tag, (16 &lt;&lt; 3) | 2
    /// = 130, needs two varint bytes, 130 and 1, which is why CalculateSize adds 2 for it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Service.Info_Req Info {
      // The getter returns the payload only while the case says Info; for any other case it
      // returns null instead of trying a cast that would fail, so reading an inactive member is
      // always safe.
      get { return requestCase_ == RequestOneofCase.Info ? (global::Chat.Api.Pub.Service.Info_Req) request_ : null; }
      // Assigning a non-null value replaces whatever payload was active. Assigning null clears the
      // whole oneof, even when Info was not the active member: with Ping set, Info = null leaves
      // the Request empty.
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.Info;
      }
    }

    /// <summary>Field number for the "Ping" field.</summary>
    public const int PingFieldNumber = 17;
    /// <summary>
    /// Payload for field 17; tag (17 &lt;&lt; 3) | 2 = 138, written as the two bytes 138, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Service.Ping_Req Ping {
      get { return requestCase_ == RequestOneofCase.Ping ? (global::Chat.Api.Pub.Service.Ping_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.Ping;
      }
    }

    /// <summary>Field number for the "ThreadGet" field.</summary>
    public const int ThreadGetFieldNumber = 2;
    /// <summary>
    /// Payload for field 2; tag (2 &lt;&lt; 3) | 2 = 18 fits in one byte, so CalculateSize counts 1
    /// for the tag.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Get_Req ThreadGet {
      get { return requestCase_ == RequestOneofCase.ThreadGet ? (global::Chat.Api.Pub.Thread.Get_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ThreadGet;
      }
    }

    /// <summary>Field number for the "ThreadResolve" field.</summary>
    public const int ThreadResolveFieldNumber = 3;
    /// <summary>
    /// Payload for field 3; single-byte tag 26.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Resolve_Req ThreadResolve {
      get { return requestCase_ == RequestOneofCase.ThreadResolve ? (global::Chat.Api.Pub.Thread.Resolve_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ThreadResolve;
      }
    }

    /// <summary>Field number for the "ThreadSubscribe" field.</summary>
    public const int ThreadSubscribeFieldNumber = 4;
    /// <summary>
    /// Payload for field 4; single-byte tag 34.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Subscribe_Req ThreadSubscribe {
      get { return requestCase_ == RequestOneofCase.ThreadSubscribe ? (global::Chat.Api.Pub.Thread.Subscribe_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ThreadSubscribe;
      }
    }

    /// <summary>Field number for the "ThreadUnsubscribe" field.</summary>
    public const int ThreadUnsubscribeFieldNumber = 5;
    /// <summary>
    /// Payload for field 5; single-byte tag 42.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Unsubscribe_Req ThreadUnsubscribe {
      get { return requestCase_ == RequestOneofCase.ThreadUnsubscribe ? (global::Chat.Api.Pub.Thread.Unsubscribe_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ThreadUnsubscribe;
      }
    }

    /// <summary>Field number for the "ThreadHistory" field.</summary>
    public const int ThreadHistoryFieldNumber = 18;
    /// <summary>
    /// Payload for field 18; tag 146, written as 146, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.History_Req ThreadHistory {
      get { return requestCase_ == RequestOneofCase.ThreadHistory ? (global::Chat.Api.Pub.Thread.History_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ThreadHistory;
      }
    }

    /// <summary>Field number for the "ThreadData" field.</summary>
    public const int ThreadDataFieldNumber = 32;
    /// <summary>
    /// Payload for field 32; tag (32 &lt;&lt; 3) | 2 = 258, whose varint bytes are 258 &amp; 127 =
    /// 2 with the continuation bit set (130), then 258 &gt;&gt; 7 = 2, giving 130, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Data_Req ThreadData {
      get { return requestCase_ == RequestOneofCase.ThreadData ? (global::Chat.Api.Pub.Thread.Data_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ThreadData;
      }
    }

    /// <summary>Field number for the "MessagePost" field.</summary>
    public const int MessagePostFieldNumber = 6;
    /// <summary>
    /// Payload for field 6; single-byte tag 50.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Post_Req MessagePost {
      get { return requestCase_ == RequestOneofCase.MessagePost ? (global::Chat.Api.Pub.Message.Post_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.MessagePost;
      }
    }

    /// <summary>Field number for the "MessageReplace" field.</summary>
    public const int MessageReplaceFieldNumber = 19;
    /// <summary>
    /// Payload for field 19; tag 154, written as 154, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Replace_Req MessageReplace {
      get { return requestCase_ == RequestOneofCase.MessageReplace ? (global::Chat.Api.Pub.Message.Replace_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.MessageReplace;
      }
    }

    /// <summary>Field number for the "MessageDelete" field.</summary>
    public const int MessageDeleteFieldNumber = 23;
    /// <summary>
    /// Payload for field 23; tag 186, written as 186, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Delete_Req MessageDelete {
      get { return requestCase_ == RequestOneofCase.MessageDelete ? (global::Chat.Api.Pub.Message.Delete_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.MessageDelete;
      }
    }

    /// <summary>Field number for the "MessageSupplement" field.</summary>
    public const int MessageSupplementFieldNumber = 7;
    /// <summary>
    /// Payload for field 7; single-byte tag 58.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Supplement_Req MessageSupplement {
      get { return requestCase_ == RequestOneofCase.MessageSupplement ? (global::Chat.Api.Pub.Message.Supplement_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.MessageSupplement;
      }
    }

    /// <summary>Field number for the "MessageTyping" field.</summary>
    public const int MessageTypingFieldNumber = 8;
    /// <summary>
    /// Payload for field 8; single-byte tag 66.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Typing_Req MessageTyping {
      get { return requestCase_ == RequestOneofCase.MessageTyping ? (global::Chat.Api.Pub.Message.Typing_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.MessageTyping;
      }
    }

    /// <summary>Field number for the "UserGet" field.</summary>
    public const int UserGetFieldNumber = 9;
    /// <summary>
    /// Payload for field 9; single-byte tag 74.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.User.Get_Req UserGet {
      get { return requestCase_ == RequestOneofCase.UserGet ? (global::Chat.Api.Pub.User.Get_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.UserGet;
      }
    }

    /// <summary>Field number for the "UserData" field.</summary>
    public const int UserDataFieldNumber = 20;
    /// <summary>
    /// Payload for field 20; tag 162, written as 162, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.User.Data_Req UserData {
      get { return requestCase_ == RequestOneofCase.UserData ? (global::Chat.Api.Pub.User.Data_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.UserData;
      }
    }

    /// <summary>Field number for the "UserResolve" field.</summary>
    public const int UserResolveFieldNumber = 24;
    /// <summary>
    /// Payload for field 24; tag 194, written as 194, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.User.Resolve_Req UserResolve {
      get { return requestCase_ == RequestOneofCase.UserResolve ? (global::Chat.Api.Pub.User.Resolve_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.UserResolve;
      }
    }

    /// <summary>Field number for the "UserSetLang" field.</summary>
    public const int UserSetLangFieldNumber = 39;
    /// <summary>
    /// Payload for field 39, the highest field number in the oneof; tag 314, written as 186, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.User.SetLang_Req UserSetLang {
      get { return requestCase_ == RequestOneofCase.UserSetLang ? (global::Chat.Api.Pub.User.SetLang_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.UserSetLang;
      }
    }

    /// <summary>Field number for the "RosterMembers" field.</summary>
    public const int RosterMembersFieldNumber = 10;
    /// <summary>
    /// Payload for field 10; single-byte tag 82.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Roster.Members_Req RosterMembers {
      get { return requestCase_ == RequestOneofCase.RosterMembers ? (global::Chat.Api.Pub.Roster.Members_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.RosterMembers;
      }
    }

    /// <summary>Field number for the "RosterThreads" field.</summary>
    public const int RosterThreadsFieldNumber = 21;
    /// <summary>
    /// Payload for field 21, tag 170 written as 170, 1. The property is marked obsolete, yet this
    /// class still copies, compares, hashes, writes and reads it like any other member, so encoded
    /// messages carrying it keep round-tripping.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.ObsoleteAttribute]
    public global::Chat.Api.Pub.Roster.Threads_Req RosterThreads {
      get { return requestCase_ == RequestOneofCase.RosterThreads ? (global::Chat.Api.Pub.Roster.Threads_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.RosterThreads;
      }
    }

    /// <summary>Field number for the "RosterCursor" field.</summary>
    public const int RosterCursorFieldNumber = 11;
    /// <summary>
    /// Payload for field 11; single-byte tag 90, the largest tag in this message that fits in one
    /// byte.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Roster.Cursor_Req RosterCursor {
      get { return requestCase_ == RequestOneofCase.RosterCursor ? (global::Chat.Api.Pub.Roster.Cursor_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.RosterCursor;
      }
    }

    /// <summary>Field number for the "RosterNoise" field.</summary>
    public const int RosterNoiseFieldNumber = 36;
    /// <summary>
    /// Payload for field 36; tag 290, written as 162, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Roster.Noise_Req RosterNoise {
      get { return requestCase_ == RequestOneofCase.RosterNoise ? (global::Chat.Api.Pub.Roster.Noise_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.RosterNoise;
      }
    }

    /// <summary>Field number for the "ItineraryThreads" field.</summary>
    public const int ItineraryThreadsFieldNumber = 33;
    /// <summary>
    /// Payload for field 33; tag 266, written as 138, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Itinerary.Threads_Req ItineraryThreads {
      get { return requestCase_ == RequestOneofCase.ItineraryThreads ? (global::Chat.Api.Pub.Itinerary.Threads_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ItineraryThreads;
      }
    }

    /// <summary>Field number for the "ItineraryBump" field.</summary>
    public const int ItineraryBumpFieldNumber = 34;
    /// <summary>
    /// Payload for field 34; tag 274, written as 146, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Itinerary.Bump_Req ItineraryBump {
      get { return requestCase_ == RequestOneofCase.ItineraryBump ? (global::Chat.Api.Pub.Itinerary.Bump_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ItineraryBump;
      }
    }

    /// <summary>Field number for the "ItineraryMarkAllRead" field.</summary>
    public const int ItineraryMarkAllReadFieldNumber = 40;
    /// <summary>
    /// Payload for field 40; tag 322, written as 194, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Itinerary.MarkAllRead_Req ItineraryMarkAllRead {
      get { return requestCase_ == RequestOneofCase.ItineraryMarkAllRead ? (global::Chat.Api.Pub.Itinerary.MarkAllRead_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ItineraryMarkAllRead;
      }
    }

    /// <summary>Field number for the "SessionEvents" field.</summary>
    public const int SessionEventsFieldNumber = 22;
    /// <summary>
    /// Payload for field 22; tag 178, written as 178, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Session.Events_Req SessionEvents {
      get { return requestCase_ == RequestOneofCase.SessionEvents ? (global::Chat.Api.Pub.Session.Events_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.SessionEvents;
      }
    }

    /// <summary>Field number for the "ClientEnabledCheck" field.</summary>
    public const int ClientEnabledCheckFieldNumber = 25;
    /// <summary>
    /// Payload for field 25; tag 202, written as 202, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.EnabledCheck_Req ClientEnabledCheck {
      get { return requestCase_ == RequestOneofCase.ClientEnabledCheck ? (global::Chat.Api.Pub.Client.EnabledCheck_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ClientEnabledCheck;
      }
    }

    /// <summary>Field number for the "ClientDmExists" field.</summary>
    public const int ClientDmExistsFieldNumber = 26;
    /// <summary>
    /// Payload for field 26; tag 210, written as 210, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.DmExists_Req ClientDmExists {
      get { return requestCase_ == RequestOneofCase.ClientDmExists ? (global::Chat.Api.Pub.Client.DmExists_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ClientDmExists;
      }
    }

    /// <summary>Field number for the "ClientDmCreate" field.</summary>
    public const int ClientDmCreateFieldNumber = 27;
    /// <summary>
    /// Payload for field 27; tag 218, written as 218, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.DmCreate_Req ClientDmCreate {
      get { return requestCase_ == RequestOneofCase.ClientDmCreate ? (global::Chat.Api.Pub.Client.DmCreate_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ClientDmCreate;
      }
    }

    /// <summary>Field number for the "ClientDmDestroy" field.</summary>
    public const int ClientDmDestroyFieldNumber = 35;
    /// <summary>
    /// Payload for field 35; tag 282, written as 154, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.DmDestroy_Req ClientDmDestroy {
      get { return requestCase_ == RequestOneofCase.ClientDmDestroy ? (global::Chat.Api.Pub.Client.DmDestroy_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ClientDmDestroy;
      }
    }

    /// <summary>Field number for the "ClientGroupCreate" field.</summary>
    public const int ClientGroupCreateFieldNumber = 28;
    /// <summary>
    /// Payload for field 28; tag 226, written as 226, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupCreate_Req ClientGroupCreate {
      get { return requestCase_ == RequestOneofCase.ClientGroupCreate ? (global::Chat.Api.Pub.Client.GroupCreate_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ClientGroupCreate;
      }
    }

    /// <summary>Field number for the "ClientGroupAdd" field.</summary>
    public const int ClientGroupAddFieldNumber = 29;
    /// <summary>
    /// Payload for field 29; tag 234, written as 234, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupAdd_Req ClientGroupAdd {
      get { return requestCase_ == RequestOneofCase.ClientGroupAdd ? (global::Chat.Api.Pub.Client.GroupAdd_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ClientGroupAdd;
      }
    }

    /// <summary>Field number for the "ClientGroupRemove" field.</summary>
    public const int ClientGroupRemoveFieldNumber = 30;
    /// <summary>
    /// Payload for field 30; tag 242, written as 242, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupRemove_Req ClientGroupRemove {
      get { return requestCase_ == RequestOneofCase.ClientGroupRemove ? (global::Chat.Api.Pub.Client.GroupRemove_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ClientGroupRemove;
      }
    }

    /// <summary>Field number for the "ClientGroupAuth" field.</summary>
    public const int ClientGroupAuthFieldNumber = 37;
    /// <summary>
    /// Payload for field 37; tag 298, written as 170, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupAuth_Req ClientGroupAuth {
      get { return requestCase_ == RequestOneofCase.ClientGroupAuth ? (global::Chat.Api.Pub.Client.GroupAuth_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ClientGroupAuth;
      }
    }

    /// <summary>Field number for the "ClientGroupClose" field.</summary>
    public const int ClientGroupCloseFieldNumber = 38;
    /// <summary>
    /// Payload for field 38; tag 306, written as 178, 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupClose_Req ClientGroupClose {
      get { return requestCase_ == RequestOneofCase.ClientGroupClose ? (global::Chat.Api.Pub.Client.GroupClose_Req) request_ : null; }
      set {
        request_ = value;
        requestCase_ = value == null ? RequestOneofCase.None : RequestOneofCase.ClientGroupClose;
      }
    }

    /// <summary>
    /// Storage for the active payload, typed as object so one slot can hold any of the 34 payload
    /// types. It is written only by the property setters and ClearRequest, and read only through
    /// getters that check requestCase_ first.
    /// </summary>
    private object request_;
    /// <summary>Enum of possible cases for the "RequestBody" oneof.</summary>
    public enum RequestOneofCase {
      /// <summary>
      /// None means no payload is set. Every other value equals the protobuf field number of its
      /// member, so (int)requestCase_ is that field number; GetHashCode mixes it in directly.
      /// </summary>
      None = 0,
      Info = 16,
      Ping = 17,
      /// <summary>
      /// Enum members follow the property order, not numeric order, so code must not assume a case
      /// with a larger value was declared later or appears later on the wire.
      /// </summary>
      ThreadGet = 2,
      ThreadResolve = 3,
      ThreadSubscribe = 4,
      ThreadUnsubscribe = 5,
      ThreadHistory = 18,
      ThreadData = 32,
      MessagePost = 6,
      MessageReplace = 19,
      MessageDelete = 23,
      MessageSupplement = 7,
      MessageTyping = 8,
      UserGet = 9,
      UserData = 20,
      UserResolve = 24,
      UserSetLang = 39,
      RosterMembers = 10,
      RosterThreads = 21,
      RosterCursor = 11,
      RosterNoise = 36,
      ItineraryThreads = 33,
      ItineraryBump = 34,
      ItineraryMarkAllRead = 40,
      SessionEvents = 22,
      ClientEnabledCheck = 25,
      ClientDmExists = 26,
      ClientDmCreate = 27,
      ClientDmDestroy = 35,
      ClientGroupCreate = 28,
      ClientGroupAdd = 29,
      ClientGroupRemove = 30,
      ClientGroupAuth = 37,
      ClientGroupClose = 38,
    }
    /// <summary>
    /// Discriminator for request_; it starts at None and changes only through a setter or
    /// ClearRequest, which always update request_ in the same step.
    /// </summary>
    private RequestOneofCase requestCase_ = RequestOneofCase.None;
    /// <summary>
    /// Read-only view of the active case, so callers can switch on the payload kind without testing
    /// each property for null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RequestOneofCase RequestCase {
      get { return requestCase_; }
    }

    /// <summary>
    /// Resets both fields together so no stale payload stays behind; afterwards Equals treats the
    /// Request as equal to a new empty one.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearRequest() {
      requestCase_ = RequestOneofCase.None;
      request_ = null;
    }

    /// <summary>
    /// Object-level override; any argument that is not a Request becomes null through the as cast
    /// and so compares unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Request);
    }

    /// <summary>
    /// Value equality: two Requests are equal when they hold the same case and their active
    /// payloads are equal by the payload types' own Equals.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Request other) {
      // A null argument is never equal, since this instance exists.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // The same instance is equal to itself, which skips comparing all 34 members.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each member getter returns null unless its case is active, and object.Equals(null, null)
      // is true, so inactive members pass; only the active member's payloads decide. Example: one
      // Request holding Info and the other holding Ping fail here, because Info against null is
      // false.
      if (!object.Equals(Info, other.Info)) return false;
      if (!object.Equals(Ping, other.Ping)) return false;
      if (!object.Equals(ThreadGet, other.ThreadGet)) return false;
      if (!object.Equals(ThreadResolve, other.ThreadResolve)) return false;
      if (!object.Equals(ThreadSubscribe, other.ThreadSubscribe)) return false;
      if (!object.Equals(ThreadUnsubscribe, other.ThreadUnsubscribe)) return false;
      if (!object.Equals(ThreadHistory, other.ThreadHistory)) return false;
      if (!object.Equals(ThreadData, other.ThreadData)) return false;
      if (!object.Equals(MessagePost, other.MessagePost)) return false;
      if (!object.Equals(MessageReplace, other.MessageReplace)) return false;
      if (!object.Equals(MessageDelete, other.MessageDelete)) return false;
      if (!object.Equals(MessageSupplement, other.MessageSupplement)) return false;
      if (!object.Equals(MessageTyping, other.MessageTyping)) return false;
      if (!object.Equals(UserGet, other.UserGet)) return false;
      if (!object.Equals(UserData, other.UserData)) return false;
      if (!object.Equals(UserResolve, other.UserResolve)) return false;
      if (!object.Equals(UserSetLang, other.UserSetLang)) return false;
      if (!object.Equals(RosterMembers, other.RosterMembers)) return false;
      if (!object.Equals(RosterThreads, other.RosterThreads)) return false;
      if (!object.Equals(RosterCursor, other.RosterCursor)) return false;
      if (!object.Equals(RosterNoise, other.RosterNoise)) return false;
      if (!object.Equals(ItineraryThreads, other.ItineraryThreads)) return false;
      if (!object.Equals(ItineraryBump, other.ItineraryBump)) return false;
      if (!object.Equals(ItineraryMarkAllRead, other.ItineraryMarkAllRead)) return false;
      if (!object.Equals(SessionEvents, other.SessionEvents)) return false;
      if (!object.Equals(ClientEnabledCheck, other.ClientEnabledCheck)) return false;
      if (!object.Equals(ClientDmExists, other.ClientDmExists)) return false;
      if (!object.Equals(ClientDmCreate, other.ClientDmCreate)) return false;
      if (!object.Equals(ClientDmDestroy, other.ClientDmDestroy)) return false;
      if (!object.Equals(ClientGroupCreate, other.ClientGroupCreate)) return false;
      if (!object.Equals(ClientGroupAdd, other.ClientGroupAdd)) return false;
      if (!object.Equals(ClientGroupRemove, other.ClientGroupRemove)) return false;
      if (!object.Equals(ClientGroupAuth, other.ClientGroupAuth)) return false;
      if (!object.Equals(ClientGroupClose, other.ClientGroupClose)) return false;
      // The case itself must match too, so the result depends on both the payload kind and its
      // contents.
      if (RequestCase != other.RequestCase) return false;
      return true;
    }

    /// <summary>
    /// Hash consistent with Equals: it combines only the active payload's hash with the case
    /// number, so equal Requests hash the same.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Start value 1. An empty Request gets 1 ^ 0 = 1, because no payload line runs and None is
      // 0.
      int hash = 1;
      // At most one of these lines runs, because requestCase_ holds a single value; the getter on
      // the right cannot be null here, since a non-None case always has a payload.
      if (requestCase_ == RequestOneofCase.Info) hash ^= Info.GetHashCode();
      if (requestCase_ == RequestOneofCase.Ping) hash ^= Ping.GetHashCode();
      if (requestCase_ == RequestOneofCase.ThreadGet) hash ^= ThreadGet.GetHashCode();
      if (requestCase_ == RequestOneofCase.ThreadResolve) hash ^= ThreadResolve.GetHashCode();
      if (requestCase_ == RequestOneofCase.ThreadSubscribe) hash ^= ThreadSubscribe.GetHashCode();
      if (requestCase_ == RequestOneofCase.ThreadUnsubscribe) hash ^= ThreadUnsubscribe.GetHashCode();
      if (requestCase_ == RequestOneofCase.ThreadHistory) hash ^= ThreadHistory.GetHashCode();
      if (requestCase_ == RequestOneofCase.ThreadData) hash ^= ThreadData.GetHashCode();
      if (requestCase_ == RequestOneofCase.MessagePost) hash ^= MessagePost.GetHashCode();
      if (requestCase_ == RequestOneofCase.MessageReplace) hash ^= MessageReplace.GetHashCode();
      if (requestCase_ == RequestOneofCase.MessageDelete) hash ^= MessageDelete.GetHashCode();
      if (requestCase_ == RequestOneofCase.MessageSupplement) hash ^= MessageSupplement.GetHashCode();
      if (requestCase_ == RequestOneofCase.MessageTyping) hash ^= MessageTyping.GetHashCode();
      if (requestCase_ == RequestOneofCase.UserGet) hash ^= UserGet.GetHashCode();
      if (requestCase_ == RequestOneofCase.UserData) hash ^= UserData.GetHashCode();
      if (requestCase_ == RequestOneofCase.UserResolve) hash ^= UserResolve.GetHashCode();
      if (requestCase_ == RequestOneofCase.UserSetLang) hash ^= UserSetLang.GetHashCode();
      if (requestCase_ == RequestOneofCase.RosterMembers) hash ^= RosterMembers.GetHashCode();
      if (requestCase_ == RequestOneofCase.RosterThreads) hash ^= RosterThreads.GetHashCode();
      if (requestCase_ == RequestOneofCase.RosterCursor) hash ^= RosterCursor.GetHashCode();
      if (requestCase_ == RequestOneofCase.RosterNoise) hash ^= RosterNoise.GetHashCode();
      if (requestCase_ == RequestOneofCase.ItineraryThreads) hash ^= ItineraryThreads.GetHashCode();
      if (requestCase_ == RequestOneofCase.ItineraryBump) hash ^= ItineraryBump.GetHashCode();
      if (requestCase_ == RequestOneofCase.ItineraryMarkAllRead) hash ^= ItineraryMarkAllRead.GetHashCode();
      if (requestCase_ == RequestOneofCase.SessionEvents) hash ^= SessionEvents.GetHashCode();
      if (requestCase_ == RequestOneofCase.ClientEnabledCheck) hash ^= ClientEnabledCheck.GetHashCode();
      if (requestCase_ == RequestOneofCase.ClientDmExists) hash ^= ClientDmExists.GetHashCode();
      if (requestCase_ == RequestOneofCase.ClientDmCreate) hash ^= ClientDmCreate.GetHashCode();
      if (requestCase_ == RequestOneofCase.ClientDmDestroy) hash ^= ClientDmDestroy.GetHashCode();
      if (requestCase_ == RequestOneofCase.ClientGroupCreate) hash ^= ClientGroupCreate.GetHashCode();
      if (requestCase_ == RequestOneofCase.ClientGroupAdd) hash ^= ClientGroupAdd.GetHashCode();
      if (requestCase_ == RequestOneofCase.ClientGroupRemove) hash ^= ClientGroupRemove.GetHashCode();
      if (requestCase_ == RequestOneofCase.ClientGroupAuth) hash ^= ClientGroupAuth.GetHashCode();
      if (requestCase_ == RequestOneofCase.ClientGroupClose) hash ^= ClientGroupClose.GetHashCode();
      // Mixing in the case number separates payload kinds whose contents hash alike. Example: a
      // ThreadGet payload with hash h gives 1 ^ h ^ 2, while a ThreadResolve payload with the same
      // hash gives 1 ^ h ^ 3.
      hash ^= (int) requestCase_;
      return hash;
    }

    /// <summary>
    /// Renders the message as JSON text through the library's diagnostic formatter, using the
    /// Descriptor above.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Serializes the active payload as one length-delimited field: a tag, then the payload's
    /// length and bytes through WriteMessage. With case None no branch runs and nothing is written,
    /// which matches CalculateSize returning 0.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // The branches are ordered by ascending field number (2, 3, 4, … 40), but since only one can
      // match, the order does not change the output.
      if (requestCase_ == RequestOneofCase.ThreadGet) {
        // Raw tag 18 is field 2 with wire type 2; WriteRawTag emits these bytes as given, so they
        // must stay in step with the field number and with the case 18 label in MergeFrom.
        output.WriteRawTag(18);
        output.WriteMessage(ThreadGet);
      }
      if (requestCase_ == RequestOneofCase.ThreadResolve) {
        output.WriteRawTag(26);
        output.WriteMessage(ThreadResolve);
      }
      if (requestCase_ == RequestOneofCase.ThreadSubscribe) {
        output.WriteRawTag(34);
        output.WriteMessage(ThreadSubscribe);
      }
      if (requestCase_ == RequestOneofCase.ThreadUnsubscribe) {
        output.WriteRawTag(42);
        output.WriteMessage(ThreadUnsubscribe);
      }
      if (requestCase_ == RequestOneofCase.MessagePost) {
        output.WriteRawTag(50);
        output.WriteMessage(MessagePost);
      }
      if (requestCase_ == RequestOneofCase.MessageSupplement) {
        output.WriteRawTag(58);
        output.WriteMessage(MessageSupplement);
      }
      if (requestCase_ == RequestOneofCase.MessageTyping) {
        output.WriteRawTag(66);
        output.WriteMessage(MessageTyping);
      }
      if (requestCase_ == RequestOneofCase.UserGet) {
        output.WriteRawTag(74);
        output.WriteMessage(UserGet);
      }
      if (requestCase_ == RequestOneofCase.RosterMembers) {
        output.WriteRawTag(82);
        output.WriteMessage(RosterMembers);
      }
      if (requestCase_ == RequestOneofCase.RosterCursor) {
        output.WriteRawTag(90);
        output.WriteMessage(RosterCursor);
      }
      // From field 16 on, the tag takes two bytes; 130, 1 decodes to 2 + 1 × 128 = 130, which is
      // (16 << 3) | 2.
      if (requestCase_ == RequestOneofCase.Info) {
        output.WriteRawTag(130, 1);
        output.WriteMessage(Info);
      }
      if (requestCase_ == RequestOneofCase.Ping) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(Ping);
      }
      if (requestCase_ == RequestOneofCase.ThreadHistory) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(ThreadHistory);
      }
      if (requestCase_ == RequestOneofCase.MessageReplace) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(MessageReplace);
      }
      if (requestCase_ == RequestOneofCase.UserData) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(UserData);
      }
      if (requestCase_ == RequestOneofCase.RosterThreads) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(RosterThreads);
      }
      if (requestCase_ == RequestOneofCase.SessionEvents) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(SessionEvents);
      }
      if (requestCase_ == RequestOneofCase.MessageDelete) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(MessageDelete);
      }
      if (requestCase_ == RequestOneofCase.UserResolve) {
        output.WriteRawTag(194, 1);
        output.WriteMessage(UserResolve);
      }
      if (requestCase_ == RequestOneofCase.ClientEnabledCheck) {
        output.WriteRawTag(202, 1);
        output.WriteMessage(ClientEnabledCheck);
      }
      if (requestCase_ == RequestOneofCase.ClientDmExists) {
        output.WriteRawTag(210, 1);
        output.WriteMessage(ClientDmExists);
      }
      if (requestCase_ == RequestOneofCase.ClientDmCreate) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(ClientDmCreate);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupCreate) {
        output.WriteRawTag(226, 1);
        output.WriteMessage(ClientGroupCreate);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupAdd) {
        output.WriteRawTag(234, 1);
        output.WriteMessage(ClientGroupAdd);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupRemove) {
        output.WriteRawTag(242, 1);
        output.WriteMessage(ClientGroupRemove);
      }
      // Field 32 starts the range whose second tag byte is 2: 130, 2 decodes to 2 + 2 × 128 = 258,
      // which is (32 << 3) | 2.
      if (requestCase_ == RequestOneofCase.ThreadData) {
        output.WriteRawTag(130, 2);
        output.WriteMessage(ThreadData);
      }
      if (requestCase_ == RequestOneofCase.ItineraryThreads) {
        output.WriteRawTag(138, 2);
        output.WriteMessage(ItineraryThreads);
      }
      if (requestCase_ == RequestOneofCase.ItineraryBump) {
        output.WriteRawTag(146, 2);
        output.WriteMessage(ItineraryBump);
      }
      if (requestCase_ == RequestOneofCase.ClientDmDestroy) {
        output.WriteRawTag(154, 2);
        output.WriteMessage(ClientDmDestroy);
      }
      if (requestCase_ == RequestOneofCase.RosterNoise) {
        output.WriteRawTag(162, 2);
        output.WriteMessage(RosterNoise);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupAuth) {
        output.WriteRawTag(170, 2);
        output.WriteMessage(ClientGroupAuth);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupClose) {
        output.WriteRawTag(178, 2);
        output.WriteMessage(ClientGroupClose);
      }
      if (requestCase_ == RequestOneofCase.UserSetLang) {
        output.WriteRawTag(186, 2);
        output.WriteMessage(UserSetLang);
      }
      // Last branch, for field 40 (tag 322, bytes 194, 2); no field in this message is written
      // after it.
      if (requestCase_ == RequestOneofCase.ItineraryMarkAllRead) {
        output.WriteRawTag(194, 2);
        output.WriteMessage(ItineraryMarkAllRead);
      }
    }

    /// <summary>
    /// Returns exactly the number of bytes WriteTo will emit, so callers can size a buffer before
    /// writing.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Stays 0 for an empty Request, because every branch below needs a matching case.
      int size = 0;
      // The constant counts tag bytes: 2 for fields 16 through 40, whose tags are 128 or more, and
      // 1 for fields 2 through 11. ComputeMessageSize adds the varint length prefix and the
      // payload's own size; for example, a 5-byte Info payload gives 2 + (1 + 5) = 8.
      if (requestCase_ == RequestOneofCase.Info) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Info);
      }
      if (requestCase_ == RequestOneofCase.Ping) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Ping);
      }
      // Field 2 has the one-byte tag 18, so only 1 is added before the length-prefixed payload
      // size.
      if (requestCase_ == RequestOneofCase.ThreadGet) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ThreadGet);
      }
      if (requestCase_ == RequestOneofCase.ThreadResolve) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ThreadResolve);
      }
      if (requestCase_ == RequestOneofCase.ThreadSubscribe) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ThreadSubscribe);
      }
      if (requestCase_ == RequestOneofCase.ThreadUnsubscribe) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ThreadUnsubscribe);
      }
      if (requestCase_ == RequestOneofCase.ThreadHistory) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ThreadHistory);
      }
      // Field 32's tag is 258, above 127, so it costs 2 bytes as well; any change to a field
      // number has to keep this constant in step with the raw tag bytes in WriteTo.
      if (requestCase_ == RequestOneofCase.ThreadData) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ThreadData);
      }
      if (requestCase_ == RequestOneofCase.MessagePost) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MessagePost);
      }
      if (requestCase_ == RequestOneofCase.MessageReplace) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MessageReplace);
      }
      if (requestCase_ == RequestOneofCase.MessageDelete) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MessageDelete);
      }
      if (requestCase_ == RequestOneofCase.MessageSupplement) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MessageSupplement);
      }
      if (requestCase_ == RequestOneofCase.MessageTyping) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MessageTyping);
      }
      if (requestCase_ == RequestOneofCase.UserGet) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UserGet);
      }
      if (requestCase_ == RequestOneofCase.UserData) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UserData);
      }
      if (requestCase_ == RequestOneofCase.UserResolve) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UserResolve);
      }
      if (requestCase_ == RequestOneofCase.UserSetLang) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UserSetLang);
      }
      if (requestCase_ == RequestOneofCase.RosterMembers) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RosterMembers);
      }
      if (requestCase_ == RequestOneofCase.RosterThreads) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RosterThreads);
      }
      if (requestCase_ == RequestOneofCase.RosterCursor) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RosterCursor);
      }
      if (requestCase_ == RequestOneofCase.RosterNoise) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RosterNoise);
      }
      if (requestCase_ == RequestOneofCase.ItineraryThreads) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ItineraryThreads);
      }
      if (requestCase_ == RequestOneofCase.ItineraryBump) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ItineraryBump);
      }
      if (requestCase_ == RequestOneofCase.ItineraryMarkAllRead) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ItineraryMarkAllRead);
      }
      if (requestCase_ == RequestOneofCase.SessionEvents) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SessionEvents);
      }
      if (requestCase_ == RequestOneofCase.ClientEnabledCheck) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientEnabledCheck);
      }
      if (requestCase_ == RequestOneofCase.ClientDmExists) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientDmExists);
      }
      if (requestCase_ == RequestOneofCase.ClientDmCreate) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientDmCreate);
      }
      if (requestCase_ == RequestOneofCase.ClientDmDestroy) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientDmDestroy);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupCreate) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupCreate);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupAdd) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupAdd);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupRemove) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupRemove);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupAuth) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupAuth);
      }
      if (requestCase_ == RequestOneofCase.ClientGroupClose) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupClose);
      }
      // At most one branch added anything, so the total is one field's size or 0.
      return size;
    }

    /// <summary>
    /// Merges another Request into this one. If other has a payload, that payload object itself,
    /// not a clone, becomes this Request's payload, replacing whatever was active here, so both
    /// Requests then share that sub-message until one of them is reassigned.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Request other) {
      // A null argument is a no-op, and this Request keeps its current contents.
      if (other == null) {
        return;
      }
      // When other's case is None, no branch matches and this Request is left unchanged; an empty
      // other does not clear the payload here.
      switch (other.RequestCase) {
        case RequestOneofCase.Info:
          // The same case is replaced, not merged: if both hold Info, the fields of this Info are
          // discarded in favor of other's Info reference, unlike stream parsing, which merges
          // repeated occurrences.
          Info = other.Info;
          break;
        case RequestOneofCase.Ping:
          Ping = other.Ping;
          break;
        case RequestOneofCase.ThreadGet:
          ThreadGet = other.ThreadGet;
          break;
        case RequestOneofCase.ThreadResolve:
          ThreadResolve = other.ThreadResolve;
          break;
        case RequestOneofCase.ThreadSubscribe:
          ThreadSubscribe = other.ThreadSubscribe;
          break;
        case RequestOneofCase.ThreadUnsubscribe:
          ThreadUnsubscribe = other.ThreadUnsubscribe;
          break;
        case RequestOneofCase.ThreadHistory:
          ThreadHistory = other.ThreadHistory;
          break;
        case RequestOneofCase.ThreadData:
          ThreadData = other.ThreadData;
          break;
        case RequestOneofCase.MessagePost:
          MessagePost = other.MessagePost;
          break;
        case RequestOneofCase.MessageReplace:
          MessageReplace = other.MessageReplace;
          break;
        case RequestOneofCase.MessageDelete:
          MessageDelete = other.MessageDelete;
          break;
        case RequestOneofCase.MessageSupplement:
          MessageSupplement = other.MessageSupplement;
          break;
        case RequestOneofCase.MessageTyping:
          MessageTyping = other.MessageTyping;
          break;
        case RequestOneofCase.UserGet:
          UserGet = other.UserGet;
          break;
        case RequestOneofCase.UserData:
          UserData = other.UserData;
          break;
        case RequestOneofCase.UserResolve:
          UserResolve = other.UserResolve;
          break;
        case RequestOneofCase.UserSetLang:
          UserSetLang = other.UserSetLang;
          break;
        case RequestOneofCase.RosterMembers:
          RosterMembers = other.RosterMembers;
          break;
        case RequestOneofCase.RosterThreads:
          RosterThreads = other.RosterThreads;
          break;
        case RequestOneofCase.RosterCursor:
          RosterCursor = other.RosterCursor;
          break;
        case RequestOneofCase.RosterNoise:
          RosterNoise = other.RosterNoise;
          break;
        case RequestOneofCase.ItineraryThreads:
          ItineraryThreads = other.ItineraryThreads;
          break;
        case RequestOneofCase.ItineraryBump:
          ItineraryBump = other.ItineraryBump;
          break;
        case RequestOneofCase.ItineraryMarkAllRead:
          ItineraryMarkAllRead = other.ItineraryMarkAllRead;
          break;
        case RequestOneofCase.SessionEvents:
          SessionEvents = other.SessionEvents;
          break;
        case RequestOneofCase.ClientEnabledCheck:
          ClientEnabledCheck = other.ClientEnabledCheck;
          break;
        case RequestOneofCase.ClientDmExists:
          ClientDmExists = other.ClientDmExists;
          break;
        case RequestOneofCase.ClientDmCreate:
          ClientDmCreate = other.ClientDmCreate;
          break;
        case RequestOneofCase.ClientDmDestroy:
          ClientDmDestroy = other.ClientDmDestroy;
          break;
        case RequestOneofCase.ClientGroupCreate:
          ClientGroupCreate = other.ClientGroupCreate;
          break;
        case RequestOneofCase.ClientGroupAdd:
          ClientGroupAdd = other.ClientGroupAdd;
          break;
        case RequestOneofCase.ClientGroupRemove:
          ClientGroupRemove = other.ClientGroupRemove;
          break;
        case RequestOneofCase.ClientGroupAuth:
          ClientGroupAuth = other.ClientGroupAuth;
          break;
        case RequestOneofCase.ClientGroupClose:
          ClientGroupClose = other.ClientGroupClose;
          break;
      }

    }

    /// <summary>
    /// Decodes fields from a protobuf stream into this Request. Each recognised tag produces a
    /// payload that becomes the active member, so when the stream holds several oneof fields, the
    /// last one read wins.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // A tag is the field number shifted left by three, combined with the wire type; the cases
      // below match the full value, so each recognised tag names both the field and wire type 2.
      uint tag;
      // ReadTag returns 0 once the input ends, which ends the loop; a stream that stops in the
      // middle of a field fails inside the stream calls rather than returning here.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          // Any other tag, including a known field number arriving with a different wire type, is
          // skipped through SkipLastField, so unknown fields are dropped instead of stopping the
          // parse. The default label coming first does not change which case matches.
          default:
            input.SkipLastField();
            break;
          // Tag 18 is field 2 (ThreadGet) encoded as length-delimited.
          case 18: {
            // A new sub-message is built for every occurrence and assigned at the end, so a
            // payload read earlier is never changed in place.
            global::Chat.Api.Pub.Thread.Get_Req subBuilder = new global::Chat.Api.Pub.Thread.Get_Req();
            // When ThreadGet is already active, from an earlier occurrence in the stream or from
            // earlier state, its contents are copied in first, so a repeated field merges with the
            // old value instead of replacing it.
            if (requestCase_ == RequestOneofCase.ThreadGet) {
              subBuilder.MergeFrom(ThreadGet);
            }
            // Reads the length prefix and then that many bytes into the sub-message; nested fields
            // merge over any values copied in above.
            input.ReadMessage(subBuilder);
            // Assigning through the property sets the case to ThreadGet, dropping any different
            // payload read before.
            ThreadGet = subBuilder;
            break;
          }
          case 26: {
            global::Chat.Api.Pub.Thread.Resolve_Req subBuilder = new global::Chat.Api.Pub.Thread.Resolve_Req();
            if (requestCase_ == RequestOneofCase.ThreadResolve) {
              subBuilder.MergeFrom(ThreadResolve);
            }
            input.ReadMessage(subBuilder);
            ThreadResolve = subBuilder;
            break;
          }
          case 34: {
            global::Chat.Api.Pub.Thread.Subscribe_Req subBuilder = new global::Chat.Api.Pub.Thread.Subscribe_Req();
            if (requestCase_ == RequestOneofCase.ThreadSubscribe) {
              subBuilder.MergeFrom(ThreadSubscribe);
            }
            input.ReadMessage(subBuilder);
            ThreadSubscribe = subBuilder;
            break;
          }
          case 42: {
            global::Chat.Api.Pub.Thread.Unsubscribe_Req subBuilder = new global::Chat.Api.Pub.Thread.Unsubscribe_Req();
            if (requestCase_ == RequestOneofCase.ThreadUnsubscribe) {
              subBuilder.MergeFrom(ThreadUnsubscribe);
            }
            input.ReadMessage(subBuilder);
            ThreadUnsubscribe = subBuilder;
            break;
          }
          case 50: {
            global::Chat.Api.Pub.Message.Post_Req subBuilder = new global::Chat.Api.Pub.Message.Post_Req();
            if (requestCase_ == RequestOneofCase.MessagePost) {
              subBuilder.MergeFrom(MessagePost);
            }
            input.ReadMessage(subBuilder);
            MessagePost = subBuilder;
            break;
          }
          case 58: {
            global::Chat.Api.Pub.Message.Supplement_Req subBuilder = new global::Chat.Api.Pub.Message.Supplement_Req();
            if (requestCase_ == RequestOneofCase.MessageSupplement) {
              subBuilder.MergeFrom(MessageSupplement);
            }
            input.ReadMessage(subBuilder);
            MessageSupplement = subBuilder;
            break;
          }
          case 66: {
            global::Chat.Api.Pub.Message.Typing_Req subBuilder = new global::Chat.Api.Pub.Message.Typing_Req();
            if (requestCase_ == RequestOneofCase.MessageTyping) {
              subBuilder.MergeFrom(MessageTyping);
            }
            input.ReadMessage(subBuilder);
            MessageTyping = subBuilder;
            break;
          }
          case 74: {
            global::Chat.Api.Pub.User.Get_Req subBuilder = new global::Chat.Api.Pub.User.Get_Req();
            if (requestCase_ == RequestOneofCase.UserGet) {
              subBuilder.MergeFrom(UserGet);
            }
            input.ReadMessage(subBuilder);
            UserGet = subBuilder;
            break;
          }
          case 82: {
            global::Chat.Api.Pub.Roster.Members_Req subBuilder = new global::Chat.Api.Pub.Roster.Members_Req();
            if (requestCase_ == RequestOneofCase.RosterMembers) {
              subBuilder.MergeFrom(RosterMembers);
            }
            input.ReadMessage(subBuilder);
            RosterMembers = subBuilder;
            break;
          }
          case 90: {
            global::Chat.Api.Pub.Roster.Cursor_Req subBuilder = new global::Chat.Api.Pub.Roster.Cursor_Req();
            if (requestCase_ == RequestOneofCase.RosterCursor) {
              subBuilder.MergeFrom(RosterCursor);
            }
            input.ReadMessage(subBuilder);
            RosterCursor = subBuilder;
            break;
          }
          // Tag 130 is the value ReadTag decodes from the bytes 130, 1 that WriteTo writes for
          // Info, field 16.
          case 130: {
            global::Chat.Api.Pub.Service.Info_Req subBuilder = new global::Chat.Api.Pub.Service.Info_Req();
            if (requestCase_ == RequestOneofCase.Info) {
              subBuilder.MergeFrom(Info);
            }
            input.ReadMessage(subBuilder);
            Info = subBuilder;
            break;
          }
          // Tag 138 (field 17, Ping) follows the same build, merge, read and assign steps as every
          // case here.
          case 138: {
            global::Chat.Api.Pub.Service.Ping_Req subBuilder = new global::Chat.Api.Pub.Service.Ping_Req();
            if (requestCase_ == RequestOneofCase.Ping) {
              subBuilder.MergeFrom(Ping);
            }
            input.ReadMessage(subBuilder);
            Ping = subBuilder;
            break;
          }
          case 146: {
            global::Chat.Api.Pub.Thread.History_Req subBuilder = new global::Chat.Api.Pub.Thread.History_Req();
            if (requestCase_ == RequestOneofCase.ThreadHistory) {
              subBuilder.MergeFrom(ThreadHistory);
            }
            input.ReadMessage(subBuilder);
            ThreadHistory = subBuilder;
            break;
          }
          case 154: {
            global::Chat.Api.Pub.Message.Replace_Req subBuilder = new global::Chat.Api.Pub.Message.Replace_Req();
            if (requestCase_ == RequestOneofCase.MessageReplace) {
              subBuilder.MergeFrom(MessageReplace);
            }
            input.ReadMessage(subBuilder);
            MessageReplace = subBuilder;
            break;
          }
          case 162: {
            global::Chat.Api.Pub.User.Data_Req subBuilder = new global::Chat.Api.Pub.User.Data_Req();
            if (requestCase_ == RequestOneofCase.UserData) {
              subBuilder.MergeFrom(UserData);
            }
            input.ReadMessage(subBuilder);
            UserData = subBuilder;
            break;
          }
          // Tag 170 (field 21) still decodes into the obsolete RosterThreads member, so incoming
          // messages that carry it are kept rather than skipped.
          case 170: {
            global::Chat.Api.Pub.Roster.Threads_Req subBuilder = new global::Chat.Api.Pub.Roster.Threads_Req();
            if (requestCase_ == RequestOneofCase.RosterThreads) {
              subBuilder.MergeFrom(RosterThreads);
            }
            input.ReadMessage(subBuilder);
            RosterThreads = subBuilder;
            break;
          }
          case 178: {
            global::Chat.Api.Pub.Session.Events_Req subBuilder = new global::Chat.Api.Pub.Session.Events_Req();
            if (requestCase_ == RequestOneofCase.SessionEvents) {
              subBuilder.MergeFrom(SessionEvents);
            }
            input.ReadMessage(subBuilder);
            SessionEvents = subBuilder;
            break;
          }
          case 186: {
            global::Chat.Api.Pub.Message.Delete_Req subBuilder = new global::Chat.Api.Pub.Message.Delete_Req();
            if (requestCase_ == RequestOneofCase.MessageDelete) {
              subBuilder.MergeFrom(MessageDelete);
            }
            input.ReadMessage(subBuilder);
            MessageDelete = subBuilder;
            break;
          }
          case 194: {
            global::Chat.Api.Pub.User.Resolve_Req subBuilder = new global::Chat.Api.Pub.User.Resolve_Req();
            if (requestCase_ == RequestOneofCase.UserResolve) {
              subBuilder.MergeFrom(UserResolve);
            }
            input.ReadMessage(subBuilder);
            UserResolve = subBuilder;
            break;
          }
          case 202: {
            global::Chat.Api.Pub.Client.EnabledCheck_Req subBuilder = new global::Chat.Api.Pub.Client.EnabledCheck_Req();
            if (requestCase_ == RequestOneofCase.ClientEnabledCheck) {
              subBuilder.MergeFrom(ClientEnabledCheck);
            }
            input.ReadMessage(subBuilder);
            ClientEnabledCheck = subBuilder;
            break;
          }
          case 210: {
            global::Chat.Api.Pub.Client.DmExists_Req subBuilder = new global::Chat.Api.Pub.Client.DmExists_Req();
            if (requestCase_ == RequestOneofCase.ClientDmExists) {
              subBuilder.MergeFrom(ClientDmExists);
            }
            input.ReadMessage(subBuilder);
            ClientDmExists = subBuilder;
            break;
          }
          case 218: {
            global::Chat.Api.Pub.Client.DmCreate_Req subBuilder = new global::Chat.Api.Pub.Client.DmCreate_Req();
            if (requestCase_ == RequestOneofCase.ClientDmCreate) {
              subBuilder.MergeFrom(ClientDmCreate);
            }
            input.ReadMessage(subBuilder);
            ClientDmCreate = subBuilder;
            break;
          }
          case 226: {
            global::Chat.Api.Pub.Client.GroupCreate_Req subBuilder = new global::Chat.Api.Pub.Client.GroupCreate_Req();
            if (requestCase_ == RequestOneofCase.ClientGroupCreate) {
              subBuilder.MergeFrom(ClientGroupCreate);
            }
            input.ReadMessage(subBuilder);
            ClientGroupCreate = subBuilder;
            break;
          }
          case 234: {
            global::Chat.Api.Pub.Client.GroupAdd_Req subBuilder = new global::Chat.Api.Pub.Client.GroupAdd_Req();
            if (requestCase_ == RequestOneofCase.ClientGroupAdd) {
              subBuilder.MergeFrom(ClientGroupAdd);
            }
            input.ReadMessage(subBuilder);
            ClientGroupAdd = subBuilder;
            break;
          }
          case 242: {
            global::Chat.Api.Pub.Client.GroupRemove_Req subBuilder = new global::Chat.Api.Pub.Client.GroupRemove_Req();
            if (requestCase_ == RequestOneofCase.ClientGroupRemove) {
              subBuilder.MergeFrom(ClientGroupRemove);
            }
            input.ReadMessage(subBuilder);
            ClientGroupRemove = subBuilder;
            break;
          }
          // Tag 258, field 32 (ThreadData), is the first two-byte tag whose second byte is 2 on
          // the wire; ReadTag has already combined the bytes into this single value.
          case 258: {
            global::Chat.Api.Pub.Thread.Data_Req subBuilder = new global::Chat.Api.Pub.Thread.Data_Req();
            if (requestCase_ == RequestOneofCase.ThreadData) {
              subBuilder.MergeFrom(ThreadData);
            }
            input.ReadMessage(subBuilder);
            ThreadData = subBuilder;
            break;
          }
          case 266: {
            global::Chat.Api.Pub.Itinerary.Threads_Req subBuilder = new global::Chat.Api.Pub.Itinerary.Threads_Req();
            if (requestCase_ == RequestOneofCase.ItineraryThreads) {
              subBuilder.MergeFrom(ItineraryThreads);
            }
            input.ReadMessage(subBuilder);
            ItineraryThreads = subBuilder;
            break;
          }
          case 274: {
            global::Chat.Api.Pub.Itinerary.Bump_Req subBuilder = new global::Chat.Api.Pub.Itinerary.Bump_Req();
            if (requestCase_ == RequestOneofCase.ItineraryBump) {
              subBuilder.MergeFrom(ItineraryBump);
            }
            input.ReadMessage(subBuilder);
            ItineraryBump = subBuilder;
            break;
          }
          case 282: {
            global::Chat.Api.Pub.Client.DmDestroy_Req subBuilder = new global::Chat.Api.Pub.Client.DmDestroy_Req();
            if (requestCase_ == RequestOneofCase.ClientDmDestroy) {
              subBuilder.MergeFrom(ClientDmDestroy);
            }
            input.ReadMessage(subBuilder);
            ClientDmDestroy = subBuilder;
            break;
          }
          case 290: {
            global::Chat.Api.Pub.Roster.Noise_Req subBuilder = new global::Chat.Api.Pub.Roster.Noise_Req();
            if (requestCase_ == RequestOneofCase.RosterNoise) {
              subBuilder.MergeFrom(RosterNoise);
            }
            input.ReadMessage(subBuilder);
            RosterNoise = subBuilder;
            break;
          }
          case 298: {
            global::Chat.Api.Pub.Client.GroupAuth_Req subBuilder = new global::Chat.Api.Pub.Client.GroupAuth_Req();
            if (requestCase_ == RequestOneofCase.ClientGroupAuth) {
              subBuilder.MergeFrom(ClientGroupAuth);
            }
            input.ReadMessage(subBuilder);
            ClientGroupAuth = subBuilder;
            break;
          }
          case 306: {
            global::Chat.Api.Pub.Client.GroupClose_Req subBuilder = new global::Chat.Api.Pub.Client.GroupClose_Req();
            if (requestCase_ == RequestOneofCase.ClientGroupClose) {
              subBuilder.MergeFrom(ClientGroupClose);
            }
            input.ReadMessage(subBuilder);
            ClientGroupClose = subBuilder;
            break;
          }
          // Tag 314 is field 39 (UserSetLang), read from the bytes 186, 2.
          case 314: {
            global::Chat.Api.Pub.User.SetLang_Req subBuilder = new global::Chat.Api.Pub.User.SetLang_Req();
            if (requestCase_ == RequestOneofCase.UserSetLang) {
              subBuilder.MergeFrom(UserSetLang);
            }
            input.ReadMessage(subBuilder);
            UserSetLang = subBuilder;
            break;
          }
          // Tag 322 is field 40 (ItineraryMarkAllRead), the largest tag recognised here; anything
          // beyond it goes to the default branch.
          case 322: {
            global::Chat.Api.Pub.Itinerary.MarkAllRead_Req subBuilder = new global::Chat.Api.Pub.Itinerary.MarkAllRead_Req();
            if (requestCase_ == RequestOneofCase.ItineraryMarkAllRead) {
              subBuilder.MergeFrom(ItineraryMarkAllRead);
            }
            // As in every case, the nested payload's length prefix bounds how much ReadMessage
            // consumes, so the outer loop resumes at the next tag of this Request.
            input.ReadMessage(subBuilder);
            ItineraryMarkAllRead = subBuilder;
            break;
          }
        }
      }
    }

  }

  #endregion


}

#endregion Designer generated code
