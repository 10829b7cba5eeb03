/*
 * Defines the protocol buffer messages for a chat thread record: Thread and its nested Spec,
 * EditTimeouts, External and External.Members. Each class pairs a static Parser and Descriptor
 * with properties, value equality and hashing, a Clone copy constructor, and a binary codec in
 * which CalculateSize and WriteTo test identical conditions and MergeFrom(CodedInputStream) reads
 * tags back, skipping unknown ones. Most scalars sit in single-member oneofs whose case enum
 * records presence, so an explicit 0 or false is still written, compared and hashed. Plain fields
 * such as Id, CompactTo and Spec.Type are omitted whenever they hold their default.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Obj {

  /// <summary>
  /// A thread is a series of messages in a database
  /// The first message in this database is always message 1
  /// Each database has a TSN which starts at 1 and increments by one for every new message
  /// If messages are edited, the edit is stored at the same TSN as the original message
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class Thread : pb::IMessage<Thread> {
    /// <summary>
    /// The factory lambda gives each parse a fresh, empty Thread, which the parser then fills
    /// through MergeFrom(CodedInputStream). Parsed results therefore start from defaults instead of
    /// building on any existing instance.
    /// </summary>
    private static readonly pb::MessageParser<Thread> _parser = new pb::MessageParser<Thread>(() => new Thread());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Thread> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 selects the first top-level message in the file descriptor held by
      // ThreadReflection. The nested classes below find their descriptors through this one's
      // NestedTypes by position, so every index depends on declaration order in the schema.
      get { return global::Chat.Obj.ThreadReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // This explicit interface member forwards to the static Descriptor. Code that reaches the
      // descriptor through IMessage and code that reads Thread.Descriptor directly get the same
      // object.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Thread() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Thread(Thread other) : this() {
      // Strings and ByteString values are immutable, so the copy shares them. The nested Spec,
      // External and EditTimes messages are cloned instead, so changing the copy's sub-messages
      // leaves the original untouched.
      id_ = other.id_;
      // The null test reads the backing field and the copy reads the property, but both return the
      // same spec_ here. A null source Spec stays null in the copy rather than becoming an empty
      // Spec.
      Spec = other.spec_ != null ? other.Spec.Clone() : null;
      dataPub_ = other.dataPub_;
      External = other.external_ != null ? other.External.Clone() : null;
      compactTo_ = other.compactTo_;
      // Oneof-backed fields are copied only when the source's case marks them present. Assigning
      // through the setter also sets this instance's case, so an unset LastTsn stays unset (case
      // None) in the copy instead of turning into an explicit 0.
      switch (other.OptionalLastTsnCase) {
        case OptionalLastTsnOneofCase.LastTsn:
          LastTsn = other.LastTsn;
          break;
      }

      switch (other.OptionalCreatorCase) {
        case OptionalCreatorOneofCase.Creator:
          Creator = other.Creator;
          break;
      }

      switch (other.OptionalMinTsnCase) {
        case OptionalMinTsnOneofCase.MinTsn:
          MinTsn = other.MinTsn;
          break;
      }

      // EditTimes is a message held in a oneof, so it is deep-cloned like Spec and External. This
      // keeps the copy's presence flag and contents independent of the source.
      switch (other.OptionalEditTimesCase) {
        case OptionalEditTimesOneofCase.EditTimes:
          EditTimes = other.EditTimes.Clone();
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Thread Clone() {
      return new Thread(this);
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Defaults to the empty string, and the setter passes values through CheckNotNull, which
    /// throws ArgumentNullException on null, so Id never holds null. An empty Id counts as absent:
    /// WriteTo skips it and MergeFrom(Thread) does not copy it over a local value.
    /// </summary>
    private string id_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Id {
      get { return id_; }
      set {
        id_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "spec" field.</summary>
    public const int SpecFieldNumber = 2;
    /// <summary>
    /// A null spec_ means the sub-message is absent. The setter accepts null, which clears it, and
    /// WriteTo, CalculateSize and GetHashCode all test this field directly rather than a case flag.
    /// </summary>
    private global::Chat.Obj.Thread.Types.Spec spec_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Obj.Thread.Types.Spec Spec {
      get { return spec_; }
      set {
        spec_ = value;
      }
    }

    /// <summary>Field number for the "data_pub" field.</summary>
    public const int DataPubFieldNumber = 3;
    /// <summary>
    /// Starts as ByteString.Empty and rejects null through CheckNotNull. Zero length is treated as
    /// unset, so an empty payload is never written and never overwrites a local value during
    /// MergeFrom(Thread).
    /// </summary>
    private pb::ByteString dataPub_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pb::ByteString DataPub {
      get { return dataPub_; }
      set {
        dataPub_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "external" field.</summary>
    public const int ExternalFieldNumber = 4;
    /// <summary>
    /// A null external_ means the federation mapping is absent; the setter accepts null to clear
    /// it. WriteTo and MergeFrom test this field directly.
    /// </summary>
    private global::Chat.Obj.Thread.Types.External external_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Obj.Thread.Types.External External {
      get { return external_; }
      set {
        external_ = value;
      }
    }

    /// <summary>Field number for the "last_tsn" field.</summary>
    public const int LastTsnFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong LastTsn {
      // Returns 0 whenever the case is None, so a read value of 0 does not tell an unset field
      // from one stored as 0; check OptionalLastTsnCase for that. For example, after
      // ClearOptionalLastTsn the getter returns 0 and WriteTo omits field 5.
      get { return optionalLastTsnCase_ == OptionalLastTsnOneofCase.LastTsn ? (ulong) optionalLastTsn_ : 0UL; }
      set {
        // The value is boxed into an object slot and unboxed by the (ulong) cast in the getter.
        // The slot must therefore hold a ulong whenever the case is LastTsn. Setting any value, 0
        // included, marks it present, so LastTsn = 0 is still written as two bytes: tag 40 and a
        // varint 0.
        optionalLastTsn_ = value;
        optionalLastTsnCase_ = OptionalLastTsnOneofCase.LastTsn;
      }
    }

    /// <summary>Field number for the "creator" field.</summary>
    public const int CreatorFieldNumber = 6;
    /// <summary>
    /// Creator is marked obsolete, so callers that use it get an obsolete-member warning. It is
    /// still copied, compared, hashed and serialized as field 6 like the other optional fields.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.ObsoleteAttribute]
    public string Creator {
      get { return optionalCreatorCase_ == OptionalCreatorOneofCase.Creator ? (string) optionalCreator_ : ""; }
      set {
        optionalCreator_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        optionalCreatorCase_ = OptionalCreatorOneofCase.Creator;
      }
    }

    /// <summary>Field number for the "compactTo" field.</summary>
    public const int CompactToFieldNumber = 7;
    /// <summary>
    /// A plain ulong with no presence flag, so 0 cannot be told apart from unset and is never
    /// written. MergeFrom(Thread) copies it only when the source is nonzero, so a merge can never
    /// reset a nonzero CompactTo back to 0.
    /// </summary>
    private ulong compactTo_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong CompactTo {
      get { return compactTo_; }
      set {
        compactTo_ = value;
      }
    }

    /// <summary>Field number for the "min_tsn" field.</summary>
    public const int MinTsnFieldNumber = 8;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong MinTsn {
      // Same pattern as LastTsn but with case MinTsn (value 8): the getter returns 0 when unset. A
      // stored 0 is still serialized, with tag 64.
      get { return optionalMinTsnCase_ == OptionalMinTsnOneofCase.MinTsn ? (ulong) optionalMinTsn_ : 0UL; }
      set {
        optionalMinTsn_ = value;
        optionalMinTsnCase_ = OptionalMinTsnOneofCase.MinTsn;
      }
    }

    /// <summary>Field number for the "edit_times" field.</summary>
    public const int EditTimesFieldNumber = 16;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Obj.Thread.Types.EditTimeouts EditTimes {
      get { return optionalEditTimesCase_ == OptionalEditTimesOneofCase.EditTimes ? (global::Chat.Obj.Thread.Types.EditTimeouts) optionalEditTimes_ : null; }
      set {
        optionalEditTimes_ = value;
        // Unlike the scalar oneof setters, which always mark the field present, assigning null
        // here resets the case to None. After EditTimes = null, the field reads back as null and
        // WriteTo skips field 16.
        optionalEditTimesCase_ = value == null ? OptionalEditTimesOneofCase.None : OptionalEditTimesOneofCase.EditTimes;
      }
    }

    /// <summary>
    /// Backing storage for the optional_last_tsn oneof. It holds a boxed ulong while the case is
    /// LastTsn and null after a clear.
    /// </summary>
    private object optionalLastTsn_;
    /// <summary>Enum of possible cases for the "optional_last_tsn" oneof.</summary>
    public enum OptionalLastTsnOneofCase {
      None = 0,
      /// <summary>
      /// The member values equal the schema field numbers. These integers are XORed into
      /// GetHashCode, so renumbering them changes hash values.
      /// </summary>
      LastTsn = 5,
    }
    private OptionalLastTsnOneofCase optionalLastTsnCase_ = OptionalLastTsnOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalLastTsnOneofCase OptionalLastTsnCase {
      get { return optionalLastTsnCase_; }
    }

    /// <summary>
    /// Clears both the case and the boxed value. Afterwards LastTsn reads 0, is left out of WriteTo
    /// and CalculateSize, and no longer counts in Equals.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalLastTsn() {
      optionalLastTsnCase_ = OptionalLastTsnOneofCase.None;
      optionalLastTsn_ = null;
    }

    private object optionalCreator_;
    /// <summary>Enum of possible cases for the "optional_creator" oneof.</summary>
    public enum OptionalCreatorOneofCase {
      None = 0,
      Creator = 6,
    }
    private OptionalCreatorOneofCase optionalCreatorCase_ = OptionalCreatorOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalCreatorOneofCase OptionalCreatorCase {
      get { return optionalCreatorCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalCreator() {
      optionalCreatorCase_ = OptionalCreatorOneofCase.None;
      optionalCreator_ = null;
    }

    private object optionalMinTsn_;
    /// <summary>Enum of possible cases for the "optional_min_tsn" oneof.</summary>
    public enum OptionalMinTsnOneofCase {
      None = 0,
      MinTsn = 8,
    }
    private OptionalMinTsnOneofCase optionalMinTsnCase_ = OptionalMinTsnOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalMinTsnOneofCase OptionalMinTsnCase {
      get { return optionalMinTsnCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalMinTsn() {
      optionalMinTsnCase_ = OptionalMinTsnOneofCase.None;
      optionalMinTsn_ = null;
    }

    /// <summary>
    /// Holds the EditTimeouts instance while the case is EditTimes, otherwise null; the getter
    /// casts it back only when the case matches.
    /// </summary>
    private object optionalEditTimes_;
    /// <summary>Enum of possible cases for the "optional_edit_times" oneof.</summary>
    public enum OptionalEditTimesOneofCase {
      None = 0,
      EditTimes = 16,
    }
    private OptionalEditTimesOneofCase optionalEditTimesCase_ = OptionalEditTimesOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalEditTimesOneofCase OptionalEditTimesCase {
      get { return optionalEditTimesCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalEditTimes() {
      optionalEditTimesCase_ = OptionalEditTimesOneofCase.None;
      optionalEditTimes_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The `as` cast turns null or any non-Thread argument into null, which the typed overload
      // then rejects by returning false.
      return Equals(other as Thread);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Thread other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // The reference check returns true for the same instance before any field is compared.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      // object.Equals returns true when both sides are null, false when only one is, and otherwise
      // calls Spec.Equals. An absent Spec and an empty Spec therefore compare unequal.
      if (!object.Equals(Spec, other.Spec)) return false;
      if (DataPub != other.DataPub) return false;
      if (!object.Equals(External, other.External)) return false;
      // Comparing values alone would treat an unset LastTsn as equal to one set to 0, because both
      // read 0. The case comparisons further down separate those two states.
      if (LastTsn != other.LastTsn) return false;
      if (Creator != other.Creator) return false;
      if (CompactTo != other.CompactTo) return false;
      if (MinTsn != other.MinTsn) return false;
      if (!object.Equals(EditTimes, other.EditTimes)) return false;
      // Example: message a leaves LastTsn unset and message b sets LastTsn = 0. The value check
      // passes because 0 == 0, but the cases are None against LastTsn, so Equals returns false,
      // matching the extra two bytes b would write.
      if (OptionalLastTsnCase != other.OptionalLastTsnCase) return false;
      if (OptionalCreatorCase != other.OptionalCreatorCase) return false;
      if (OptionalMinTsnCase != other.OptionalMinTsnCase) return false;
      if (OptionalEditTimesCase != other.OptionalEditTimesCase) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // The hash starts at 1 and XORs in the hash of each field under the same presence tests
      // WriteTo uses. Messages that Equals treats as equal therefore always hash alike.
      int hash = 1;
      if (Id.Length != 0) hash ^= Id.GetHashCode();
      if (spec_ != null) hash ^= Spec.GetHashCode();
      if (DataPub.Length != 0) hash ^= DataPub.GetHashCode();
      if (external_ != null) hash ^= External.GetHashCode();
      // ulong.GetHashCode of 0 is 0, so a present LastTsn of 0 leaves the hash unchanged here. Its
      // presence still shows through the case XOR below.
      if (optionalLastTsnCase_ == OptionalLastTsnOneofCase.LastTsn) hash ^= LastTsn.GetHashCode();
      if (optionalCreatorCase_ == OptionalCreatorOneofCase.Creator) hash ^= Creator.GetHashCode();
      if (CompactTo != 0UL) hash ^= CompactTo.GetHashCode();
      if (optionalMinTsnCase_ == OptionalMinTsnOneofCase.MinTsn) hash ^= MinTsn.GetHashCode();
      if (optionalEditTimesCase_ == OptionalEditTimesOneofCase.EditTimes) hash ^= EditTimes.GetHashCode();
      // Each case enum is XORed in as its integer, 0 when unset or the field number when set.
      // Example: a message with only LastTsn = 0 hashes to 1 ^ 0 ^ 5 = 4, while an empty message
      // hashes to 1.
      hash ^= (int) optionalLastTsnCase_;
      hash ^= (int) optionalCreatorCase_;
      hash ^= (int) optionalMinTsnCase_;
      hash ^= (int) optionalEditTimesCase_;
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Formats the message as JSON through JsonFormatter.ToDiagnosticString for debugging and
      // logging output.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (Id.Length != 0) {
        // 10 = (1 << 3) | 2: field 1 with length-delimited wire type. WriteString then emits the
        // UTF-8 byte length followed by the bytes.
        output.WriteRawTag(10);
        output.WriteString(Id);
      }
      if (spec_ != null) {
        // 18 = (2 << 3) | 2. WriteMessage emits the sub-message's CalculateSize result as a length
        // prefix and then the sub-message's own fields.
        output.WriteRawTag(18);
        output.WriteMessage(Spec);
      }
      if (DataPub.Length != 0) {
        // 26 = (3 << 3) | 2; WriteBytes writes the length prefix followed by the raw payload.
        output.WriteRawTag(26);
        output.WriteBytes(DataPub);
      }
      if (external_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(External);
      }
      if (optionalLastTsnCase_ == OptionalLastTsnOneofCase.LastTsn) {
        // 40 = (5 << 3) | 0, varint wire type. The guard checks the case, not the value, so an
        // explicit 0 is still emitted.
        output.WriteRawTag(40);
        output.WriteUInt64(LastTsn);
      }
      if (optionalCreatorCase_ == OptionalCreatorOneofCase.Creator) {
        // 50 = (6 << 3) | 2, length-delimited string for the obsolete Creator field.
        output.WriteRawTag(50);
        output.WriteString(Creator);
      }
      if (CompactTo != 0UL) {
        // 56 = (7 << 3) | 0. This is reached only for nonzero CompactTo, because the field has no
        // presence flag.
        output.WriteRawTag(56);
        output.WriteUInt64(CompactTo);
      }
      if (optionalMinTsnCase_ == OptionalMinTsnOneofCase.MinTsn) {
        // 64 = (8 << 3) | 0, varint, written whenever the MinTsn case is set.
        output.WriteRawTag(64);
        output.WriteUInt64(MinTsn);
      }
      if (optionalEditTimesCase_ == OptionalEditTimesOneofCase.EditTimes) {
        // Field 16 with wire type 2 gives tag 130, which does not fit in one varint byte. 130 &
        // 0x7F = 2 with the continuation bit makes 130, and 130 >> 7 = 1 is the second byte.
        output.WriteRawTag(130, 1);
        output.WriteMessage(EditTimes);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Returns the exact byte count WriteTo will produce. A parent's WriteMessage uses this as
      // the length prefix, so a branch added here without a matching one in WriteTo, or the
      // reverse, corrupts the framing of every enclosing message.
      int size = 0;
      if (Id.Length != 0) {
        // One tag byte plus ComputeStringSize, which covers the length prefix and the UTF-8 bytes.
        // For example, Id = "abc" costs 1 + 1 + 3 = 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
      }
      if (spec_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Spec);
      }
      if (DataPub.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DataPub);
      }
      if (external_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(External);
      }
      if (optionalLastTsnCase_ == OptionalLastTsnOneofCase.LastTsn) {
        // One tag byte plus the varint length of the value. LastTsn = 300 needs two varint bytes,
        // for 3 in total.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(LastTsn);
      }
      if (optionalCreatorCase_ == OptionalCreatorOneofCase.Creator) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Creator);
      }
      if (CompactTo != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(CompactTo);
      }
      if (optionalMinTsnCase_ == OptionalMinTsnOneofCase.MinTsn) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(MinTsn);
      }
      if (optionalEditTimesCase_ == OptionalEditTimesOneofCase.EditTimes) {
        // The constant is 2 rather than 1 because field 16's tag takes two bytes, as in WriteTo.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(EditTimes);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Thread other) {
      // Merging from null does nothing and returns without error.
      if (other == null) {
        return;
      }
      // Singular fields without presence overwrite the local value only when the source's value is
      // non-default. An empty Id in the source leaves the local Id as it was.
      if (other.Id.Length != 0) {
        Id = other.Id;
      }
      // Sub-messages merge recursively. A missing local Spec is first created empty, then the
      // source's set fields are layered on, so fields set locally but not in the source survive.
      if (other.spec_ != null) {
        if (spec_ == null) {
          spec_ = new global::Chat.Obj.Thread.Types.Spec();
        }
        Spec.MergeFrom(other.Spec);
      }
      if (other.DataPub.Length != 0) {
        DataPub = other.DataPub;
      }
      if (other.external_ != null) {
        if (external_ == null) {
          external_ = new global::Chat.Obj.Thread.Types.External();
        }
        External.MergeFrom(other.External);
      }
      if (other.CompactTo != 0UL) {
        CompactTo = other.CompactTo;
      }
      // Oneof-wrapped scalars copy whenever the source marks them present, even when the value is
      // 0. Example: a source with LastTsn = 0 and case LastTsn overwrites a local 7 with 0,
      // whereas a source CompactTo of 0 would leave the local value alone.
      switch (other.OptionalLastTsnCase) {
        case OptionalLastTsnOneofCase.LastTsn:
          LastTsn = other.LastTsn;
          break;
      }

      switch (other.OptionalCreatorCase) {
        case OptionalCreatorOneofCase.Creator:
          Creator = other.Creator;
          break;
      }

      switch (other.OptionalMinTsnCase) {
        case OptionalMinTsnOneofCase.MinTsn:
          MinTsn = other.MinTsn;
          break;
      }

      switch (other.OptionalEditTimesCase) {
        case OptionalEditTimesOneofCase.EditTimes:
          EditTimes = other.EditTimes;
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, or at the end of the current length-limited
      // sub-message, which ends the loop. The switch matches the full tag, so the field number and
      // wire type must both match.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags are skipped and dropped, including a known field number that arrives
            // with an unexpected wire type. None of these are kept for re-serialization.
            input.SkipLastField();
            break;
          case 10: {
            // Assigning through the setter means a repeated occurrence of field 1 replaces the
            // earlier one, so the last value on the wire wins.
            Id = input.ReadString();
            break;
          }
          case 18: {
            // An existing spec_ is reused, so a second occurrence of field 2 merges into the first
            // rather than replacing it, as protobuf requires for embedded messages.
            if (spec_ == null) {
              spec_ = new global::Chat.Obj.Thread.Types.Spec();
            }
            input.ReadMessage(spec_);
            break;
          }
          case 26: {
            DataPub = input.ReadBytes();
            break;
          }
          case 34: {
            if (external_ == null) {
              external_ = new global::Chat.Obj.Thread.Types.External();
            }
            input.ReadMessage(external_);
            break;
          }
          case 40: {
            // Assigning through the property sets the presence case, so a field sent on the wire
            // as 0 becomes present with value 0.
            LastTsn = input.ReadUInt64();
            break;
          }
          case 50: {
            Creator = input.ReadString();
            break;
          }
          case 56: {
            CompactTo = input.ReadUInt64();
            break;
          }
          case 64: {
            MinTsn = input.ReadUInt64();
            break;
          }
          case 130: {
            // A fresh EditTimeouts is built and seeded with any EditTimes read earlier before the
            // new bytes are read into it. Two occurrences of field 16 therefore merge, and the
            // result is then reassigned, which also sets the case.
            global::Chat.Obj.Thread.Types.EditTimeouts subBuilder = new global::Chat.Obj.Thread.Types.EditTimeouts();
            if (optionalEditTimesCase_ == OptionalEditTimesOneofCase.EditTimes) {
              subBuilder.MergeFrom(EditTimes);
            }
            input.ReadMessage(subBuilder);
            EditTimes = subBuilder;
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the Thread message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static partial class Types {
      /// <summary>
      /// The spec for a thread determines who is allowed to view it and other settings
      /// </summary>
      public sealed partial class Spec : pb::IMessage<Spec> {
        /// <summary>
        /// Parser for Spec. Each parse starts from an empty Spec that MergeFrom(CodedInputStream)
        /// fills.
        /// </summary>
        private static readonly pb::MessageParser<Spec> _parser = new pb::MessageParser<Spec>(() => new Spec());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<Spec> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Position 0 among Thread's nested messages. EditTimeouts uses 1 and External uses 2, so
          // these indices follow the declaration order in the schema.
          get { return global::Chat.Obj.Thread.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Spec() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Spec(Spec other) : this() {
          // Type is a plain enum and is copied unconditionally. Each of the thirteen optional
          // fields is copied only when its case is set, so the copy keeps exactly the source's
          // presence flags. Spec holds no message fields, so nothing mutable ends up shared.
          type_ = other.type_;
          switch (other.OptionalCategoryCase) {
            case OptionalCategoryOneofCase.Category:
              Category = other.Category;
              break;
          }

          switch (other.OptionalKeepMessagesCase) {
            case OptionalKeepMessagesOneofCase.KeepMessages:
              KeepMessages = other.KeepMessages;
              break;
          }

          switch (other.OptionalNewPostsCase) {
            case OptionalNewPostsOneofCase.NewPosts:
              NewPosts = other.NewPosts;
              break;
          }

          switch (other.OptionalPubCursorsCase) {
            case OptionalPubCursorsOneofCase.PubCursors:
              PubCursors = other.PubCursors;
              break;
          }

          switch (other.OptionalPubRosterCase) {
            case OptionalPubRosterOneofCase.PubRoster:
              PubRoster = other.PubRoster;
              break;
          }

          switch (other.OptionalTypingCase) {
            case OptionalTypingOneofCase.Typing:
              Typing = other.Typing;
              break;
          }

          switch (other.OptionalCanPostCase) {
            case OptionalCanPostOneofCase.CanPost:
              CanPost = other.CanPost;
              break;
          }

          switch (other.OptionalCanEditCase) {
            case OptionalCanEditOneofCase.CanEdit:
              CanEdit = other.CanEdit;
              break;
          }

          switch (other.OptionalCanSupplementCase) {
            case OptionalCanSupplementOneofCase.CanSupplement:
              CanSupplement = other.CanSupplement;
              break;
          }

          switch (other.OptionalThreadUpdatesCase) {
            case OptionalThreadUpdatesOneofCase.ThreadUpdates:
              ThreadUpdates = other.ThreadUpdates;
              break;
          }

          switch (other.OptionalJointOwnedCase) {
            case OptionalJointOwnedOneofCase.JointOwned:
              JointOwned = other.JointOwned;
              break;
          }

          switch (other.OptionalStrictHistoryCase) {
            case OptionalStrictHistoryOneofCase.StrictHistory:
              StrictHistory = other.StrictHistory;
              break;
          }

          switch (other.OptionalMaxMembersCase) {
            case OptionalMaxMembersOneofCase.MaxMembers:
              MaxMembers = other.MaxMembers;
              break;
          }

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Spec Clone() {
          return new Spec(this);
        }

        /// <summary>Field number for the "type" field.</summary>
        public const int TypeFieldNumber = 1;
        /// <summary>
        /// Defaults to None (0), which counts as absent: WriteTo skips it, GetHashCode ignores it,
        /// and MergeFrom(Spec) never copies None over a local value.
        /// </summary>
        private global::Chat.Obj.Thread.Types.Spec.Types.Type type_ = global::Chat.Obj.Thread.Types.Spec.Types.Type.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Chat.Obj.Thread.Types.Spec.Types.Type Type {
          get { return type_; }
          set {
            type_ = value;
          }
        }

        /// <summary>Field number for the "category" field.</summary>
        public const int CategoryFieldNumber = 2;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string Category {
          // Reads "" when unset; the setter rejects null through CheckNotNull. Setting "" still
          // marks the field present, so it is written as tag 18 followed by a zero length byte.
          get { return optionalCategoryCase_ == OptionalCategoryOneofCase.Category ? (string) optionalCategory_ : ""; }
          set {
            optionalCategory_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            optionalCategoryCase_ = OptionalCategoryOneofCase.Category;
          }
        }

        /// <summary>Field number for the "keep_messages" field.</summary>
        public const int KeepMessagesFieldNumber = 16;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool KeepMessages {
          // Returns false when unset, so an unset flag reads the same as an explicit false. Only
          // OptionalKeepMessagesCase tells the two apart. The same holds for every bool property
          // below.
          get { return optionalKeepMessagesCase_ == OptionalKeepMessagesOneofCase.KeepMessages ? (bool) optionalKeepMessages_ : false; }
          set {
            optionalKeepMessages_ = value;
            optionalKeepMessagesCase_ = OptionalKeepMessagesOneofCase.KeepMessages;
          }
        }

        /// <summary>Field number for the "new_posts" field.</summary>
        public const int NewPostsFieldNumber = 17;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool NewPosts {
          // Same pattern with case NewPosts (17); the value is boxed as a bool and unboxed by the
          // cast.
          get { return optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts ? (bool) optionalNewPosts_ : false; }
          set {
            optionalNewPosts_ = value;
            optionalNewPostsCase_ = OptionalNewPostsOneofCase.NewPosts;
          }
        }

        /// <summary>Field number for the "pub_cursors" field.</summary>
        public const int PubCursorsFieldNumber = 18;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool PubCursors {
          get { return optionalPubCursorsCase_ == OptionalPubCursorsOneofCase.PubCursors ? (bool) optionalPubCursors_ : false; }
          set {
            optionalPubCursors_ = value;
            optionalPubCursorsCase_ = OptionalPubCursorsOneofCase.PubCursors;
          }
        }

        /// <summary>Field number for the "pub_roster" field.</summary>
        public const int PubRosterFieldNumber = 19;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool PubRoster {
          get { return optionalPubRosterCase_ == OptionalPubRosterOneofCase.PubRoster ? (bool) optionalPubRoster_ : false; }
          set {
            optionalPubRoster_ = value;
            optionalPubRosterCase_ = OptionalPubRosterOneofCase.PubRoster;
          }
        }

        /// <summary>Field number for the "typing" field.</summary>
        public const int TypingFieldNumber = 20;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Typing {
          get { return optionalTypingCase_ == OptionalTypingOneofCase.Typing ? (bool) optionalTyping_ : false; }
          set {
            optionalTyping_ = value;
            optionalTypingCase_ = OptionalTypingOneofCase.Typing;
          }
        }

        /// <summary>Field number for the "can_post" field.</summary>
        public const int CanPostFieldNumber = 21;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool CanPost {
          // Same pattern with field 21. A stored false still costs three bytes on the wire: two
          // tag bytes and the bool byte.
          get { return optionalCanPostCase_ == OptionalCanPostOneofCase.CanPost ? (bool) optionalCanPost_ : false; }
          set {
            optionalCanPost_ = value;
            optionalCanPostCase_ = OptionalCanPostOneofCase.CanPost;
          }
        }

        /// <summary>Field number for the "can_edit" field.</summary>
        public const int CanEditFieldNumber = 22;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool CanEdit {
          get { return optionalCanEditCase_ == OptionalCanEditOneofCase.CanEdit ? (bool) optionalCanEdit_ : false; }
          set {
            optionalCanEdit_ = value;
            optionalCanEditCase_ = OptionalCanEditOneofCase.CanEdit;
          }
        }

        /// <summary>Field number for the "can_supplement" field.</summary>
        public const int CanSupplementFieldNumber = 23;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool CanSupplement {
          get { return optionalCanSupplementCase_ == OptionalCanSupplementOneofCase.CanSupplement ? (bool) optionalCanSupplement_ : false; }
          set {
            optionalCanSupplement_ = value;
            optionalCanSupplementCase_ = OptionalCanSupplementOneofCase.CanSupplement;
          }
        }

        /// <summary>Field number for the "thread_updates" field.</summary>
        public const int ThreadUpdatesFieldNumber = 24;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool ThreadUpdates {
          get { return optionalThreadUpdatesCase_ == OptionalThreadUpdatesOneofCase.ThreadUpdates ? (bool) optionalThreadUpdates_ : false; }
          set {
            optionalThreadUpdates_ = value;
            optionalThreadUpdatesCase_ = OptionalThreadUpdatesOneofCase.ThreadUpdates;
          }
        }

        /// <summary>Field number for the "joint_owned" field.</summary>
        public const int JointOwnedFieldNumber = 25;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool JointOwned {
          get { return optionalJointOwnedCase_ == OptionalJointOwnedOneofCase.JointOwned ? (bool) optionalJointOwned_ : false; }
          set {
            optionalJointOwned_ = value;
            optionalJointOwnedCase_ = OptionalJointOwnedOneofCase.JointOwned;
          }
        }

        /// <summary>Field number for the "strict_history" field.</summary>
        public const int StrictHistoryFieldNumber = 26;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool StrictHistory {
          get { return optionalStrictHistoryCase_ == OptionalStrictHistoryOneofCase.StrictHistory ? (bool) optionalStrictHistory_ : false; }
          set {
            optionalStrictHistory_ = value;
            optionalStrictHistoryCase_ = OptionalStrictHistoryOneofCase.StrictHistory;
          }
        }

        /// <summary>Field number for the "max_members" field.</summary>
        public const int MaxMembersFieldNumber = 27;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int MaxMembers {
          // Returns 0 when unset. Because this is a signed int32, WriteInt32 encodes a negative
          // value as a ten-byte varint, so MaxMembers = -1 takes 12 bytes in total.
          get { return optionalMaxMembersCase_ == OptionalMaxMembersOneofCase.MaxMembers ? (int) optionalMaxMembers_ : 0; }
          set {
            optionalMaxMembers_ = value;
            optionalMaxMembersCase_ = OptionalMaxMembersOneofCase.MaxMembers;
          }
        }

        /// <summary>
        /// One boxed storage slot per optional field. Each slot is cast back only when its matching
        /// case is set, so the slot and its case must always be updated together, as the setters
        /// and Clear methods do.
        /// </summary>
        private object optionalCategory_;
        /// <summary>Enum of possible cases for the "optional_category" oneof.</summary>
        public enum OptionalCategoryOneofCase {
          None = 0,
          /// <summary>
          /// Enum values equal field numbers: 2 here, then 16 through 27 for the remaining optional
          /// fields. These integers feed GetHashCode.
          /// </summary>
          Category = 2,
        }
        private OptionalCategoryOneofCase optionalCategoryCase_ = OptionalCategoryOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalCategoryOneofCase OptionalCategoryCase {
          get { return optionalCategoryCase_; }
        }

        /// <summary>
        /// Resets Category to unset. Afterwards it reads "", is not written, and is not copied by
        /// MergeFrom(Spec).
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalCategory() {
          optionalCategoryCase_ = OptionalCategoryOneofCase.None;
          optionalCategory_ = null;
        }

        private object optionalKeepMessages_;
        /// <summary>Enum of possible cases for the "optional_keep_messages" oneof.</summary>
        public enum OptionalKeepMessagesOneofCase {
          None = 0,
          KeepMessages = 16,
        }
        private OptionalKeepMessagesOneofCase optionalKeepMessagesCase_ = OptionalKeepMessagesOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalKeepMessagesOneofCase OptionalKeepMessagesCase {
          get { return optionalKeepMessagesCase_; }
        }

        /// <summary>
        /// After this call KeepMessages reads false and is not written. A later MergeFrom(Spec)
        /// from a source with KeepMessages set restores its presence.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalKeepMessages() {
          optionalKeepMessagesCase_ = OptionalKeepMessagesOneofCase.None;
          optionalKeepMessages_ = null;
        }

        private object optionalNewPosts_;
        /// <summary>Enum of possible cases for the "optional_new_posts" oneof.</summary>
        public enum OptionalNewPostsOneofCase {
          None = 0,
          NewPosts = 17,
        }
        private OptionalNewPostsOneofCase optionalNewPostsCase_ = OptionalNewPostsOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalNewPostsOneofCase OptionalNewPostsCase {
          get { return optionalNewPostsCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalNewPosts() {
          optionalNewPostsCase_ = OptionalNewPostsOneofCase.None;
          optionalNewPosts_ = null;
        }

        private object optionalPubCursors_;
        /// <summary>Enum of possible cases for the "optional_pub_cursors" oneof.</summary>
        public enum OptionalPubCursorsOneofCase {
          None = 0,
          PubCursors = 18,
        }
        private OptionalPubCursorsOneofCase optionalPubCursorsCase_ = OptionalPubCursorsOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalPubCursorsOneofCase OptionalPubCursorsCase {
          get { return optionalPubCursorsCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalPubCursors() {
          optionalPubCursorsCase_ = OptionalPubCursorsOneofCase.None;
          optionalPubCursors_ = null;
        }

        private object optionalPubRoster_;
        /// <summary>Enum of possible cases for the "optional_pub_roster" oneof.</summary>
        public enum OptionalPubRosterOneofCase {
          None = 0,
          PubRoster = 19,
        }
        private OptionalPubRosterOneofCase optionalPubRosterCase_ = OptionalPubRosterOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalPubRosterOneofCase OptionalPubRosterCase {
          get { return optionalPubRosterCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalPubRoster() {
          optionalPubRosterCase_ = OptionalPubRosterOneofCase.None;
          optionalPubRoster_ = null;
        }

        private object optionalTyping_;
        /// <summary>Enum of possible cases for the "optional_typing" oneof.</summary>
        public enum OptionalTypingOneofCase {
          None = 0,
          Typing = 20,
        }
        private OptionalTypingOneofCase optionalTypingCase_ = OptionalTypingOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalTypingOneofCase OptionalTypingCase {
          get { return optionalTypingCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalTyping() {
          optionalTypingCase_ = OptionalTypingOneofCase.None;
          optionalTyping_ = null;
        }

        private object optionalCanPost_;
        /// <summary>Enum of possible cases for the "optional_can_post" oneof.</summary>
        public enum OptionalCanPostOneofCase {
          None = 0,
          CanPost = 21,
        }
        private OptionalCanPostOneofCase optionalCanPostCase_ = OptionalCanPostOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalCanPostOneofCase OptionalCanPostCase {
          get { return optionalCanPostCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalCanPost() {
          optionalCanPostCase_ = OptionalCanPostOneofCase.None;
          optionalCanPost_ = null;
        }

        private object optionalCanEdit_;
        /// <summary>Enum of possible cases for the "optional_can_edit" oneof.</summary>
        public enum OptionalCanEditOneofCase {
          None = 0,
          CanEdit = 22,
        }
        private OptionalCanEditOneofCase optionalCanEditCase_ = OptionalCanEditOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalCanEditOneofCase OptionalCanEditCase {
          get { return optionalCanEditCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalCanEdit() {
          optionalCanEditCase_ = OptionalCanEditOneofCase.None;
          optionalCanEdit_ = null;
        }

        private object optionalCanSupplement_;
        /// <summary>Enum of possible cases for the "optional_can_supplement" oneof.</summary>
        public enum OptionalCanSupplementOneofCase {
          None = 0,
          CanSupplement = 23,
        }
        private OptionalCanSupplementOneofCase optionalCanSupplementCase_ = OptionalCanSupplementOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalCanSupplementOneofCase OptionalCanSupplementCase {
          get { return optionalCanSupplementCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalCanSupplement() {
          optionalCanSupplementCase_ = OptionalCanSupplementOneofCase.None;
          optionalCanSupplement_ = null;
        }

        private object optionalThreadUpdates_;
        /// <summary>Enum of possible cases for the "optional_thread_updates" oneof.</summary>
        public enum OptionalThreadUpdatesOneofCase {
          None = 0,
          ThreadUpdates = 24,
        }
        private OptionalThreadUpdatesOneofCase optionalThreadUpdatesCase_ = OptionalThreadUpdatesOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalThreadUpdatesOneofCase OptionalThreadUpdatesCase {
          get { return optionalThreadUpdatesCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalThreadUpdates() {
          optionalThreadUpdatesCase_ = OptionalThreadUpdatesOneofCase.None;
          optionalThreadUpdates_ = null;
        }

        private object optionalJointOwned_;
        /// <summary>Enum of possible cases for the "optional_joint_owned" oneof.</summary>
        public enum OptionalJointOwnedOneofCase {
          None = 0,
          JointOwned = 25,
        }
        private OptionalJointOwnedOneofCase optionalJointOwnedCase_ = OptionalJointOwnedOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalJointOwnedOneofCase OptionalJointOwnedCase {
          get { return optionalJointOwnedCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalJointOwned() {
          optionalJointOwnedCase_ = OptionalJointOwnedOneofCase.None;
          optionalJointOwned_ = null;
        }

        private object optionalStrictHistory_;
        /// <summary>Enum of possible cases for the "optional_strict_history" oneof.</summary>
        public enum OptionalStrictHistoryOneofCase {
          None = 0,
          StrictHistory = 26,
        }
        private OptionalStrictHistoryOneofCase optionalStrictHistoryCase_ = OptionalStrictHistoryOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalStrictHistoryOneofCase OptionalStrictHistoryCase {
          get { return optionalStrictHistoryCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalStrictHistory() {
          optionalStrictHistoryCase_ = OptionalStrictHistoryOneofCase.None;
          optionalStrictHistory_ = null;
        }

        private object optionalMaxMembers_;
        /// <summary>Enum of possible cases for the "optional_max_members" oneof.</summary>
        public enum OptionalMaxMembersOneofCase {
          None = 0,
          MaxMembers = 27,
        }
        private OptionalMaxMembersOneofCase optionalMaxMembersCase_ = OptionalMaxMembersOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalMaxMembersOneofCase OptionalMaxMembersCase {
          get { return optionalMaxMembersCase_; }
        }

        /// <summary>
        /// Clearing MaxMembers drops both the boxed int and its case, so the field disappears from
        /// the wire and from equality.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalMaxMembers() {
          optionalMaxMembersCase_ = OptionalMaxMembersOneofCase.None;
          optionalMaxMembers_ = null;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          // A non-Spec or null argument becomes null through `as`, and the typed overload returns
          // false for it.
          return Equals(other as Spec);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(Spec other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Values are compared through the getters, which map unset to "", false or 0. The case
          // checks that follow are what separate unset fields from explicit defaults.
          if (Type != other.Type) return false;
          if (Category != other.Category) return false;
          if (KeepMessages != other.KeepMessages) return false;
          if (NewPosts != other.NewPosts) return false;
          if (PubCursors != other.PubCursors) return false;
          if (PubRoster != other.PubRoster) return false;
          if (Typing != other.Typing) return false;
          if (CanPost != other.CanPost) return false;
          if (CanEdit != other.CanEdit) return false;
          if (CanSupplement != other.CanSupplement) return false;
          if (ThreadUpdates != other.ThreadUpdates) return false;
          if (JointOwned != other.JointOwned) return false;
          if (StrictHistory != other.StrictHistory) return false;
          if (MaxMembers != other.MaxMembers) return false;
          // Example: one Spec with CanPost unset and another with CanPost = false match on values,
          // but OptionalCanPostCase is None against CanPost, so they compare unequal.
          if (OptionalCategoryCase != other.OptionalCategoryCase) return false;
          if (OptionalKeepMessagesCase != other.OptionalKeepMessagesCase) return false;
          if (OptionalNewPostsCase != other.OptionalNewPostsCase) return false;
          if (OptionalPubCursorsCase != other.OptionalPubCursorsCase) return false;
          if (OptionalPubRosterCase != other.OptionalPubRosterCase) return false;
          if (OptionalTypingCase != other.OptionalTypingCase) return false;
          if (OptionalCanPostCase != other.OptionalCanPostCase) return false;
          if (OptionalCanEditCase != other.OptionalCanEditCase) return false;
          if (OptionalCanSupplementCase != other.OptionalCanSupplementCase) return false;
          if (OptionalThreadUpdatesCase != other.OptionalThreadUpdatesCase) return false;
          if (OptionalJointOwnedCase != other.OptionalJointOwnedCase) return false;
          if (OptionalStrictHistoryCase != other.OptionalStrictHistoryCase) return false;
          if (OptionalMaxMembersCase != other.OptionalMaxMembersCase) return false;
          return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          int hash = 1;
          // Type contributes only when it is not None, matching WriteTo's test so that equal
          // messages hash alike.
          if (Type != global::Chat.Obj.Thread.Types.Spec.Types.Type.None) hash ^= Type.GetHashCode();
          if (optionalCategoryCase_ == OptionalCategoryOneofCase.Category) hash ^= Category.GetHashCode();
          if (optionalKeepMessagesCase_ == OptionalKeepMessagesOneofCase.KeepMessages) hash ^= KeepMessages.GetHashCode();
          if (optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts) hash ^= NewPosts.GetHashCode();
          if (optionalPubCursorsCase_ == OptionalPubCursorsOneofCase.PubCursors) hash ^= PubCursors.GetHashCode();
          if (optionalPubRosterCase_ == OptionalPubRosterOneofCase.PubRoster) hash ^= PubRoster.GetHashCode();
          if (optionalTypingCase_ == OptionalTypingOneofCase.Typing) hash ^= Typing.GetHashCode();
          if (optionalCanPostCase_ == OptionalCanPostOneofCase.CanPost) hash ^= CanPost.GetHashCode();
          if (optionalCanEditCase_ == OptionalCanEditOneofCase.CanEdit) hash ^= CanEdit.GetHashCode();
          if (optionalCanSupplementCase_ == OptionalCanSupplementOneofCase.CanSupplement) hash ^= CanSupplement.GetHashCode();
          if (optionalThreadUpdatesCase_ == OptionalThreadUpdatesOneofCase.ThreadUpdates) hash ^= ThreadUpdates.GetHashCode();
          if (optionalJointOwnedCase_ == OptionalJointOwnedOneofCase.JointOwned) hash ^= JointOwned.GetHashCode();
          if (optionalStrictHistoryCase_ == OptionalStrictHistoryOneofCase.StrictHistory) hash ^= StrictHistory.GetHashCode();
          if (optionalMaxMembersCase_ == OptionalMaxMembersOneofCase.MaxMembers) hash ^= MaxMembers.GetHashCode();
          // Each case's integer is XORed in. Example: with only KeepMessages = false and NewPosts
          // = false set, the values add 0, and the cases give 1 ^ 16 ^ 17 = 0. Different messages
          // can collide, but equal ones never differ.
          hash ^= (int) optionalCategoryCase_;
          hash ^= (int) optionalKeepMessagesCase_;
          hash ^= (int) optionalNewPostsCase_;
          hash ^= (int) optionalPubCursorsCase_;
          hash ^= (int) optionalPubRosterCase_;
          hash ^= (int) optionalTypingCase_;
          hash ^= (int) optionalCanPostCase_;
          hash ^= (int) optionalCanEditCase_;
          hash ^= (int) optionalCanSupplementCase_;
          hash ^= (int) optionalThreadUpdatesCase_;
          hash ^= (int) optionalJointOwnedCase_;
          hash ^= (int) optionalStrictHistoryCase_;
          hash ^= (int) optionalMaxMembersCase_;
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          if (Type != global::Chat.Obj.Thread.Types.Spec.Types.Type.None) {
            // 8 = (1 << 3) | 0. WriteEnum writes the enum's numeric value as a varint.
            output.WriteRawTag(8);
            output.WriteEnum((int) Type);
          }
          if (optionalCategoryCase_ == OptionalCategoryOneofCase.Category) {
            // 18 = (2 << 3) | 2, length-delimited string, written whenever the Category case is
            // set, even for "".
            output.WriteRawTag(18);
            output.WriteString(Category);
          }
          if (optionalKeepMessagesCase_ == OptionalKeepMessagesOneofCase.KeepMessages) {
            // Field 16 as a varint: 16 << 3 = 128, which becomes the two bytes 128 and 1. The
            // remaining bool tags up to 208 follow the same two-byte form with a second byte of 1.
            output.WriteRawTag(128, 1);
            output.WriteBool(KeepMessages);
          }
          if (optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts) {
            // 136 = 17 << 3. Its low seven bits are 8, which with the continuation bit gives 136
            // again, followed by 1.
            output.WriteRawTag(136, 1);
            output.WriteBool(NewPosts);
          }
          if (optionalPubCursorsCase_ == OptionalPubCursorsOneofCase.PubCursors) {
            output.WriteRawTag(144, 1);
            output.WriteBool(PubCursors);
          }
          if (optionalPubRosterCase_ == OptionalPubRosterOneofCase.PubRoster) {
            output.WriteRawTag(152, 1);
            output.WriteBool(PubRoster);
          }
          if (optionalTypingCase_ == OptionalTypingOneofCase.Typing) {
            output.WriteRawTag(160, 1);
            output.WriteBool(Typing);
          }
          if (optionalCanPostCase_ == OptionalCanPostOneofCase.CanPost) {
            output.WriteRawTag(168, 1);
            output.WriteBool(CanPost);
          }
          if (optionalCanEditCase_ == OptionalCanEditOneofCase.CanEdit) {
            output.WriteRawTag(176, 1);
            output.WriteBool(CanEdit);
          }
          if (optionalCanSupplementCase_ == OptionalCanSupplementOneofCase.CanSupplement) {
            output.WriteRawTag(184, 1);
            output.WriteBool(CanSupplement);
          }
          if (optionalThreadUpdatesCase_ == OptionalThreadUpdatesOneofCase.ThreadUpdates) {
            output.WriteRawTag(192, 1);
            output.WriteBool(ThreadUpdates);
          }
          if (optionalJointOwnedCase_ == OptionalJointOwnedOneofCase.JointOwned) {
            output.WriteRawTag(200, 1);
            output.WriteBool(JointOwned);
          }
          if (optionalStrictHistoryCase_ == OptionalStrictHistoryOneofCase.StrictHistory) {
            output.WriteRawTag(208, 1);
            output.WriteBool(StrictHistory);
          }
          if (optionalMaxMembersCase_ == OptionalMaxMembersOneofCase.MaxMembers) {
            // 216 = 27 << 3, varint wire type. WriteInt32 sign-extends negatives to ten bytes.
            output.WriteRawTag(216, 1);
            output.WriteInt32(MaxMembers);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          if (Type != global::Chat.Obj.Thread.Types.Spec.Types.Type.None) {
            // One tag byte plus the varint size of the enum number. For example, Type = Group (3)
            // costs 2 bytes.
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
          }
          if (optionalCategoryCase_ == OptionalCategoryOneofCase.Category) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Category);
          }
          if (optionalKeepMessagesCase_ == OptionalKeepMessagesOneofCase.KeepMessages) {
            // Two tag bytes plus a single byte for the bool, which always encodes as one varint
            // byte.
            size += 2 + 1;
          }
          if (optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts) {
            size += 2 + 1;
          }
          if (optionalPubCursorsCase_ == OptionalPubCursorsOneofCase.PubCursors) {
            size += 2 + 1;
          }
          if (optionalPubRosterCase_ == OptionalPubRosterOneofCase.PubRoster) {
            size += 2 + 1;
          }
          if (optionalTypingCase_ == OptionalTypingOneofCase.Typing) {
            size += 2 + 1;
          }
          if (optionalCanPostCase_ == OptionalCanPostOneofCase.CanPost) {
            size += 2 + 1;
          }
          if (optionalCanEditCase_ == OptionalCanEditOneofCase.CanEdit) {
            size += 2 + 1;
          }
          if (optionalCanSupplementCase_ == OptionalCanSupplementOneofCase.CanSupplement) {
            size += 2 + 1;
          }
          if (optionalThreadUpdatesCase_ == OptionalThreadUpdatesOneofCase.ThreadUpdates) {
            size += 2 + 1;
          }
          if (optionalJointOwnedCase_ == OptionalJointOwnedOneofCase.JointOwned) {
            size += 2 + 1;
          }
          if (optionalStrictHistoryCase_ == OptionalStrictHistoryOneofCase.StrictHistory) {
            size += 2 + 1;
          }
          if (optionalMaxMembersCase_ == OptionalMaxMembersOneofCase.MaxMembers) {
            // Two tag bytes plus the int32 varint size. MaxMembers = 300 gives 2 + 2 = 4 bytes and
            // MaxMembers = -1 gives 2 + 10 = 12.
            size += 2 + pb::CodedOutputStream.ComputeInt32Size(MaxMembers);
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(Spec other) {
          // Merging from null does nothing.
          if (other == null) {
            return;
          }
          // Type copies only when the source is not None, so a merge can change a local Type but
          // never reset it to None.
          if (other.Type != global::Chat.Obj.Thread.Types.Spec.Types.Type.None) {
            Type = other.Type;
          }
          // Each optional field copies when the source marks it present, even when it holds false
          // or 0. A source with CanPost = false therefore turns a local true into false.
          switch (other.OptionalCategoryCase) {
            case OptionalCategoryOneofCase.Category:
              Category = other.Category;
              break;
          }

          switch (other.OptionalKeepMessagesCase) {
            case OptionalKeepMessagesOneofCase.KeepMessages:
              KeepMessages = other.KeepMessages;
              break;
          }

          switch (other.OptionalNewPostsCase) {
            case OptionalNewPostsOneofCase.NewPosts:
              NewPosts = other.NewPosts;
              break;
          }

          switch (other.OptionalPubCursorsCase) {
            case OptionalPubCursorsOneofCase.PubCursors:
              PubCursors = other.PubCursors;
              break;
          }

          switch (other.OptionalPubRosterCase) {
            case OptionalPubRosterOneofCase.PubRoster:
              PubRoster = other.PubRoster;
              break;
          }

          switch (other.OptionalTypingCase) {
            case OptionalTypingOneofCase.Typing:
              Typing = other.Typing;
              break;
          }

          switch (other.OptionalCanPostCase) {
            case OptionalCanPostOneofCase.CanPost:
              CanPost = other.CanPost;
              break;
          }

          switch (other.OptionalCanEditCase) {
            case OptionalCanEditOneofCase.CanEdit:
              CanEdit = other.CanEdit;
              break;
          }

          switch (other.OptionalCanSupplementCase) {
            case OptionalCanSupplementOneofCase.CanSupplement:
              CanSupplement = other.CanSupplement;
              break;
          }

          switch (other.OptionalThreadUpdatesCase) {
            case OptionalThreadUpdatesOneofCase.ThreadUpdates:
              ThreadUpdates = other.ThreadUpdates;
              break;
          }

          switch (other.OptionalJointOwnedCase) {
            case OptionalJointOwnedOneofCase.JointOwned:
              JointOwned = other.JointOwned;
              break;
          }

          switch (other.OptionalStrictHistoryCase) {
            case OptionalStrictHistoryOneofCase.StrictHistory:
              StrictHistory = other.StrictHistory;
              break;
          }

          switch (other.OptionalMaxMembersCase) {
            case OptionalMaxMembersOneofCase.MaxMembers:
              MaxMembers = other.MaxMembers;
              break;
          }

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          // Loops until ReadTag returns 0. Tags outside the listed cases, including a known field
          // with the wrong wire type, are skipped through the default branch.
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 8: {
                // Writes type_ directly with a cast from the raw int. A number with no matching
                // member is kept as that value in the enum-typed field rather than rejected.
                type_ = (global::Chat.Obj.Thread.Types.Spec.Types.Type) input.ReadEnum();
                break;
              }
              case 18: {
                // The setter marks Category present, and a repeated field 2 keeps the last string
                // read.
                Category = input.ReadString();
                break;
              }
              // ReadTag returns the decoded varint, so the two-byte tag 128, 1 from WriteTo
              // arrives here as 128, which is field 16 with varint wire type.
              case 128: {
                KeepMessages = input.ReadBool();
                break;
              }
              case 136: {
                NewPosts = input.ReadBool();
                break;
              }
              case 144: {
                PubCursors = input.ReadBool();
                break;
              }
              case 152: {
                PubRoster = input.ReadBool();
                break;
              }
              case 160: {
                Typing = input.ReadBool();
                break;
              }
              case 168: {
                CanPost = input.ReadBool();
                break;
              }
              case 176: {
                CanEdit = input.ReadBool();
                break;
              }
              case 184: {
                CanSupplement = input.ReadBool();
                break;
              }
              case 192: {
                ThreadUpdates = input.ReadBool();
                break;
              }
              case 200: {
                JointOwned = input.ReadBool();
                break;
              }
              case 208: {
                StrictHistory = input.ReadBool();
                break;
              }
              case 216: {
                // ReadInt32 undoes WriteInt32's sign extension, so a ten-byte negative encoding
                // reads back as the original negative int.
                MaxMembers = input.ReadInt32();
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the Spec message type.</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static partial class Types {
          /// <summary>
          /// Thread kinds. None = 0 is the default and is never written. The OriginalName
          /// attributes carry the schema spellings used when values are formatted by name, as in
          /// JsonFormatter output.
          /// </summary>
          public enum Type {
            [pbr::OriginalName("NONE")] None = 0,
            [pbr::OriginalName("DM")] Dm = 1,
            [pbr::OriginalName("PUBLIC")] Public = 2,
            [pbr::OriginalName("GROUP")] Group = 3,
            [pbr::OriginalName("TEST")] Test = 4,
          }

        }
        #endregion

      }

      /// <summary>
      /// Edit timeouts determine how long after a message was posted it may no longer be edited
      /// </summary>
      public sealed partial class EditTimeouts : pb::IMessage<EditTimeouts> {
        /// <summary>
        /// Parser for EditTimeouts. It is also used when Thread reads field 16, through a fresh
        /// instance built there.
        /// </summary>
        private static readonly pb::MessageParser<EditTimeouts> _parser = new pb::MessageParser<EditTimeouts>(() => new EditTimeouts());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<EditTimeouts> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Position 1 among Thread's nested messages, following Spec.
          get { return global::Chat.Obj.Thread.Descriptor.NestedTypes[1]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public EditTimeouts() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public EditTimeouts(EditTimeouts other) : this() {
          // Both fields are optional ulongs, copied only when their cases are set. Copying
          // preserves presence, so an explicit 0 stays distinct from unset.
          switch (other.OptionalReplaceCase) {
            case OptionalReplaceOneofCase.Replace:
              Replace = other.Replace;
              break;
          }

          switch (other.OptionalDeleteCase) {
            case OptionalDeleteOneofCase.Delete:
              Delete = other.Delete;
              break;
          }

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public EditTimeouts Clone() {
          return new EditTimeouts(this);
        }

        /// <summary>Field number for the "replace" field.</summary>
        public const int ReplaceFieldNumber = 1;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ulong Replace {
          // Returns 0 when unset. A stored 0 can be told apart only through OptionalReplaceCase.
          // The value is boxed and unboxed by the cast.
          get { return optionalReplaceCase_ == OptionalReplaceOneofCase.Replace ? (ulong) optionalReplace_ : 0UL; }
          set {
            optionalReplace_ = value;
            optionalReplaceCase_ = OptionalReplaceOneofCase.Replace;
          }
        }

        /// <summary>Field number for the "delete" field.</summary>
        public const int DeleteFieldNumber = 2;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ulong Delete {
          // Same pattern with case Delete (2); a stored 0 is still serialized, with tag 16.
          get { return optionalDeleteCase_ == OptionalDeleteOneofCase.Delete ? (ulong) optionalDelete_ : 0UL; }
          set {
            optionalDelete_ = value;
            optionalDeleteCase_ = OptionalDeleteOneofCase.Delete;
          }
        }

        /// <summary>
        /// Boxed ulong storage for Replace. It is non-null only while OptionalReplaceCase is
        /// Replace.
        /// </summary>
        private object optionalReplace_;
        /// <summary>Enum of possible cases for the "optional_replace" oneof.</summary>
        public enum OptionalReplaceOneofCase {
          None = 0,
          Replace = 1,
        }
        private OptionalReplaceOneofCase optionalReplaceCase_ = OptionalReplaceOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalReplaceOneofCase OptionalReplaceCase {
          get { return optionalReplaceCase_; }
        }

        /// <summary>
        /// Resets Replace to unset: it reads 0 and is no longer written.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalReplace() {
          optionalReplaceCase_ = OptionalReplaceOneofCase.None;
          optionalReplace_ = null;
        }

        private object optionalDelete_;
        /// <summary>Enum of possible cases for the "optional_delete" oneof.</summary>
        public enum OptionalDeleteOneofCase {
          None = 0,
          Delete = 2,
        }
        private OptionalDeleteOneofCase optionalDeleteCase_ = OptionalDeleteOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalDeleteOneofCase OptionalDeleteCase {
          get { return optionalDeleteCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalDelete() {
          optionalDeleteCase_ = OptionalDeleteOneofCase.None;
          optionalDelete_ = null;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          // A non-EditTimeouts or null argument yields false through the typed overload.
          return Equals(other as EditTimeouts);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(EditTimeouts other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Example: Replace unset against Replace = 0 passes this value check, but fails on
          // OptionalReplaceCase below.
          if (Replace != other.Replace) return false;
          if (Delete != other.Delete) return false;
          if (OptionalReplaceCase != other.OptionalReplaceCase) return false;
          if (OptionalDeleteCase != other.OptionalDeleteCase) return false;
          return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          int hash = 1;
          // Only present fields contribute, and the cases (1 for Replace, 2 for Delete) are XORed
          // after. With both set to 0 the hash is 1 ^ 1 ^ 2 = 2.
          if (optionalReplaceCase_ == OptionalReplaceOneofCase.Replace) hash ^= Replace.GetHashCode();
          if (optionalDeleteCase_ == OptionalDeleteOneofCase.Delete) hash ^= Delete.GetHashCode();
          hash ^= (int) optionalReplaceCase_;
          hash ^= (int) optionalDeleteCase_;
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          if (optionalReplaceCase_ == OptionalReplaceOneofCase.Replace) {
            // 8 = (1 << 3) | 0, varint, written whenever the Replace case is set.
            output.WriteRawTag(8);
            output.WriteUInt64(Replace);
          }
          if (optionalDeleteCase_ == OptionalDeleteOneofCase.Delete) {
            // 16 = (2 << 3) | 0, varint for Delete.
            output.WriteRawTag(16);
            output.WriteUInt64(Delete);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          if (optionalReplaceCase_ == OptionalReplaceOneofCase.Replace) {
            // One tag byte plus the varint size. Replace = 300 costs 1 + 2 = 3 bytes, and Replace
            // = 0 costs 2.
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Replace);
          }
          if (optionalDeleteCase_ == OptionalDeleteOneofCase.Delete) {
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Delete);
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(EditTimeouts other) {
          // Null merges are no-ops.
          if (other == null) {
            return;
          }
          // Each field copies when present in the source, even at 0, replacing the local value.
          switch (other.OptionalReplaceCase) {
            case OptionalReplaceOneofCase.Replace:
              Replace = other.Replace;
              break;
          }

          switch (other.OptionalDeleteCase) {
            case OptionalDeleteOneofCase.Delete:
              Delete = other.Delete;
              break;
          }

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          // Reads until ReadTag returns 0. Repeated occurrences of a field keep the last value,
          // and unknown tags are skipped.
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 8: {
                Replace = input.ReadUInt64();
                break;
              }
              case 16: {
                Delete = input.ReadUInt64();
                break;
              }
            }
          }
        }

      }

      /// <summary>
      /// For federated threads, external identifies the mapping to an external API.
      /// </summary>
      public sealed partial class External : pb::IMessage<External> {
        /// <summary>
        /// Parser for External. Thread.MergeFrom(CodedInputStream) reuses an existing External
        /// instance instead of going through this parser.
        /// </summary>
        private static readonly pb::MessageParser<External> _parser = new pb::MessageParser<External>(() => new External());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<External> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Position 2 among Thread's nested messages, after Spec and EditTimeouts.
          get { return global::Chat.Obj.Thread.Descriptor.NestedTypes[2]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public External() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public External(External other) : this() {
          // External holds one two-way oneof, so at most one branch runs. TestId is a shared
          // immutable string, while Members is cloned so that the copy's user-id list is
          // independent.
          switch (other.ExternalCase) {
            case ExternalOneofCase.TestId:
              TestId = other.TestId;
              break;
            case ExternalOneofCase.Members:
              Members = other.Members.Clone();
              break;
          }

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public External Clone() {
          return new External(this);
        }

        /// <summary>Field number for the "test_id" field.</summary>
        public const int TestIdFieldNumber = 1;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string TestId {
          // Reads "" unless the active case is TestId, which covers both None and Members. The
          // setter rejects null and switches the case to TestId, discarding any Members held in
          // the shared slot.
          get { return externalCase_ == ExternalOneofCase.TestId ? (string) external_ : ""; }
          set {
            external_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            externalCase_ = ExternalOneofCase.TestId;
          }
        }

        /// <summary>Field number for the "members" field.</summary>
        public const int MembersFieldNumber = 2;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Chat.Obj.Thread.Types.External.Types.Members Members {
          // Returns null unless the active case is Members. Setting a non-null value replaces any
          // TestId, and assigning null clears the whole oneof, including a TestId set earlier.
          get { return externalCase_ == ExternalOneofCase.Members ? (global::Chat.Obj.Thread.Types.External.Types.Members) external_ : null; }
          set {
            external_ = value;
            externalCase_ = value == null ? ExternalOneofCase.None : ExternalOneofCase.Members;
          }
        }

        /// <summary>
        /// A single slot is shared by both alternatives. externalCase_ decides whether the getters
        /// cast it to string or to Members, so the slot and the case are always updated together.
        /// </summary>
        private object external_;
        /// <summary>Enum of possible cases for the "external" oneof.</summary>
        public enum ExternalOneofCase {
          /// <summary>
          /// TestId = 1 and Members = 2 match their field numbers and are XORed into GetHashCode.
          /// </summary>
          None = 0,
          TestId = 1,
          Members = 2,
        }
        private ExternalOneofCase externalCase_ = ExternalOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ExternalOneofCase ExternalCase {
          get { return externalCase_; }
        }

        /// <summary>
        /// Clears whichever alternative is active. Afterwards TestId reads "" and Members reads
        /// null.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearExternal() {
          externalCase_ = ExternalOneofCase.None;
          external_ = null;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          // A non-External or null argument yields false.
          return Equals(other as External);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(External other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Example: an External with TestId set to "" and an empty one both read "" and null, so
          // these value checks pass, but ExternalCase is TestId against None, so they compare
          // unequal.
          if (TestId != other.TestId) return false;
          if (!object.Equals(Members, other.Members)) return false;
          if (ExternalCase != other.ExternalCase) return false;
          return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          int hash = 1;
          // Only the active alternative contributes, then the case integer is XORed in. An empty
          // External hashes to 1 ^ 0 = 1.
          if (externalCase_ == ExternalOneofCase.TestId) hash ^= TestId.GetHashCode();
          if (externalCase_ == ExternalOneofCase.Members) hash ^= Members.GetHashCode();
          hash ^= (int) externalCase_;
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          // 10 = (1 << 3) | 2. Because the case holds one value, at most one of the two
          // alternatives is written.
          if (externalCase_ == ExternalOneofCase.TestId) {
            output.WriteRawTag(10);
            output.WriteString(TestId);
          }
          if (externalCase_ == ExternalOneofCase.Members) {
            // 18 = (2 << 3) | 2; the Members list is written as a length-prefixed sub-message.
            output.WriteRawTag(18);
            output.WriteMessage(Members);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          if (externalCase_ == ExternalOneofCase.TestId) {
            // One tag byte plus the string's length prefix and bytes, for example 1 + 1 + 4 = 6
            // for a four-byte TestId.
            size += 1 + pb::CodedOutputStream.ComputeStringSize(TestId);
          }
          if (externalCase_ == ExternalOneofCase.Members) {
            size += 1 + pb::CodedOutputStream.ComputeMessageSize(Members);
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(External other) {
          if (other == null) {
            return;
          }
          // The source's active alternative replaces the local one, whichever case the local
          // External was in. A source with case None leaves this External unchanged.
          switch (other.ExternalCase) {
            case ExternalOneofCase.TestId:
              TestId = other.TestId;
              break;
            case ExternalOneofCase.Members:
              Members = other.Members;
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
                // Setting TestId switches the case, so a TestId that follows Members in the stream
                // replaces it.
                TestId = input.ReadString();
                break;
              }
              case 18: {
                global::Chat.Obj.Thread.Types.External.Types.Members subBuilder = new global::Chat.Obj.Thread.Types.External.Types.Members();
                // The sub-builder is seeded only when Members is already active. If TestId is
                // active it starts empty, so whichever alternative appears last on the wire wins,
                // while repeated Members entries merge together.
                if (externalCase_ == ExternalOneofCase.Members) {
                  subBuilder.MergeFrom(Members);
                }
                input.ReadMessage(subBuilder);
                Members = subBuilder;
                break;
              }
            }
          }
        }

        #region Nested types
        /// <summary>Container for nested types declared in the External message type.</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static partial class Types {
          public sealed partial class Members : pb::IMessage<Members> {
            /// <summary>
            /// Parser for Members. Each parse starts with an empty user-id list.
            /// </summary>
            private static readonly pb::MessageParser<Members> _parser = new pb::MessageParser<Members>(() => new Members());
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static pb::MessageParser<Members> Parser { get { return _parser; } }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public static pbr::MessageDescriptor Descriptor {
              // Members is the first nested message of External, so its descriptor is External's
              // NestedTypes[0].
              get { return global::Chat.Obj.Thread.Types.External.Descriptor.NestedTypes[0]; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            pbr::MessageDescriptor pb::IMessage.Descriptor {
              get { return Descriptor; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public Members() {
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public Members(Members other) : this() {
              // Clone gives the copy its own list. The string entries themselves are shared
              // because strings are immutable.
              userIds_ = other.userIds_.Clone();
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public Members Clone() {
              return new Members(this);
            }

            /// <summary>Field number for the "user_ids" field.</summary>
            public const int UserIdsFieldNumber = 1;
            /// <summary>
            /// The codec carries tag 10, field 1 with length-delimited wire type. It writes each id
            /// as its own tagged entry and reads them back the same way.
            /// </summary>
            private static readonly pb::FieldCodec<string> _repeated_userIds_codec
                = pb::FieldCodec.ForString(10);
            /// <summary>
            /// The readonly list has no setter. Callers change its contents in place with Add or
            /// Clear but cannot swap in another list.
            /// </summary>
            private readonly pbc::RepeatedField<string> userIds_ = new pbc::RepeatedField<string>();
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public pbc::RepeatedField<string> UserIds {
              get { return userIds_; }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override bool Equals(object other) {
              return Equals(other as Members);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public bool Equals(Members other) {
              if (ReferenceEquals(other, null)) {
                return false;
              }
              if (ReferenceEquals(other, this)) {
                return true;
              }
              // RepeatedField.Equals compares element by element in order, so ["a", "b"] and ["b",
              // "a"] are unequal and duplicates count.
              if(!userIds_.Equals(other.userIds_)) return false;
              return true;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override int GetHashCode() {
              int hash = 1;
              // The list's hash depends on its elements and their order. An empty list still
              // contributes its own hash rather than being skipped.
              hash ^= userIds_.GetHashCode();
              return hash;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public override string ToString() {
              return pb::JsonFormatter.ToDiagnosticString(this);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public void WriteTo(pb::CodedOutputStream output) {
              // Writes one tag-10 entry per id in list order. An empty list writes nothing, so an
              // empty Members sub-message is zero bytes long.
              userIds_.WriteTo(output, _repeated_userIds_codec);
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public int CalculateSize() {
              int size = 0;
              // Each entry costs one tag byte plus a length prefix and its UTF-8 bytes. For
              // example, ["ab", "c"] totals (1 + 1 + 2) + (1 + 1 + 1) = 7 bytes.
              size += userIds_.CalculateSize(_repeated_userIds_codec);
              return size;
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            public void MergeFrom(Members other) {
              if (other == null) {
                return;
              }
              // Merging appends the source's ids rather than replacing the list. Merging ["a"]
              // into ["a"] yields ["a", "a"], because duplicates are kept.
              userIds_.Add(other.userIds_);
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
                    // Each tag-10 occurrence appends one id in wire order, so ids spread across
                    // several occurrences, or across repeated Members sub-messages merged by
                    // External, accumulate.
                    userIds_.AddEntriesFrom(input, _repeated_userIds_codec);
                    break;
                  }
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

  #endregion Designer generated code
}
