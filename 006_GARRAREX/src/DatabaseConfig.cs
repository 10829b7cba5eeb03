/*
 * Defines a Protocol Buffers message with one int32 field, MainImageIndex, as field number 1.
 * Serialisation writes the field only when it is nonzero, so zero round-trips as absent, and
 * parsing reads tag 8 into the property while skipping every other field. Its descriptor is the
 * second message type registered in DatabaseMetaDataReflection.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
// [START messages]
public sealed class DatabaseConfig : pb::IMessage<DatabaseConfig> {
    private static readonly pb::MessageParser<DatabaseConfig> _parser = new pb::MessageParser<DatabaseConfig>(() => new DatabaseConfig());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<DatabaseConfig> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
        get { return global::DatabaseMetaDataReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DatabaseConfig() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DatabaseConfig(DatabaseConfig other) : this() {
      // Copy constructor used by Clone; the single field is a value type, so the copy is
      // independent.
      mainImageIndex_ = other.mainImageIndex_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DatabaseConfig Clone() {
      return new DatabaseConfig(this);
    }

    public const int MainImageIndexFieldNumber = 1;
    private int mainImageIndex_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int MainImageIndex {
      get { return mainImageIndex_; }
      set {
        mainImageIndex_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as DatabaseConfig);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(DatabaseConfig other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (MainImageIndex != other.MainImageIndex) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Hash starts at 1 and mixes in the index only when it is nonzero, so the default value
      // hashes to 1.
      if (MainImageIndex != 0) hash ^= MainImageIndex.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (MainImageIndex != 0) {
        // Tag 8 is field number 1 shifted left by three bits with wire type 0 (varint): (1 << 3) |
        // 0 = 8.
        output.WriteRawTag(8);
        output.WriteInt32(MainImageIndex);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (MainImageIndex != 0) {
        // One tag byte plus the varint length. Example: 300 needs two varint bytes, giving 3; a
        // negative int32 is written as ten bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(MainImageIndex);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(DatabaseConfig other) {
      if (other == null) {
        return;
      }
      // Zero is treated as unset, so merging never overwrites a value with zero.
      if (other.MainImageIndex != 0) {
        MainImageIndex = other.MainImageIndex;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop; other tags are skipped so
      // input carrying extra fields still parses.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 8: {
            MainImageIndex = input.ReadInt32();
            break;
          }
        }
      }
    }

}

// [END messages]
#endregion
