/*
 * Protobuf message pairing a ChainEvent root (field 1, a sub-message that may be null) with
 * message text (field 2) and a deleted flag (field 3). Default values (null root, empty text,
 * false) are left off the wire and out of the size and hash. Merging and decoding fill the root in
 * place, creating it only when needed. Its descriptor is entry 16 of ProtocolReflection's shared
 * file descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ChatClient.Protocol {

  /// <summary>User's message wrapped with ChainEvent.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public sealed partial class TextMessageChainEvent : pb::IMessage<TextMessageChainEvent> {
    private static readonly pb::MessageParser<TextMessageChainEvent> _parser = new pb::MessageParser<TextMessageChainEvent>(() => new TextMessageChainEvent());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<TextMessageChainEvent> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::ChatClient.Protocol.ProtocolReflection.Descriptor.MessageTypes[16]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public TextMessageChainEvent() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public TextMessageChainEvent(TextMessageChainEvent other) : this() {
      // The root is cloned rather than shared, so changing the copy's root leaves the original
      // untouched; the string is immutable and the bool copies by value.
      Root = other.root_ != null ? other.Root.Clone() : null;
      message_ = other.message_;
      deleted_ = other.deleted_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public TextMessageChainEvent Clone() {
      return new TextMessageChainEvent(this);
    }

    /// <summary>Field number for the "root" field.</summary>
    public const int RootFieldNumber = 1;
    private global::ChatClient.Protocol.ChainEvent root_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::ChatClient.Protocol.ChainEvent Root {
      get { return root_; }
      set {
        // Unlike the string setter, this accepts null, which means the root is absent and keeps it
        // out of the wire output, size and hash.
        root_ = value;
      }
    }

    /// <summary>Field number for the "message" field.</summary>
    public const int MessageFieldNumber = 2;
    private string message_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Message {
      get { return message_; }
      set {
        // Null is rejected with ArgumentNullException; use an empty string for no text.
        message_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "deleted" field.</summary>
    public const int DeletedFieldNumber = 3;
    private bool deleted_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Deleted {
      get { return deleted_; }
      set {
        deleted_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as TextMessageChainEvent);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(TextMessageChainEvent other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals treats two null roots as equal and a single null root as unequal before it
      // calls ChainEvent's Equals.
      if (!object.Equals(Root, other.Root)) return false;
      if (Message != other.Message) return false;
      if (Deleted != other.Deleted) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // Default values are skipped, so an event with a null root, empty text and false hashes to
      // 1, consistent with Equals.
      if (root_ != null) hash ^= Root.GetHashCode();
      if (Message.Length != 0) hash ^= Message.GetHashCode();
      if (Deleted != false) hash ^= Deleted.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (root_ != null) {
        // Tag 10 = field 1 * 8 + wire type 2; WriteMessage writes the nested message with its
        // length prefix.
        output.WriteRawTag(10);
        output.WriteMessage(Root);
      }
      if (Message.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Message);
      }
      if (Deleted != false) {
        // Tag 24 = field 3 * 8 + wire type 0, varint; false is never written.
        output.WriteRawTag(24);
        output.WriteBool(Deleted);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (root_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Root);
      }
      if (Message.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Message);
      }
      if (Deleted != false) {
        // One tag byte plus one varint byte for true. Example: no root, Message "hi" and Deleted
        // true gives (1 + 1 + 2) + (1 + 1) = 6 bytes.
        size += 1 + 1;
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(TextMessageChainEvent other) {
      if (other == null) {
        return;
      }
      if (other.root_ != null) {
        // An existing root is merged into rather than replaced, so any of its fields that other's
        // root leaves at default survive.
        if (root_ == null) {
          Root = new global::ChatClient.Protocol.ChainEvent();
        }
        Root.MergeFrom(other.Root);
      }
      if (other.Message.Length != 0) {
        Message = other.Message;
      }
      // A false in other never overwrites, so merging can set Deleted to true but never back to
      // false.
      if (other.Deleted != false) {
        Deleted = other.Deleted;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            // A repeated field 1 is merged into the root read so far, as protobuf requires for
            // sub-messages, instead of replacing it.
            if (root_ == null) {
              Root = new global::ChatClient.Protocol.ChainEvent();
            }
            input.ReadMessage(Root);
            break;
          }
          case 18: {
            Message = input.ReadString();
            break;
          }
          case 24: {
            Deleted = input.ReadBool();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
