/*
 * Holds one itinerary thread record as a Protocol Buffers message and converts it to and from the
 * wire format. It carries a thread id, a thread type, two update counters, and two optional values
 * (new posts and noise level) whose presence is tracked separately from their value. `Parser`
 * builds empty instances that `MergeFrom(CodedInputStream)` fills from bytes. `WriteTo` and
 * `CalculateSize` must test the same conditions so that the computed size matches the bytes
 * written. Equality, hashing, copying and merging all treat the default values as "unset".
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Chat.Obj {
  public sealed class ItineraryThread : pb::IMessage<ItineraryThread> {
    /// <summary>Field number for the "threadId" field.</summary>
    public const int ThreadIdFieldNumber = 1;
    /// <summary>Field number for the "threadType" field.</summary>
    public const int ThreadTypeFieldNumber = 5;
    /// <summary>Field number for the "updated" field.</summary>
    public const int UpdatedFieldNumber = 2;
    /// <summary>Field number for the "newPosts" field.</summary>
    public const int NewPostsFieldNumber = 3;
    /// <summary>Field number for the "threadUpdated" field.</summary>
    public const int ThreadUpdatedFieldNumber = 4;
    /// <summary>Field number for the "noise" field.</summary>
    public const int NoiseFieldNumber = 6;
    /// <summary>
    /// The factory makes an empty instance, and the parser then fills it through the stream
    /// overload of `MergeFrom`.
    /// </summary>
    private static readonly pb::MessageParser<ItineraryThread> _parser = new pb::MessageParser<ItineraryThread>(() => new ItineraryThread());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<ItineraryThread> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is looked up by position, so this message must remain the first type
      // declared in `ItineraryReflection`.
      get { return global::Chat.Obj.ItineraryReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>
    /// Starts empty, and the setter rejects null through `CheckNotNull`, so the `Length` checks
    /// elsewhere never see a null string.
    /// </summary>
    private string threadId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ThreadId {
      get { return threadId_; }
      set {
        threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// The enum's `None` value counts as unset, so it is never written, hashed or merged.
    /// </summary>
    private global::Chat.Obj.Thread.Types.Spec.Types.Type threadType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Obj.Thread.Types.Spec.Types.Type ThreadType {
      get { return threadType_; }
      set {
        threadType_ = value;
      }
    }

    /// <summary>
    /// Zero counts as unset here, so a zero value is never written and never overwrites another
    /// value during a merge.
    /// </summary>
    private ulong updated_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong Updated {
      get { return updated_; }
      set {
        updated_ = value;
      }
    }

    private ulong threadUpdated_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong ThreadUpdated {
      get { return threadUpdated_; }
      set {
        threadUpdated_ = value;
      }
    }

    /// <summary>
    /// Boxed storage for the optional value, with the case field recording presence, so an explicit
    /// 0 can be told apart from an absent value.
    /// </summary>
    private object optionalNewPosts_;
    /// <summary>Enum of possible cases for the "optionalNewPosts" oneof.</summary>
    public enum OptionalNewPostsOneofCase {
      None = 0,
      NewPosts = 3,
    }
    private OptionalNewPostsOneofCase optionalNewPostsCase_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalNewPostsOneofCase OptionalNewPostsCase {
      get { return optionalNewPostsCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalNewPosts() {
      // Resetting the case makes the `NewPosts` getter fall back to 0 and stops the field from
      // being written.
      optionalNewPostsCase_ = OptionalNewPostsOneofCase.None;
      optionalNewPosts_ = null;
    }

    private object optionalNoise_;
    /// <summary>Enum of possible cases for the "optionalNoise" oneof.</summary>
    public enum OptionalNoiseOneofCase {
      None = 0,
      Noise = 6,
    }
    private OptionalNoiseOneofCase optionalNoiseCase_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalNoiseOneofCase OptionalNoiseCase {
      get { return optionalNoiseCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalNoise() {
      optionalNoiseCase_ = OptionalNoiseOneofCase.None;
      optionalNoise_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ItineraryThread() {
    }

    /// <summary>
    /// Plain fields are copied directly, while each optional field is copied only when set and goes
    /// through its setter, so the case marker is restored as well.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ItineraryThread(ItineraryThread other) : this() {
      threadId_ = other.threadId_;
      threadType_ = other.threadType_;
      updated_ = other.updated_;
      threadUpdated_ = other.threadUpdated_;
      switch (other.OptionalNewPostsCase) {
        case OptionalNewPostsOneofCase.NewPosts:
          NewPosts = other.NewPosts;
          break;
      }

      switch (other.OptionalNoiseCase) {
        case OptionalNoiseOneofCase.Noise:
          Noise = other.Noise;
          break;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong NewPosts {
      // Returns 0 when the value is absent, and otherwise unboxes the stored ulong.
      get { return optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts ? (ulong) optionalNewPosts_ : 0UL; }
      set {
        optionalNewPosts_ = value;
        optionalNewPostsCase_ = OptionalNewPostsOneofCase.NewPosts;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Obj.RosterUser.Types.NoiseLevel Noise {
      // Returns `Normal` when the value is absent, so an unset noise level reads the same as one
      // set to `Normal`; `OptionalNoiseCase` tells the two apart.
      get { return optionalNoiseCase_ == OptionalNoiseOneofCase.Noise ? (global::Chat.Obj.RosterUser.Types.NoiseLevel) optionalNoise_ : global::Chat.Obj.RosterUser.Types.NoiseLevel.Normal; }
      set {
        optionalNoise_ = value;
        optionalNoiseCase_ = OptionalNoiseOneofCase.Noise;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ItineraryThread Clone() {
      return new ItineraryThread(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as ItineraryThread);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(ItineraryThread other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ThreadId != other.ThreadId) return false;
      if (ThreadType != other.ThreadType) return false;
      if (Updated != other.Updated) return false;
      if (NewPosts != other.NewPosts) return false;
      if (ThreadUpdated != other.ThreadUpdated) return false;
      if (Noise != other.Noise) return false;
      if (OptionalNewPostsCase != other.OptionalNewPostsCase) return false;
      if (OptionalNoiseCase != other.OptionalNoiseCase) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Skips default-valued fields and mixes in both case enums, so equal messages hash alike and
      // a set-to-default optional field still changes the hash.
      int hash = 1;
      if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
      if (ThreadType != global::Chat.Obj.Thread.Types.Spec.Types.Type.None) hash ^= ThreadType.GetHashCode();
      if (Updated != 0UL) hash ^= Updated.GetHashCode();
      if (optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts) hash ^= NewPosts.GetHashCode();
      if (ThreadUpdated != 0UL) hash ^= ThreadUpdated.GetHashCode();
      if (optionalNoiseCase_ == OptionalNoiseOneofCase.Noise) hash ^= Noise.GetHashCode();
      hash ^= (int) optionalNewPostsCase_;
      hash ^= (int) optionalNoiseCase_;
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
      if (Updated != 0UL) {
        output.WriteRawTag(16);
        output.WriteUInt64(Updated);
      }
      if (optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts) {
        output.WriteRawTag(24);
        output.WriteUInt64(NewPosts);
      }
      if (ThreadUpdated != 0UL) {
        output.WriteRawTag(32);
        output.WriteUInt64(ThreadUpdated);
      }
      if (ThreadType != global::Chat.Obj.Thread.Types.Spec.Types.Type.None) {
        output.WriteRawTag(40);
        output.WriteEnum((int) ThreadType);
      }
      if (optionalNoiseCase_ == OptionalNoiseOneofCase.Noise) {
        output.WriteRawTag(48);
        output.WriteEnum((int) Noise);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Each field adds one tag byte, because every tag here is below 128 and fits in one varint
      // byte, plus the size of its payload. The conditions mirror `WriteTo`, so the total equals
      // the number of bytes written, even though the summing order differs.
      int size = 0;
      if (ThreadId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
      }
      if (ThreadType != global::Chat.Obj.Thread.Types.Spec.Types.Type.None) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ThreadType);
      }
      if (Updated != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Updated);
      }
      if (optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(NewPosts);
      }
      if (ThreadUpdated != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ThreadUpdated);
      }
      if (optionalNoiseCase_ == OptionalNoiseOneofCase.Noise) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Noise);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(ItineraryThread other) {
      // A null argument is ignored. Plain fields overwrite only when the other value is
      // non-default, so a merge can never reset one to empty or zero. Optional fields copy
      // whenever they are set, even when the value is 0.
      if (other == null) {
        return;
      }
      if (other.ThreadId.Length != 0) {
        ThreadId = other.ThreadId;
      }
      if (other.ThreadType != global::Chat.Obj.Thread.Types.Spec.Types.Type.None) {
        ThreadType = other.ThreadType;
      }
      if (other.Updated != 0UL) {
        Updated = other.Updated;
      }
      if (other.ThreadUpdated != 0UL) {
        ThreadUpdated = other.ThreadUpdated;
      }
      switch (other.OptionalNewPostsCase) {
        case OptionalNewPostsOneofCase.NewPosts:
          NewPosts = other.NewPosts;
          break;
      }

      switch (other.OptionalNoiseCase) {
        case OptionalNoiseOneofCase.Noise:
          Noise = other.Noise;
          break;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // `ReadTag` returns 0 at the end of the input, which ends the loop. If a tag repeats, the
      // later value replaces the earlier one.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognized fields are skipped and not stored, so serializing this message again
            // drops them.
            input.SkipLastField();
            break;
          case 10: {
            ThreadId = input.ReadString();
            break;
          }
          case 16: {
            Updated = input.ReadUInt64();
            break;
          }
          case 24: {
            NewPosts = input.ReadUInt64();
            break;
          }
          case 32: {
            ThreadUpdated = input.ReadUInt64();
            break;
          }
          case 40: {
            // Assigns the backing field directly, keeping whatever number was read even if the
            // enum declares no member for it.
            threadType_ = (global::Chat.Obj.Thread.Types.Spec.Types.Type) input.ReadEnum();
            break;
          }
          case 48: {
            // Stores the raw enum number and sets the case directly instead of going through the
            // `Noise` setter.
            optionalNoise_ = input.ReadEnum();
            optionalNoiseCase_ = OptionalNoiseOneofCase.Noise;
            break;
          }
        }
      }
    }

  }

}
