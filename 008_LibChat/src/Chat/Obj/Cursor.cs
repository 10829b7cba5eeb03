/*
 * Holds two unsigned 64-bit values, Tsn and At, as a protocol buffers message and converts them to
 * and from the binary wire format. Parser creates empty instances and fills them through
 * MergeFrom(CodedInputStream). WriteTo and CalculateSize skip every field equal to zero, so the
 * two must stay in step for length-prefixed output to be right. Zero therefore means unset: it is
 * never written, and merging from another Cursor never copies it over a set value.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace Chat.Obj {

  public sealed class Cursor : pb::IMessage<Cursor>
      , pb::IDeepCloneable<Cursor> {
    private static readonly pb::MessageParser<Cursor> _parser = new pb::MessageParser<Cursor>(() => new Cursor());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Cursor> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // The schema for this type is the message at index 2 in RosterReflection's descriptor.
      get { return global::Chat.Obj.RosterReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public const int TsnFieldNumber = 3;
    private ulong tsn_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong Tsn {
      get { return tsn_; }
      set {
        tsn_ = value;
      }
    }

    public const int AtFieldNumber = 4;
    private ulong at_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong At {
      get { return at_; }
      set {
        at_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Cursor() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Cursor(Cursor other) : this() {
      tsn_ = other.tsn_;
      at_ = other.at_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Cursor Clone() {
      return new Cursor(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Cursor);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Cursor other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Tsn != other.Tsn) return false;
      if (At != other.At) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Zero fields are left out, so a Cursor with both fields zero hashes to 1. Equal cursors
      // always get equal hashes because Equals compares the same two fields.
      if (Tsn != 0UL) hash ^= Tsn.GetHashCode();
      if (At != 0UL) hash ^= At.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (Tsn != 0UL) {
        // Tag 24 is field number 3 shifted left three bits, with wire type 0 (varint): 3 << 3 | 0
        // = 24.
        output.WriteRawTag(24);
        output.WriteUInt64(Tsn);
      }
      if (At != 0UL) {
        // Tag 32 is field 4 as a varint: 4 << 3 | 0 = 32.
        output.WriteRawTag(32);
        output.WriteUInt64(At);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Tsn != 0UL) {
        // One tag byte plus the varint length. For example, Tsn = 300 takes 2 varint bytes, so 3
        // bytes in all.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Tsn);
      }
      if (At != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(At);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Cursor other) {
      if (other == null) {
        return;
      }
      // A zero in other counts as unset, so it never clears a nonzero value here.
      if (other.Tsn != 0UL) {
        Tsn = other.Tsn;
      }
      if (other.At != 0UL) {
        At = other.At;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags are skipped instead of failing. This includes fields 3 or 4 sent with
            // another wire type, such as tag 26.
            input.SkipLastField();
            break;
          case 24: {
            // If a field appears more than once in the stream, the later value overwrites the
            // earlier one.
            Tsn = input.ReadUInt64();
            break;
          }
          case 32: {
            At = input.ReadUInt64();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
