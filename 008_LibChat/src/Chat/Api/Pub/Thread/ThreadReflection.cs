/*
 * Defines three protobuf message classes for a thread API: Data_Req (a thread id plus an optional
 * byte payload held in a one-case oneof), Data_Resp (a single byte payload) and Get_Req (a list of
 * thread ids). Each class pairs a static parser and descriptor lookup with copy, equality,
 * hashing, size calculation, binary writing and two merge paths. Callers normally reach binary
 * input through the static Parser, which creates an empty instance and fills it through
 * MergeFrom(CodedInputStream). CalculateSize and WriteTo check the same field conditions, so the
 * computed size matches the bytes written.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Api.Pub.Thread {

  #region Messages
  public sealed class Data_Req : pb::IMessage<Data_Req>
  {
    /// <summary>
    /// The factory lambda gives the parser a fresh empty instance to merge input into, so parsing
    /// never touches a shared object.
    /// </summary>
    private static readonly pb::MessageParser<Data_Req> _parser = new pb::MessageParser<Data_Req>(() => new Data_Req());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Data_Req> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Resolves lazily by position: entry 10 of the file descriptor's message list describes this
      // class, so the order of that list must not change.
      get { return global::Chat.Api.Pub.Thread.ThreadReflection.Descriptor.MessageTypes[10]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ThreadId {
      get { return threadId_; }
      set {
        // Null is rejected here, so threadId_ is never null; ThreadId.Length is read without a
        // null check throughout the class.
        threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "data_pub" field.</summary>
    public const int DataPubFieldNumber = 2;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pb::ByteString DataPub {
      // When the oneof is unset, the getter returns an empty ByteString rather than null. Reading
      // it therefore cannot tell "set to empty" from "unset"; OptionalDataPubCase is the presence
      // signal.
      get { return optionalDataPubCase_ == OptionalDataPubOneofCase.DataPub ? (pb::ByteString) optionalDataPub_ : pb::ByteString.Empty; }
      set {
        // Assigning even an empty ByteString marks the oneof as set. That is why the copy
        // constructor and MergeFrom use the setter rather than writing the backing field directly.
        optionalDataPub_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        optionalDataPubCase_ = OptionalDataPubOneofCase.DataPub;
      }
    }

    /// <summary>
    /// Backing slot for the oneof, typed object and cast back on read. It holds a ByteString only
    /// while optionalDataPubCase_ is DataPub.
    /// </summary>
    private object optionalDataPub_;
    /// <summary>Enum of possible cases for the "optional_data_pub" oneof.</summary>
    public enum OptionalDataPubOneofCase {
      None = 0,
      DataPub = 2,
    }
    private OptionalDataPubOneofCase optionalDataPubCase_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalDataPubOneofCase OptionalDataPubCase {
      get { return optionalDataPubCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalDataPub() {
      // Resetting both fields restores the unset state that the getter, WriteTo and CalculateSize
      // all test through the case value.
      optionalDataPubCase_ = OptionalDataPubOneofCase.None;
      optionalDataPub_ = null;
    }

    /// <summary>Field number for the "thread_id" field.</summary>
    public const int ThreadIdFieldNumber = 1;
    /// <summary>
    /// Starts empty, matching the proto3 default, so a fresh message writes no thread_id bytes.
    /// </summary>
    private string threadId_ = "";

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Data_Req() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Data_Req(Data_Req other) : this() {
      threadId_ = other.threadId_;
      // Only a set oneof is copied; with case None the new instance keeps its default unset state.
      switch (other.OptionalDataPubCase) {
        case OptionalDataPubOneofCase.DataPub:
          DataPub = other.DataPub;
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Data_Req Clone() {
      return new Data_Req(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Data_Req);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Data_Req other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ThreadId != other.ThreadId) return false;
      // Because an unset payload reads as empty, this comparison alone would equate "unset" with
      // "set to empty"; the case comparison on the next line separates them.
      if (DataPub != other.DataPub) return false;
      if (OptionalDataPubCase != other.OptionalDataPubCase) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // An empty id contributes nothing to the hash, consistent with it being omitted from the
      // wire form.
      if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
      if (optionalDataPubCase_ == OptionalDataPubOneofCase.DataPub) hash ^= DataPub.GetHashCode();
      // The case value (0 or 2) is mixed in, so an unset payload and a set empty payload usually
      // hash differently.
      hash ^= (int) optionalDataPubCase_;
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // A proto3 scalar at its default is skipped: an empty ThreadId writes no bytes at all.
      if (ThreadId.Length != 0) {
        // Tag 10 = (field 1 << 3) | wire type 2 (length-delimited).
        output.WriteRawTag(10);
        output.WriteString(ThreadId);
      }
      if (optionalDataPubCase_ == OptionalDataPubOneofCase.DataPub) {
        // Tag 18 = (field 2 << 3) | 2. It is written whenever the oneof is set, even for zero
        // bytes, so presence survives a round trip.
        output.WriteRawTag(18);
        output.WriteBytes(DataPub);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (ThreadId.Length != 0) {
        // The 1 is the single tag byte. For ThreadId "abc", ComputeStringSize gives a 1-byte
        // length prefix plus 3 bytes, so the total is 1 + 4 = 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
      }
      if (optionalDataPubCase_ == OptionalDataPubOneofCase.DataPub) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DataPub);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Data_Req other) {
      if (other == null) {
        return;
      }
      // An empty id in the source never overwrites this one, so merging cannot clear a field.
      if (other.ThreadId.Length != 0) {
        ThreadId = other.ThreadId;
      }
      // A set oneof in the source replaces this payload, even when that payload is empty.
      switch (other.OptionalDataPubCase) {
        case OptionalDataPubOneofCase.DataPub:
          DataPub = other.DataPub;
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop. A field seen twice is assigned
      // twice, so the last value wins.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unknown fields are read past and discarded; they are not kept for re-serialization.
            input.SkipLastField();
            break;
          case 10: {
            ThreadId = input.ReadString();
            break;
          }
          case 18: {
            DataPub = input.ReadBytes();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Response carrying one byte payload as an ordinary proto3 field with no presence tracking: an
  /// empty payload and an absent one are indistinguishable. Its descriptor is entry 11 of the
  /// file's message list.
  /// </summary>
  public sealed class Data_Resp : pb::IMessage<Data_Resp>
  {
    private static readonly pb::MessageParser<Data_Resp> _parser = new pb::MessageParser<Data_Resp>(() => new Data_Resp());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Data_Resp> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Chat.Api.Pub.Thread.ThreadReflection.Descriptor.MessageTypes[11]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>Field number for the "data_pub" field.</summary>
    public const int DataPubFieldNumber = 1;
    /// <summary>
    /// Starts as ByteString.Empty and the setter rejects null, so the Length checks below never
    /// meet null.
    /// </summary>
    private pb::ByteString dataPub_ = pb::ByteString.Empty;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pb::ByteString DataPub {
      get { return dataPub_; }
      set {
        dataPub_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Data_Resp() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Data_Resp(Data_Resp other) : this() {
      // ByteString is immutable in this library, so both instances can share one value.
      dataPub_ = other.dataPub_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Data_Resp Clone() {
      return new Data_Resp(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Data_Resp);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Data_Resp other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Equality is by content, so two instances with equal bytes compare equal.
      if (DataPub != other.DataPub) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // An empty payload leaves the hash at its starting value of 1.
      if (DataPub.Length != 0) hash ^= DataPub.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // An empty payload is not written, so a parsed message cannot carry an empty-but-present
      // value.
      if (DataPub.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(DataPub);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (DataPub.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DataPub);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Data_Resp other) {
      if (other == null) {
        return;
      }
      // An empty source payload leaves the current value in place.
      if (other.DataPub.Length != 0) {
        DataPub = other.DataPub;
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
            // Tag 10 is field 1, length-delimited. A repeated occurrence replaces the earlier
            // bytes rather than appending to them.
            DataPub = input.ReadBytes();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Request holding a repeated list of thread ids; its descriptor is entry 2 of the file's message
  /// list. ThreadIds has no setter, so callers fill the list through the returned collection.
  /// </summary>
  public sealed class Get_Req : pb::IMessage<Get_Req>
  {
    private static readonly pb::MessageParser<Get_Req> _parser = new pb::MessageParser<Get_Req>(() => new Get_Req());
    /// <summary>
    /// Codec bound to tag 10 (field 1, length-delimited). The list writes each string under this
    /// tag, and each occurrence read from input adds one entry.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_threadIds_codec
        = pb::FieldCodec.ForString(10);

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Get_Req> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Chat.Api.Pub.Thread.ThreadReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Readonly and created once per instance, so the list is never null. An empty list writes
    /// nothing and adds 0 to the size.
    /// </summary>
    private readonly pbc::RepeatedField<string> threadIds_ = new pbc::RepeatedField<string>();
    /// <summary>Field number for the "thread_ids" field.</summary>
    public const int ThreadIdsFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<string> ThreadIds {
      get { return threadIds_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Get_Req() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Get_Req(Get_Req other) : this() {
      // The list is cloned, so editing the copy's ids does not change the source's list.
      threadIds_ = other.threadIds_.Clone();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Get_Req Clone() {
      return new Get_Req(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Get_Req);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Get_Req other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the lists element by element, in order; the same ids in a different order are not
      // equal.
      if(!threadIds_.Equals(other.threadIds_)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= threadIds_.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Writes one tagged string per element, keeping list order and any duplicates.
      threadIds_.WriteTo(output, _repeated_threadIds_codec);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += threadIds_.CalculateSize(_repeated_threadIds_codec);
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Get_Req other) {
      if (other == null) {
        return;
      }
      // Appends the other message's ids after the current ones instead of replacing them. Merging
      // a message with itself doubles the list.
      threadIds_.Add(other.threadIds_);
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
            // Each tag 10 met in the stream appends its string, so ids spread across the input
            // build up in stream order.
            threadIds_.AddEntriesFrom(input, _repeated_threadIds_codec);
            break;
          }
        }
      }
    }

  }

  #endregion


}

#endregion Designer generated code
