/*
 * Holds a protocol buffer message with a Method enum, an optional requester id kept in one oneof
 * slot, and at most one of nine sub-message payloads kept in a second oneof slot. Each oneof
 * stores its value in a single object field next to a case enum. Setting any member therefore
 * replaces the previous one, and getters of inactive members return 0 or null. CalculateSize and
 * WriteTo encode the message, while Parser and MergeFrom(CodedInputStream) decode it, all keyed by
 * wire tags built from the field numbers. Clone deep-copies payloads but MergeFrom(Feed) copies
 * references, and Equals and GetHashCode take the active cases into account as well as the values.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#region Messages
namespace GARRAREX.WebService.Models.Pipeline{

  /// <summary>
  /// Implementing IMessage lets the Protobuf runtime size, write, parse and describe this type. Its
  /// whole state is method_ plus the two oneof pairs requestBy_/requestByCase_ and
  /// payload_/payloadCase_.
  /// </summary>
  public sealed class Feed : pb::IMessage<Feed>, global::System.IEquatable<Feed>, pb::IDeepCloneable<Feed> {
    /// <summary>
    /// The shared parser builds an empty Feed through this factory and then fills it by calling
    /// MergeFrom on the input.
    /// </summary>
    private static readonly pb::MessageParser<Feed> _parser = new pb::MessageParser<Feed>(() => new Feed());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Feed> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 0 selects the first message type in FeedReflection's file descriptor.
      // Reflection-based tools such as the JsonFormatter used by ToString read field names and
      // numbers from it.
      get { return global::GARRAREX.WebService.Models.Pipeline.FeedReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Feed() {
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Feed(Feed other) : this() {
      // Method and the requester id are values and are copied directly. The payload switch below
      // clones the sub-message so the copy and other never share it. When other has a case of
      // None, neither switch assigns anything and both oneofs stay None.
      method_ = other.method_;
      switch (other.RequestByCase) {
        case RequestByOneofCase.UserId:
          UserId = other.UserId;
          break;
        case RequestByOneofCase.PageId:
          PageId = other.PageId;
          break;
      }

      switch (other.PayloadCase) {
        case PayloadOneofCase.Post:
          Post = other.Post.Clone();
          break;
        case PayloadOneofCase.Comment:
          Comment = other.Comment.Clone();
          break;
        case PayloadOneofCase.Reaction:
          Reaction = other.Reaction.Clone();
          break;
        case PayloadOneofCase.PagePostL10N:
          PagePostL10N = other.PagePostL10N.Clone();
          break;
        case PayloadOneofCase.FeedGet:
          FeedGet = other.FeedGet.Clone();
          break;
        case PayloadOneofCase.PostGet:
          PostGet = other.PostGet.Clone();
          break;
        case PayloadOneofCase.CommentGet:
          CommentGet = other.CommentGet.Clone();
          break;
        case PayloadOneofCase.ReactionGet:
          ReactionGet = other.ReactionGet.Clone();
          break;
        case PayloadOneofCase.PagePostL10NGet:
          PagePostL10NGet = other.PagePostL10NGet.Clone();
          break;
      }
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Feed Clone() {
      return new Feed(this);
    }

    /// <summary>Field number for the "method" field.</summary>
    public const int MethodFieldNumber = 1;
    /// <summary>
    /// Defaults to 0, which is Method.Post, so a fresh or decoded message without field 1 reads as
    /// Post.
    /// </summary>
    private global::GARRAREX.WebService.Models.Pipeline.Feed.Types.Method method_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.Feed.Types.Method Method {
      get { return method_; }
      set {
        method_ = value;
      }
    }

    /// <summary>Field number for the "userId" field.</summary>
    public const int UserIdFieldNumber = 10;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long UserId {
      // Unboxes the stored long only when UserId is the active case. It returns 0 when PageId is
      // active or nothing is set, so a result of 0 cannot tell an unset id from an id set to 0;
      // check RequestByCase for that.
      get { return requestByCase_ == RequestByOneofCase.UserId ? (long) requestBy_ : 0L; }
      set {
        // Boxes the value and marks UserId active even when the value is 0. WriteTo tests the case
        // and not the value, so an explicit 0 is still encoded.
        requestBy_ = value;
        requestByCase_ = RequestByOneofCase.UserId;
      }
    }

    /// <summary>Field number for the "page_id" field.</summary>
    public const int PageIdFieldNumber = 11;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public long PageId {
      // Shares requestBy_ with UserId: assigning PageId silently discards any UserId, after which
      // UserId reads 0.
      get { return requestByCase_ == RequestByOneofCase.PageId ? (long) requestBy_ : 0L; }
      set {
        requestBy_ = value;
        requestByCase_ = RequestByOneofCase.PageId;
      }
    }

    /// <summary>Field number for the "post" field.</summary>
    public const int PostFieldNumber = 100;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedPost Post {
      // Returns null unless Post is the active payload, even though payload_ may hold another
      // message type.
      get { return payloadCase_ == PayloadOneofCase.Post ? (global::GARRAREX.WebService.Models.Pipeline.FeedPost) payload_ : null; }
      set {
        // Assigning null clears the whole payload oneof, not just Post. For example, if Comment is
        // active and Post is set to null, Comment also reads null and PayloadCase becomes None.
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Post;
      }
    }

    /// <summary>Field number for the "comment" field.</summary>
    public const int CommentFieldNumber = 101;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedComment Comment {
      get { return payloadCase_ == PayloadOneofCase.Comment ? (global::GARRAREX.WebService.Models.Pipeline.FeedComment) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Comment;
      }
    }

    /// <summary>Field number for the "reaction" field.</summary>
    public const int ReactionFieldNumber = 102;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedReaction Reaction {
      get { return payloadCase_ == PayloadOneofCase.Reaction ? (global::GARRAREX.WebService.Models.Pipeline.FeedReaction) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.Reaction;
      }
    }

    /// <summary>Field number for the "page_post_l10n" field.</summary>
    public const int PagePostL10NFieldNumber = 103;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedPagePostL10N PagePostL10N {
      get { return payloadCase_ == PayloadOneofCase.PagePostL10N ? (global::GARRAREX.WebService.Models.Pipeline.FeedPagePostL10N) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.PagePostL10N;
      }
    }

    /// <summary>Field number for the "feed_get" field.</summary>
    public const int FeedGetFieldNumber = 104;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedGet FeedGet {
      // Follows the same pattern as Post: only one of the nine payload properties is non-null at a
      // time, and assigning any of them evicts the others.
      get { return payloadCase_ == PayloadOneofCase.FeedGet ? (global::GARRAREX.WebService.Models.Pipeline.FeedGet) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.FeedGet;
      }
    }

    /// <summary>Field number for the "post_get" field.</summary>
    public const int PostGetFieldNumber = 105;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedPostGet PostGet {
      get { return payloadCase_ == PayloadOneofCase.PostGet ? (global::GARRAREX.WebService.Models.Pipeline.FeedPostGet) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.PostGet;
      }
    }

    /// <summary>Field number for the "comment_get" field.</summary>
    public const int CommentGetFieldNumber = 106;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedCommentGet CommentGet {
      get { return payloadCase_ == PayloadOneofCase.CommentGet ? (global::GARRAREX.WebService.Models.Pipeline.FeedCommentGet) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.CommentGet;
      }
    }

    /// <summary>Field number for the "reaction_get" field.</summary>
    public const int ReactionGetFieldNumber = 107;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedReactionGet ReactionGet {
      get { return payloadCase_ == PayloadOneofCase.ReactionGet ? (global::GARRAREX.WebService.Models.Pipeline.FeedReactionGet) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.ReactionGet;
      }
    }

    /// <summary>Field number for the "page_post_l10n_get" field.</summary>
    public const int PagePostL10NGetFieldNumber = 108;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::GARRAREX.WebService.Models.Pipeline.FeedPagePostL10NGet PagePostL10NGet {
      // Last payload member, so the getter casts payload_ only when the case is PagePostL10NGet
      // and returns null otherwise.
      get { return payloadCase_ == PayloadOneofCase.PagePostL10NGet ? (global::GARRAREX.WebService.Models.Pipeline.FeedPagePostL10NGet) payload_ : null; }
      set {
        payload_ = value;
        payloadCase_ = value == null ? PayloadOneofCase.None : PayloadOneofCase.PagePostL10NGet;
      }
    }

    /// <summary>
    /// Holds a boxed long for either UserId or PageId; requestByCase_ says which one, and it is
    /// null when the case is None.
    /// </summary>
    private object requestBy_;
    private RequestByOneofCase requestByCase_ = RequestByOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RequestByOneofCase RequestByCase {
      get { return requestByCase_; }
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearRequestBy() {
      // After clearing, UserId and PageId both read 0 and WriteTo emits neither tag 80 nor tag 88.
      requestByCase_ = RequestByOneofCase.None;
      requestBy_ = null;
    }

    /// <summary>
    /// Holds whichever of the nine payload message objects is active, typed as object, so every
    /// getter must check payloadCase_ before casting.
    /// </summary>
    private object payload_;
    private PayloadOneofCase payloadCase_ = PayloadOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public PayloadOneofCase PayloadCase {
      get { return payloadCase_; }
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearPayload() {
      payloadCase_ = PayloadOneofCase.None;
      payload_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as cast yields null for a non-Feed argument, and the typed overload then returns
      // false.
      return Equals(other as Feed);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Feed other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Fields are compared through the getters, so inactive oneof members compare as 0 or null on
      // both sides. Sub-messages are compared with object.Equals, which relies on their own Equals
      // implementations.
      if (Method != other.Method) return false;
      if (UserId != other.UserId) return false;
      if (PageId != other.PageId) return false;
      if (!object.Equals(Post, other.Post)) return false;
      if (!object.Equals(Comment, other.Comment)) return false;
      if (!object.Equals(Reaction, other.Reaction)) return false;
      if (!object.Equals(PagePostL10N, other.PagePostL10N)) return false;
      if (!object.Equals(FeedGet, other.FeedGet)) return false;
      if (!object.Equals(PostGet, other.PostGet)) return false;
      if (!object.Equals(CommentGet, other.CommentGet)) return false;
      if (!object.Equals(ReactionGet, other.ReactionGet)) return false;
      if (!object.Equals(PagePostL10NGet, other.PagePostL10NGet)) return false;
      // The case checks are needed because the value checks alone cannot see the difference
      // between UserId set to 0 and no requester. Both read UserId 0 and PageId 0, but their cases
      // are UserId and None.
      if (RequestByCase != other.RequestByCase) return false;
      if (PayloadCase != other.PayloadCase) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Method.Post is 0 and contributes nothing here, in line with WriteTo omitting it.
      if (Method != 0) hash ^= Method.GetHashCode();
      if (requestByCase_ == RequestByOneofCase.UserId) hash ^= UserId.GetHashCode();
      if (requestByCase_ == RequestByOneofCase.PageId) hash ^= PageId.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Post) hash ^= Post.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Comment) hash ^= Comment.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.Reaction) hash ^= Reaction.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.PagePostL10N) hash ^= PagePostL10N.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.FeedGet) hash ^= FeedGet.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.PostGet) hash ^= PostGet.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.CommentGet) hash ^= CommentGet.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.ReactionGet) hash ^= ReactionGet.GetHashCode();
      if (payloadCase_ == PayloadOneofCase.PagePostL10NGet) hash ^= PagePostL10NGet.GetHashCode();
      // Mixing in the case numbers separates otherwise equal values. UserId = 0 xors in 10 while
      // an empty requester xors in 0, which mirrors the case checks in Equals.
      hash ^= (int) requestByCase_;
      hash ^= (int) payloadCase_;
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces JSON text meant for diagnostics and logging rather than for exchange.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // A tag is (field number << 3) | wire type; field 1 as a varint gives 8. The default Post
      // value is skipped entirely.
      if (Method != 0) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Method);
      }
      if (requestByCase_ == RequestByOneofCase.UserId) {
        // Both ids use varint tags: 80 = 10 << 3 and 88 = 11 << 3, each a single byte because it
        // is below 128.
        output.WriteRawTag(80);
        output.WriteInt64(UserId);
      }
      if (requestByCase_ == RequestByOneofCase.PageId) {
        output.WriteRawTag(88);
        output.WriteInt64(PageId);
      }
      if (payloadCase_ == PayloadOneofCase.Post) {
        // Field 100 with length-delimited wire type 2 gives tag 802, which needs two varint bytes.
        // The low seven bits are 802 & 127 = 34, plus the continuation bit gives 162, and 802 >> 7
        // = 6.
        output.WriteRawTag(162, 6);
        output.WriteMessage(Post);
      }
      if (payloadCase_ == PayloadOneofCase.Comment) {
        // Each later payload field's tag grows by 8, so the first byte steps 170, 178, ... up to
        // 226 for field 108, and the second byte stays 6.
        output.WriteRawTag(170, 6);
        output.WriteMessage(Comment);
      }
      if (payloadCase_ == PayloadOneofCase.Reaction) {
        output.WriteRawTag(178, 6);
        output.WriteMessage(Reaction);
      }
      if (payloadCase_ == PayloadOneofCase.PagePostL10N) {
        output.WriteRawTag(186, 6);
        output.WriteMessage(PagePostL10N);
      }
      if (payloadCase_ == PayloadOneofCase.FeedGet) {
        output.WriteRawTag(194, 6);
        output.WriteMessage(FeedGet);
      }
      if (payloadCase_ == PayloadOneofCase.PostGet) {
        output.WriteRawTag(202, 6);
        output.WriteMessage(PostGet);
      }
      if (payloadCase_ == PayloadOneofCase.CommentGet) {
        output.WriteRawTag(210, 6);
        output.WriteMessage(CommentGet);
      }
      if (payloadCase_ == PayloadOneofCase.ReactionGet) {
        output.WriteRawTag(218, 6);
        output.WriteMessage(ReactionGet);
      }
      if (payloadCase_ == PayloadOneofCase.PagePostL10NGet) {
        output.WriteRawTag(226, 6);
        // Fields are written in ascending field-number order, and at most one payload block runs
        // because payloadCase_ has a single value.
        output.WriteMessage(PagePostL10NGet);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Method != 0) {
        // One byte of tag is counted for fields 1, 10 and 11, and two bytes for the payload
        // fields, whose tags run from 802 to 866. The conditions mirror WriteTo line for line, and
        // both must change together or the written length will not match the computed one.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Method);
      }
      if (requestByCase_ == RequestByOneofCase.UserId) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(UserId);
      }
      if (requestByCase_ == RequestByOneofCase.PageId) {
        size += 1 + pb::CodedOutputStream.ComputeInt64Size(PageId);
      }
      if (payloadCase_ == PayloadOneofCase.Post) {
        // ComputeMessageSize counts the sub-message's length prefix plus its own CalculateSize
        // result.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Post);
      }
      if (payloadCase_ == PayloadOneofCase.Comment) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Comment);
      }
      if (payloadCase_ == PayloadOneofCase.Reaction) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(Reaction);
      }
      if (payloadCase_ == PayloadOneofCase.PagePostL10N) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(PagePostL10N);
      }
      if (payloadCase_ == PayloadOneofCase.FeedGet) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(FeedGet);
      }
      if (payloadCase_ == PayloadOneofCase.PostGet) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(PostGet);
      }
      if (payloadCase_ == PayloadOneofCase.CommentGet) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(CommentGet);
      }
      if (payloadCase_ == PayloadOneofCase.ReactionGet) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ReactionGet);
      }
      if (payloadCase_ == PayloadOneofCase.PagePostL10NGet) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(PagePostL10NGet);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Feed other) {
      // Merging from null leaves this message unchanged.
      if (other == null) {
        return;
      }
      // A 0 Method in other never overwrites. For example, if this has Get and other has Post, the
      // result keeps Get.
      if (other.Method != 0) {
        Method = other.Method;
      }
      // Other's active requester replaces this one's, and a None case in other keeps this
      // message's own value.
      switch (other.RequestByCase) {
        case RequestByOneofCase.UserId:
          UserId = other.UserId;
          break;
        case RequestByOneofCase.PageId:
          PageId = other.PageId;
          break;
      }

      // Payloads are assigned by reference and not merged field by field. If both messages hold a
      // Post, this message ends up pointing at other's Post instance, so later edits through
      // either message show in both.
      switch (other.PayloadCase) {
        case PayloadOneofCase.Post:
          Post = other.Post;
          break;
        case PayloadOneofCase.Comment:
          Comment = other.Comment;
          break;
        case PayloadOneofCase.Reaction:
          Reaction = other.Reaction;
          break;
        case PayloadOneofCase.PagePostL10N:
          PagePostL10N = other.PagePostL10N;
          break;
        case PayloadOneofCase.FeedGet:
          FeedGet = other.FeedGet;
          break;
        case PayloadOneofCase.PostGet:
          PostGet = other.PostGet;
          break;
        case PayloadOneofCase.CommentGet:
          CommentGet = other.CommentGet;
          break;
        case PayloadOneofCase.ReactionGet:
          ReactionGet = other.ReactionGet;
          break;
        case PayloadOneofCase.PagePostL10NGet:
          PagePostL10NGet = other.PagePostL10NGet;
          break;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are skipped and not kept anywhere, so re-encoding a parsed message
            // drops them.
            input.SkipLastField();
            break;
          case 8: {
            // Writes the backing field directly, casting any numeric value read, including values
            // with no named member.
            method_ = (global::GARRAREX.WebService.Models.Pipeline.Feed.Types.Method) input.ReadEnum();
            break;
          }
          case 80: {
            // A repeated id tag makes the last one win, and a later tag 88 replaces an earlier
            // UserId because both share the oneof.
            UserId = input.ReadInt64();
            break;
          }
          case 88: {
            PageId = input.ReadInt64();
            break;
          }
          case 802: {
            // A fresh builder receives a copy of the current Post when Post is already active, and
            // then the stream data is read on top. Repeated Post fields therefore merge rather
            // than replace, the previous Post instance is left unmodified, and any other active
            // payload is evicted when Post is assigned.
            global::GARRAREX.WebService.Models.Pipeline.FeedPost subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedPost();
            if (payloadCase_ == PayloadOneofCase.Post) {
              subBuilder.MergeFrom(Post);
            }
            input.ReadMessage(subBuilder);
            Post = subBuilder;
            break;
          }
          case 810: {
            global::GARRAREX.WebService.Models.Pipeline.FeedComment subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedComment();
            if (payloadCase_ == PayloadOneofCase.Comment) {
              subBuilder.MergeFrom(Comment);
            }
            input.ReadMessage(subBuilder);
            Comment = subBuilder;
            break;
          }
          case 818: {
            global::GARRAREX.WebService.Models.Pipeline.FeedReaction subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedReaction();
            if (payloadCase_ == PayloadOneofCase.Reaction) {
              subBuilder.MergeFrom(Reaction);
            }
            input.ReadMessage(subBuilder);
            Reaction = subBuilder;
            break;
          }
          case 826: {
            global::GARRAREX.WebService.Models.Pipeline.FeedPagePostL10N subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedPagePostL10N();
            if (payloadCase_ == PayloadOneofCase.PagePostL10N) {
              subBuilder.MergeFrom(PagePostL10N);
            }
            input.ReadMessage(subBuilder);
            PagePostL10N = subBuilder;
            break;
          }
          case 834: {
            // FeedGet here names the payload message type, while the property of the same name is
            // assigned just below.
            global::GARRAREX.WebService.Models.Pipeline.FeedGet subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedGet();
            if (payloadCase_ == PayloadOneofCase.FeedGet) {
              subBuilder.MergeFrom(FeedGet);
            }
            input.ReadMessage(subBuilder);
            FeedGet = subBuilder;
            break;
          }
          case 842: {
            global::GARRAREX.WebService.Models.Pipeline.FeedPostGet subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedPostGet();
            if (payloadCase_ == PayloadOneofCase.PostGet) {
              subBuilder.MergeFrom(PostGet);
            }
            input.ReadMessage(subBuilder);
            PostGet = subBuilder;
            break;
          }
          case 850: {
            global::GARRAREX.WebService.Models.Pipeline.FeedCommentGet subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedCommentGet();
            if (payloadCase_ == PayloadOneofCase.CommentGet) {
              subBuilder.MergeFrom(CommentGet);
            }
            input.ReadMessage(subBuilder);
            CommentGet = subBuilder;
            break;
          }
          case 858: {
            global::GARRAREX.WebService.Models.Pipeline.FeedReactionGet subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedReactionGet();
            if (payloadCase_ == PayloadOneofCase.ReactionGet) {
              subBuilder.MergeFrom(ReactionGet);
            }
            input.ReadMessage(subBuilder);
            ReactionGet = subBuilder;
            break;
          }
          case 866: {
            // Tag 866 is field 108, the highest field number this message reads. Anything above it
            // goes to the default branch and is skipped.
            global::GARRAREX.WebService.Models.Pipeline.FeedPagePostL10NGet subBuilder = new global::GARRAREX.WebService.Models.Pipeline.FeedPagePostL10NGet();
            if (payloadCase_ == PayloadOneofCase.PagePostL10NGet) {
              subBuilder.MergeFrom(PagePostL10NGet);
            }
            input.ReadMessage(subBuilder);
            PagePostL10NGet = subBuilder;
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the Feed message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static class Types {
      /// <summary>
      /// Post is 0 and therefore the proto3 default, which is never written on the wire. The
      /// OriginalName attributes carry the names the Protobuf runtime uses when formatting these
      /// values as text.
      /// </summary>
      public enum Method {
        [pbr::OriginalName("POST")] Post = 0,
        [pbr::OriginalName("GET")] Get = 1,
        [pbr::OriginalName("PATCH")] Patch = 2,
        [pbr::OriginalName("PUT")] Put = 3,
        [pbr::OriginalName("DELETE")] Delete = 4,
      }

    }
    #endregion

    /// <summary>
    /// Each case value equals its field number (10 and 11), with None as 0. GetHashCode and the
    /// switch statements rely on these exact values.
    /// </summary>
    public enum RequestByOneofCase {
      None = 0,
      UserId = 10,
      PageId = 11,
    }
    /// <summary>
    /// The payload cases likewise equal field numbers 100 to 108, which is why WriteTo and
    /// MergeFrom tags line up one-to-one with these members.
    /// </summary>
    public enum PayloadOneofCase {
      None = 0,
      Post = 100,
      Comment = 101,
      Reaction = 102,
      PagePostL10N = 103,
      FeedGet = 104,
      PostGet = 105,
      CommentGet = 106,
      ReactionGet = 107,
      PagePostL10NGet = 108,
    }

  }

}

#endregion Messages
