/*
 * Declares the thread API file descriptor and its message classes for the Protocol Buffers
 * runtime. ThreadReflection builds the file descriptor once, in its static constructor, from
 * embedded base64 bytes plus the descriptors of three dependency files, and registers twelve
 * message types in a fixed order; each message class reads its own descriptor by position in that
 * order. The message classes here keep fields in private backing fields, write them in
 * field-number order, size them under the same conditions in CalculateSize, and read them back in
 * MergeFrom by switching on wire tags. The Subscribe and Unsubscribe responses carry no fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Api.Pub.Thread {

  /// <summary>Holder for reflection information generated from chat/api/pub/thread.proto</summary>
  public static partial class ThreadReflection {

    #region Descriptor
    /// <summary>File descriptor for chat/api/pub/thread.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Set by the static constructor, which runs before the first access, so callers always get
      // the built descriptor.
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before ThreadReflection is first used; reading the three dependency Descriptor
    /// properties below runs their own static constructors first, so dependencies are built before
    /// this file.
    /// </summary>
    static ThreadReflection() {
      // The descriptor bytes are stored as base64 split into string pieces, joined with
      // string.Concat and then decoded.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChljaGF0L2FwaS9wdWIvdGhyZWFkLnByb3RvEhNjaGF0LmFwaS5wdWIudGhy",
            "ZWFkGhRjaGF0L2FwaS9lcnJvci5wcm90bxoVY2hhdC9vYmovdGhyZWFkLnBy",
            "b3RvGhZjaGF0L29iai9tZXNzYWdlLnByb3RvIl8KC1Jlc29sdmVfUmVxEhMK",
            "CXRocmVhZF9pZBgBIAEoCUgAEi0KCGV4dGVybmFsGAIgASgLMhkuY2hhdC5v",
            "YmouVGhyZWFkLkV4dGVybmFsSABCDAoKaWRlbnRpZmllciJOCgxSZXNvbHZl",
            "X1Jlc3ASEQoJdGhyZWFkX2lkGAEgASgJEisKCGV4dGVybmFsGAIgASgLMhku",
            "Y2hhdC5vYmouVGhyZWFkLkV4dGVybmFsIh0KB0dldF9SZXESEgoKdGhyZWFk",
            "X2lkcxgBIAMoCSKkAQoIR2V0X1Jlc3ASNQoHcmVzdWx0cxgBIAMoCzIkLmNo",
            "YXQuYXBpLnB1Yi50aHJlYWQuR2V0X1Jlc3AuUmVzdWx0GmEKBlJlc3VsdBIg",
            "CgVlcnJvchgBIAEoDjIPLmNoYXQuYXBpLkVycm9ySAASIgoGdGhyZWFkGAIg",
            "ASgLMhAuY2hhdC5vYmouVGhyZWFkSABCEQoPdGhyZWFkX29yX2Vycm9yIk4K",
            "DVN1YnNjcmliZV9SZXESEQoJdGhyZWFkX2lkGAEgASgJEioKBWF0dHJzGAIg",
            "AygLMhsuY2hhdC5vYmouTWVzc2FnZS5BdHRyaWJ1dGUiEAoOU3Vic2NyaWJl",
            "X1Jlc3AiJAoPVW5zdWJzY3JpYmVfUmVxEhEKCXRocmVhZF9pZBgBIAEoCSIS",
            "ChBVbnN1YnNjcmliZV9SZXNwIqcBCgtIaXN0b3J5X1JlcRIRCgl0aHJlYWRf",
            "aWQYASABKAkSDwoHbWF4X3RzbhgCIAEoBBINCgVsaW1pdBgDIAEoDRIRCgdt",
            "aW5fdHNuGAQgASgESAASKgoFYXR0cnMYBSADKAsyGy5jaGF0Lm9iai5NZXNz",
            "YWdlLkF0dHJpYnV0ZRISCgpjb21wYWN0X3RvGAYgASgEQhIKEG9wdGlvbmFs",
            "X21pbl90c24iDgoMSGlzdG9yeV9SZXNwIkYKCERhdGFfUmVxEhEKCXRocmVh",
            "ZF9pZBgBIAEoCRISCghkYXRhX3B1YhgCIAEoDEgAQhMKEW9wdGlvbmFsX2Rh",
            "dGFfcHViIh0KCURhdGFfUmVzcBIQCghkYXRhX3B1YhgBIAEoDEIzWjFnaXRo",
            "dWIuY29tL2xrd2QvbGt3ZC1wcm90by1nby9jaGF0L2FwaS9wdWIvdGhyZWFk",
            "YgZwcm90bzM="));
      // FromGeneratedCode links the decoded descriptor to its dependencies and to the CLR types.
      // Each GeneratedClrTypeInfo gives the type, its parser, its field property names, oneof
      // names, enums and nested types. Entries follow the descriptor's message order, which is why
      // each class reads its own index, e.g. Resolve_Resp is second, hence MessageTypes[1], and
      // Subscribe_Req fifth, hence MessageTypes[4]. Property names must match the class
      // properties, since reflection looks them up by name.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Chat.Api.ErrorReflection.Descriptor, global::Chat.Obj.ThreadReflection.Descriptor, global::Chat.Obj.MessageReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Resolve_Req), global::Chat.Api.Pub.Thread.Resolve_Req.Parser, new[]{ "ThreadId", "External" }, new[]{ "Identifier" }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Resolve_Resp), global::Chat.Api.Pub.Thread.Resolve_Resp.Parser, new[]{ "ThreadId", "External" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Get_Req), global::Chat.Api.Pub.Thread.Get_Req.Parser, new[]{ "ThreadIds" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Get_Resp), global::Chat.Api.Pub.Thread.Get_Resp.Parser, new[]{ "Results" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Get_Resp.Types.Result), global::Chat.Api.Pub.Thread.Get_Resp.Types.Result.Parser, new[]{ "Error", "Thread" }, new[]{ "ThreadOrError" }, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Subscribe_Req), global::Chat.Api.Pub.Thread.Subscribe_Req.Parser, new[]{ "ThreadId", "Attrs" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Subscribe_Resp), global::Chat.Api.Pub.Thread.Subscribe_Resp.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Unsubscribe_Req), global::Chat.Api.Pub.Thread.Unsubscribe_Req.Parser, new[]{ "ThreadId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Unsubscribe_Resp), global::Chat.Api.Pub.Thread.Unsubscribe_Resp.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.History_Req), global::Chat.Api.Pub.Thread.History_Req.Parser, new[]{ "ThreadId", "MaxTsn", "Limit", "MinTsn", "Attrs", "CompactTo" }, new[]{ "OptionalMinTsn" }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.History_Resp), global::Chat.Api.Pub.Thread.History_Resp.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Data_Req), global::Chat.Api.Pub.Thread.Data_Req.Parser, new[]{ "ThreadId", "DataPub" }, new[]{ "OptionalDataPub" }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.Thread.Data_Resp), global::Chat.Api.Pub.Thread.Data_Resp.Parser, new[]{ "DataPub" }, null, null, null)
          }));
    }
    #endregion

  }

  #region Messages
  /// <summary>
  /// Response carrying a thread id string and an optional External value; an empty id and a null
  /// External are the defaults and are not written.
  /// </summary>
  public sealed class Resolve_Resp : pb::IMessage<Resolve_Resp> {
    /// <summary>
    /// Parser shared by all callers; it creates a fresh instance per parse and fills it through
    /// MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<Resolve_Resp> _parser = new pb::MessageParser<Resolve_Resp>(() => new Resolve_Resp());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Resolve_Resp> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 is this message's position in the file descriptor, which is also its position in
      // the type list given to FromGeneratedCode.
      get { return global::Chat.Api.Pub.Thread.ThreadReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Resolve_Resp() {
    }

    /// <summary>
    /// The string reference is copied directly, since strings are immutable, while External is
    /// cloned so the copy and the source do not share a mutable nested message.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Resolve_Resp(Resolve_Resp other) : this() {
      threadId_ = other.threadId_;
      // A null External stays null, so an absent field stays absent in the copy.
      External = other.external_ != null ? other.External.Clone() : null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Resolve_Resp Clone() {
      return new Resolve_Resp(this);
    }

    /// <summary>Field number for the "thread_id" field.</summary>
    public const int ThreadIdFieldNumber = 1;
    /// <summary>
    /// Starts as the empty string, the proto3 default, so ThreadId is never null and the Length
    /// checks below need no null test.
    /// </summary>
    private string threadId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ThreadId {
      get { return threadId_; }
      set {
        // CheckNotNull throws ArgumentNullException for null, keeping the non-null rule; assign
        // the empty string to clear the field.
        threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "external" field.</summary>
    public const int ExternalFieldNumber = 2;
    /// <summary>
    /// Null means the field is absent; unlike ThreadId, the setter accepts null.
    /// </summary>
    private global::Chat.Obj.Thread.Types.External external_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Obj.Thread.Types.External External {
      get { return external_; }
      set {
        external_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // Returns false for null or any other type, through the as cast.
      return Equals(other as Resolve_Resp);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Resolve_Resp other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      // The same instance short-circuits before any field comparison.
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ThreadId != other.ThreadId) return false;
      // object.Equals treats two nulls as equal and one null as unequal, then defers to External's
      // own Equals.
      if (!object.Equals(External, other.External)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only fields that differ from their defaults, so equal messages
      // hash alike and two empty ones both hash to 1.
      int hash = 1;
      if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
      if (external_ != null) hash ^= External.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Tag 10 is field 1 with wire type 2, length-delimited: (1 << 3) | 2 = 10. An empty id is
      // skipped, so a default message writes nothing for it.
      if (ThreadId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ThreadId);
      }
      if (external_ != null) {
        // Tag 18 is (2 << 3) | 2; WriteMessage writes External's length followed by its bytes.
        output.WriteRawTag(18);
        output.WriteMessage(External);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must count exactly what WriteTo writes: one byte per tag, since 10 and 18 fit in a single
      // varint byte, plus the length-prefixed payload. For ThreadId "abc": 1 + (1 + 3) = 5 bytes.
      int size = 0;
      if (ThreadId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
      }
      if (external_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(External);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Resolve_Resp other) {
      if (other == null) {
        return;
      }
      // Only a non-empty id overwrites; an empty id in other leaves this one unchanged, since it
      // cannot be told apart from an unset field.
      if (other.ThreadId.Length != 0) {
        ThreadId = other.ThreadId;
      }
      // External is merged field by field into the existing value, or into a new empty one,
      // instead of taking other's reference, so the two messages never share one External object.
      if (other.external_ != null) {
        if (external_ == null) {
          external_ = new global::Chat.Obj.Thread.Types.External();
        }
        External.MergeFrom(other.External);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at end of input; unknown tags fall to default and are skipped.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            input.SkipLastField();
            break;
          case 10: {
            // A repeated field 1 overwrites, so the last value read wins.
            ThreadId = input.ReadString();
            break;
          }
          case 18: {
            // Creating only when null makes repeated occurrences of field 2 merge into one
            // External, as MergeFrom(Resolve_Resp) does.
            if (external_ == null) {
              external_ = new global::Chat.Obj.Thread.Types.External();
            }
            input.ReadMessage(external_);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Request with a thread id and an ordered list of Attribute messages; the list may be empty.
  /// </summary>
  public sealed class Subscribe_Req : pb::IMessage<Subscribe_Req> {
    private static readonly pb::MessageParser<Subscribe_Req> _parser = new pb::MessageParser<Subscribe_Req>(() => new Subscribe_Req());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Subscribe_Req> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Chat.Api.Pub.Thread.ThreadReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Subscribe_Req() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Subscribe_Req(Subscribe_Req other) : this() {
      threadId_ = other.threadId_;
      // Clone gives the copy its own list, so adding or removing attributes on one message leaves
      // the other unchanged.
      attrs_ = other.attrs_.Clone();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Subscribe_Req Clone() {
      return new Subscribe_Req(this);
    }

    /// <summary>Field number for the "thread_id" field.</summary>
    public const int ThreadIdFieldNumber = 1;
    private string threadId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ThreadId {
      get { return threadId_; }
      set {
        threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "attrs" field.</summary>
    public const int AttrsFieldNumber = 2;
    /// <summary>
    /// Codec for the list elements: each Attribute is written under tag 18, field 2
    /// length-delimited, as its own record, and parsed with Attribute.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::Chat.Obj.Message.Types.Attribute> _repeated_attrs_codec
        = pb::FieldCodec.ForMessage(18, global::Chat.Obj.Message.Types.Attribute.Parser);
    /// <summary>
    /// Readonly and created with the instance, so Attrs is never null; there is no setter, so
    /// callers change the contents in place.
    /// </summary>
    private readonly pbc::RepeatedField<global::Chat.Obj.Message.Types.Attribute> attrs_ = new pbc::RepeatedField<global::Chat.Obj.Message.Types.Attribute>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::Chat.Obj.Message.Types.Attribute> Attrs {
      get { return attrs_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Subscribe_Req);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Subscribe_Req other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ThreadId != other.ThreadId) return false;
      // RepeatedField.Equals compares element by element in order, so the same attributes in
      // another order are unequal.
      if(!attrs_.Equals(other.attrs_)) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
      // The list hash is XORed in even when empty, unlike the string field; this still agrees with
      // Equals because equal lists hash alike.
      hash ^= attrs_.GetHashCode();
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
      // Writes each attribute with the codec's tag; an empty list writes nothing.
      attrs_.WriteTo(output, _repeated_attrs_codec);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (ThreadId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
      }
      // Adds, per element, the tag byte plus the length prefix and element size, matching what
      // WriteTo writes for the list.
      size += attrs_.CalculateSize(_repeated_attrs_codec);
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Subscribe_Req other) {
      if (other == null) {
        return;
      }
      if (other.ThreadId.Length != 0) {
        ThreadId = other.ThreadId;
      }
      // Appends other's attributes after the existing ones without removing duplicates; merging
      // messages with 2 and 3 attributes gives 5.
      attrs_.Add(other.attrs_);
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
            ThreadId = input.ReadString();
            break;
          }
          case 18: {
            // AddEntriesFrom appends the attributes read under tag 18, so attributes from separate
            // records accumulate in arrival order.
            attrs_.AddEntriesFrom(input, _repeated_attrs_codec);
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Empty response: no fields, zero serialized size, and every non-null instance equals every
  /// other.
  /// </summary>
  public sealed class Subscribe_Resp : pb::IMessage<Subscribe_Resp> {
    private static readonly pb::MessageParser<Subscribe_Resp> _parser = new pb::MessageParser<Subscribe_Resp>(() => new Subscribe_Resp());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Subscribe_Resp> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 5 in ThreadReflection's type list.
      get { return global::Chat.Api.Pub.Thread.ThreadReflection.Descriptor.MessageTypes[5]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Subscribe_Resp() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Subscribe_Resp(Subscribe_Resp other) : this() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Subscribe_Resp Clone() {
      return new Subscribe_Resp(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Subscribe_Resp);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Subscribe_Resp other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Constant hash, matching Equals, which treats all non-null instances as equal.
      return 1;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      return 0;
    }

    /// <summary>
    /// No fields to copy; the body does not touch other, so null is accepted.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Subscribe_Resp other) {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // Consumes the input to its end, skipping every field, because this message has none to
      // keep.
      while (input.ReadTag() != 0) {
        input.SkipLastField();
      }
    }

  }

  /// <summary>
  /// Request naming one thread by id; an empty id is the default and is not serialized.
  /// </summary>
  public sealed class Unsubscribe_Req : pb::IMessage<Unsubscribe_Req> {
    private static readonly pb::MessageParser<Unsubscribe_Req> _parser = new pb::MessageParser<Unsubscribe_Req>(() => new Unsubscribe_Req());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Unsubscribe_Req> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 6 in ThreadReflection's type list.
      get { return global::Chat.Api.Pub.Thread.ThreadReflection.Descriptor.MessageTypes[6]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Unsubscribe_Req() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Unsubscribe_Req(Unsubscribe_Req other) : this() {
      // Strings are immutable, so copying the reference is enough for an independent copy.
      threadId_ = other.threadId_;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Unsubscribe_Req Clone() {
      return new Unsubscribe_Req(this);
    }

    /// <summary>Field number for the "thread_id" field.</summary>
    public const int ThreadIdFieldNumber = 1;
    private string threadId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ThreadId {
      get { return threadId_; }
      set {
        // Rejects null with ArgumentNullException, so the field is never null.
        threadId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Unsubscribe_Req);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Unsubscribe_Req other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ThreadId != other.ThreadId) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // An empty id contributes nothing, so a default instance hashes to 1, like the empty
      // messages.
      if (ThreadId.Length != 0) hash ^= ThreadId.GetHashCode();
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Same tag 10 encoding as the other thread id fields; omitted when empty.
      if (ThreadId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ThreadId);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (ThreadId.Length != 0) {
        // For a 20-character ASCII id: 1 tag byte + 1 length byte + 20 = 22 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreadId);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Unsubscribe_Req other) {
      if (other == null) {
        return;
      }
      // An empty id in other does not clear this one.
      if (other.ThreadId.Length != 0) {
        ThreadId = other.ThreadId;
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
            // The last occurrence of field 1 wins.
            ThreadId = input.ReadString();
            break;
          }
        }
      }
    }

  }

  /// <summary>
  /// Empty response with the same behavior as Subscribe_Resp, found at MessageTypes[7].
  /// </summary>
  public sealed class Unsubscribe_Resp : pb::IMessage<Unsubscribe_Resp> {
    private static readonly pb::MessageParser<Unsubscribe_Resp> _parser = new pb::MessageParser<Unsubscribe_Resp>(() => new Unsubscribe_Resp());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Unsubscribe_Resp> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Chat.Api.Pub.Thread.ThreadReflection.Descriptor.MessageTypes[7]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Unsubscribe_Resp() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Unsubscribe_Resp(Unsubscribe_Resp other) : this() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Unsubscribe_Resp Clone() {
      return new Unsubscribe_Resp(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Unsubscribe_Resp);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Unsubscribe_Resp other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Constant, consistent with Equals.
      return 1;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      return 0;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Unsubscribe_Resp other) {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // Every tag is skipped until ReadTag returns 0 at end of input.
      while (input.ReadTag() != 0) {
        input.SkipLastField();
      }
    }

  }

  #endregion

}

#endregion Designer generated code
