/*
 * Defines three protobuf messages for requesting and returning feed posts. FeedPostGet carries
 * Skip and Limit paging values, an optional embedded FeedPosts, and an owner oneof in which at
 * most one of a page owner or a user owner is held. FeedPostPipes maps string keys to nested Pipes
 * messages, and each Pipes maps string keys to int64 handler values. FeedPosts wraps an ordered
 * list of FeedPost. Every class follows one pattern: its static Parser makes an empty instance and
 * fills it through MergeFrom(CodedInputStream). WriteTo emits only fields that differ from their
 * defaults, and CalculateSize must count exactly those bytes.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace GARRAREX.WebService.Models.Pipeline {

  #region Messages
  /// <summary>
  /// Skip and Limit are plain int64 fields and Posts is an optional nested message. PageOwner and
  /// UserOwner share the single owner_ slot, and ownerCase_ records which of them, if either, is
  /// present.
  /// </summary>
  public sealed class FeedPostGet : pb::IMessage<FeedPostGet> {
    /// <summary>
    /// The factory lambda hands the parser an empty instance, so parsing a fresh message and
    /// merging into an existing one run through the same MergeFrom code.
    /// </summary>
    private static readonly pb::MessageParser<FeedPostGet> _parser = new pb::MessageParser<FeedPostGet>(() => new FeedPostGet());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FeedPostGet> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 11 picks this message's descriptor from the list held by FeedReflection. It must
      // match the order in that list, or reflection and JSON formatting would describe a different
      // message.
      get { return global::GARRAREX.WebService.Models.Pipeline.FeedReflection.Descriptor.MessageTypes[11]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>Field number for the "skip" field.</summary>
    public const int SkipFieldNumber = 2;
    /// <summary>
    /// Zero is the default value; a zero is neither written nor counted in the size, so on the wire
    /// an explicit 0 and an unset value cannot be told apart.
    /// </summary>
    private long skip_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long Skip {
      get { return skip_; }
      set {
        skip_ = value;
      }
    }

    /// <summary>Field number for the "limit" field.</summary>
    public const int LimitFieldNumber = 3;
    private long limit_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long Limit {
      get { return limit_; }
      set {
        limit_ = value;
      }
    }

    /// <summary>Field number for the "page_owner" field.</summary>
    public const int PageOwnerFieldNumber = 102;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedPageOwner PageOwner {
      // The cast runs only when the case matches, so reading PageOwner while a user owner is
      // active returns null instead of throwing an invalid cast.
      get { return ownerCase_ == OwnerOneofCase.PageOwner ? (global::GARRAREX.WebService.Models.Pipeline.FeedPageOwner) owner_ : null; }
      set {
        // Assigning overwrites the shared slot, so setting PageOwner discards any UserOwner.
        // Assigning null sets the case to None, which also drops a user owner that was active.
        owner_ = value;
        ownerCase_ = value == null ? OwnerOneofCase.None : OwnerOneofCase.PageOwner;
      }
    }

    /// <summary>Field number for the "user_owner" field.</summary>
    public const int UserOwnerFieldNumber = 103;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedUserOwner UserOwner {
      get { return ownerCase_ == OwnerOneofCase.UserOwner ? (global::GARRAREX.WebService.Models.Pipeline.FeedUserOwner) owner_ : null; }
      set {
        // Mirrors PageOwner: a non-null value switches the case to UserOwner and discards any page
        // owner, while null leaves no owner at all.
        owner_ = value;
        ownerCase_ = value == null ? OwnerOneofCase.None : OwnerOneofCase.UserOwner;
      }
    }

    /// <summary>Field number for the "posts" field.</summary>
    public const int PostsFieldNumber = 10;
    /// <summary>
    /// Null means the field is absent. WriteTo and CalculateSize skip it, and both MergeFrom
    /// overloads create it on demand before merging into it.
    /// </summary>
    private global::GARRAREX.WebService.Models.Pipeline.FeedPosts posts_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedPosts Posts {
      get { return posts_; }
      set {
        posts_ = value;
      }
    }

    /// <summary>
    /// Typed as object so that either owner kind fits. Every typed read checks ownerCase_ first.
    /// </summary>
    private object owner_;
    /// <summary>Enum of possible cases for the "Owner" oneof.</summary>
    public enum OwnerOneofCase {
      /// <summary>
      /// The values equal the field numbers 102 and 103, which ties each case to its wire field and
      /// lets GetHashCode mix the case in as a plain int.
      /// </summary>
      None = 0,
      PageOwner = 102,
      UserOwner = 103,
    }
    private OwnerOneofCase ownerCase_ = OwnerOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OwnerOneofCase OwnerCase {
      get { return ownerCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FeedPostGet() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FeedPostGet(FeedPostGet other) : this() {
      skip_ = other.skip_;
      limit_ = other.limit_;
      Posts = other.posts_ != null ? other.Posts.Clone() : null;
      switch (other.OwnerCase) {
        case OwnerOneofCase.PageOwner:
          PageOwner = other.PageOwner.Clone();
          break;
        case OwnerOneofCase.UserOwner:
          UserOwner = other.UserOwner.Clone();
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FeedPostGet Clone() {
      return new FeedPostGet(this);
    }

    /// <summary>
    /// Resets the case and the slot together, after which both PageOwner and UserOwner read as
    /// null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOwner() {
      ownerCase_ = OwnerOneofCase.None;
      owner_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FeedPostGet);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FeedPostGet other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Skip != other.Skip) return false;
      if (Limit != other.Limit) return false;
      // The getters return null for the inactive member. An owner held under a different case, or
      // missing on one side, therefore fails one of these two checks even before OwnerCase is
      // compared.
      if (!object.Equals(PageOwner, other.PageOwner)) return false;
      if (!object.Equals(UserOwner, other.UserOwner)) return false;
      if (!object.Equals(Posts, other.Posts)) return false;
      if (OwnerCase != other.OwnerCase) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Hashing folds values with XOR and leaves out fields at their default, so it agrees with
      // Equals. Example: with only Skip = 5 set, 1 ^ 5 gives 4, and the None case adds 0, so the
      // result is 4.
      int hash = 1;
      if (Skip != 0L) hash ^= Skip.GetHashCode();
      if (Limit != 0L) hash ^= Limit.GetHashCode();
      if (ownerCase_ == OwnerOneofCase.PageOwner) hash ^= PageOwner.GetHashCode();
      if (ownerCase_ == OwnerOneofCase.UserOwner) hash ^= UserOwner.GetHashCode();
      if (posts_ != null) hash ^= Posts.GetHashCode();
      hash ^= (int) ownerCase_;
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Each tag is the field number shifted left three bits, plus the wire type. Skip is field 2
      // varint, giving 2<<3|0 = 16; Limit is field 3, giving 24; Posts is field 10
      // length-delimited, giving 10<<3|2 = 82.
      if (Skip != 0L) {
        output.WriteRawTag(16);
        output.WriteInt64(Skip);
      }
      if (Limit != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(Limit);
      }
      if (posts_ != null) {
        output.WriteRawTag(82);
        output.WriteMessage(Posts);
      }
      if (ownerCase_ == OwnerOneofCase.PageOwner) {
        // Field 102 length-delimited gives tag 818, which needs two varint bytes: 818 & 127 = 50,
        // plus the continuation bit 128, gives 178, and 818 >> 7 gives 6. UserOwner's tag 826
        // encodes the same way as 186, 6.
        output.WriteRawTag(178, 6);
        output.WriteMessage(PageOwner);
      }
      if (ownerCase_ == OwnerOneofCase.UserOwner) {
        output.WriteRawTag(186, 6);
        output.WriteMessage(UserOwner);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must match the bytes WriteTo emits, because a nested message's length prefix comes from
      // this size. The added 1 or 2 is the tag length; the owner fields need two bytes because
      // their tags exceed 127. The order of terms differs from WriteTo, but the sum is the same.
      int size = 0;
      if (Skip != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Skip);
      }
      if (Limit != 0L) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(Limit);
      }
      if (ownerCase_ == OwnerOneofCase.PageOwner) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(PageOwner);
      }
      if (ownerCase_ == OwnerOneofCase.UserOwner) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(UserOwner);
      }
      if (posts_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Posts);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FeedPostGet other) {
      if (other == null) {
        return;
      }
      if (other.Skip != 0L) {
        Skip = other.Skip;
      }
      if (other.Limit != 0L) {
        Limit = other.Limit;
      }
      if (other.posts_ != null) {
        if (posts_ == null) {
          Posts = new global::GARRAREX.WebService.Models.Pipeline.FeedPosts();
        }
        Posts.MergeFrom(other.Posts);
      }
      switch (other.OwnerCase) {
        case OwnerOneofCase.PageOwner:
          // The other message's owner object is assigned as is, without a clone. Both messages
          // then refer to the same instance, so changing it through one is visible through the
          // other.
          PageOwner = other.PageOwner;
          break;
        case OwnerOneofCase.UserOwner:
          UserOwner = other.UserOwner;
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length-limited nested message,
      // which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised fields are skipped and not stored, so writing the message again leaves
            // them out.
            input.SkipLastField();
            break;
          case 16: {
            // A repeated scalar tag just overwrites the value, so the last occurrence in the
            // stream wins.
            Skip = input.ReadInt64();
            break;
          }
          case 24: {
            Limit = input.ReadInt64();
            break;
          }
          case 82: {
            // An existing Posts is reused, so several tag-82 records in one stream merge into one
            // FeedPosts and their post lists are joined in order.
            if (posts_ == null) {
              Posts = new global::GARRAREX.WebService.Models.Pipeline.FeedPosts();
            }
            input.ReadMessage(Posts);
            break;
          }
          case 818: {
            // The new builder starts from the current PageOwner only when that case is already
            // active, so repeated 818 records merge together. A page owner arriving after a user
            // owner replaces it and switches the case.
            global::GARRAREX.WebService.Models.Pipeline.FeedPageOwner subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedPageOwner();
            if (ownerCase_ == OwnerOneofCase.PageOwner) {
              subBuilder.MergeFrom(PageOwner);
            }
            input.ReadMessage(subBuilder);
            PageOwner = subBuilder;
            break;
          }
          case 826: {
            global::GARRAREX.WebService.Models.Pipeline.FeedUserOwner subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedUserOwner();
            if (ownerCase_ == OwnerOneofCase.UserOwner) {
              subBuilder.MergeFrom(UserOwner);
            }
            input.ReadMessage(subBuilder);
            UserOwner = subBuilder;
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// All state is the single string-keyed map. Copying, equality, hashing, writing, sizing and
  /// merging each delegate to that map, using the shared static codec where bytes are involved.
  /// </summary>
  public sealed class FeedPostPipes : pb::IMessage<FeedPostPipes> {
    private static readonly pb::MessageParser<FeedPostPipes> _parser = new pb::MessageParser<FeedPostPipes>(() => new FeedPostPipes());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FeedPostPipes> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::GARRAREX.WebService.Models.Pipeline.FeedReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>Field number for the "for" field.</summary>
    public const int ForFieldNumber = 1;
    /// <summary>
    /// The key is written as entry field 1 with tag 10 (1&lt;&lt;3|2), and the Pipes value as entry
    /// field 2 with tag 18 (2&lt;&lt;3|2). Each map entry goes out as its own record under map
    /// field 1, tag 10.
    /// </summary>
    private static readonly pbc::MapField<string, global::GARRAREX.WebService.Models.Pipeline.FeedPostPipes.Types.Pipes>.Codec _map_for_codec
        = new pbc::MapField<string, global::GARRAREX.WebService.Models.Pipeline.FeedPostPipes.Types.Pipes>.Codec(pb::FieldCodec.ForString(10), pb::FieldCodec.ForMessage(18, global::GARRAREX.WebService.Models.Pipeline.FeedPostPipes.Types.Pipes.Parser), 10);
    /// <summary>
    /// Declared readonly, yet the copy constructor replaces it, which C# allows inside a
    /// constructor.
    /// </summary>
    private readonly pbc::MapField<string, global::GARRAREX.WebService.Models.Pipeline.FeedPostPipes.Types.Pipes> for_ = new pbc::MapField<string, global::GARRAREX.WebService.Models.Pipeline.FeedPostPipes.Types.Pipes>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::MapField<string, global::GARRAREX.WebService.Models.Pipeline.FeedPostPipes.Types.Pipes> For {
      get { return for_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FeedPostPipes() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FeedPostPipes(FeedPostPipes other) : this() {
      // Replaces the empty map made by the field initializer with a clone of the other message's
      // map.
      for_ = other.for_.Clone();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FeedPostPipes Clone() {
      return new FeedPostPipes(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FeedPostPipes);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FeedPostPipes other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Map equality compares the entries by key and value, not the order in which they were
      // inserted.
      if (!For.Equals(other.For)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= For.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      for_.WriteTo(output, _map_for_codec);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += for_.CalculateSize(_map_for_codec);
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FeedPostPipes other) {
      if (other == null) {
        return;
      }
      // Each entry of other is added to this map directly; merging from an object skips the codec,
      // which only the byte paths use.
      for_.Add(other.for_);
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
            // Each tag-10 record holds a single key and value pair, so this case runs once per map
            // entry in the stream.
            for_.AddEntriesFrom(input, _map_for_codec);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the FeedPostPipes message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static class Types {
      /// <summary>
      /// Holds one string-to-int64 map. Like its parent, every operation delegates to that map and
      /// its codec.
      /// </summary>
      public sealed class Pipes : pb::IMessage<Pipes> {
        private static readonly pb::MessageParser<Pipes> _parser = new pb::MessageParser<Pipes>(() => new Pipes());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<Pipes> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Index 1 selects this type among the nested types of FeedPostPipes, not from the
          // top-level list in FeedReflection.
          get { return global::GARRAREX.WebService.Models.Pipeline.FeedPostPipes.Descriptor.NestedTypes[1]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        /// <summary>Field number for the "handlers" field.</summary>
        public const int HandlersFieldNumber = 1;
        /// <summary>
        /// The key uses tag 10, as in the parent map. The value is entry field 2 as a varint,
        /// giving tag 16 (2&lt;&lt;3|0).
        /// </summary>
        private static readonly pbc::MapField<string, long>.Codec _map_handlers_codec
            = new pbc::MapField<string, long>.Codec(pb::FieldCodec.ForString(10), pb::FieldCodec.ForInt64(16), 10);
        private readonly pbc::MapField<string, long> handlers_ = new pbc::MapField<string, long>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public pbc::MapField<string, long> Handlers {
          get { return handlers_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Pipes() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Pipes(Pipes other) : this() {
          handlers_ = other.handlers_.Clone();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Pipes Clone() {
          return new Pipes(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
          return Equals(other as Pipes);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(Pipes other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (!Handlers.Equals(other.Handlers)) return false;
          return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          int hash = 1;
          hash ^= Handlers.GetHashCode();
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          handlers_.WriteTo(output, _map_handlers_codec);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          size += handlers_.CalculateSize(_map_handlers_codec);
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(Pipes other) {
          if (other == null) {
            return;
          }
          // Adds each handler entry from other into this map.
          handlers_.Add(other.handlers_);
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
                // Runs once per tag-10 entry record, reading one key and its int64 value through
                // the codec.
                handlers_.AddEntriesFrom(input, _map_handlers_codec);
                break;
              }
            }
          }
        }

      }

    }
    #endregion

  }

  /// <summary>
  /// Wraps a single ordered list of FeedPost. FeedPostGet embeds it as its Posts field.
  /// </summary>
  public sealed class FeedPosts : pb::IMessage<FeedPosts> {
    private static readonly pb::MessageParser<FeedPosts> _parser = new pb::MessageParser<FeedPosts>(() => new FeedPosts());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FeedPosts> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 12 picks this message's descriptor from the FeedReflection list and must match the
      // order there.
      get { return global::GARRAREX.WebService.Models.Pipeline.FeedReflection.Descriptor.MessageTypes[12]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>Field number for the "posts" field.</summary>
    public const int PostsFieldNumber = 1;
    /// <summary>
    /// Each element is written as a separate length-delimited record with tag 10 (field 1, wire
    /// type 2). Message lists are not packed, so the list costs one tag per post.
    /// </summary>
    private static readonly pb::FieldCodec<global::GARRAREX.WebService.Models.Pipeline.FeedPost> _repeated_posts_codec
        = pb::FieldCodec.ForMessage(10, global::GARRAREX.WebService.Models.Pipeline.FeedPost.Parser);
    private readonly pbc::RepeatedField<global::GARRAREX.WebService.Models.Pipeline.FeedPost> posts_ = new pbc::RepeatedField<global::GARRAREX.WebService.Models.Pipeline.FeedPost>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::GARRAREX.WebService.Models.Pipeline.FeedPost> Posts {
      get { return posts_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FeedPosts() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FeedPosts(FeedPosts other) : this() {
      // Replaces the list made by the initializer with a clone of the other message's list, so
      // adding to or removing from the copy leaves the source list unchanged.
      posts_ = other.posts_.Clone();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FeedPosts Clone() {
      return new FeedPosts(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FeedPosts);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FeedPosts other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // List equality compares the counts and then the elements pairwise in order, so the same
      // posts in a different order are not equal.
      if(!posts_.Equals(other.posts_)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      hash ^= posts_.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      posts_.WriteTo(output, _repeated_posts_codec);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      size += posts_.CalculateSize(_repeated_posts_codec);
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FeedPosts other) {
      if (other == null) {
        return;
      }
      // Appends the other message's posts after the existing ones, keeping both orders.
      posts_.Add(other.posts_);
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
            // Reads one post per tag-10 record and appends it, so posts keep the order in which
            // they arrive, even when records for this field are spread through the stream.
            posts_.AddEntriesFrom(input, _repeated_posts_codec);
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
