/*
 * Protobuf message with two string fields, a message id (field 1) and the text (field 2), each
 * defaulting to empty and never null. Encoding writes only non-empty fields, and size calculation
 * follows the same rule. Decoding reads tags until the input ends and skips any it does not
 * recognise. Its descriptor is entry 4 of the shared file descriptor built by ProtocolReflection.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ChatClient.Protocol {

  /// <summary>User's message.</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public sealed partial class TextMessage : pb::IMessage<TextMessage> {
    /// <summary>
    /// Parser shared by all callers. Its factory supplies an empty instance into which the input is
    /// merged, so a parsed message starts with both fields empty.
    /// </summary>
    private static readonly pb::MessageParser<TextMessage> _parser = new pb::MessageParser<TextMessage>(() => new TextMessage());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<TextMessage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::ChatClient.Protocol.ProtocolReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public TextMessage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public TextMessage(TextMessage other) : this() {
      // Strings are immutable, so copying the references yields an independent copy; Clone relies
      // on this.
      messageId_ = other.messageId_;
      message_ = other.message_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public TextMessage Clone() {
      return new TextMessage(this);
    }

    /// <summary>Field number for the "message_id" field.</summary>
    public const int MessageIdFieldNumber = 1;
    private string messageId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string MessageId {
      get { return messageId_; }
      set {
        // CheckNotNull throws ArgumentNullException on null. This keeps both fields non-null, so
        // the Length checks below never dereference null; use an empty string to clear a field.
        messageId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "message" field.</summary>
    public const int MessageFieldNumber = 2;
    private string message_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public string Message {
      get { return message_; }
      set {
        message_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      return Equals(other as TextMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(TextMessage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (MessageId != other.MessageId) return false;
      if (Message != other.Message) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      // Empty fields are left out of the hash, matching the rule that empty means unset; a message
      // with both fields empty hashes to 1.
      if (MessageId.Length != 0) hash ^= MessageId.GetHashCode();
      if (Message.Length != 0) hash ^= Message.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      if (MessageId.Length != 0) {
        // Tag 10 is field 1 shifted left three bits plus wire type 2, length-delimited: 1*8+2 =
        // 10. Empty strings are not written at all.
        output.WriteRawTag(10);
        output.WriteString(MessageId);
      }
      if (Message.Length != 0) {
        // Tag 18 = field 2 * 8 + wire type 2.
        output.WriteRawTag(18);
        output.WriteString(Message);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (MessageId.Length != 0) {
        // The leading 1 counts the tag byte, since tags 10 and 18 fit in one varint byte.
        // ComputeStringSize adds the length prefix and the UTF-8 bytes, so MessageId "ab" costs 1
        // + 1 + 2 = 4 bytes; this must agree with WriteTo.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MessageId);
      }
      if (Message.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Message);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(TextMessage other) {
      if (other == null) {
        return;
      }
      // Only non-empty values overwrite, so merging in a message with empty fields leaves this one
      // unchanged; merging cannot clear a field.
      if (other.MessageId.Length != 0) {
        MessageId = other.MessageId;
      }
      if (other.Message.Length != 0) {
        Message = other.Message;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are skipped rather than rejected, including field 1 or 2 sent with
            // a different wire type.
            input.SkipLastField();
            break;
          case 10: {
            // If a field appears more than once, the last value read wins.
            MessageId = input.ReadString();
            break;
          }
          case 18: {
            Message = input.ReadString();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
