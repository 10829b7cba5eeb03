/*
 * Defines four protobuf message classes for friend operations: FriendBulk, FriendGet, FriendList
 * and FriendSet. Each class can copy, compare, size, write and read itself in the protobuf wire
 * format. Each pairs a static parser with a descriptor looked up by position in a reflection
 * class. Serialization runs through CalculateSize and WriteTo, and parsing runs through
 * MergeFrom(CodedInputStream), which the parser calls on a fresh instance. Scalars equal to their
 * default value are left off the wire, and repeated fields go through per-field codecs. A nested
 * Bonds message is merged into any existing instance rather than replaced.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace GARRAREX.WebService.Models.Pipeline {

  /// <summary>
  /// Message holding one optional Bonds submessage in field 1. A null bonds_ means the field is
  /// absent, so it is neither written nor counted in the size.
  /// </summary>
  public sealed class FriendBulk : pb::IMessage<FriendBulk>
      , global::System.IEquatable<FriendBulk> 
  {
    /// <summary>
    /// Shared parser whose factory lambda gives every parse a new, empty FriendBulk for
    /// MergeFrom(CodedInputStream) to fill.
    /// </summary>
    private static readonly pb::MessageParser<FriendBulk> _parser = new pb::MessageParser<FriendBulk>(() => new FriendBulk());

    public const int BondsFieldNumber = 1;
    private Bonds bonds_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FriendBulk> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 3 selects this message from RelationReflection's list of message descriptors. It
      // must match the message's position in that file descriptor, or reflection and JSON
      // formatting would read the wrong message's layout.
      get { return global::GARRAREX.WebService.Models.Pipeline.RelationReflection.Descriptor.MessageTypes[3]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Bonds Bonds {
      get { return bonds_; }
      set {
        // Assigning null clears the field, and WriteTo and CalculateSize then skip it.
        bonds_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendBulk() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendBulk(FriendBulk other) : this() {
      // Deep copy: the nested Bonds is cloned so that edits to the copy do not reach the source,
      // and a null source field stays null.
      bonds_ = other.bonds_ != null ? other.Bonds.Clone() : null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendBulk Clone() {
      return new FriendBulk(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FriendBulk);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FriendBulk other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // object.Equals treats two null Bonds as equal and otherwise defers to Bonds' own Equals.
      if (!object.Equals(Bonds, other.Bonds)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // The hash starts at 1 and XORs in the hash of each present field, so an empty message
      // hashes to 1. Equal messages hash alike because Equals compares the same fields.
      int hash = 1;
      if (bonds_ != null) hash ^= Bonds.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (bonds_ != null) {
        // Tag 10 is field 1 with wire type 2 (length-delimited): (1 << 3) | 2 = 10.
        output.WriteRawTag(10);
        output.WriteMessage(Bonds);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (bonds_ != null) {
        // Counts one tag byte plus the length prefix and body from ComputeMessageSize. This must
        // match exactly what WriteTo emits for the same field.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Bonds);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FriendBulk other) {
      // A null source is ignored rather than throwing.
      if (other == null) {
        return;
      }
      if (other.bonds_ != null) {
        // Creates an empty Bonds first so the incoming one is merged field by field into it
        // instead of replacing the reference.
        if (bonds_ == null) {
          bonds_ = new Bonds();
        }
        Bonds.MergeFrom(other.Bonds);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognized fields are skipped and not stored, so writing the message back out
            // drops them.
            input.SkipLastField();
            break;
          case 10: {
            if (bonds_ == null) {
              bonds_ = new Bonds();
            }
            // If field 1 appears more than once in the input, every occurrence is merged into the
            // same Bonds instance.
            input.ReadMessage(bonds_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Message with a scalar FriendId (field 1), a repeated list of 64-bit Relations (field 2) and an
  /// optional Bonds (field 3).
  /// </summary>
  public sealed class FriendGet : pb::IMessage<FriendGet>
      , global::System.IEquatable<FriendGet> 
  {
    private static readonly pb::MessageParser<FriendGet> _parser = new pb::MessageParser<FriendGet>(() => new FriendGet());

    public const int FriendIdFieldNumber = 1;
    private long friendId_;

    private readonly pbc::RepeatedField<long> relations_ = new pbc::RepeatedField<long>();
    public const int RelationsFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 as length-delimited, so Relations are written packed: one tag, a byte
    /// length, then the varints back to back.
    /// </summary>
    private static readonly pb::FieldCodec<long> _repeated_relations_codec
        = pb::FieldCodec.ForInt64(18);

    public const int BondsFieldNumber = 3;
    private Bonds bonds_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FriendGet> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::GARRAREX.WebService.Models.Pipeline.RelationReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long FriendId {
      get { return friendId_; }
      set {
        friendId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<long> Relations {
      // Getter only: the list instance lives as long as the object, and callers change its
      // contents rather than replace it.
      get { return relations_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Bonds Bonds {
      get { return bonds_; }
      set {
        bonds_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendGet() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendGet(FriendGet other) : this() {
      friendId_ = other.friendId_;
      // The list is cloned so the two messages do not share one Relations collection.
      relations_ = other.relations_.Clone();
      bonds_ = other.bonds_ != null ? other.Bonds.Clone() : null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendGet Clone() {
      return new FriendGet(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FriendGet);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FriendGet other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (FriendId != other.FriendId) return false;
      // RepeatedField equality compares element by element, so order and duplicates both matter.
      if(!relations_.Equals(other.relations_)) return false;
      if (!object.Equals(Bonds, other.Bonds)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (FriendId != 0L) hash ^= FriendId.GetHashCode();
      hash ^= relations_.GetHashCode();
      if (bonds_ != null) hash ^= Bonds.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Zero is not written, so a receiver cannot tell an id of 0 from a missing id.
      if (FriendId != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(FriendId);
      }
      // Writes nothing when Relations is empty, and otherwise writes one packed block under tag
      // 18.
      relations_.WriteTo(output, _repeated_relations_codec);
      if (bonds_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Bonds);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (FriendId != 0L) {
        // Example: FriendId 300 takes 2 varint bytes, so this adds 1 + 2 = 3. Any negative id
        // takes 10 bytes.
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(FriendId);
      }
      size += relations_.CalculateSize(_repeated_relations_codec);
      if (bonds_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Bonds);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FriendGet other) {
      if (other == null) {
        return;
      }
      // Only a non-zero FriendId overwrites, so merging cannot reset the id to 0.
      if (other.FriendId != 0L) {
        FriendId = other.FriendId;
      }
      // Relations are appended, not replaced: merging [1,2] into [3] gives [3,1,2].
      relations_.Add(other.relations_);
      if (other.bonds_ != null) {
        if (bonds_ == null) {
          bonds_ = new Bonds();
        }
        Bonds.MergeFrom(other.Bonds);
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
          case 8: {
            // A later occurrence of field 1 in the input overwrites an earlier one.
            FriendId = input.ReadInt64();
            break;
          }
          // Field 2 is accepted both packed (18) and as one varint per tag (16), and
          // AddEntriesFrom reads either form.
          case 18:
          case 16: {
            relations_.AddEntriesFrom(input, _repeated_relations_codec);
            break;
          }
          case 26: {
            // As in FriendBulk, repeated occurrences of the Bonds field merge into one instance.
            if (bonds_ == null) {
              bonds_ = new Bonds();
            }
            input.ReadMessage(bonds_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Message holding a repeated list of Friend submessages in field 1. Its descriptor is taken from
  /// FriendsReflection at index 1.
  /// </summary>
  public sealed class FriendList : pb::IMessage<FriendList>
      , global::System.IEquatable<FriendList> 
  {
    private static readonly pb::MessageParser<FriendList> _parser = new pb::MessageParser<FriendList>(() => new FriendList());

    public const int FriendsFieldNumber = 1;
    private readonly pbc::RepeatedField<Friend> friends_ = new pbc::RepeatedField<Friend>();
    /// <summary>
    /// Each Friend is written under its own tag 10 with a length prefix. Submessages cannot be
    /// packed, so the tag repeats for every element.
    /// </summary>
    private static readonly pb::FieldCodec<global::GARRAREX.WebService.Models.Pipeline.Friend> _repeated_friends_codec
        = pb::FieldCodec.ForMessage(10, global::GARRAREX.WebService.Models.Pipeline.Friend.Parser);
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FriendList> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::GARRAREX.WebService.Models.Pipeline.FriendsReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<Friend> Friends {
      get { return friends_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendList() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendList(FriendList other) : this() {
      // The list is cloned so the two FriendList objects do not share one collection.
      friends_ = other.friends_.Clone();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendList Clone() {
      return new FriendList(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FriendList);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FriendList other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!friends_.Equals(other.friends_)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= friends_.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      friends_.WriteTo(output, _repeated_friends_codec);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += friends_.CalculateSize(_repeated_friends_codec);
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FriendList other) {
      if (other == null) {
        return;
      }
      // Appends the other list's entries after the existing ones with no deduplication, so merging
      // the same list twice doubles it.
      friends_.Add(other.friends_);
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
            // Runs once per tag-10 occurrence, and each run adds the next Friend read with
            // Friend.Parser.
            friends_.AddEntriesFrom(input, _repeated_friends_codec);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Message with a FriendId, a State action, a packed list of FriendIds, a CheckLimits flag and an
  /// optional Bonds under field number 100.
  /// </summary>
  public sealed class FriendSet : pb::IMessage<FriendSet>
      , global::System.IEquatable<FriendSet> 
  {
    private static readonly pb::MessageParser<FriendSet> _parser = new pb::MessageParser<FriendSet>(() => new FriendSet());

    public const int FriendIdFieldNumber = 1;
    private long friendId_;

    public const int StateFieldNumber = 2;
    /// <summary>
    /// Starts at Request, the zero value, which is also the value the wire format treats as absent.
    /// </summary>
    private global::GARRAREX.WebService.Models.Pipeline.FriendSet.Types.State state_ = global::GARRAREX.WebService.Models.Pipeline.FriendSet.Types.State.Request;

    public const int FriendIdsFieldNumber = 3;
    /// <summary>
    /// Tag 26 is field 3 length-delimited, so FriendIds are written packed.
    /// </summary>
    private static readonly pb::FieldCodec<long> _repeated_friendIds_codec
        = pb::FieldCodec.ForInt64(26);

    public const int CheckLimitsFieldNumber = 4;
    private bool checkLimits_;

    /// <summary>
    /// Field 100 needs a two-byte tag on the wire, unlike fields 1 to 4.
    /// </summary>
    public const int BondsFieldNumber = 100;
    private Bonds bonds_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FriendSet> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::GARRAREX.WebService.Models.Pipeline.RelationReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long FriendId {
      get { return friendId_; }
      set {
        friendId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FriendSet.Types.State State {
      get { return state_; }
      set {
        state_ = value;
      }
    }

    private readonly pbc::RepeatedField<long> friendIds_ = new pbc::RepeatedField<long>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<long> FriendIds {
      get { return friendIds_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool CheckLimits {
      get { return checkLimits_; }
      set {
        checkLimits_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Bonds Bonds {
      get { return bonds_; }
      set {
        bonds_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendSet() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendSet(FriendSet other) : this() {
      // Scalars and the enum are copied by value, and the list and Bonds are cloned.
      friendId_ = other.friendId_;
      state_ = other.state_;
      friendIds_ = other.friendIds_.Clone();
      checkLimits_ = other.checkLimits_;
      bonds_ = other.bonds_ != null ? other.Bonds.Clone() : null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendSet Clone() {
      return new FriendSet(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FriendSet);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FriendSet other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (FriendId != other.FriendId) return false;
      if (State != other.State) return false;
      if(!friendIds_.Equals(other.friendIds_)) return false;
      if (CheckLimits != other.CheckLimits) return false;
      if (!object.Equals(Bonds, other.Bonds)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (FriendId != 0L) hash ^= FriendId.GetHashCode();
      if (State != global::GARRAREX.WebService.Models.Pipeline.FriendSet.Types.State.Request) hash ^= State.GetHashCode();
      hash ^= friendIds_.GetHashCode();
      if (CheckLimits != false) hash ^= CheckLimits.GetHashCode();
      if (bonds_ != null) hash ^= Bonds.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (FriendId != 0L) {
        output.WriteRawTag(8);
        output.WriteInt64(FriendId);
      }
      // Request (0) is never written, so a message whose State is Request serializes the same as
      // one with no state.
      if (State != global::GARRAREX.WebService.Models.Pipeline.FriendSet.Types.State.Request) {
        output.WriteRawTag(16);
        // Written as a varint of the enum's integer value: Block becomes tag 16 followed by the
        // byte 4.
        output.WriteEnum((int) State);
      }
      friendIds_.WriteTo(output, _repeated_friendIds_codec);
      if (CheckLimits != false) {
        output.WriteRawTag(32);
        output.WriteBool(CheckLimits);
      }
      if (bonds_ != null) {
        // Field 100 with wire type 2 gives tag (100 << 3) | 2 = 802. As a varint, that is 802 &
        // 127 = 34 with the continuation bit set (162), then 802 >> 7 = 6.
        output.WriteRawTag(162, 6);
        output.WriteMessage(Bonds);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (FriendId != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(FriendId);
      }
      if (State != global::GARRAREX.WebService.Models.Pipeline.FriendSet.Types.State.Request) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) State);
      }
      size += friendIds_.CalculateSize(_repeated_friendIds_codec);
      if (CheckLimits != false) {
        // One tag byte plus one byte for the bool value.
        size += 1 + 1;
      }
      if (bonds_ != null) {
        // Two bytes here because tag 802 takes two varint bytes.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Bonds);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FriendSet other) {
      if (other == null) {
        return;
      }
      if (other.FriendId != 0L) {
        FriendId = other.FriendId;
      }
      // Merging cannot switch State back to Request, because Request is the zero value and counts
      // as unset.
      if (other.State != global::GARRAREX.WebService.Models.Pipeline.FriendSet.Types.State.Request) {
        State = other.State;
      }
      friendIds_.Add(other.friendIds_);
      // Only true is copied, so merging a false flag leaves an existing true in place.
      if (other.CheckLimits != false) {
        CheckLimits = other.CheckLimits;
      }
      if (other.bonds_ != null) {
        if (bonds_ == null) {
          bonds_ = new Bonds();
        }
        Bonds.MergeFrom(other.Bonds);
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
          case 8: {
            FriendId = input.ReadInt64();
            break;
          }
          case 16: {
            // The integer is cast without a range check, so numbers outside 0 to 8 from the wire
            // are kept as undeclared enum values.
            state_ = (global::GARRAREX.WebService.Models.Pipeline.FriendSet.Types.State) input.ReadEnum();
            break;
          }
          case 26:
          // Field 3 is accepted both packed (26) and unpacked, one varint per tag (24).
          case 24: {
            friendIds_.AddEntriesFrom(input, _repeated_friendIds_codec);
            break;
          }
          case 32: {
            CheckLimits = input.ReadBool();
            break;
          }
          // 802 is the value ReadTag decodes from the two tag bytes 162 and 6.
          case 802: {
            if (bonds_ == null) {
              bonds_ = new Bonds();
            }
            input.ReadMessage(bonds_);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the FriendSet message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static class Types {
      /// <summary>
      /// The numbers are the integers sent on the wire. Request = 0 doubles as the default, which
      /// WriteTo, CalculateSize, GetHashCode and MergeFrom treat as absent.
      /// </summary>
      public enum State {
        [pbr::OriginalName("Request")] Request = 0,
        [pbr::OriginalName("UnRequest")] UnRequest = 1,
        [pbr::OriginalName("DecRequest")] DecRequest = 2,
        [pbr::OriginalName("Confirm")] Confirm = 3,
        [pbr::OriginalName("Block")] Block = 4,
        [pbr::OriginalName("UnBlock")] UnBlock = 5,
        [pbr::OriginalName("Delete")] Delete = 6,
        [pbr::OriginalName("ConfirmAll")] ConfirmAll = 7,
        [pbr::OriginalName("RejectAll")] RejectAll = 8,
      }

    }
    #endregion

  }

}

#endregion Designer generated code
