/*
 * Defines the Response message and its nested Diagnostics message on top of the Google.Protobuf
 * runtime. A Response holds at most one result, either an Error code or one of 34 sub-message
 * types, in a single object field whose meaning is fixed by responseCase_. It also holds an
 * independent optional Diagnostics message that is tracked the same way. Property setters keep
 * each stored value and its case in step. WriteTo and CalculateSize emit only the active members,
 * while the copy constructor and the two MergeFrom overloads rebuild them from another instance or
 * from encoded bytes.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Api.Pub {

  #region Messages
  /// <summary>
  /// Holds one outcome chosen from the response oneof plus the separate optional Diagnostics. Both
  /// slots are stored as untyped object fields whose meaning is fixed by a paired case enum. Every
  /// accessor checks that enum before casting, so reading an inactive member yields null, or
  /// Error.None for Error, instead of throwing. It implements IMessage&lt;Response&gt;, so the
  /// runtime drives it through Parser, WriteTo, CalculateSize and MergeFrom.
  /// </summary>
  public sealed class Response : pb::IMessage<Response>
  {
    /// <summary>
    /// Shared static parser whose factory lambda builds an empty Response for each parse. The
    /// runtime then fills that instance through MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<Response> _parser = new pb::MessageParser<Response>(() => new Response());

    /// <summary>
    /// Entry point for parsing, for example Response.Parser.ParseFrom(bytes), which creates an
    /// instance through _parser's factory and fills it from the input.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Response> Parser { get { return _parser; } }

    /// <summary>
    /// Reflection metadata for Response, taken from position 1 of the message types listed by
    /// CommonReflection's file descriptor. The nested Diagnostics descriptor is looked up from this
    /// one, so this index must stay in step with that descriptor's order.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Chat.Api.Pub.CommonReflection.Descriptor.MessageTypes[1]; }
    }

    /// <summary>
    /// Explicit IMessage implementation that forwards to the static Descriptor, so code holding the
    /// message only as IMessage sees the same descriptor object.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Field number 1 uses varint wire type 0, giving the single-byte tag (1 &lt;&lt; 3) | 0 = 8
    /// that WriteTo writes and MergeFrom(CodedInputStream) matches.
    /// </summary>
    public const int ErrorFieldNumber = 1;
    /// <summary>
    /// Error is the only value-type member of the oneof. The getter falls back to Error.None when
    /// another case is active. The setter has no null branch, so assigning any value, even
    /// Error.None, selects the Error case and drops whichever member was held before.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Error Error {
      get { return responseCase_ == ResponseOneofCase.Error ? (global::Chat.Api.Error) response_ : global::Chat.Api.Error.None; }
      set {
        response_ = value;
        responseCase_ = ResponseOneofCase.Error;
      }
    }

    /// <summary>
    /// Field 16 is the lowest number here whose tag does not fit in one byte: (16 &lt;&lt; 3) | 2 =
    /// 130, which is at least 128. It is therefore written as the varint bytes 130, 1 and costs 2
    /// bytes in CalculateSize.
    /// </summary>
    public const int InfoFieldNumber = 16;
    /// <summary>
    /// Like every message member of the oneof, the getter returns null unless Info is the active
    /// case. Setting a non-null value selects Info and replaces any other member. Setting null
    /// clears the whole oneof to None, even when a different member was active.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Service.Info_Resp Info {
      get { return responseCase_ == ResponseOneofCase.Info ? (global::Chat.Api.Pub.Service.Info_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.Info;
      }
    }

    /// <summary>
    /// Field 17 gives tag (17 &lt;&lt; 3) | 2 = 138, written as 138, 1 and matched as case 138 when
    /// reading.
    /// </summary>
    public const int PingFieldNumber = 17;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Service.Ping_Resp Ping {
      get { return responseCase_ == ResponseOneofCase.Ping ? (global::Chat.Api.Pub.Service.Ping_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.Ping;
      }
    }

    /// <summary>
    /// Field 2 is length-delimited (wire type 2), so its tag is (2 &lt;&lt; 3) | 2 = 18, a single
    /// byte because the value is below 128.
    /// </summary>
    public const int ThreadGetFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Get_Resp ThreadGet {
      get { return responseCase_ == ResponseOneofCase.ThreadGet ? (global::Chat.Api.Pub.Thread.Get_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ThreadGet;
      }
    }

    public const int ThreadResolveFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Resolve_Resp ThreadResolve {
      get { return responseCase_ == ResponseOneofCase.ThreadResolve ? (global::Chat.Api.Pub.Thread.Resolve_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ThreadResolve;
      }
    }

    public const int ThreadSubscribeFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Subscribe_Resp ThreadSubscribe {
      get { return responseCase_ == ResponseOneofCase.ThreadSubscribe ? (global::Chat.Api.Pub.Thread.Subscribe_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ThreadSubscribe;
      }
    }

    public const int ThreadUnsubscribeFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Unsubscribe_Resp ThreadUnsubscribe {
      get { return responseCase_ == ResponseOneofCase.ThreadUnsubscribe ? (global::Chat.Api.Pub.Thread.Unsubscribe_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ThreadUnsubscribe;
      }
    }

    /// <summary>
    /// Field 18 gives tag (18 &lt;&lt; 3) | 2 = 146, which becomes the two bytes 146, 1 on the
    /// wire.
    /// </summary>
    public const int ThreadHistoryFieldNumber = 18;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.History_Resp ThreadHistory {
      get { return responseCase_ == ResponseOneofCase.ThreadHistory ? (global::Chat.Api.Pub.Thread.History_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ThreadHistory;
      }
    }

    /// <summary>
    /// Field 32 needs tag (32 &lt;&lt; 3) | 2 = 258. As a varint, that is the low seven bits with
    /// the continuation bit set, 2 | 128 = 130, followed by 258 &gt;&gt; 7 = 2. This produces
    /// WriteRawTag(130, 2) and case 258 in the reader.
    /// </summary>
    public const int ThreadDataFieldNumber = 32;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Thread.Data_Resp ThreadData {
      get { return responseCase_ == ResponseOneofCase.ThreadData ? (global::Chat.Api.Pub.Thread.Data_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ThreadData;
      }
    }

    public const int MessagePostFieldNumber = 6;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Post_Resp MessagePost {
      get { return responseCase_ == ResponseOneofCase.MessagePost ? (global::Chat.Api.Pub.Message.Post_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.MessagePost;
      }
    }

    /// <summary>
    /// Field 19 gives tag 154; because 154 is at least 128, it is written as 154, 1 even though the
    /// first byte has the same value.
    /// </summary>
    public const int MessageReplaceFieldNumber = 19;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Replace_Resp MessageReplace {
      get { return responseCase_ == ResponseOneofCase.MessageReplace ? (global::Chat.Api.Pub.Message.Replace_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.MessageReplace;
      }
    }

    public const int MessageDeleteFieldNumber = 23;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Delete_Resp MessageDelete {
      get { return responseCase_ == ResponseOneofCase.MessageDelete ? (global::Chat.Api.Pub.Message.Delete_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.MessageDelete;
      }
    }

    public const int MessageSupplementFieldNumber = 7;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Supplement_Resp MessageSupplement {
      get { return responseCase_ == ResponseOneofCase.MessageSupplement ? (global::Chat.Api.Pub.Message.Supplement_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.MessageSupplement;
      }
    }

    public const int MessageTypingFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Message.Typing_Resp MessageTyping {
      get { return responseCase_ == ResponseOneofCase.MessageTyping ? (global::Chat.Api.Pub.Message.Typing_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.MessageTyping;
      }
    }

    public const int UserGetFieldNumber = 9;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.User.Get_Resp UserGet {
      get { return responseCase_ == ResponseOneofCase.UserGet ? (global::Chat.Api.Pub.User.Get_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.UserGet;
      }
    }

    public const int UserDataFieldNumber = 20;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.User.Data_Resp UserData {
      get { return responseCase_ == ResponseOneofCase.UserData ? (global::Chat.Api.Pub.User.Data_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.UserData;
      }
    }

    public const int UserResolveFieldNumber = 24;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.User.Resolve_Resp UserResolve {
      get { return responseCase_ == ResponseOneofCase.UserResolve ? (global::Chat.Api.Pub.User.Resolve_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.UserResolve;
      }
    }

    /// <summary>
    /// Field 39 gives tag (39 &lt;&lt; 3) | 2 = 314. The low seven bits are 58, which becomes 186
    /// with the continuation bit, followed by 314 &gt;&gt; 7 = 2. This produces WriteRawTag(186, 2)
    /// and case 314.
    /// </summary>
    public const int UserSetLangFieldNumber = 39;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.User.SetLang_Resp UserSetLang {
      get { return responseCase_ == ResponseOneofCase.UserSetLang ? (global::Chat.Api.Pub.User.SetLang_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.UserSetLang;
      }
    }

    public const int RosterMembersFieldNumber = 10;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Roster.Members_Resp RosterMembers {
      get { return responseCase_ == ResponseOneofCase.RosterMembers ? (global::Chat.Api.Pub.Roster.Members_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.RosterMembers;
      }
    }

    public const int RosterThreadsFieldNumber = 21;
    /// <summary>
    /// Marked obsolete, yet still fully handled. The copy constructor, Equals, GetHashCode,
    /// WriteTo, CalculateSize and both MergeFrom overloads treat RosterThreads like any other
    /// member, under tag 170, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Obsolete]
    public global::Chat.Api.Pub.Roster.Threads_Resp RosterThreads {
      get { return responseCase_ == ResponseOneofCase.RosterThreads ? (global::Chat.Api.Pub.Roster.Threads_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.RosterThreads;
      }
    }

    public const int RosterCursorFieldNumber = 11;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Roster.Cursor_Resp RosterCursor {
      get { return responseCase_ == ResponseOneofCase.RosterCursor ? (global::Chat.Api.Pub.Roster.Cursor_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.RosterCursor;
      }
    }

    public const int RosterNoiseFieldNumber = 36;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Roster.Noise_Resp RosterNoise {
      get { return responseCase_ == ResponseOneofCase.RosterNoise ? (global::Chat.Api.Pub.Roster.Noise_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.RosterNoise;
      }
    }

    public const int ItineraryThreadsFieldNumber = 33;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Itinerary.Threads_Resp ItineraryThreads {
      get { return responseCase_ == ResponseOneofCase.ItineraryThreads ? (global::Chat.Api.Pub.Itinerary.Threads_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ItineraryThreads;
      }
    }

    public const int ItineraryBumpFieldNumber = 34;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Itinerary.Bump_Resp ItineraryBump {
      get { return responseCase_ == ResponseOneofCase.ItineraryBump ? (global::Chat.Api.Pub.Itinerary.Bump_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ItineraryBump;
      }
    }

    /// <summary>
    /// Field 40 is the highest number in the oneof; its tag 322 encodes as 194, 2.
    /// </summary>
    public const int ItineraryMarkAllReadFieldNumber = 40;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Itinerary.MarkAllRead_Resp ItineraryMarkAllRead {
      get { return responseCase_ == ResponseOneofCase.ItineraryMarkAllRead ? (global::Chat.Api.Pub.Itinerary.MarkAllRead_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ItineraryMarkAllRead;
      }
    }

    public const int SessionEventsFieldNumber = 22;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Session.Events_Resp SessionEvents {
      get { return responseCase_ == ResponseOneofCase.SessionEvents ? (global::Chat.Api.Pub.Session.Events_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.SessionEvents;
      }
    }

    public const int ClientEnabledCheckFieldNumber = 25;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.EnabledCheck_Resp ClientEnabledCheck {
      get { return responseCase_ == ResponseOneofCase.ClientEnabledCheck ? (global::Chat.Api.Pub.Client.EnabledCheck_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ClientEnabledCheck;
      }
    }

    public const int ClientDmExistsFieldNumber = 26;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.DmExists_Resp ClientDmExists {
      get { return responseCase_ == ResponseOneofCase.ClientDmExists ? (global::Chat.Api.Pub.Client.DmExists_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ClientDmExists;
      }
    }

    public const int ClientDmCreateFieldNumber = 27;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.DmCreate_Resp ClientDmCreate {
      get { return responseCase_ == ResponseOneofCase.ClientDmCreate ? (global::Chat.Api.Pub.Client.DmCreate_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ClientDmCreate;
      }
    }

    public const int ClientDmDestroyFieldNumber = 35;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.DmDestroy_Resp ClientDmDestroy {
      get { return responseCase_ == ResponseOneofCase.ClientDmDestroy ? (global::Chat.Api.Pub.Client.DmDestroy_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ClientDmDestroy;
      }
    }

    public const int ClientGroupCreateFieldNumber = 28;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupCreate_Resp ClientGroupCreate {
      get { return responseCase_ == ResponseOneofCase.ClientGroupCreate ? (global::Chat.Api.Pub.Client.GroupCreate_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ClientGroupCreate;
      }
    }

    public const int ClientGroupAddFieldNumber = 29;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupAdd_Resp ClientGroupAdd {
      get { return responseCase_ == ResponseOneofCase.ClientGroupAdd ? (global::Chat.Api.Pub.Client.GroupAdd_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ClientGroupAdd;
      }
    }

    public const int ClientGroupRemoveFieldNumber = 30;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupRemove_Resp ClientGroupRemove {
      get { return responseCase_ == ResponseOneofCase.ClientGroupRemove ? (global::Chat.Api.Pub.Client.GroupRemove_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ClientGroupRemove;
      }
    }

    public const int ClientGroupAuthFieldNumber = 37;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupAuth_Resp ClientGroupAuth {
      get { return responseCase_ == ResponseOneofCase.ClientGroupAuth ? (global::Chat.Api.Pub.Client.GroupAuth_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ClientGroupAuth;
      }
    }

    public const int ClientGroupCloseFieldNumber = 38;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Client.GroupClose_Resp ClientGroupClose {
      get { return responseCase_ == ResponseOneofCase.ClientGroupClose ? (global::Chat.Api.Pub.Client.GroupClose_Resp) response_ : null; }
      set {
        response_ = value;
        responseCase_ = value == null ? ResponseOneofCase.None : ResponseOneofCase.ClientGroupClose;
      }
    }

    /// <summary>Field number for the "diagnostics" field.</summary>
    public const int DiagnosticsFieldNumber = 31;
    /// <summary>
    /// Diagnostics sits in its own single-member oneof, so it can be present together with any
    /// response member. Its case enum, not a null check on the field, marks it as present. Field 31
    /// gives tag (31 &lt;&lt; 3) | 2 = 250, written as 250, 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Api.Pub.Response.Types.Diagnostics Diagnostics {
      get { return optionalDiagnosticsCase_ == OptionalDiagnosticsOneofCase.Diagnostics ? (global::Chat.Api.Pub.Response.Types.Diagnostics) optionalDiagnostics_ : null; }
      set {
        optionalDiagnostics_ = value;
        optionalDiagnosticsCase_ = value == null ? OptionalDiagnosticsOneofCase.None : OptionalDiagnosticsOneofCase.Diagnostics;
      }
    }

    /// <summary>
    /// Single storage slot for the response oneof: a boxed Error value or one sub-message object,
    /// whose runtime type only has meaning together with responseCase_. Code that writes this field
    /// directly must also set responseCase_, as the tag 8 branch of MergeFrom(CodedInputStream)
    /// does. Otherwise the getters' casts will not match the stored object.
    /// </summary>
    private object response_;
    /// <summary>Enum of possible cases for the "response" oneof.</summary>
    public enum ResponseOneofCase {
      /// <summary>
      /// Each member's value equals its field number. (int) responseCase_ is therefore the field
      /// number of the active member, or 0 when none is set, and GetHashCode folds that number into
      /// the hash.
      /// </summary>
      None = 0,
      Error = 1,
      Info = 16,
      Ping = 17,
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
    /// Starts at None, so a new Response has no response member and every getter returns null or
    /// Error.None.
    /// </summary>
    private ResponseOneofCase responseCase_ = ResponseOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ResponseOneofCase ResponseCase {
      get { return responseCase_; }
    }

    /// <summary>
    /// Resets the oneof to None and drops the stored reference. Afterwards WriteTo and
    /// CalculateSize emit nothing for it, and Diagnostics is left untouched.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearResponse() {
      responseCase_ = ResponseOneofCase.None;
      response_ = null;
    }

    /// <summary>
    /// Storage for the single-member Diagnostics oneof, paired with optionalDiagnosticsCase_ in the
    /// same way response_ is paired with responseCase_.
    /// </summary>
    private object optionalDiagnostics_;
    /// <summary>Enum of possible cases for the "_optional_diagnostics" oneof.</summary>
    public enum OptionalDiagnosticsOneofCase {
      None = 0,
      /// <summary>
      /// Value 31 is the field number and matches DiagnosticsFieldNumber, so the hash step that
      /// XORs this case mixes in 31 when Diagnostics is present.
      /// </summary>
      Diagnostics = 31,
    }
    private OptionalDiagnosticsOneofCase optionalDiagnosticsCase_ = OptionalDiagnosticsOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalDiagnosticsOneofCase OptionalDiagnosticsCase {
      get { return optionalDiagnosticsCase_; }
    }

    /// <summary>
    /// Removes Diagnostics without touching the response oneof.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalDiagnostics() {
      optionalDiagnosticsCase_ = OptionalDiagnosticsOneofCase.None;
      optionalDiagnostics_ = null;
    }

    /// <summary>
    /// Leaves both oneofs at None, so CalculateSize on such an instance returns 0 and WriteTo
    /// writes nothing.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Response() {
    }

    /// <summary>
    /// Builds a copy of other. For the active response member, each sub-message is copied with its
    /// own Clone rather than shared, while the Error enum is copied by value. Assigning through the
    /// property setters sets the matching case as a side effect.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Response(Response other) : this() {
      // Only the active member is copied. There is no arm for None, so a Response with no member
      // yields a copy whose oneof also stays at None.
      switch (other.ResponseCase) {
        case ResponseOneofCase.Error:
          // Error is an enum, so plain assignment copies the value and there is nothing to clone.
          Error = other.Error;
          break;
        case ResponseOneofCase.Info:
          Info = other.Info.Clone();
          break;
        case ResponseOneofCase.Ping:
          Ping = other.Ping.Clone();
          break;
        case ResponseOneofCase.ThreadGet:
          ThreadGet = other.ThreadGet.Clone();
          break;
        case ResponseOneofCase.ThreadResolve:
          ThreadResolve = other.ThreadResolve.Clone();
          break;
        case ResponseOneofCase.ThreadSubscribe:
          ThreadSubscribe = other.ThreadSubscribe.Clone();
          break;
        case ResponseOneofCase.ThreadUnsubscribe:
          ThreadUnsubscribe = other.ThreadUnsubscribe.Clone();
          break;
        case ResponseOneofCase.ThreadHistory:
          ThreadHistory = other.ThreadHistory.Clone();
          break;
        case ResponseOneofCase.ThreadData:
          ThreadData = other.ThreadData.Clone();
          break;
        case ResponseOneofCase.MessagePost:
          MessagePost = other.MessagePost.Clone();
          break;
        case ResponseOneofCase.MessageReplace:
          MessageReplace = other.MessageReplace.Clone();
          break;
        case ResponseOneofCase.MessageDelete:
          MessageDelete = other.MessageDelete.Clone();
          break;
        case ResponseOneofCase.MessageSupplement:
          MessageSupplement = other.MessageSupplement.Clone();
          break;
        case ResponseOneofCase.MessageTyping:
          MessageTyping = other.MessageTyping.Clone();
          break;
        case ResponseOneofCase.UserGet:
          UserGet = other.UserGet.Clone();
          break;
        case ResponseOneofCase.UserData:
          UserData = other.UserData.Clone();
          break;
        case ResponseOneofCase.UserResolve:
          UserResolve = other.UserResolve.Clone();
          break;
        case ResponseOneofCase.UserSetLang:
          UserSetLang = other.UserSetLang.Clone();
          break;
        case ResponseOneofCase.RosterMembers:
          RosterMembers = other.RosterMembers.Clone();
          break;
        case ResponseOneofCase.RosterThreads:
          RosterThreads = other.RosterThreads.Clone();
          break;
        case ResponseOneofCase.RosterCursor:
          RosterCursor = other.RosterCursor.Clone();
          break;
        case ResponseOneofCase.RosterNoise:
          RosterNoise = other.RosterNoise.Clone();
          break;
        case ResponseOneofCase.ItineraryThreads:
          ItineraryThreads = other.ItineraryThreads.Clone();
          break;
        case ResponseOneofCase.ItineraryBump:
          ItineraryBump = other.ItineraryBump.Clone();
          break;
        case ResponseOneofCase.ItineraryMarkAllRead:
          ItineraryMarkAllRead = other.ItineraryMarkAllRead.Clone();
          break;
        case ResponseOneofCase.SessionEvents:
          SessionEvents = other.SessionEvents.Clone();
          break;
        case ResponseOneofCase.ClientEnabledCheck:
          ClientEnabledCheck = other.ClientEnabledCheck.Clone();
          break;
        case ResponseOneofCase.ClientDmExists:
          ClientDmExists = other.ClientDmExists.Clone();
          break;
        case ResponseOneofCase.ClientDmCreate:
          ClientDmCreate = other.ClientDmCreate.Clone();
          break;
        case ResponseOneofCase.ClientDmDestroy:
          ClientDmDestroy = other.ClientDmDestroy.Clone();
          break;
        case ResponseOneofCase.ClientGroupCreate:
          ClientGroupCreate = other.ClientGroupCreate.Clone();
          break;
        case ResponseOneofCase.ClientGroupAdd:
          ClientGroupAdd = other.ClientGroupAdd.Clone();
          break;
        case ResponseOneofCase.ClientGroupRemove:
          ClientGroupRemove = other.ClientGroupRemove.Clone();
          break;
        case ResponseOneofCase.ClientGroupAuth:
          ClientGroupAuth = other.ClientGroupAuth.Clone();
          break;
        case ResponseOneofCase.ClientGroupClose:
          ClientGroupClose = other.ClientGroupClose.Clone();
          break;
      }

      // Diagnostics is copied independently of the response oneof, so the copy keeps it whether or
      // not a response member is set.
      switch (other.OptionalDiagnosticsCase) {
        case OptionalDiagnosticsOneofCase.Diagnostics:
          Diagnostics = other.Diagnostics.Clone();
          break;
      }

    }

    /// <summary>
    /// Returns a copy made through the copy constructor, so each active sub-message is replaced by
    /// its own Clone.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Response Clone() {
      return new Response(this);
    }

    /// <summary>
    /// Any non-Response argument, including null, becomes null through the as cast and therefore
    /// compares unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Response);
    }

    /// <summary>
    /// Value equality over both oneofs. A null argument returns false and the same reference
    /// returns true before any member is read.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Response other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each member is read through its getter, so inactive members come back as null, or
      // Error.None for Error, on both sides and compare equal; only the active members decide.
      // object.Equals handles a null on either side before calling the sub-message's own Equals.
      if (!Equals(Error, other.Error)) return false;
      if (!Equals(Info, other.Info)) return false;
      if (!Equals(Ping, other.Ping)) return false;
      if (!Equals(ThreadGet, other.ThreadGet)) return false;
      if (!Equals(ThreadResolve, other.ThreadResolve)) return false;
      if (!Equals(ThreadSubscribe, other.ThreadSubscribe)) return false;
      if (!Equals(ThreadUnsubscribe, other.ThreadUnsubscribe)) return false;
      if (!Equals(ThreadHistory, other.ThreadHistory)) return false;
      if (!Equals(ThreadData, other.ThreadData)) return false;
      if (!Equals(MessagePost, other.MessagePost)) return false;
      if (!Equals(MessageReplace, other.MessageReplace)) return false;
      if (!Equals(MessageDelete, other.MessageDelete)) return false;
      if (!Equals(MessageSupplement, other.MessageSupplement)) return false;
      if (!Equals(MessageTyping, other.MessageTyping)) return false;
      if (!Equals(UserGet, other.UserGet)) return false;
      if (!Equals(UserData, other.UserData)) return false;
      if (!Equals(UserResolve, other.UserResolve)) return false;
      if (!Equals(UserSetLang, other.UserSetLang)) return false;
      if (!Equals(RosterMembers, other.RosterMembers)) return false;
      if (!Equals(RosterThreads, other.RosterThreads)) return false;
      if (!Equals(RosterCursor, other.RosterCursor)) return false;
      if (!Equals(RosterNoise, other.RosterNoise)) return false;
      if (!Equals(ItineraryThreads, other.ItineraryThreads)) return false;
      if (!Equals(ItineraryBump, other.ItineraryBump)) return false;
      if (!Equals(ItineraryMarkAllRead, other.ItineraryMarkAllRead)) return false;
      if (!Equals(SessionEvents, other.SessionEvents)) return false;
      if (!Equals(ClientEnabledCheck, other.ClientEnabledCheck)) return false;
      if (!Equals(ClientDmExists, other.ClientDmExists)) return false;
      if (!Equals(ClientDmCreate, other.ClientDmCreate)) return false;
      if (!Equals(ClientDmDestroy, other.ClientDmDestroy)) return false;
      if (!Equals(ClientGroupCreate, other.ClientGroupCreate)) return false;
      if (!Equals(ClientGroupAdd, other.ClientGroupAdd)) return false;
      if (!Equals(ClientGroupRemove, other.ClientGroupRemove)) return false;
      if (!Equals(ClientGroupAuth, other.ClientGroupAuth)) return false;
      if (!Equals(ClientGroupClose, other.ClientGroupClose)) return false;
      if (!Equals(Diagnostics, other.Diagnostics)) return false;
      // The case checks catch what the getter comparisons cannot. Example: a Response with Error
      // explicitly set to Error.None and a fresh Response both return Error.None and all nulls
      // from the getters, so every check above passes. Only ResponseCase, Error versus None, tells
      // them apart.
      if (ResponseCase != other.ResponseCase) return false;
      if (OptionalDiagnosticsCase != other.OptionalDiagnosticsCase) return false;
      return true;
    }

    /// <summary>
    /// Combines the hash of each active member with the two case numbers by XOR, in step with
    /// Equals. Instances that are equal have the same active members and the same cases, and hence
    /// the same hash.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Seed value 1. With nothing set, both case numbers are 0 and the result stays 1. With only
      // Diagnostics set, it is 1 ^ Diagnostics.GetHashCode() ^ 31.
      int hash = 1;
      if (responseCase_ == ResponseOneofCase.Error) hash ^= Error.GetHashCode();
      if (responseCase_ == ResponseOneofCase.Info) hash ^= Info.GetHashCode();
      if (responseCase_ == ResponseOneofCase.Ping) hash ^= Ping.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ThreadGet) hash ^= ThreadGet.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ThreadResolve) hash ^= ThreadResolve.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ThreadSubscribe) hash ^= ThreadSubscribe.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ThreadUnsubscribe) hash ^= ThreadUnsubscribe.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ThreadHistory) hash ^= ThreadHistory.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ThreadData) hash ^= ThreadData.GetHashCode();
      if (responseCase_ == ResponseOneofCase.MessagePost) hash ^= MessagePost.GetHashCode();
      if (responseCase_ == ResponseOneofCase.MessageReplace) hash ^= MessageReplace.GetHashCode();
      if (responseCase_ == ResponseOneofCase.MessageDelete) hash ^= MessageDelete.GetHashCode();
      if (responseCase_ == ResponseOneofCase.MessageSupplement) hash ^= MessageSupplement.GetHashCode();
      if (responseCase_ == ResponseOneofCase.MessageTyping) hash ^= MessageTyping.GetHashCode();
      if (responseCase_ == ResponseOneofCase.UserGet) hash ^= UserGet.GetHashCode();
      if (responseCase_ == ResponseOneofCase.UserData) hash ^= UserData.GetHashCode();
      if (responseCase_ == ResponseOneofCase.UserResolve) hash ^= UserResolve.GetHashCode();
      if (responseCase_ == ResponseOneofCase.UserSetLang) hash ^= UserSetLang.GetHashCode();
      if (responseCase_ == ResponseOneofCase.RosterMembers) hash ^= RosterMembers.GetHashCode();
      if (responseCase_ == ResponseOneofCase.RosterThreads) hash ^= RosterThreads.GetHashCode();
      if (responseCase_ == ResponseOneofCase.RosterCursor) hash ^= RosterCursor.GetHashCode();
      if (responseCase_ == ResponseOneofCase.RosterNoise) hash ^= RosterNoise.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ItineraryThreads) hash ^= ItineraryThreads.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ItineraryBump) hash ^= ItineraryBump.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ItineraryMarkAllRead) hash ^= ItineraryMarkAllRead.GetHashCode();
      if (responseCase_ == ResponseOneofCase.SessionEvents) hash ^= SessionEvents.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ClientEnabledCheck) hash ^= ClientEnabledCheck.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ClientDmExists) hash ^= ClientDmExists.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ClientDmCreate) hash ^= ClientDmCreate.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ClientDmDestroy) hash ^= ClientDmDestroy.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ClientGroupCreate) hash ^= ClientGroupCreate.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ClientGroupAdd) hash ^= ClientGroupAdd.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ClientGroupRemove) hash ^= ClientGroupRemove.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ClientGroupAuth) hash ^= ClientGroupAuth.GetHashCode();
      if (responseCase_ == ResponseOneofCase.ClientGroupClose) hash ^= ClientGroupClose.GetHashCode();
      if (optionalDiagnosticsCase_ == OptionalDiagnosticsOneofCase.Diagnostics) hash ^= Diagnostics.GetHashCode();
      // Mixing in the active field number, for example 16 for Info or 0 for None, makes the choice
      // of case itself affect the hash and not only the member's content.
      hash ^= (int) responseCase_;
      hash ^= (int) optionalDiagnosticsCase_;
      return hash;
    }

    /// <summary>
    /// Produces a JSON-style text through the library's JsonFormatter, intended for logs and
    /// debugging output.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Writes the active response member and, when present, Diagnostics to the stream. The blocks
    /// run in ascending field-number order, from 1 to 11 and then 16 to 40, with Diagnostics at 31
    /// between 30 and 32. Because each oneof holds one value, at most two blocks fire per call.
    /// Each tag is written as precomputed raw varint bytes.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Error is written as a varint after tag 8. The enum is cast to its int value, so a number
      // that MergeFrom read without matching any listed member is written back unchanged.
      if (responseCase_ == ResponseOneofCase.Error) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Error);
      }
      // WriteMessage emits a length prefix followed by the sub-message's bytes. Every message
      // member below follows this pattern with its own tag.
      if (responseCase_ == ResponseOneofCase.ThreadGet) {
        output.WriteRawTag(18);
        output.WriteMessage(ThreadGet);
      }
      if (responseCase_ == ResponseOneofCase.ThreadResolve) {
        output.WriteRawTag(26);
        output.WriteMessage(ThreadResolve);
      }
      if (responseCase_ == ResponseOneofCase.ThreadSubscribe) {
        output.WriteRawTag(34);
        output.WriteMessage(ThreadSubscribe);
      }
      if (responseCase_ == ResponseOneofCase.ThreadUnsubscribe) {
        output.WriteRawTag(42);
        output.WriteMessage(ThreadUnsubscribe);
      }
      if (responseCase_ == ResponseOneofCase.MessagePost) {
        output.WriteRawTag(50);
        output.WriteMessage(MessagePost);
      }
      if (responseCase_ == ResponseOneofCase.MessageSupplement) {
        output.WriteRawTag(58);
        output.WriteMessage(MessageSupplement);
      }
      if (responseCase_ == ResponseOneofCase.MessageTyping) {
        output.WriteRawTag(66);
        output.WriteMessage(MessageTyping);
      }
      if (responseCase_ == ResponseOneofCase.UserGet) {
        output.WriteRawTag(74);
        output.WriteMessage(UserGet);
      }
      if (responseCase_ == ResponseOneofCase.RosterMembers) {
        output.WriteRawTag(82);
        output.WriteMessage(RosterMembers);
      }
      if (responseCase_ == ResponseOneofCase.RosterCursor) {
        output.WriteRawTag(90);
        output.WriteMessage(RosterCursor);
      }
      // From here on, tags take two bytes. Field 16 yields 130, which is 2 | 128 with the
      // continuation bit set, followed by 1.
      if (responseCase_ == ResponseOneofCase.Info) {
        output.WriteRawTag(130, 1);
        output.WriteMessage(Info);
      }
      if (responseCase_ == ResponseOneofCase.Ping) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(Ping);
      }
      if (responseCase_ == ResponseOneofCase.ThreadHistory) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(ThreadHistory);
      }
      if (responseCase_ == ResponseOneofCase.MessageReplace) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(MessageReplace);
      }
      if (responseCase_ == ResponseOneofCase.UserData) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(UserData);
      }
      if (responseCase_ == ResponseOneofCase.RosterThreads) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(RosterThreads);
      }
      if (responseCase_ == ResponseOneofCase.SessionEvents) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(SessionEvents);
      }
      if (responseCase_ == ResponseOneofCase.MessageDelete) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(MessageDelete);
      }
      if (responseCase_ == ResponseOneofCase.UserResolve) {
        output.WriteRawTag(194, 1);
        output.WriteMessage(UserResolve);
      }
      if (responseCase_ == ResponseOneofCase.ClientEnabledCheck) {
        output.WriteRawTag(202, 1);
        output.WriteMessage(ClientEnabledCheck);
      }
      if (responseCase_ == ResponseOneofCase.ClientDmExists) {
        output.WriteRawTag(210, 1);
        output.WriteMessage(ClientDmExists);
      }
      if (responseCase_ == ResponseOneofCase.ClientDmCreate) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(ClientDmCreate);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupCreate) {
        output.WriteRawTag(226, 1);
        output.WriteMessage(ClientGroupCreate);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupAdd) {
        output.WriteRawTag(234, 1);
        output.WriteMessage(ClientGroupAdd);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupRemove) {
        output.WriteRawTag(242, 1);
        output.WriteMessage(ClientGroupRemove);
      }
      // Diagnostics is checked against its own case, so it is written alongside whichever response
      // member is active.
      if (optionalDiagnosticsCase_ == OptionalDiagnosticsOneofCase.Diagnostics) {
        output.WriteRawTag(250, 1);
        output.WriteMessage(Diagnostics);
      }
      // Tags for fields 32 to 40 end with the byte 2. For example, 258 splits into 130, 2.
      if (responseCase_ == ResponseOneofCase.ThreadData) {
        output.WriteRawTag(130, 2);
        output.WriteMessage(ThreadData);
      }
      if (responseCase_ == ResponseOneofCase.ItineraryThreads) {
        output.WriteRawTag(138, 2);
        output.WriteMessage(ItineraryThreads);
      }
      if (responseCase_ == ResponseOneofCase.ItineraryBump) {
        output.WriteRawTag(146, 2);
        output.WriteMessage(ItineraryBump);
      }
      if (responseCase_ == ResponseOneofCase.ClientDmDestroy) {
        output.WriteRawTag(154, 2);
        output.WriteMessage(ClientDmDestroy);
      }
      if (responseCase_ == ResponseOneofCase.RosterNoise) {
        output.WriteRawTag(162, 2);
        output.WriteMessage(RosterNoise);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupAuth) {
        output.WriteRawTag(170, 2);
        output.WriteMessage(ClientGroupAuth);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupClose) {
        output.WriteRawTag(178, 2);
        output.WriteMessage(ClientGroupClose);
      }
      if (responseCase_ == ResponseOneofCase.UserSetLang) {
        output.WriteRawTag(186, 2);
        output.WriteMessage(UserSetLang);
      }
      if (responseCase_ == ResponseOneofCase.ItineraryMarkAllRead) {
        output.WriteRawTag(194, 2);
        output.WriteMessage(ItineraryMarkAllRead);
      }
    }

    /// <summary>
    /// Returns the exact number of bytes WriteTo will produce, which the runtime uses as the length
    /// prefix when this message is nested. Each branch must stay in step with the matching WriteTo
    /// block. The leading constant is the tag cost: 1 byte for fields 1 to 15 and 2 bytes for
    /// fields 16 to 40.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (responseCase_ == ResponseOneofCase.Error) {
        // Example: an Error value from 0 to 127 takes one varint byte, so this branch adds 1 + 1 =
        // 2.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Error);
      }
      if (responseCase_ == ResponseOneofCase.Info) {
        // Info has field number 16, so its tag costs 2 bytes. ComputeMessageSize adds the length
        // prefix and the sub-message's own size.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Info);
      }
      if (responseCase_ == ResponseOneofCase.Ping) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Ping);
      }
      if (responseCase_ == ResponseOneofCase.ThreadGet) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ThreadGet);
      }
      if (responseCase_ == ResponseOneofCase.ThreadResolve) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ThreadResolve);
      }
      if (responseCase_ == ResponseOneofCase.ThreadSubscribe) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ThreadSubscribe);
      }
      if (responseCase_ == ResponseOneofCase.ThreadUnsubscribe) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ThreadUnsubscribe);
      }
      if (responseCase_ == ResponseOneofCase.ThreadHistory) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ThreadHistory);
      }
      if (responseCase_ == ResponseOneofCase.ThreadData) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ThreadData);
      }
      if (responseCase_ == ResponseOneofCase.MessagePost) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MessagePost);
      }
      if (responseCase_ == ResponseOneofCase.MessageReplace) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MessageReplace);
      }
      if (responseCase_ == ResponseOneofCase.MessageDelete) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(MessageDelete);
      }
      if (responseCase_ == ResponseOneofCase.MessageSupplement) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MessageSupplement);
      }
      if (responseCase_ == ResponseOneofCase.MessageTyping) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(MessageTyping);
      }
      if (responseCase_ == ResponseOneofCase.UserGet) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(UserGet);
      }
      if (responseCase_ == ResponseOneofCase.UserData) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UserData);
      }
      if (responseCase_ == ResponseOneofCase.UserResolve) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UserResolve);
      }
      if (responseCase_ == ResponseOneofCase.UserSetLang) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UserSetLang);
      }
      if (responseCase_ == ResponseOneofCase.RosterMembers) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RosterMembers);
      }
      if (responseCase_ == ResponseOneofCase.RosterThreads) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RosterThreads);
      }
      if (responseCase_ == ResponseOneofCase.RosterCursor) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(RosterCursor);
      }
      if (responseCase_ == ResponseOneofCase.RosterNoise) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(RosterNoise);
      }
      if (responseCase_ == ResponseOneofCase.ItineraryThreads) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ItineraryThreads);
      }
      if (responseCase_ == ResponseOneofCase.ItineraryBump) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ItineraryBump);
      }
      if (responseCase_ == ResponseOneofCase.ItineraryMarkAllRead) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ItineraryMarkAllRead);
      }
      if (responseCase_ == ResponseOneofCase.SessionEvents) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(SessionEvents);
      }
      if (responseCase_ == ResponseOneofCase.ClientEnabledCheck) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientEnabledCheck);
      }
      if (responseCase_ == ResponseOneofCase.ClientDmExists) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientDmExists);
      }
      if (responseCase_ == ResponseOneofCase.ClientDmCreate) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientDmCreate);
      }
      if (responseCase_ == ResponseOneofCase.ClientDmDestroy) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientDmDestroy);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupCreate) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupCreate);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupAdd) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupAdd);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupRemove) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupRemove);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupAuth) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupAuth);
      }
      if (responseCase_ == ResponseOneofCase.ClientGroupClose) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClientGroupClose);
      }
      if (optionalDiagnosticsCase_ == OptionalDiagnosticsOneofCase.Diagnostics) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Diagnostics);
      }
      // At most one response branch and the Diagnostics branch contribute to the total, and an
      // empty Response gives 0.
      return size;
    }

    /// <summary>
    /// Copies the active members of other into this instance. A member set in other replaces
    /// whatever this oneof held, even a different member. A None case in other leaves this
    /// instance's oneof as it was, and a null other is ignored.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Response other) {
      if (other == null) {
        return;
      }
      // Dispatching on other's case means only its active member is copied, and inactive members
      // in other are never read.
      switch (other.ResponseCase) {
        case ResponseOneofCase.Error:
          Error = other.Error;
          break;
        case ResponseOneofCase.Info:
          // Sub-messages are assigned by reference, not cloned. After merging, both Responses hold
          // the same object, and changes made through one are visible through the other. Nothing
          // from this instance's earlier Info is combined into the result.
          Info = other.Info;
          break;
        case ResponseOneofCase.Ping:
          Ping = other.Ping;
          break;
        case ResponseOneofCase.ThreadGet:
          ThreadGet = other.ThreadGet;
          break;
        case ResponseOneofCase.ThreadResolve:
          ThreadResolve = other.ThreadResolve;
          break;
        case ResponseOneofCase.ThreadSubscribe:
          ThreadSubscribe = other.ThreadSubscribe;
          break;
        case ResponseOneofCase.ThreadUnsubscribe:
          ThreadUnsubscribe = other.ThreadUnsubscribe;
          break;
        case ResponseOneofCase.ThreadHistory:
          ThreadHistory = other.ThreadHistory;
          break;
        case ResponseOneofCase.ThreadData:
          ThreadData = other.ThreadData;
          break;
        case ResponseOneofCase.MessagePost:
          MessagePost = other.MessagePost;
          break;
        case ResponseOneofCase.MessageReplace:
          MessageReplace = other.MessageReplace;
          break;
        case ResponseOneofCase.MessageDelete:
          MessageDelete = other.MessageDelete;
          break;
        case ResponseOneofCase.MessageSupplement:
          MessageSupplement = other.MessageSupplement;
          break;
        case ResponseOneofCase.MessageTyping:
          MessageTyping = other.MessageTyping;
          break;
        case ResponseOneofCase.UserGet:
          UserGet = other.UserGet;
          break;
        case ResponseOneofCase.UserData:
          UserData = other.UserData;
          break;
        case ResponseOneofCase.UserResolve:
          UserResolve = other.UserResolve;
          break;
        case ResponseOneofCase.UserSetLang:
          UserSetLang = other.UserSetLang;
          break;
        case ResponseOneofCase.RosterMembers:
          RosterMembers = other.RosterMembers;
          break;
        case ResponseOneofCase.RosterThreads:
          RosterThreads = other.RosterThreads;
          break;
        case ResponseOneofCase.RosterCursor:
          RosterCursor = other.RosterCursor;
          break;
        case ResponseOneofCase.RosterNoise:
          RosterNoise = other.RosterNoise;
          break;
        case ResponseOneofCase.ItineraryThreads:
          ItineraryThreads = other.ItineraryThreads;
          break;
        case ResponseOneofCase.ItineraryBump:
          ItineraryBump = other.ItineraryBump;
          break;
        case ResponseOneofCase.ItineraryMarkAllRead:
          ItineraryMarkAllRead = other.ItineraryMarkAllRead;
          break;
        case ResponseOneofCase.SessionEvents:
          SessionEvents = other.SessionEvents;
          break;
        case ResponseOneofCase.ClientEnabledCheck:
          ClientEnabledCheck = other.ClientEnabledCheck;
          break;
        case ResponseOneofCase.ClientDmExists:
          ClientDmExists = other.ClientDmExists;
          break;
        case ResponseOneofCase.ClientDmCreate:
          ClientDmCreate = other.ClientDmCreate;
          break;
        case ResponseOneofCase.ClientDmDestroy:
          ClientDmDestroy = other.ClientDmDestroy;
          break;
        case ResponseOneofCase.ClientGroupCreate:
          ClientGroupCreate = other.ClientGroupCreate;
          break;
        case ResponseOneofCase.ClientGroupAdd:
          ClientGroupAdd = other.ClientGroupAdd;
          break;
        case ResponseOneofCase.ClientGroupRemove:
          ClientGroupRemove = other.ClientGroupRemove;
          break;
        case ResponseOneofCase.ClientGroupAuth:
          ClientGroupAuth = other.ClientGroupAuth;
          break;
        case ResponseOneofCase.ClientGroupClose:
          ClientGroupClose = other.ClientGroupClose;
          break;
      }

      // Diagnostics follows the same rule: it is replaced by reference when other has it and kept
      // otherwise.
      switch (other.OptionalDiagnosticsCase) {
        case OptionalDiagnosticsOneofCase.Diagnostics:
          Diagnostics = other.Diagnostics;
          break;
      }

    }

    /// <summary>
    /// Parses encoded fields from input into this instance until ReadTag returns 0 at the end of
    /// the input. Each case label is the whole varint tag value, field number &lt;&lt; 3 | wire
    /// type, so two-byte tags appear as single numbers such as 130 or 258. A repeated field
    /// combines with its earlier value, while a different response member replaces it. The last
    /// member in the stream therefore decides the case.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // Unknown tags are skipped and not stored anywhere, so they are absent if this message
          // is written out again.
          default:
            input.SkipLastField();
            break;
          // Reads the raw enum number and stores it straight into response_, bypassing the setter,
          // then sets the case by hand. The number is not checked against Error's members. A later
          // tag 8 overwrites an earlier one, and any previously active sub-message is dropped.
          case 8: {
            response_ = input.ReadEnum();
            responseCase_ = ResponseOneofCase.Error;
            break;
          }
          // Merge pattern shared by every message member. It builds a fresh object and seeds it
          // with the current ThreadGet when that case is already active, so repeated occurrences
          // of field 2 combine. It then reads the length-delimited body into the object and stores
          // it through the setter, which also selects the case. Any other active member is
          // discarded at that point.
          case 18: {
            global::Chat.Api.Pub.Thread.Get_Resp subBuilder = new global::Chat.Api.Pub.Thread.Get_Resp();
            if (responseCase_ == ResponseOneofCase.ThreadGet) {
              subBuilder.MergeFrom(ThreadGet);
            }
            // ReadMessage reads the length prefix and then parses the sub-message's fields within
            // that many bytes.
            input.ReadMessage(subBuilder);
            ThreadGet = subBuilder;
            break;
          }
          case 26: {
            global::Chat.Api.Pub.Thread.Resolve_Resp subBuilder = new global::Chat.Api.Pub.Thread.Resolve_Resp();
            if (responseCase_ == ResponseOneofCase.ThreadResolve) {
              subBuilder.MergeFrom(ThreadResolve);
            }
            input.ReadMessage(subBuilder);
            ThreadResolve = subBuilder;
            break;
          }
          case 34: {
            global::Chat.Api.Pub.Thread.Subscribe_Resp subBuilder = new global::Chat.Api.Pub.Thread.Subscribe_Resp();
            if (responseCase_ == ResponseOneofCase.ThreadSubscribe) {
              subBuilder.MergeFrom(ThreadSubscribe);
            }
            input.ReadMessage(subBuilder);
            ThreadSubscribe = subBuilder;
            break;
          }
          case 42: {
            global::Chat.Api.Pub.Thread.Unsubscribe_Resp subBuilder = new global::Chat.Api.Pub.Thread.Unsubscribe_Resp();
            if (responseCase_ == ResponseOneofCase.ThreadUnsubscribe) {
              subBuilder.MergeFrom(ThreadUnsubscribe);
            }
            input.ReadMessage(subBuilder);
            ThreadUnsubscribe = subBuilder;
            break;
          }
          case 50: {
            global::Chat.Api.Pub.Message.Post_Resp subBuilder = new global::Chat.Api.Pub.Message.Post_Resp();
            if (responseCase_ == ResponseOneofCase.MessagePost) {
              subBuilder.MergeFrom(MessagePost);
            }
            input.ReadMessage(subBuilder);
            MessagePost = subBuilder;
            break;
          }
          case 58: {
            global::Chat.Api.Pub.Message.Supplement_Resp subBuilder = new global::Chat.Api.Pub.Message.Supplement_Resp();
            if (responseCase_ == ResponseOneofCase.MessageSupplement) {
              subBuilder.MergeFrom(MessageSupplement);
            }
            input.ReadMessage(subBuilder);
            MessageSupplement = subBuilder;
            break;
          }
          case 66: {
            global::Chat.Api.Pub.Message.Typing_Resp subBuilder = new global::Chat.Api.Pub.Message.Typing_Resp();
            if (responseCase_ == ResponseOneofCase.MessageTyping) {
              subBuilder.MergeFrom(MessageTyping);
            }
            input.ReadMessage(subBuilder);
            MessageTyping = subBuilder;
            break;
          }
          case 74: {
            global::Chat.Api.Pub.User.Get_Resp subBuilder = new global::Chat.Api.Pub.User.Get_Resp();
            if (responseCase_ == ResponseOneofCase.UserGet) {
              subBuilder.MergeFrom(UserGet);
            }
            input.ReadMessage(subBuilder);
            UserGet = subBuilder;
            break;
          }
          case 82: {
            global::Chat.Api.Pub.Roster.Members_Resp subBuilder = new global::Chat.Api.Pub.Roster.Members_Resp();
            if (responseCase_ == ResponseOneofCase.RosterMembers) {
              subBuilder.MergeFrom(RosterMembers);
            }
            input.ReadMessage(subBuilder);
            RosterMembers = subBuilder;
            break;
          }
          case 90: {
            global::Chat.Api.Pub.Roster.Cursor_Resp subBuilder = new global::Chat.Api.Pub.Roster.Cursor_Resp();
            if (responseCase_ == ResponseOneofCase.RosterCursor) {
              subBuilder.MergeFrom(RosterCursor);
            }
            input.ReadMessage(subBuilder);
            RosterCursor = subBuilder;
            break;
          }
          // Tag 130 is field 16 with wire type 2. The two bytes 130, 1 that WriteTo writes decode
          // to this single value.
          case 130: {
            global::Chat.Api.Pub.Service.Info_Resp subBuilder = new global::Chat.Api.Pub.Service.Info_Resp();
            if (responseCase_ == ResponseOneofCase.Info) {
              subBuilder.MergeFrom(Info);
            }
            input.ReadMessage(subBuilder);
            Info = subBuilder;
            break;
          }
          case 138: {
            global::Chat.Api.Pub.Service.Ping_Resp subBuilder = new global::Chat.Api.Pub.Service.Ping_Resp();
            if (responseCase_ == ResponseOneofCase.Ping) {
              subBuilder.MergeFrom(Ping);
            }
            input.ReadMessage(subBuilder);
            Ping = subBuilder;
            break;
          }
          case 146: {
            global::Chat.Api.Pub.Thread.History_Resp subBuilder = new global::Chat.Api.Pub.Thread.History_Resp();
            if (responseCase_ == ResponseOneofCase.ThreadHistory) {
              subBuilder.MergeFrom(ThreadHistory);
            }
            input.ReadMessage(subBuilder);
            ThreadHistory = subBuilder;
            break;
          }
          case 154: {
            global::Chat.Api.Pub.Message.Replace_Resp subBuilder = new global::Chat.Api.Pub.Message.Replace_Resp();
            if (responseCase_ == ResponseOneofCase.MessageReplace) {
              subBuilder.MergeFrom(MessageReplace);
            }
            input.ReadMessage(subBuilder);
            MessageReplace = subBuilder;
            break;
          }
          case 162: {
            global::Chat.Api.Pub.User.Data_Resp subBuilder = new global::Chat.Api.Pub.User.Data_Resp();
            if (responseCase_ == ResponseOneofCase.UserData) {
              subBuilder.MergeFrom(UserData);
            }
            input.ReadMessage(subBuilder);
            UserData = subBuilder;
            break;
          }
          case 170: {
            global::Chat.Api.Pub.Roster.Threads_Resp subBuilder = new global::Chat.Api.Pub.Roster.Threads_Resp();
            if (responseCase_ == ResponseOneofCase.RosterThreads) {
              subBuilder.MergeFrom(RosterThreads);
            }
            input.ReadMessage(subBuilder);
            RosterThreads = subBuilder;
            break;
          }
          case 178: {
            global::Chat.Api.Pub.Session.Events_Resp subBuilder = new global::Chat.Api.Pub.Session.Events_Resp();
            if (responseCase_ == ResponseOneofCase.SessionEvents) {
              subBuilder.MergeFrom(SessionEvents);
            }
            input.ReadMessage(subBuilder);
            SessionEvents = subBuilder;
            break;
          }
          case 186: {
            global::Chat.Api.Pub.Message.Delete_Resp subBuilder = new global::Chat.Api.Pub.Message.Delete_Resp();
            if (responseCase_ == ResponseOneofCase.MessageDelete) {
              subBuilder.MergeFrom(MessageDelete);
            }
            input.ReadMessage(subBuilder);
            MessageDelete = subBuilder;
            break;
          }
          case 194: {
            global::Chat.Api.Pub.User.Resolve_Resp subBuilder = new global::Chat.Api.Pub.User.Resolve_Resp();
            if (responseCase_ == ResponseOneofCase.UserResolve) {
              subBuilder.MergeFrom(UserResolve);
            }
            input.ReadMessage(subBuilder);
            UserResolve = subBuilder;
            break;
          }
          case 202: {
            global::Chat.Api.Pub.Client.EnabledCheck_Resp subBuilder = new global::Chat.Api.Pub.Client.EnabledCheck_Resp();
            if (responseCase_ == ResponseOneofCase.ClientEnabledCheck) {
              subBuilder.MergeFrom(ClientEnabledCheck);
            }
            input.ReadMessage(subBuilder);
            ClientEnabledCheck = subBuilder;
            break;
          }
          case 210: {
            global::Chat.Api.Pub.Client.DmExists_Resp subBuilder = new global::Chat.Api.Pub.Client.DmExists_Resp();
            if (responseCase_ == ResponseOneofCase.ClientDmExists) {
              subBuilder.MergeFrom(ClientDmExists);
            }
            input.ReadMessage(subBuilder);
            ClientDmExists = subBuilder;
            break;
          }
          case 218: {
            global::Chat.Api.Pub.Client.DmCreate_Resp subBuilder = new global::Chat.Api.Pub.Client.DmCreate_Resp();
            if (responseCase_ == ResponseOneofCase.ClientDmCreate) {
              subBuilder.MergeFrom(ClientDmCreate);
            }
            input.ReadMessage(subBuilder);
            ClientDmCreate = subBuilder;
            break;
          }
          case 226: {
            global::Chat.Api.Pub.Client.GroupCreate_Resp subBuilder = new global::Chat.Api.Pub.Client.GroupCreate_Resp();
            if (responseCase_ == ResponseOneofCase.ClientGroupCreate) {
              subBuilder.MergeFrom(ClientGroupCreate);
            }
            input.ReadMessage(subBuilder);
            ClientGroupCreate = subBuilder;
            break;
          }
          case 234: {
            global::Chat.Api.Pub.Client.GroupAdd_Resp subBuilder = new global::Chat.Api.Pub.Client.GroupAdd_Resp();
            if (responseCase_ == ResponseOneofCase.ClientGroupAdd) {
              subBuilder.MergeFrom(ClientGroupAdd);
            }
            input.ReadMessage(subBuilder);
            ClientGroupAdd = subBuilder;
            break;
          }
          case 242: {
            global::Chat.Api.Pub.Client.GroupRemove_Resp subBuilder = new global::Chat.Api.Pub.Client.GroupRemove_Resp();
            if (responseCase_ == ResponseOneofCase.ClientGroupRemove) {
              subBuilder.MergeFrom(ClientGroupRemove);
            }
            input.ReadMessage(subBuilder);
            ClientGroupRemove = subBuilder;
            break;
          }
          // Tag 250 is field 31. It is checked only against the Diagnostics case, so reading it
          // never changes the response oneof.
          case 250: {
            global::Chat.Api.Pub.Response.Types.Diagnostics subBuilder = new global::Chat.Api.Pub.Response.Types.Diagnostics();
            if (optionalDiagnosticsCase_ == OptionalDiagnosticsOneofCase.Diagnostics) {
              subBuilder.MergeFrom(Diagnostics);
            }
            input.ReadMessage(subBuilder);
            // Storing through the property marks Diagnostics as present; a repeated tag 250 merges
            // into the value stored here.
            Diagnostics = subBuilder;
            break;
          }
          // Tag 258 is field 32 with wire type 2, the varint that WriteTo emits as 130, 2.
          case 258: {
            global::Chat.Api.Pub.Thread.Data_Resp subBuilder = new global::Chat.Api.Pub.Thread.Data_Resp();
            if (responseCase_ == ResponseOneofCase.ThreadData) {
              subBuilder.MergeFrom(ThreadData);
            }
            input.ReadMessage(subBuilder);
            ThreadData = subBuilder;
            break;
          }
          case 266: {
            global::Chat.Api.Pub.Itinerary.Threads_Resp subBuilder = new global::Chat.Api.Pub.Itinerary.Threads_Resp();
            if (responseCase_ == ResponseOneofCase.ItineraryThreads) {
              subBuilder.MergeFrom(ItineraryThreads);
            }
            input.ReadMessage(subBuilder);
            ItineraryThreads = subBuilder;
            break;
          }
          case 274: {
            global::Chat.Api.Pub.Itinerary.Bump_Resp subBuilder = new global::Chat.Api.Pub.Itinerary.Bump_Resp();
            if (responseCase_ == ResponseOneofCase.ItineraryBump) {
              subBuilder.MergeFrom(ItineraryBump);
            }
            input.ReadMessage(subBuilder);
            ItineraryBump = subBuilder;
            break;
          }
          case 282: {
            global::Chat.Api.Pub.Client.DmDestroy_Resp subBuilder = new global::Chat.Api.Pub.Client.DmDestroy_Resp();
            if (responseCase_ == ResponseOneofCase.ClientDmDestroy) {
              subBuilder.MergeFrom(ClientDmDestroy);
            }
            input.ReadMessage(subBuilder);
            ClientDmDestroy = subBuilder;
            break;
          }
          case 290: {
            global::Chat.Api.Pub.Roster.Noise_Resp subBuilder = new global::Chat.Api.Pub.Roster.Noise_Resp();
            if (responseCase_ == ResponseOneofCase.RosterNoise) {
              subBuilder.MergeFrom(RosterNoise);
            }
            input.ReadMessage(subBuilder);
            RosterNoise = subBuilder;
            break;
          }
          case 298: {
            global::Chat.Api.Pub.Client.GroupAuth_Resp subBuilder = new global::Chat.Api.Pub.Client.GroupAuth_Resp();
            if (responseCase_ == ResponseOneofCase.ClientGroupAuth) {
              subBuilder.MergeFrom(ClientGroupAuth);
            }
            input.ReadMessage(subBuilder);
            ClientGroupAuth = subBuilder;
            break;
          }
          case 306: {
            global::Chat.Api.Pub.Client.GroupClose_Resp subBuilder = new global::Chat.Api.Pub.Client.GroupClose_Resp();
            if (responseCase_ == ResponseOneofCase.ClientGroupClose) {
              subBuilder.MergeFrom(ClientGroupClose);
            }
            input.ReadMessage(subBuilder);
            ClientGroupClose = subBuilder;
            break;
          }
          case 314: {
            global::Chat.Api.Pub.User.SetLang_Resp subBuilder = new global::Chat.Api.Pub.User.SetLang_Resp();
            if (responseCase_ == ResponseOneofCase.UserSetLang) {
              subBuilder.MergeFrom(UserSetLang);
            }
            input.ReadMessage(subBuilder);
            UserSetLang = subBuilder;
            break;
          }
          case 322: {
            global::Chat.Api.Pub.Itinerary.MarkAllRead_Resp subBuilder = new global::Chat.Api.Pub.Itinerary.MarkAllRead_Resp();
            if (responseCase_ == ResponseOneofCase.ItineraryMarkAllRead) {
              subBuilder.MergeFrom(ItineraryMarkAllRead);
            }
            input.ReadMessage(subBuilder);
            ItineraryMarkAllRead = subBuilder;
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the Response message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static class Types {
      /// <summary>
      /// Nested message carrying one string in field 1. It follows the same message pattern as
      /// Response, but its single field is a plain string rather than a oneof. An empty string
      /// counts as absent for writing, sizing, hashing and merging.
      /// </summary>
      public sealed class Diagnostics : pb::IMessage<Diagnostics>
      {
        /// <summary>
        /// Static parser that produces empty Diagnostics instances for the runtime to fill.
        /// </summary>
        private static readonly pb::MessageParser<Diagnostics> _parser = new pb::MessageParser<Diagnostics>(() => new Diagnostics());

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<Diagnostics> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Resolved as the first nested type of Response's descriptor, so it depends on
          // Response.Descriptor being available.
          get { return global::Chat.Api.Pub.Response.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        /// <summary>Field number for the "error" field.</summary>
        public const int ErrorFieldNumber = 1;
        /// <summary>
        /// Starts as an empty string and can never become null because the setter rejects null.
        /// Code that reads Error can use Length without a null check.
        /// </summary>
        private string error_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Error {
          get { return error_; }
          set {
            // CheckNotNull throws ArgumentNullException for null, so a null value never replaces
            // the current string.
            error_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Diagnostics() {
        }

        /// <summary>
        /// Copies the string reference. Strings are immutable, so the copy and the original cannot
        /// affect each other through it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Diagnostics(Diagnostics other) : this() {
          error_ = other.error_;
        }

        /// <summary>
        /// Returns a new instance built by the copy constructor, holding the same Error text.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Diagnostics Clone() {
          return new Diagnostics(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          return Equals(other as Diagnostics);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(Diagnostics other) {
          // A null argument is never equal, and the same instance is always equal without
          // comparing the text.
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Strings compare with ==, which is ordinal and case-sensitive.
          if (Error != other.Error) return false;
          return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          int hash = 1;
          // An empty string adds nothing, so a default Diagnostics hashes to 1, the same as any
          // other Diagnostics with an empty Error that it equals.
          if (Error.Length != 0) hash ^= Error.GetHashCode();
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          // Renders the message as JSON-style diagnostic text through the library's JsonFormatter.
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          // Empty strings are not written at all. Otherwise tag 10, (1 << 3) | 2, precedes the
          // length-prefixed UTF-8 bytes.
          if (Error.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(Error);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          // Matches WriteTo: 1 tag byte plus the length prefix and the string bytes, or 0 when
          // Error is empty. Example: "abc" costs 1 + 1 + 3 = 5.
          if (Error.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Error);
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(Diagnostics other) {
          if (other == null) {
            return;
          }
          // An empty Error in other is treated as unset and does not overwrite a non-empty value
          // here.
          if (other.Error.Length != 0) {
            Error = other.Error;
          }
        }

        /// <summary>
        /// Reads fields until ReadTag returns 0. Tag 10 assigns Error, so when it appears twice the
        /// last value wins, and any other tag is skipped and dropped.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 10: {
                Error = input.ReadString();
                break;
              }
            }
          }
        }

      }

    }
    #endregion

  }

  #endregion

}

#endregion Designer generated code
