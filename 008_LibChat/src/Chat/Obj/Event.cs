/*
 * Defines the protobuf message classes for chat events. An Event wrapper holds at most one of six
 * payload kinds in a oneof, and the payload types are nested under Event.Types. Each class writes
 * itself with WriteTo and sizes itself with CalculateSize, and those two must agree byte for byte.
 * It parses with MergeFrom(CodedInputStream), which reads tags until zero, and combines with
 * another instance through MergeFrom of its own type. Each oneof is stored as one object field
 * plus a case enum that the property setters keep in step. Descriptors come from EventReflection
 * by index, so nested-type indexes follow declaration order.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Obj {

#region Messages
/// <summary>
/// Wrapper whose payload lives in the "event" oneof. Setting any payload property replaces whatever
/// payload was held before, so at most one of the six is present at any time.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute]
public sealed class Event : pb::IMessage<Event> {
  /// <summary>
  /// The factory gives the parser a fresh Event with case None, and the parser then fills that
  /// Event by calling MergeFrom on the input stream.
  /// </summary>
  private static readonly pb::MessageParser<Event> _parser = new pb::MessageParser<Event>(() => new Event());
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<Event> Parser { get { return _parser; } }

  /// <summary>
  /// Index 0 in the file's message types is this Event message. The nested payload classes below
  /// look themselves up through this descriptor's NestedTypes.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    get { return global::Chat.Obj.EventReflection.Descriptor.MessageTypes[0]; }
  }

  /// <summary>
  /// Explicit IMessage implementation, so reflection code that holds only the interface reaches the
  /// same static descriptor.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>Field number for the "delivery" field.</summary>
  public const int DeliveryFieldNumber = 1;
  /// <summary>
  /// Oneof member with field number 1. The getter returns null unless Delivery is the active case,
  /// so reading an inactive payload never hits a failing cast. Assigning null clears the whole
  /// oneof, not just this member. For example, if Typing is set and Delivery is assigned null, the
  /// case becomes None and the Typing payload is lost.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Chat.Obj.Event.Types.Delivery Delivery {
    get { return eventCase_ == EventOneofCase.Delivery ? (global::Chat.Obj.Event.Types.Delivery) event_ : null; }
    set {
      event_ = value;
      eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.Delivery;
    }
  }

  /// <summary>Field number for the "cursor_change" field.</summary>
  public const int CursorChangeFieldNumber = 2;
  /// <summary>
  /// Oneof member with field number 2. It follows the same get and set rules as Delivery: null
  /// unless active, and assigning null clears the oneof.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Chat.Obj.Event.Types.CursorChange CursorChange {
    get { return eventCase_ == EventOneofCase.CursorChange ? (global::Chat.Obj.Event.Types.CursorChange) event_ : null; }
    set {
      event_ = value;
      eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.CursorChange;
    }
  }

  /// <summary>Field number for the "typing" field.</summary>
  public const int TypingFieldNumber = 3;
  /// <summary>
  /// Oneof member with field number 3, with the same null-when-inactive getter and clearing setter
  /// as the other payloads.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Chat.Obj.Event.Types.Typing Typing {
    get { return eventCase_ == EventOneofCase.Typing ? (global::Chat.Obj.Event.Types.Typing) event_ : null; }
    set {
      event_ = value;
      eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.Typing;
    }
  }

  /// <summary>Field number for the "roster_change" field.</summary>
  public const int RosterChangeFieldNumber = 4;
  /// <summary>
  /// Oneof member with field number 4. Assigning a RosterChange here discards any other payload
  /// held.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Chat.Obj.Event.Types.RosterChange RosterChange {
    get { return eventCase_ == EventOneofCase.RosterChange ? (global::Chat.Obj.Event.Types.RosterChange) event_ : null; }
    set {
      event_ = value;
      eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.RosterChange;
    }
  }

  /// <summary>Field number for the "new_post" field.</summary>
  public const int NewPostFieldNumber = 5;
  /// <summary>
  /// Oneof member with field number 5, with the same oneof rules as the other payloads.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Chat.Obj.Event.Types.NewPost NewPost {
    get { return eventCase_ == EventOneofCase.NewPost ? (global::Chat.Obj.Event.Types.NewPost) event_ : null; }
    set {
      event_ = value;
      eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.NewPost;
    }
  }

  /// <summary>Field number for the "thread_change" field.</summary>
  public const int ThreadChangeFieldNumber = 6;
  /// <summary>
  /// Oneof member with field number 6, and the last case of the oneof.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Chat.Obj.Event.Types.ThreadChange ThreadChange {
    get { return eventCase_ == EventOneofCase.ThreadChange ? (global::Chat.Obj.Event.Types.ThreadChange) event_ : null; }
    set {
      event_ = value;
      eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.ThreadChange;
    }
  }

  /// <summary>
  /// Single slot shared by all six payloads. Its runtime type must match eventCase_, because each
  /// getter casts it once the case matches.
  /// </summary>
  private object event_;
  /// <summary>Enum of possible cases for the "event" oneof.</summary>
  public enum EventOneofCase {
    None = 0,
    Delivery = 1,
    CursorChange = 2,
    Typing = 3,
    RosterChange = 4,
    NewPost = 5,
    ThreadChange = 6,
  }
  /// <summary>
  /// Starts at None, so a new Event compares equal to another new one, hashes to 1 and serializes
  /// to zero bytes.
  /// </summary>
  private EventOneofCase eventCase_ = EventOneofCase.None;
  /// <summary>
  /// Read-only view of the active case. Callers should switch on this rather than probe each
  /// payload property for null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public EventOneofCase EventCase {
    get { return eventCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public Event() {
  }

  /// <summary>
  /// Deep copy: the active payload is cloned, not shared, so later edits to the copy do not reach
  /// the original. With case None no branch runs and the copy stays empty.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public Event(Event other) : this() {
    switch (other.EventCase) {
      case EventOneofCase.Delivery:
        Delivery = other.Delivery.Clone();
        break;
      case EventOneofCase.CursorChange:
        CursorChange = other.CursorChange.Clone();
        break;
      case EventOneofCase.Typing:
        Typing = other.Typing.Clone();
        break;
      case EventOneofCase.RosterChange:
        RosterChange = other.RosterChange.Clone();
        break;
      case EventOneofCase.NewPost:
        NewPost = other.NewPost.Clone();
        break;
      case EventOneofCase.ThreadChange:
        ThreadChange = other.ThreadChange.Clone();
        break;
    }
  }

  /// <summary>
  /// Returns an independent deep copy built by the copy constructor.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public Event Clone() {
    return new Event(this);
  }

  /// <summary>
  /// Resets the case and the payload slot together, keeping the invariant that event_ is null
  /// exactly when the case is None.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearEvent() {
    eventCase_ = EventOneofCase.None;
    event_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as Event);
  }

  /// <summary>
  /// Inactive getters return null, so the six comparisons only test the active payload against the
  /// other side's payload of the same kind. The case comparison then also requires both sides to
  /// hold the same kind. Two empty Events are therefore equal.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(Event other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (!object.Equals(Delivery, other.Delivery)) return false;
    if (!object.Equals(CursorChange, other.CursorChange)) return false;
    if (!object.Equals(Typing, other.Typing)) return false;
    if (!object.Equals(RosterChange, other.RosterChange)) return false;
    if (!object.Equals(NewPost, other.NewPost)) return false;
    if (!object.Equals(ThreadChange, other.ThreadChange)) return false;
    if (EventCase != other.EventCase) return false;
    return true;
  }

  /// <summary>
  /// Only the active payload contributes to the hash, and then the case number is mixed in. For
  /// example, an empty Event gives 1 ^ 0 = 1. An Event whose Delivery payload hashes to h gives 1 ^
  /// h ^ 1.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    if (eventCase_ == EventOneofCase.Delivery) hash ^= Delivery.GetHashCode();
    if (eventCase_ == EventOneofCase.CursorChange) hash ^= CursorChange.GetHashCode();
    if (eventCase_ == EventOneofCase.Typing) hash ^= Typing.GetHashCode();
    if (eventCase_ == EventOneofCase.RosterChange) hash ^= RosterChange.GetHashCode();
    if (eventCase_ == EventOneofCase.NewPost) hash ^= NewPost.GetHashCode();
    if (eventCase_ == EventOneofCase.ThreadChange) hash ^= ThreadChange.GetHashCode();
    hash ^= (int) eventCase_;
    return hash;
  }

  /// <summary>
  /// Produces the JSON diagnostic form of the message for logs and debugging. It is not meant for
  /// parsing back.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Writes only the active payload as a length-delimited field. Each tag is field&lt;&lt;3 | 2, so
  /// field 1 gives 10, field 2 gives 18, and so on up to field 6, which gives 50. Case None writes
  /// nothing.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (eventCase_ == EventOneofCase.Delivery) {
      output.WriteRawTag(10);
      output.WriteMessage(Delivery);
    }
    if (eventCase_ == EventOneofCase.CursorChange) {
      output.WriteRawTag(18);
      output.WriteMessage(CursorChange);
    }
    if (eventCase_ == EventOneofCase.Typing) {
      output.WriteRawTag(26);
      output.WriteMessage(Typing);
    }
    if (eventCase_ == EventOneofCase.RosterChange) {
      output.WriteRawTag(34);
      output.WriteMessage(RosterChange);
    }
    if (eventCase_ == EventOneofCase.NewPost) {
      output.WriteRawTag(42);
      output.WriteMessage(NewPost);
    }
    if (eventCase_ == EventOneofCase.ThreadChange) {
      output.WriteRawTag(50);
      output.WriteMessage(ThreadChange);
    }
  }

  /// <summary>
  /// Every tag here is below 128, so it takes one varint byte, hence the 1 added per field.
  /// ComputeMessageSize already includes the length prefix. Any change to WriteTo must be mirrored
  /// here.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (eventCase_ == EventOneofCase.Delivery) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Delivery);
    }
    if (eventCase_ == EventOneofCase.CursorChange) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(CursorChange);
    }
    if (eventCase_ == EventOneofCase.Typing) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Typing);
    }
    if (eventCase_ == EventOneofCase.RosterChange) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(RosterChange);
    }
    if (eventCase_ == EventOneofCase.NewPost) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(NewPost);
    }
    if (eventCase_ == EventOneofCase.ThreadChange) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(ThreadChange);
    }
    return size;
  }

  /// <summary>
  /// A null argument is ignored. If the other Event has case None, this instance is left unchanged.
  /// Otherwise the other payload is merged into a payload of the same kind held here.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(Event other) {
    if (other == null) {
      return;
    }
    switch (other.EventCase) {
      case EventOneofCase.Delivery:
        // The payload is merged into our own instance, so the two events never share one; a
        // payload held here under a different case is dropped.
        if (Delivery == null) {
          Delivery = new global::Chat.Obj.Event.Types.Delivery();
        }
        Delivery.MergeFrom(other.Delivery);
        break;
      // Same approach as Delivery: any payload of another kind held here is replaced by a fresh
      // CursorChange before the merge.
      case EventOneofCase.CursorChange:
        if (CursorChange == null) {
          CursorChange = new global::Chat.Obj.Event.Types.CursorChange();
        }
        CursorChange.MergeFrom(other.CursorChange);
        break;
      // Same approach as Delivery: merges into an existing Typing or a newly created one.
      case EventOneofCase.Typing:
        if (Typing == null) {
          Typing = new global::Chat.Obj.Event.Types.Typing();
        }
        Typing.MergeFrom(other.Typing);
        break;
      // Merges the other RosterChange into this one, so list fields are appended rather than
      // replaced.
      case EventOneofCase.RosterChange:
        if (RosterChange == null) {
          RosterChange = new global::Chat.Obj.Event.Types.RosterChange();
        }
        RosterChange.MergeFrom(other.RosterChange);
        break;
      // NewPost merge: the other's non-zero and non-empty scalar fields overwrite the values held
      // here.
      case EventOneofCase.NewPost:
        if (NewPost == null) {
          NewPost = new global::Chat.Obj.Event.Types.NewPost();
        }
        NewPost.MergeFrom(other.NewPost);
        break;
      // ThreadChange merge: a non-empty thread id from the other event overwrites the one held
      // here.
      case EventOneofCase.ThreadChange:
        if (ThreadChange == null) {
          ThreadChange = new global::Chat.Obj.Event.Types.ThreadChange();
        }
        ThreadChange.MergeFrom(other.ThreadChange);
        break;
    }
  }

  /// <summary>
  /// Reads tags until ReadTag returns 0 at the end of the input. Unknown tags are skipped and not
  /// kept, so re-serializing drops them. When several payload tags appear, the last one read
  /// decides the case.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          input.SkipLastField();
          break;
        // If Delivery is already active, its content is first merged into the new builder, so
        // repeated field-1 records combine instead of replacing each other. If another case is
        // active, that payload is dropped. For example, tag 10 followed by tag 26 leaves only
        // Typing.
        case 10: {
          global::Chat.Obj.Event.Types.Delivery subBuilder = new global::Chat.Obj.Event.Types.Delivery();
          if (eventCase_ == EventOneofCase.Delivery) {
            subBuilder.MergeFrom(Delivery);
          }
          input.ReadMessage(subBuilder);
          Delivery = subBuilder;
          break;
        }
        // Field 2, a length-delimited CursorChange, handled with the same build-merge-read-assign
        // steps as Delivery.
        case 18: {
          global::Chat.Obj.Event.Types.CursorChange subBuilder = new global::Chat.Obj.Event.Types.CursorChange();
          if (eventCase_ == EventOneofCase.CursorChange) {
            subBuilder.MergeFrom(CursorChange);
          }
          input.ReadMessage(subBuilder);
          CursorChange = subBuilder;
          break;
        }
        // Field 3 holds Typing. Assigning the builder only after ReadMessage means the oneof
        // switches cases only once the payload has been read.
        case 26: {
          global::Chat.Obj.Event.Types.Typing subBuilder = new global::Chat.Obj.Event.Types.Typing();
          if (eventCase_ == EventOneofCase.Typing) {
            subBuilder.MergeFrom(Typing);
          }
          input.ReadMessage(subBuilder);
          Typing = subBuilder;
          break;
        }
        // Field 4 holds RosterChange. Repeated records merge their lists into the builder seeded
        // from the active payload.
        case 34: {
          global::Chat.Obj.Event.Types.RosterChange subBuilder = new global::Chat.Obj.Event.Types.RosterChange();
          if (eventCase_ == EventOneofCase.RosterChange) {
            subBuilder.MergeFrom(RosterChange);
          }
          input.ReadMessage(subBuilder);
          RosterChange = subBuilder;
          break;
        }
        // Field 5 holds NewPost, with the same merge behavior as the other payload cases.
        case 42: {
          global::Chat.Obj.Event.Types.NewPost subBuilder = new global::Chat.Obj.Event.Types.NewPost();
          if (eventCase_ == EventOneofCase.NewPost) {
            subBuilder.MergeFrom(NewPost);
          }
          input.ReadMessage(subBuilder);
          NewPost = subBuilder;
          break;
        }
        // Field 6 holds ThreadChange, the highest case number in the oneof.
        case 50: {
          global::Chat.Obj.Event.Types.ThreadChange subBuilder = new global::Chat.Obj.Event.Types.ThreadChange();
          if (eventCase_ == EventOneofCase.ThreadChange) {
            subBuilder.MergeFrom(ThreadChange);
          }
          input.ReadMessage(subBuilder);
          ThreadChange = subBuilder;
          break;
        }
      }
    }
  }

  #region Nested types
  /// <summary>Container for nested types declared in the Event message type.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static class Types {
    /// <summary>
    /// Payload carrying a thread id and a list of Message objects.
    /// </summary>
    public sealed class Delivery : pb::IMessage<Delivery> {
      private static readonly pb::MessageParser<Delivery> _parser = new pb::MessageParser<Delivery>(() => new Delivery());
      /// <summary>
      /// Tag 18 is field 2 with wire type 2. The same codec both writes and reads each list
      /// element, one length-delimited record per Message.
      /// </summary>
      private static readonly pb::FieldCodec<global::Chat.Obj.Message> _repeated_messages_codec
          = pb::FieldCodec.ForMessage(18, global::Chat.Obj.Message.Parser);
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<Delivery> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        get { return global::Chat.Obj.Event.Descriptor.NestedTypes[0]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      /// <summary>Field number for the "thread_id" field.</summary>
      public const int ThreadIdFieldNumber = 1;
      /// <summary>
      /// Defaults to "" and never holds null: the setter calls CheckNotNull, which throws on null.
      /// Code can therefore test Length without a null check.
      /// </summary>
      private string threadId_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string ThreadId {
        get { return threadId_; }
        set {
          threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "messages" field.</summary>
      public const int MessagesFieldNumber = 2;
      /// <summary>
      /// Read-only with no setter, so callers add and remove messages in place. The copy
      /// constructor may still assign it because constructors can set readonly fields.
      /// </summary>
      private readonly pbc::RepeatedField<global::Chat.Obj.Message> messages_ = new pbc::RepeatedField<global::Chat.Obj.Message>();
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public pbc::RepeatedField<global::Chat.Obj.Message> Messages {
        get { return messages_; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public Delivery() {
      }

      /// <summary>
      /// Strings are immutable and can be shared. The list is cloned so the two instances do not
      /// share one collection.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public Delivery(Delivery other) : this() {
        threadId_ = other.threadId_;
        messages_ = other.messages_.Clone();
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public Delivery Clone() {
        return new Delivery(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as Delivery);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(Delivery other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        // String comparison is by value. RepeatedField.Equals compares element by element in
        // order, so the same messages in a different order are not equal.
        if (ThreadId != other.ThreadId) return false;
        if(!messages_.Equals(other.messages_)) return false;
        return true;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        // An empty ThreadId is left out of the hash, matching WriteTo, which does not write it.
        if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
        hash ^= messages_.GetHashCode();
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
        // An empty thread id is not written, so "" and unset cannot be told apart after a round
        // trip.
        if (ThreadId.Length != 0) {
          output.WriteRawTag(10);
          output.WriteString(ThreadId);
        }
        // Writes each message under tag 18. An empty list writes nothing.
        messages_.WriteTo(output, _repeated_messages_codec);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (ThreadId.Length != 0) {
          // The 1 counts the tag byte. ComputeStringSize adds the length varint to the UTF-8 byte
          // count. For example, "abc" gives 1 + 1 + 3 = 5 bytes.
          size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
        }
        size += messages_.CalculateSize(_repeated_messages_codec);
        return size;
      }

      /// <summary>
      /// A non-empty ThreadId from the other instance overwrites this one. Messages are appended,
      /// not replaced: 2 messages here plus 3 in the other gives 5.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(Delivery other) {
        if (other == null) {
          return;
        }
        if (other.ThreadId.Length != 0) {
          ThreadId = other.ThreadId;
        }
        messages_.Add(other.messages_);
      }

      /// <summary>
      /// A repeated field 1 overwrites ThreadId with the last value read. Each tag-18 record
      /// appends one Message.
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
              ThreadId = input.ReadString();
              break;
            }
            case 18: {
              messages_.AddEntriesFrom(input, _repeated_messages_codec);
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Payload carrying a thread id, a user id and an optional Cursor submessage.
    /// </summary>
    public sealed class CursorChange : pb::IMessage<CursorChange> {
      private static readonly pb::MessageParser<CursorChange> _parser = new pb::MessageParser<CursorChange>(() => new CursorChange());
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<CursorChange> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        get { return global::Chat.Obj.Event.Descriptor.NestedTypes[1]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      /// <summary>Field number for the "thread_id" field.</summary>
      public const int ThreadIdFieldNumber = 1;
      private string threadId_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string ThreadId {
        get { return threadId_; }
        set {
          threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "user_id" field.</summary>
      public const int UserIdFieldNumber = 2;
      /// <summary>
      /// Never null, for the same reason as ThreadId: the setter rejects null.
      /// </summary>
      private string userId_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string UserId {
        get { return userId_; }
        set {
          userId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "cursor" field.</summary>
      public const int CursorFieldNumber = 3;
      /// <summary>
      /// Null means no cursor. Unlike the string fields, presence is tracked, so an empty Cursor is
      /// different from none.
      /// </summary>
      private global::Chat.Obj.Cursor cursor_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public global::Chat.Obj.Cursor Cursor {
        get { return cursor_; }
        set {
          cursor_ = value;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public CursorChange() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public CursorChange(CursorChange other) : this() {
        threadId_ = other.threadId_;
        userId_ = other.userId_;
        // The cursor is cloned only when present. The null check on the field avoids calling Clone
        // on null.
        Cursor = other.cursor_ != null ? other.Cursor.Clone() : null;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public CursorChange Clone() {
        return new CursorChange(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as CursorChange);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(CursorChange other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (ThreadId != other.ThreadId) return false;
        if (UserId != other.UserId) return false;
        // object.Equals handles null on either side and otherwise calls Cursor.Equals. Two absent
        // cursors therefore compare equal.
        if (!object.Equals(Cursor, other.Cursor)) return false;
        return true;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
        if (UserId.Length != 0) hash ^= UserId.GetHashCode();
        // The cursor contributes to the hash only when present, matching when it is written.
        if (cursor_ != null) hash ^= Cursor.GetHashCode();
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
        if (ThreadId.Length != 0) {
          output.WriteRawTag(10);
          output.WriteString(ThreadId);
        }
        if (UserId.Length != 0) {
          output.WriteRawTag(18);
          output.WriteString(UserId);
        }
        // The cursor is written whenever it is present, even with no fields set, so its presence
        // survives a round trip. Tag 26 is field 3 with wire type 2.
        if (cursor_ != null) {
          output.WriteRawTag(26);
          output.WriteMessage(Cursor);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (ThreadId.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
        }
        if (UserId.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(UserId);
        }
        if (cursor_ != null) {
          size += 1 + pb::CodedOutputStream.ComputeMessageSize(Cursor);
        }
        return size;
      }

      /// <summary>
      /// Non-empty strings overwrite. The other Cursor is merged into this one, creating it first
      /// if needed, rather than assigned, so the two instances never share a Cursor object.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(CursorChange other) {
        if (other == null) {
          return;
        }
        if (other.ThreadId.Length != 0) {
          ThreadId = other.ThreadId;
        }
        if (other.UserId.Length != 0) {
          UserId = other.UserId;
        }
        if (other.cursor_ != null) {
          if (cursor_ == null) {
            Cursor = new global::Chat.Obj.Cursor();
          }
          Cursor.MergeFrom(other.Cursor);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch(tag) {
            default:
              input.SkipLastField();
              break;
            case 10: {
              ThreadId = input.ReadString();
              break;
            }
            case 18: {
              UserId = input.ReadString();
              break;
            }
            // Reads into the existing Cursor when one is present, so repeated field-3 records
            // merge their contents instead of replacing them.
            case 26: {
              if (cursor_ == null) {
                Cursor = new global::Chat.Obj.Cursor();
              }
              input.ReadMessage(Cursor);
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Payload carrying only a thread id and a user id, both strings that default to "".
    /// </summary>
    public sealed class Typing : pb::IMessage<Typing> {
      private static readonly pb::MessageParser<Typing> _parser = new pb::MessageParser<Typing>(() => new Typing());
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<Typing> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        get { return global::Chat.Obj.Event.Descriptor.NestedTypes[2]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      /// <summary>Field number for the "thread_id" field.</summary>
      public const int ThreadIdFieldNumber = 1;
      private string threadId_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string ThreadId {
        get { return threadId_; }
        set {
          threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "user_id" field.</summary>
      public const int UserIdFieldNumber = 2;
      private string userId_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string UserId {
        get { return userId_; }
        set {
          userId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public Typing() {
      }

      /// <summary>
      /// Both fields are immutable strings, so copying the references is enough for an independent
      /// copy.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public Typing(Typing other) : this() {
        threadId_ = other.threadId_;
        userId_ = other.userId_;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public Typing Clone() {
        return new Typing(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as Typing);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(Typing other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        // Both strings are compared by value. Two instances with both fields empty are equal.
        if (ThreadId != other.ThreadId) return false;
        if (UserId != other.UserId) return false;
        return true;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
        if (UserId.Length != 0) hash ^= UserId.GetHashCode();
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      /// <summary>
      /// Each string is written only when non-empty, under tags 10 and 18 for fields 1 and 2.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
        if (ThreadId.Length != 0) {
          output.WriteRawTag(10);
          output.WriteString(ThreadId);
        }
        if (UserId.Length != 0) {
          output.WriteRawTag(18);
          output.WriteString(UserId);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (ThreadId.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
        }
        if (UserId.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(UserId);
        }
        return size;
      }

      /// <summary>
      /// Only non-empty strings overwrite, so a merge can never clear a field back to "".
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(Typing other) {
        if (other == null) {
          return;
        }
        if (other.ThreadId.Length != 0) {
          ThreadId = other.ThreadId;
        }
        if (other.UserId.Length != 0) {
          UserId = other.UserId;
        }
      }

      /// <summary>
      /// The last occurrence of each field wins. Unrecognised tags are skipped.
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
              ThreadId = input.ReadString();
              break;
            }
            case 18: {
              UserId = input.ReadString();
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Roster payload. It holds a thread id, the current list of Change entries, three obsolete
    /// flat lists, and an optional category.
    /// </summary>
    public sealed class RosterChange : pb::IMessage<RosterChange> {
      private static readonly pb::MessageParser<RosterChange> _parser = new pb::MessageParser<RosterChange>(() => new RosterChange());
      /// <summary>
      /// Field 7 entries. Codec tag 58 is 7*8+2, a length-delimited record for each Change.
      /// </summary>
      private readonly pbc::RepeatedField<global::Chat.Obj.Event.Types.RosterChange.Types.Change> changes_ = new pbc::RepeatedField<global::Chat.Obj.Event.Types.RosterChange.Types.Change>();
      private static readonly pb::FieldCodec<global::Chat.Obj.Event.Types.RosterChange.Types.Change> _repeated_changes_codec
          = pb::FieldCodec.ForMessage(58, global::Chat.Obj.Event.Types.RosterChange.Types.Change.Parser);
      /// <summary>
      /// Obsolete list of strings at field 2. Its codec tag 18 writes one length-delimited record
      /// per string.
      /// </summary>
      private readonly pbc::RepeatedField<string> Added_ = new pbc::RepeatedField<string>();
      private static readonly pb::FieldCodec<string> _repeated_Added_codec
          = pb::FieldCodec.ForString(18);
      /// <summary>
      /// Obsolete list of strings at field 3. Its codec tag 26 is 3*8+2.
      /// </summary>
      private readonly pbc::RepeatedField<string> Removed_ = new pbc::RepeatedField<string>();
      private static readonly pb::FieldCodec<string> _repeated_Removed_codec
          = pb::FieldCodec.ForString(26);
      /// <summary>
      /// Obsolete ulong list at field 6. Codec tag 50 is 6*8+2, meaning packed: all values go in
      /// one length-delimited block of varints.
      /// </summary>
      private readonly pbc::RepeatedField<ulong> Tsns_ = new pbc::RepeatedField<ulong>();
      private static readonly pb::FieldCodec<ulong> _repeated_Tsns_codec
          = pb::FieldCodec.ForUInt64(50);
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<RosterChange> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        get { return global::Chat.Obj.Event.Descriptor.NestedTypes[3]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      /// <summary>Field number for the "thread_id" field.</summary>
      public const int ThreadIdFieldNumber = 1;
      private string threadId_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string ThreadId {
        get { return threadId_; }
        set {
          threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "changes" field.</summary>
      public const int ChangesFieldNumber = 7;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public pbc::RepeatedField<global::Chat.Obj.Event.Types.RosterChange.Types.Change> Changes {
        get { return changes_; }
      }

      /// <summary>Field number for the "Added" field.</summary>
      public const int AddedFieldNumber = 2;
      /// <summary>
      /// Marked Obsolete, but still parsed, copied, compared and written like any other list.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.ObsoleteAttribute()]
      public pbc::RepeatedField<string> Added {
        get { return Added_; }
      }

      /// <summary>Field number for the "Removed" field.</summary>
      public const int RemovedFieldNumber = 3;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.ObsoleteAttribute()]
      public pbc::RepeatedField<string> Removed {
        get { return Removed_; }
      }

      /// <summary>Field number for the "Tsns" field.</summary>
      public const int TsnsFieldNumber = 6;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.ObsoleteAttribute()]
      public pbc::RepeatedField<ulong> Tsns {
        get { return Tsns_; }
      }

      /// <summary>
      /// Oneof with the single member Category. Wrapping the string this way gives it presence, so
      /// a category explicitly set to "" differs from no category at all.
      /// </summary>
      private object optionalCategory_;
      /// <summary>Enum of possible cases for the "optional_category" oneof.</summary>
      public enum OptionalCategoryOneofCase {
        None = 0,
        /// <summary>
        /// Matches the field number of category, so mixing the case into the hash uses 5 when set
        /// and 0 when not.
        /// </summary>
        Category = 5,
      }
      private OptionalCategoryOneofCase optionalCategoryCase_ = OptionalCategoryOneofCase.None;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public OptionalCategoryOneofCase OptionalCategoryCase {
        get { return optionalCategoryCase_; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public RosterChange() {
      }

      /// <summary>
      /// Lists are cloned so the copy does not share them. Category is copied only when set, so an
      /// unset category stays unset instead of becoming "".
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public RosterChange(RosterChange other) : this() {
        threadId_ = other.threadId_;
        changes_ = other.changes_.Clone();
        Added_ = other.Added_.Clone();
        Removed_ = other.Removed_.Clone();
        Tsns_ = other.Tsns_.Clone();
        switch (other.OptionalCategoryCase) {
          case OptionalCategoryOneofCase.Category:
            Category = other.Category;
            break;
        }

      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public RosterChange Clone() {
        return new RosterChange(this);
      }

      /// <summary>Field number for the "category" field.</summary>
      public const int CategoryFieldNumber = 5;
      /// <summary>
      /// Returns "" both when unset and when set to "". Use OptionalCategoryCase to tell the two
      /// apart. The setter throws on null, so ClearOptionalCategory is the way to unset it.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string Category {
        get { return optionalCategoryCase_ == OptionalCategoryOneofCase.Category ? (string) optionalCategory_ : ""; }
        set {
          optionalCategory_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          optionalCategoryCase_ = OptionalCategoryOneofCase.Category;
        }
      }

      /// <summary>
      /// Resets the case and the value together, making Category read "" and stopping it from being
      /// written.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void ClearOptionalCategory() {
        optionalCategoryCase_ = OptionalCategoryOneofCase.None;
        optionalCategory_ = null;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as RosterChange);
      }

      /// <summary>
      /// Because the getter returns "" when unset, comparing values alone is not enough, so the
      /// case is compared as well. For example, one instance set to "" and one unset both read "",
      /// but their cases are Category and None, so they are not equal.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(RosterChange other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (ThreadId != other.ThreadId) return false;
        if (Category != other.Category) return false;
        if(!changes_.Equals(other.changes_)) return false;
        if(!Added_.Equals(other.Added_)) return false;
        if(!Removed_.Equals(other.Removed_)) return false;
        if(!Tsns_.Equals(other.Tsns_)) return false;
        if (OptionalCategoryCase != other.OptionalCategoryCase) return false;
        return true;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
        // Category is mixed in only when set, and then the case number 5 or 0 is mixed in too.
        if (optionalCategoryCase_ == OptionalCategoryOneofCase.Category) hash ^= Category.GetHashCode();
        hash ^= changes_.GetHashCode();
        hash ^= Added_.GetHashCode();
        hash ^= Removed_.GetHashCode();
        hash ^= Tsns_.GetHashCode();
        hash ^= (int) optionalCategoryCase_;
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      /// <summary>
      /// Fields are written in ascending field-number order: 1, 2, 3, 5, 6, 7. A category that is
      /// set is written even when it is "", preserving its presence.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
        if (ThreadId.Length != 0) {
          output.WriteRawTag(10);
          output.WriteString(ThreadId);
        }
        Added_.WriteTo(output, _repeated_Added_codec);
        Removed_.WriteTo(output, _repeated_Removed_codec);
        // Tag 42 is field 5 with wire type 2.
        if (optionalCategoryCase_ == OptionalCategoryOneofCase.Category) {
          output.WriteRawTag(42);
          output.WriteString(Category);
        }
        Tsns_.WriteTo(output, _repeated_Tsns_codec);
        changes_.WriteTo(output, _repeated_changes_codec);
      }

      /// <summary>
      /// Adds the same parts WriteTo emits, in a different order. Since this is a sum, the order
      /// does not change the result.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (ThreadId.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
        }
        if (optionalCategoryCase_ == OptionalCategoryOneofCase.Category) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(Category);
        }
        size += changes_.CalculateSize(_repeated_changes_codec);
        size += Added_.CalculateSize(_repeated_Added_codec);
        size += Removed_.CalculateSize(_repeated_Removed_codec);
        size += Tsns_.CalculateSize(_repeated_Tsns_codec);
        return size;
      }

      /// <summary>
      /// All four lists are appended. A category that is set in the other instance overwrites this
      /// one even when it is "", unlike ThreadId, which ignores "". For example, "x" here merged
      /// with an explicitly set "" becomes "".
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(RosterChange other) {
        if (other == null) {
          return;
        }
        if (other.ThreadId.Length != 0) {
          ThreadId = other.ThreadId;
        }
        changes_.Add(other.changes_);
        Added_.Add(other.Added_);
        Removed_.Add(other.Removed_);
        Tsns_.Add(other.Tsns_);
        switch (other.OptionalCategoryCase) {
          case OptionalCategoryOneofCase.Category:
            Category = other.Category;
            break;
        }

      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch(tag) {
            default:
              input.SkipLastField();
              break;
            case 10: {
              ThreadId = input.ReadString();
              break;
            }
            // Each occurrence appends one string to the obsolete list.
            case 18: {
              Added_.AddEntriesFrom(input, _repeated_Added_codec);
              break;
            }
            case 26: {
              Removed_.AddEntriesFrom(input, _repeated_Removed_codec);
              break;
            }
            // Reading a category sets the case, even for an empty string.
            case 42: {
              Category = input.ReadString();
              break;
            }
            // Tag 50 is the packed form of field 6. Tag 48 is field 6 with wire type 0, a single
            // unpacked varint. AddEntriesFrom accepts both, so values written in either encoding
            // are read.
            case 50:
            case 48: {
              Tsns_.AddEntriesFrom(input, _repeated_Tsns_codec);
              break;
            }
            // Each occurrence appends one Change parsed from its length-delimited record.
            case 58: {
              changes_.AddEntriesFrom(input, _repeated_changes_codec);
              break;
            }
          }
        }
      }

      #region Nested types
      /// <summary>Container for nested types declared in the RosterChange message type.</summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static class Types {
        /// <summary>
        /// One roster entry. It holds a user id, a tsn number and a oneof that is either Added or
        /// Removed.
        /// </summary>
        public sealed class Change : pb::IMessage<Change> {
          private static readonly pb::MessageParser<Change> _parser = new pb::MessageParser<Change>(() => new Change());
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public static pb::MessageParser<Change> Parser { get { return _parser; } }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public static pbr::MessageDescriptor Descriptor {
            get { return global::Chat.Obj.Event.Types.RosterChange.Descriptor.NestedTypes[0]; }
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          pbr::MessageDescriptor pb::IMessage.Descriptor {
            get { return Descriptor; }
          }

          /// <summary>Field number for the "user_id" field.</summary>
          public const int UserIdFieldNumber = 1;
          private string userId_ = "";
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public string UserId {
            get { return userId_; }
            set {
              userId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            }
          }

          /// <summary>Field number for the "tsn" field.</summary>
          public const int TsnFieldNumber = 2;
          /// <summary>
          /// Zero counts as absent: it is not hashed, not written, and does not overwrite on merge.
          /// </summary>
          private ulong tsn_;
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public ulong Tsn {
            get { return tsn_; }
            set {
              tsn_ = value;
            }
          }

          /// <summary>Field number for the "added" field.</summary>
          public const int AddedFieldNumber = 3;
          /// <summary>
          /// Oneof member at field 3. Assigning it replaces any Removed payload, and assigning null
          /// clears the oneof.
          /// </summary>
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public global::Chat.Obj.Event.Types.RosterChange.Types.Change.Types.Added Added {
            get { return changeCase_ == ChangeOneofCase.Added ? (global::Chat.Obj.Event.Types.RosterChange.Types.Change.Types.Added) change_ : null; }
            set {
              change_ = value;
              changeCase_ = value == null ? ChangeOneofCase.None : ChangeOneofCase.Added;
            }
          }

          /// <summary>Field number for the "removed" field.</summary>
          public const int RemovedFieldNumber = 4;
          /// <summary>
          /// Oneof member at field 4, with the same rules as Added.
          /// </summary>
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public global::Chat.Obj.Event.Types.RosterChange.Types.Change.Types.Removed Removed {
            get { return changeCase_ == ChangeOneofCase.Removed ? (global::Chat.Obj.Event.Types.RosterChange.Types.Change.Types.Removed) change_ : null; }
            set {
              change_ = value;
              changeCase_ = value == null ? ChangeOneofCase.None : ChangeOneofCase.Removed;
            }
          }

          private object change_;
          /// <summary>Enum of possible cases for the "change" oneof.</summary>
          public enum ChangeOneofCase {
            None = 0,
            Added = 3,
            Removed = 4,
          }
          private ChangeOneofCase changeCase_ = ChangeOneofCase.None;
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public ChangeOneofCase ChangeCase {
            get { return changeCase_; }
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public Change() {
          }

          /// <summary>
          /// Copies both scalars and clones the active payload, so the copy owns its own Added or
          /// Removed object.
          /// </summary>
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public Change(Change other) : this() {
            userId_ = other.userId_;
            tsn_ = other.tsn_;
            switch (other.ChangeCase) {
              case ChangeOneofCase.Added:
                Added = other.Added.Clone();
                break;
              case ChangeOneofCase.Removed:
                Removed = other.Removed.Clone();
                break;
            }

          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public Change Clone() {
            return new Change(this);
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public void ClearChange() {
            changeCase_ = ChangeOneofCase.None;
            change_ = null;
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public override bool Equals(object other) {
            return Equals(other as Change);
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public bool Equals(Change other) {
            if (ReferenceEquals(other, null)) {
              return false;
            }
            if (ReferenceEquals(other, this)) {
              return true;
            }
            // Compares user id and tsn, then the payloads (null when inactive), then the case.
            if (UserId != other.UserId) return false;
            if (Tsn != other.Tsn) return false;
            if (!object.Equals(Added, other.Added)) return false;
            if (!object.Equals(Removed, other.Removed)) return false;
            if (ChangeCase != other.ChangeCase) return false;
            return true;
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public override int GetHashCode() {
            int hash = 1;
            if (UserId.Length != 0) hash ^= UserId.GetHashCode();
            // Tsn is hashed only when non-zero, matching its omission from the output.
            if (Tsn != 0UL) hash ^= Tsn.GetHashCode();
            if (changeCase_ == ChangeOneofCase.Added) hash ^= Added.GetHashCode();
            if (changeCase_ == ChangeOneofCase.Removed) hash ^= Removed.GetHashCode();
            hash ^= (int) changeCase_;
            return hash;
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public override string ToString() {
            return pb::JsonFormatter.ToDiagnosticString(this);
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public void WriteTo(pb::CodedOutputStream output) {
            if (UserId.Length != 0) {
              output.WriteRawTag(10);
              output.WriteString(UserId);
            }
            // Tag 16 is field 2 with wire type 0, a varint. For example, Tsn 300 takes a 2-byte
            // varint, so 3 bytes with the tag.
            if (Tsn != 0UL) {
              output.WriteRawTag(16);
              output.WriteUInt64(Tsn);
            }
            // An active Added is written even with Auth 0: a tag plus a zero length, 2 bytes. This
            // lets the case survive a round trip.
            if (changeCase_ == ChangeOneofCase.Added) {
              output.WriteRawTag(26);
              output.WriteMessage(Added);
            }
            if (changeCase_ == ChangeOneofCase.Removed) {
              output.WriteRawTag(34);
              output.WriteMessage(Removed);
            }
          }

          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public int CalculateSize() {
            int size = 0;
            if (UserId.Length != 0) {
              size += 1 + pb::CodedOutputStream.ComputeStringSize(UserId);
            }
            if (Tsn != 0UL) {
              size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Tsn);
            }
            if (changeCase_ == ChangeOneofCase.Added) {
              size += 1 + pb::CodedOutputStream.ComputeMessageSize(Added);
            }
            if (changeCase_ == ChangeOneofCase.Removed) {
              size += 1 + pb::CodedOutputStream.ComputeMessageSize(Removed);
            }
            return size;
          }

          /// <summary>
          /// A non-zero Tsn and a non-empty UserId overwrite. A case that is set in the other entry
          /// replaces the payload held here.
          /// </summary>
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public void MergeFrom(Change other) {
            if (other == null) {
              return;
            }
            if (other.UserId.Length != 0) {
              UserId = other.UserId;
            }
            if (other.Tsn != 0UL) {
              Tsn = other.Tsn;
            }
            switch (other.ChangeCase) {
              case ChangeOneofCase.Added:
                // The other entry's Added or Removed object is taken by reference, so both entries
                // then share it.
                Added = other.Added;
                break;
              case ChangeOneofCase.Removed:
                Removed = other.Removed;
                break;
            }
          }

          /// <summary>
          /// Unlike merging from another Change, the payload cases here build a fresh object, so
          /// parsed entries never share payloads with other objects.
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
                  UserId = input.ReadString();
                  break;
                }
                case 16: {
                  Tsn = input.ReadUInt64();
                  break;
                }
                // If Added is already active, its content is merged in first, then the record is
                // read. The result becomes the active payload and replaces any Removed.
                case 26: {
                  global::Chat.Obj.Event.Types.RosterChange.Types.Change.Types.Added subBuilder = new global::Chat.Obj.Event.Types.RosterChange.Types.Change.Types.Added();
                  if (changeCase_ == ChangeOneofCase.Added) {
                    subBuilder.MergeFrom(Added);
                  }
                  input.ReadMessage(subBuilder);
                  Added = subBuilder;
                  break;
                }
                // Removed has no fields, so the tag alone switches the case. Any content inside
                // the record is skipped.
                case 34: {
                  global::Chat.Obj.Event.Types.RosterChange.Types.Change.Types.Removed subBuilder = new global::Chat.Obj.Event.Types.RosterChange.Types.Change.Types.Removed();
                  if (changeCase_ == ChangeOneofCase.Removed) {
                    subBuilder.MergeFrom(Removed);
                  }
                  input.ReadMessage(subBuilder);
                  Removed = subBuilder;
                  break;
                }
              }
            }
          }

          #region Nested types
          /// <summary>Container for nested types declared in the Change message type.</summary>
          [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
          public static class Types {
            /// <summary>
            /// Added payload with one enum field, Auth.
            /// </summary>
            public sealed class Added : pb::IMessage<Added> {
              private static readonly pb::MessageParser<Added> _parser = new pb::MessageParser<Added>(() => new Added());
              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public static pb::MessageParser<Added> Parser { get { return _parser; } }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public static pbr::MessageDescriptor Descriptor {
                get { return global::Chat.Obj.Event.Types.RosterChange.Types.Change.Descriptor.NestedTypes[0]; }
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              pbr::MessageDescriptor pb::IMessage.Descriptor {
                get { return Descriptor; }
              }

              /// <summary>Field number for the "auth" field.</summary>
              public const int AuthFieldNumber = 1;
              /// <summary>
              /// Starts at 0, which is treated as unset everywhere in this class.
              /// </summary>
              private global::Chat.Obj.RosterUser.Types.AuthLevel auth_ = 0;
              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public global::Chat.Obj.RosterUser.Types.AuthLevel Auth {
                get { return auth_; }
                set {
                  auth_ = value;
                }
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public Added() {
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public Added(Added other) : this() {
                auth_ = other.auth_;
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public Added Clone() {
                return new Added(this);
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public override bool Equals(object other) {
                return Equals(other as Added);
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public bool Equals(Added other) {
                if (ReferenceEquals(other, null)) {
                  return false;
                }
                if (ReferenceEquals(other, this)) {
                  return true;
                }
                if (Auth != other.Auth) return false;
                return true;
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public override int GetHashCode() {
                int hash = 1;
                if (Auth != 0) hash ^= Auth.GetHashCode();
                return hash;
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public override string ToString() {
                return pb::JsonFormatter.ToDiagnosticString(this);
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public void WriteTo(pb::CodedOutputStream output) {
                // Auth is written only when non-zero, as a varint under tag 8, which is field 1
                // with wire type 0.
                if (Auth != 0) {
                  output.WriteRawTag(8);
                  output.WriteEnum((int) Auth);
                }
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public int CalculateSize() {
                int size = 0;
                if (Auth != 0) {
                  size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Auth);
                }
                return size;
              }

              /// <summary>
              /// A non-zero Auth overwrites. A zero Auth in the other instance leaves this one
              /// unchanged.
              /// </summary>
              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public void MergeFrom(Added other) {
                if (other == null) {
                  return;
                }
                if (other.Auth != 0) {
                  Auth = other.Auth;
                }
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public void MergeFrom(pb::CodedInputStream input) {
                uint tag;
                while ((tag = input.ReadTag()) != 0) {
                  switch(tag) {
                    default:
                      input.SkipLastField();
                      break;
                    // The cast accepts any integer read, including values with no named member in
                    // AuthLevel.
                    case 8: {
                      auth_ = (global::Chat.Obj.RosterUser.Types.AuthLevel) input.ReadEnum();
                      break;
                    }
                  }
                }
              }

            }

            /// <summary>
            /// Removed payload with no fields. Any two non-null instances are equal, every instance
            /// hashes to 1, and it writes zero bytes.
            /// </summary>
            public sealed class Removed : pb::IMessage<Removed> {
              private static readonly pb::MessageParser<Removed> _parser = new pb::MessageParser<Removed>(() => new Removed());
              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public static pb::MessageParser<Removed> Parser { get { return _parser; } }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public static pbr::MessageDescriptor Descriptor {
                get { return global::Chat.Obj.Event.Types.RosterChange.Types.Change.Descriptor.NestedTypes[1]; }
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              pbr::MessageDescriptor pb::IMessage.Descriptor {
                get { return Descriptor; }
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public Removed() {
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public Removed(Removed other) : this() {
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public Removed Clone() {
                return new Removed(this);
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public override bool Equals(object other) {
                return Equals(other as Removed);
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public bool Equals(Removed other) {
                if (ReferenceEquals(other, null)) {
                  return false;
                }
                if (ReferenceEquals(other, this)) {
                  return true;
                }
                return true;
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public override int GetHashCode() {
                int hash = 1;
                return hash;
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public override string ToString() {
                return pb::JsonFormatter.ToDiagnosticString(this);
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public void WriteTo(pb::CodedOutputStream output) {
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public int CalculateSize() {
                int size = 0;
                return size;
              }

              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public void MergeFrom(Removed other) {
                if (other == null) {
                  return;
                }
              }

              /// <summary>
              /// Every tag falls to the default branch and is skipped.
              /// </summary>
              [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
              public void MergeFrom(pb::CodedInputStream input) {
                uint tag;
                while ((tag = input.ReadTag()) != 0) {
                  switch(tag) {
                    default:
                      input.SkipLastField();
                      break;
                  }
                }
              }

            }

          }
          #endregion
        }

      }
      #endregion
    }

    /// <summary>
    /// Payload carrying a thread id and a ulong NewPosts value.
    /// </summary>
    public sealed class NewPost : pb::IMessage<NewPost> {
      private static readonly pb::MessageParser<NewPost> _parser = new pb::MessageParser<NewPost>(() => new NewPost());
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<NewPost> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        get { return global::Chat.Obj.Event.Descriptor.NestedTypes[4]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      /// <summary>Field number for the "thread_id" field.</summary>
      public const int ThreadIdFieldNumber = 1;
      private string threadId_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string ThreadId {
        get { return threadId_; }
        set {
          threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      /// <summary>Field number for the "new_posts" field.</summary>
      public const int NewPostsFieldNumber = 2;
      /// <summary>
      /// Zero counts as absent, just like Tsn in Change.
      /// </summary>
      private ulong newPosts_;
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public ulong NewPosts {
        get { return newPosts_; }
        set {
          newPosts_ = value;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public NewPost() {
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public NewPost(NewPost other) : this() {
        threadId_ = other.threadId_;
        newPosts_ = other.newPosts_;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public NewPost Clone() {
        return new NewPost(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as NewPost);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(NewPost other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        // Compares both fields by value, so two default instances are equal.
        if (ThreadId != other.ThreadId) return false;
        if (NewPosts != other.NewPosts) return false;
        return true;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
        if (NewPosts != 0UL) hash ^= NewPosts.GetHashCode();
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
        if (ThreadId.Length != 0) {
          output.WriteRawTag(10);
          output.WriteString(ThreadId);
        }
        // Tag 16 is field 2 with wire type 0. A value of 0 is not written.
        if (NewPosts != 0UL) {
          output.WriteRawTag(16);
          output.WriteUInt64(NewPosts);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (ThreadId.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
        }
        if (NewPosts != 0UL) {
          size += 1 + pb::CodedOutputStream.ComputeUInt64Size(NewPosts);
        }
        return size;
      }

      /// <summary>
      /// Only a non-empty ThreadId and a non-zero NewPosts overwrite, so merging cannot reset
      /// NewPosts to 0.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(NewPost other) {
        if (other == null) {
          return;
        }
        if (other.ThreadId.Length != 0) {
          ThreadId = other.ThreadId;
        }
        if (other.NewPosts != 0UL) {
          NewPosts = other.NewPosts;
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(pb::CodedInputStream input) {
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
          switch(tag) {
            default:
              input.SkipLastField();
              break;
            case 10: {
              ThreadId = input.ReadString();
              break;
            }
            case 16: {
              NewPosts = input.ReadUInt64();
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Payload carrying only a thread id.
    /// </summary>
    public sealed class ThreadChange : pb::IMessage<ThreadChange> {
      private static readonly pb::MessageParser<ThreadChange> _parser = new pb::MessageParser<ThreadChange>(() => new ThreadChange());
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pb::MessageParser<ThreadChange> Parser { get { return _parser; } }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public static pbr::MessageDescriptor Descriptor {
        get { return global::Chat.Obj.Event.Descriptor.NestedTypes[5]; }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
      }

      /// <summary>Field number for the "thread_id" field.</summary>
      public const int ThreadIdFieldNumber = 1;
      private string threadId_ = "";
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public string ThreadId {
        get { return threadId_; }
        set {
          threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public ThreadChange() {
      }

      /// <summary>
      /// The single string field is immutable, so copying its reference gives an independent copy.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public ThreadChange(ThreadChange other) : this() {
        threadId_ = other.threadId_;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public ThreadChange Clone() {
        return new ThreadChange(this);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override bool Equals(object other) {
        return Equals(other as ThreadChange);
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public bool Equals(ThreadChange other) {
        if (ReferenceEquals(other, null)) {
          return false;
        }
        if (ReferenceEquals(other, this)) {
          return true;
        }
        if (ThreadId != other.ThreadId) return false;
        return true;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override int GetHashCode() {
        int hash = 1;
        if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
        return hash;
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
      }

      /// <summary>
      /// Writes nothing when the thread id is empty, so an empty ThreadChange payload is zero bytes
      /// long.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void WriteTo(pb::CodedOutputStream output) {
        if (ThreadId.Length != 0) {
          output.WriteRawTag(10);
          output.WriteString(ThreadId);
        }
      }

      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public int CalculateSize() {
        int size = 0;
        if (ThreadId.Length != 0) {
          size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
        }
        return size;
      }

      /// <summary>
      /// A non-empty thread id from the other instance overwrites. An empty one leaves this
      /// unchanged.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      public void MergeFrom(ThreadChange other) {
        if (other == null) {
          return;
        }
        if (other.ThreadId.Length != 0) {
          ThreadId = other.ThreadId;
        }
      }

      /// <summary>
      /// The last field-1 value read wins. Any other tag is skipped.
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
              ThreadId = input.ReadString();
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
