/*
 * Defines the roster protobuf descriptor and the RosterThread message, which carries a thread id
 * plus two optional unsigned counters, NewPosts and Updated. RosterReflection decodes the embedded
 * descriptor once and registers RosterThread, RosterUser with its nested Options and two enums,
 * and Cursor. RosterThread tracks each optional counter with a case enum beside a boxed value, so
 * it can tell an unset counter from one set to zero. Encoding runs through CalculateSize and
 * WriteTo, decoding through MergeFrom(CodedInputStream), and all three must agree on the tags 10,
 * 16 and 24.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using System;
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace Chat.Obj {

  /// <summary>
  /// Proto file describing the roster messages.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static partial class RosterReflection {

    #region Descriptor
    /// <summary>File descriptor for chat/obj/roster.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Passes an empty dependency array, so this descriptor can be built without any other file;
    /// MessageReflection in turn depends on it.
    /// </summary>
    static RosterReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChVjaGF0L29iai9yb3N0ZXIucHJvdG8SCGNoYXQub2JqInMKDFJvc3RlclRo",
            "cmVhZBIRCgl0aHJlYWRfaWQYASABKAkSEwoJbmV3X3Bvc3RzGAIgASgESAAS",
            "EQoHdXBkYXRlZBgDIAEoBEgBQhQKEm9wdGlvbmFsX25ld19wb3N0c0ISChBv",
            "cHRpb25hbF91cGRhdGVkItkCCgpSb3N0ZXJVc2VyEg8KB3VzZXJfaWQYASAB",
            "KAkSIgoGY3Vyc29yGAIgASgLMhAuY2hhdC5vYmouQ3Vyc29ySAASKgoEb3B0",
            "cxgDIAEoCzIcLmNoYXQub2JqLlJvc3RlclVzZXIuT3B0aW9ucxqOAQoHT3B0",
            "aW9ucxIuCgRhdXRoGAEgASgOMh4uY2hhdC5vYmouUm9zdGVyVXNlci5BdXRo",
            "TGV2ZWxIABIwCgVub2lzZRgCIAEoDjIfLmNoYXQub2JqLlJvc3RlclVzZXIu",
            "Tm9pc2VMZXZlbEgBQg8KDW9wdGlvbmFsX2F1dGhCEAoOb3B0aW9uYWxfbm9p",
            "c2UiIAoJQXV0aExldmVsEggKBFVTRVIQABIJCgVPV05FUhABIiQKCk5vaXNl",
            "TGV2ZWwSCgoGTk9STUFMEAASCgoGU0lMRU5UEAFCEQoPb3B0aW9uYWxfY3Vy",
            "c29yIiEKBkN1cnNvchILCgN0c24YAyABKAQSCgoCYXQYBCABKARCKFomZ2l0",
            "aHViLmNvbS9sa3dkL2xrd2QtcHJvdG8tZ28vY2hhdC9vYmpiBnByb3RvMw=="));
      // Entries map by position: RosterThread is index 0, RosterUser 1 and Cursor 2, which is why
      // RosterThread.Descriptor reads MessageTypes[0]. RosterUser's optional cursor and the
      // optional auth and noise of its Options appear as oneof names.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.RosterThread), global::Chat.Obj.RosterThread.Parser, new[]{ "ThreadId", "NewPosts", "Updated" }, new[]{ "OptionalNewPosts", "OptionalUpdated" }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.RosterUser), global::Chat.Obj.RosterUser.Parser, new[]{ "UserId", "Cursor", "Opts" }, new[]{ "OptionalCursor" }, new[]{ typeof(global::Chat.Obj.RosterUser.Types.AuthLevel), typeof(global::Chat.Obj.RosterUser.Types.NoiseLevel) }, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.RosterUser.Types.Options), global::Chat.Obj.RosterUser.Types.Options.Parser, new[]{ "Auth", "Noise" }, new[]{ "OptionalAuth", "OptionalNoise" }, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Cursor), global::Chat.Obj.Cursor.Parser, new[]{ "Tsn", "At" }, null, null, null)
          }));
    }
    #endregion

  }

  #region Messages
  /// <summary>
  /// A roster thread.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed partial class RosterThread : pb::IMessage<RosterThread>
  {
    /// <summary>
    /// The parser creates instances with the parameterless constructor, so a parsed message starts
    /// with an empty ThreadId and both counters unset.
    /// </summary>
    private static readonly pb::MessageParser<RosterThread> _parser = new pb::MessageParser<RosterThread>(() => new RosterThread());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<RosterThread> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 must match RosterThread's position in the file descriptor; reordering the message
      // types would return another type's descriptor here.
      get { return global::Chat.Obj.RosterReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public const int ThreadIdFieldNumber = 1;
    /// <summary>
    /// Defaults to empty rather than null; an empty ThreadId counts as absent when writing, hashing
    /// and merging.
    /// </summary>
    private string threadId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ThreadId {
      get { return threadId_; }
      set {
        // Null is rejected with an ArgumentNullException, so the Length checks elsewhere never see
        // a null string.
        threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    // NewPosts (optional)
    public const int NewPostsFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong NewPosts {
      // Unboxes the stored value only when the case is NewPosts and returns 0 otherwise, so
      // callers must check OptionalNewPostsCase to tell unset from an explicit zero.
      get { return optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts ? (ulong) optionalNewPosts_ : 0UL; }
      set {
        optionalNewPosts_ = value;
        // Any assignment, including 0, marks the field present, so setting NewPosts = 0 still
        // emits tag 16 followed by one zero byte.
        optionalNewPostsCase_ = OptionalNewPostsOneofCase.NewPosts;
      }
    }

    // Updated (optional)
    public const int UpdatedFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong Updated {
      // Follows the NewPosts pattern: reads 0 when unset and becomes present after any assignment.
      get { return optionalUpdatedCase_ == OptionalUpdatedOneofCase.Updated ? (ulong) optionalUpdated_ : 0UL; }
      set {
        optionalUpdated_ = value;
        optionalUpdatedCase_ = OptionalUpdatedOneofCase.Updated;
      }
    }

    /// <summary>Enum of possible cases for the "optional_new_posts" oneof.</summary>
    public enum OptionalNewPostsOneofCase
    {
      None = 0,
      /// <summary>
      /// Case values equal the field numbers, 2 here and 3 for Updated, and GetHashCode mixes them
      /// in.
      /// </summary>
      NewPosts = 2,
    }
    /// <summary>
    /// Holds a boxed ulong while the case is NewPosts and null otherwise.
    /// </summary>
    private object optionalNewPosts_;
    private OptionalNewPostsOneofCase optionalNewPostsCase_ = OptionalNewPostsOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalNewPostsOneofCase OptionalNewPostsCase {
      get { return optionalNewPostsCase_; }
    }

    /// <summary>Enum of possible cases for the "optional_updated" oneof.</summary>
    public enum OptionalUpdatedOneofCase
    {
      None = 0,
      Updated = 3,
    }
    private object optionalUpdated_;
    private OptionalUpdatedOneofCase optionalUpdatedCase_ = OptionalUpdatedOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalUpdatedOneofCase OptionalUpdatedCase {
      get { return optionalUpdatedCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RosterThread() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RosterThread(RosterThread other) : this() {
      // Strings are immutable, so sharing the reference behaves like a copy.
      threadId_ = other.threadId_;
      // Copies through the setters so the case enum is set too; a counter unset in other stays
      // unset here.
      switch (other.OptionalNewPostsCase) {
        case OptionalNewPostsOneofCase.NewPosts:
          NewPosts = other.NewPosts;
          break;
      }

      switch (other.OptionalUpdatedCase) {
        case OptionalUpdatedOneofCase.Updated:
          Updated = other.Updated;
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RosterThread Clone() {
      // All fields are value types or strings, so the clone shares no mutable state with the
      // original.
      return new RosterThread(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalNewPosts() {
      // Resetting the case makes NewPosts read 0 and drops it from encoding; nulling the box only
      // releases the boxed value.
      optionalNewPostsCase_ = OptionalNewPostsOneofCase.None;
      optionalNewPosts_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalUpdated() {
      optionalUpdatedCase_ = OptionalUpdatedOneofCase.None;
      optionalUpdated_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as RosterThread);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(RosterThread other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ThreadId != other.ThreadId) return false;
      // Values are compared first, then the cases, because an unset counter and one set to 0 both
      // read 0. For example, a thread with NewPosts = 0 and one with NewPosts unset pass this line
      // but fail the case check below.
      if (NewPosts != other.NewPosts) return false;
      if (Updated != other.Updated) return false;
      if (OptionalNewPostsCase != other.OptionalNewPostsCase) return false;
      if (OptionalUpdatedCase != other.OptionalUpdatedCase) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1, XORs in only present values, then XORs both case numbers. With NewPosts set
      // to 0 the hash gains 0 ^ 2, and with it unset it gains nothing, so the two differ by 2,
      // matching Equals.
      int hash = 1;
      if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
      if (optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts) hash ^= NewPosts.GetHashCode();
      if (optionalUpdatedCase_ == OptionalUpdatedOneofCase.Updated) hash ^= Updated.GetHashCode();
      hash ^= (int) optionalNewPostsCase_;
      hash ^= (int) optionalUpdatedCase_;
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces JSON text meant for diagnostics rather than for parsing back.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // The empty default is omitted, so an empty ThreadId and one never set encode identically.
      if (ThreadId.Length != 0) {
        // Tag 10 is field 1 with wire type 2, length-delimited: (1 << 3) | 2 = 10.
        output.WriteRawTag(10);
        output.WriteString(ThreadId);
      }
      if (optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts) {
        // Tag 16 is (2 << 3) | 0, field 2 as a varint, written whenever the case is set, even for
        // zero.
        output.WriteRawTag(16);
        output.WriteUInt64(NewPosts);
      }
      if (optionalUpdatedCase_ == OptionalUpdatedOneofCase.Updated) {
        // Tag 24 is (3 << 3) | 0, field 3 as a varint.
        output.WriteRawTag(24);
        output.WriteUInt64(Updated);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must count exactly the fields WriteTo writes, or the computed length will not match the
      // bytes produced; each tag costs 1 byte because all three are below 128.
      int size = 0;
      if (ThreadId.Length != 0) {
        // ComputeStringSize includes the length prefix; for ThreadId "ab" that is 1 + 2 bytes, so
        // this adds 4.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
      }
      if (optionalNewPostsCase_ == OptionalNewPostsOneofCase.NewPosts) {
        // A varint takes 1 to 10 bytes; NewPosts = 300 needs 2, so this adds 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(NewPosts);
      }
      if (optionalUpdatedCase_ == OptionalUpdatedOneofCase.Updated) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Updated);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(RosterThread other) {
      // A null source is ignored rather than rejected.
      if (other == null) {
        return;
      }
      // Only non-empty values overwrite, so an empty ThreadId in other never clears the current
      // one.
      if (other.ThreadId.Length != 0) {
        ThreadId = other.ThreadId;
      }
      // Only present counters are copied: an unset counter in other leaves this one unchanged,
      // while one set to 0 overwrites it.
      switch (other.OptionalNewPostsCase) {
        case OptionalNewPostsOneofCase.NewPosts:
          NewPosts = other.NewPosts;
          break;
      }

      switch (other.OptionalUpdatedCase) {
        case OptionalUpdatedOneofCase.Updated:
          Updated = other.Updated;
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop; if a tag repeats, the later
      // value wins.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown fields are skipped and not kept, so they are lost on a parse and re-encode
            // round trip. A known field number arriving with another wire type has a different tag
            // and also lands here.
            input.SkipLastField();
            break;
          case 10: {
            ThreadId = input.ReadString();
            break;
          }
          case 16: {
            // Reading through the setter marks the counter present even when the decoded value is
            // 0.
            NewPosts = input.ReadUInt64();
            break;
          }
          case 24: {
            Updated = input.ReadUInt64();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
