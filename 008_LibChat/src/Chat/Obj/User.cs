/*
 * Defines the User message and its nested External message, plus UserReflection, which builds the
 * descriptor both refer to. User holds a string Id, an optional External sub-message, and two byte
 * fields, DataPriv and Lang. Each byte field is tracked through its own oneof case, so "unset"
 * stays distinct from "set to empty". External keeps at most one of TestId or SouqaId in a single
 * shared slot. Both messages decode with MergeFrom(CodedInputStream), encode with WriteTo, and
 * size themselves with CalculateSize, which sums the same fields WriteTo emits. Clone, Equals and
 * GetHashCode all honour the presence flags.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Obj {

  /// <summary>Holder for reflection information.</summary>
  public static partial class UserReflection {
    #region Descriptor
    /// <summary>File descriptor for the user messages.</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    static UserReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChNjaGF0L29iai91c2VyLnByb3RvEghjaGF0Lm9iaiLIAQoEVXNlchIKCgJp",
            "ZBgBIAEoCRIpCghleHRlcm5hbBgCIAEoCzIXLmNoYXQub2JqLlVzZXIuRXh0",
            "ZXJuYWwSEwoJZGF0YV9wcml2GAMgASgMSAASDgoEbGFuZxgEIAEoDEgBGj0K",
            "CEV4dGVybmFsEhEKB3Rlc3RfaWQYASABKAlIABISCghzb3VxYV9pZBgCIAEo",
            "CUgAQgoKCGV4dGVybmFsQhQKEm9wdGlvbmFsX2RhdGFfcHJpdkIPCg1vcHRp",
            "b25hbF9sYW5nQihaJmdpdGh1Yi5jb20vbGt3ZC9sa3dkLXByb3RvLWdvL2No",
            "YXQvb2JqYgZwcm90bzM="));
      // Registers User as message 0, with four properties in field order and two oneofs. External
      // is registered as User's nested type 0 with a single oneof, External. These positions must
      // agree with the MessageTypes[0] and NestedTypes[0] lookups in the message classes.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.User), global::Chat.Obj.User.Parser, new[]{ "Id", "External", "DataPriv", "Lang" }, new[]{ "OptionalDataPriv", "OptionalLang" }, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.User.Types.External), global::Chat.Obj.User.Types.External.Parser, new[]{ "TestId", "SouqaId" }, new[]{ "External" }, null, null)})
          }));
    }
    #endregion

  }

  #region Messages
  public sealed partial class User : pb::IMessage<User> {
    /// <summary>
    /// One shared parser; its factory hands each parse a fresh empty User, which is then filled by
    /// MergeFrom(CodedInputStream).
    /// </summary>
    private static readonly pb::MessageParser<User> _parser = new pb::MessageParser<User>(() => new User());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<User> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Reading this forces UserReflection's static constructor to run, so the file descriptor is
      // built on first use.
      get { return global::Chat.Obj.UserReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    /// <summary>Field number for the "id" field.</summary>
    public const int IdFieldNumber = 1;
    /// <summary>
    /// Starts as an empty string, not null. WriteTo treats an empty Id as absent and omits it.
    /// </summary>
    private string id_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Id {
      get { return id_; }
      set {
        // Null throws, so assign an empty string to reset the field instead.
        id_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "external" field.</summary>
    public const int ExternalFieldNumber = 2;
    /// <summary>
    /// Null means absent. Unlike Id, this setter accepts null, and WriteTo, CalculateSize and
    /// GetHashCode then skip field 2.
    /// </summary>
    private global::Chat.Obj.User.Types.External external_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Obj.User.Types.External External {
      get { return external_; }
      set {
        external_ = value;
      }
    }

    /// <summary>Field number for the "data_priv" field.</summary>
    public const int DataPrivFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pb::ByteString DataPriv {
      // An unset field reads as empty bytes, so only OptionalDataPrivCase can tell unset apart
      // from set-but-empty.
      get { return optionalDataPrivCase_ == OptionalDataPrivOneofCase.DataPriv ? (pb::ByteString) optionalDataPriv_ : pb::ByteString.Empty; }
      set {
        // Any value, even ByteString.Empty, marks the field present and makes WriteTo emit it.
        // ClearOptionalDataPriv is the only way back to unset.
        optionalDataPriv_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        optionalDataPrivCase_ = OptionalDataPrivOneofCase.DataPriv;
      }
    }

    /// <summary>Field number for the "lang" field.</summary>
    public const int LangFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pb::ByteString Lang {
      // Same rule as DataPriv: empty when unset, so check OptionalLangCase to learn presence.
      get { return optionalLangCase_ == OptionalLangOneofCase.Lang ? (pb::ByteString) optionalLang_ : pb::ByteString.Empty; }
      set {
        optionalLang_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        optionalLangCase_ = OptionalLangOneofCase.Lang;
      }
    }

    /// <summary>
    /// Valid only while optionalDataPrivCase_ is DataPriv; otherwise the getter ignores it.
    /// </summary>
    private object optionalDataPriv_;
    /// <summary>Enum of possible cases for the "optional_data_priv" oneof.</summary>
    public enum OptionalDataPrivOneofCase {
      None = 0,
      /// <summary>
      /// The case value equals the field number, 3, which is why GetHashCode can XOR the case
      /// directly.
      /// </summary>
      DataPriv = 3,
    }
    private OptionalDataPrivOneofCase optionalDataPrivCase_ = OptionalDataPrivOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalDataPrivOneofCase OptionalDataPrivCase {
      get { return optionalDataPrivCase_; }
    }
    /// <summary>
    /// Backing slot for Lang, read only when optionalLangCase_ is Lang (case value 4, the field
    /// number).
    /// </summary>
    private object optionalLang_;
    /// <summary>Enum of possible cases for the "optional_lang" oneof.</summary>
    public enum OptionalLangOneofCase {
      None = 0,
      Lang = 4,
    }
    private OptionalLangOneofCase optionalLangCase_ = OptionalLangOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalLangOneofCase OptionalLangCase {
      get { return optionalLangCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public User() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public User(User other) : this() {
      // Strings and ByteStrings are immutable, so sharing them is enough. External is mutable, so
      // it is deep-cloned to keep the copy independent of the source.
      id_ = other.id_;
      External = other.external_ != null ? other.External.Clone() : null;
      // Copies DataPriv only when set, so an unset source field stays unset in the copy instead of
      // becoming set-to-empty.
      switch (other.OptionalDataPrivCase) {
        case OptionalDataPrivOneofCase.DataPriv:
          DataPriv = other.DataPriv;
          break;
      }
      switch (other.OptionalLangCase) {
        case OptionalLangOneofCase.Lang:
          Lang = other.Lang;
          break;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public User Clone() {
      return new User(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalDataPriv() {
      // After this, DataPriv reads as empty and WriteTo, CalculateSize and GetHashCode all skip
      // field 3.
      optionalDataPrivCase_ = OptionalDataPrivOneofCase.None;
      optionalDataPriv_ = null;
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalLang() {
      optionalLangCase_ = OptionalLangOneofCase.None;
      optionalLang_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The cast yields null for a non-User argument, which the typed overload reports as unequal.
      return Equals(other as User);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(User other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Id != other.Id) return false;
      if (!object.Equals(External, other.External)) return false;
      // The getters return empty bytes for unset fields, so an unset DataPriv and a set empty one
      // pass this check. The case comparisons below are what separate them.
      if (DataPriv != other.DataPriv) return false;
      if (Lang != other.Lang) return false;
      if (OptionalDataPrivCase != other.OptionalDataPrivCase) return false;
      if (OptionalLangCase != other.OptionalLangCase) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each present field, then both case values. For
      // example, a User with only DataPriv set mixes in DataPriv's hash and 3, so presence affects
      // the result.
      int hash = 1;
      if (Id.Length != 0) hash ^= Id.GetHashCode();
      if (external_ != null) hash ^= External.GetHashCode();
      if (optionalDataPrivCase_ == OptionalDataPrivOneofCase.DataPriv) hash ^= DataPriv.GetHashCode();
      if (optionalLangCase_ == OptionalLangOneofCase.Lang) hash ^= Lang.GetHashCode();
      hash ^= (int) optionalDataPrivCase_;
      hash ^= (int) optionalLangCase_;
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Produces a JSON rendering of the message for debugging and logging.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Only a non-empty Id is written, matching CalculateSize and the Id.Length check in
      // MergeFrom(User).
      if (Id.Length != 0) {
        // A tag is (field number << 3) | wire type. With wire type 2 for length-delimited data,
        // field 1 gives 10, field 2 gives 18, field 3 gives 26 and field 4 gives 34.
        output.WriteRawTag(10);
        output.WriteString(Id);
      }
      if (external_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(External);
      }
      // Presence comes from the case, not the length, so DataPriv set to empty still writes tag 26
      // followed by a zero length byte.
      if (optionalDataPrivCase_ == OptionalDataPrivOneofCase.DataPriv) {
        output.WriteRawTag(26);
        output.WriteBytes(DataPriv);
      }
      if (optionalLangCase_ == OptionalLangOneofCase.Lang) {
        output.WriteRawTag(34);
        output.WriteBytes(Lang);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Id.Length != 0) {
        // Adds one byte for the tag, since every tag here is below 128 and fits in one varint
        // byte, plus the length prefix and UTF-8 payload. For example, Id "abc" costs 1 + 1 + 3 =
        // 5 bytes.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Id);
      }
      if (external_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(External);
      }
      if (optionalDataPrivCase_ == OptionalDataPrivOneofCase.DataPriv) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DataPriv);
      }
      if (optionalLangCase_ == OptionalLangOneofCase.Lang) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Lang);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(User other) {
      // Merging from null changes nothing.
      if (other == null) {
        return;
      }
      // An empty Id in other counts as unset, so it never overwrites a non-empty Id here.
      if (other.Id.Length != 0) {
        Id = other.Id;
      }
      // The sub-message is merged field by field into the existing External rather than replaced.
      // A new one is created first if this User has none.
      if (other.external_ != null) {
        if (external_ == null) {
          External = new global::Chat.Obj.User.Types.External();
        }
        External.MergeFrom(other.External);
      }
      // Set fields in other overwrite ours; unset ones leave our value and case untouched.
      switch (other.OptionalDataPrivCase) {
        case OptionalDataPrivOneofCase.DataPriv:
          DataPriv = other.DataPriv;
          break;
      }
      switch (other.OptionalLangCase) {
        case OptionalLangOneofCase.Lang:
          Lang = other.Lang;
          break;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length-limited region, which
      // ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          // Unmatched tags are skipped and discarded, including a known field number with an
          // unexpected wire type (for example tag 8 for field 1). They are not kept for
          // re-encoding.
          default:
            input.SkipLastField();
            break;
          case 10: {
            // If field 1 appears more than once, the last occurrence wins.
            Id = input.ReadString();
            break;
          }
          case 18: {
            // A repeated field-2 record merges into the same External instance instead of
            // replacing it.
            if (external_ == null) {
              External = new global::Chat.Obj.User.Types.External();
            }
            input.ReadMessage(External);
            break;
          }
          case 26: {
            DataPriv = input.ReadBytes();
            break;
          }
          case 34: {
            Lang = input.ReadBytes();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the User message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static partial class Types {
      public sealed partial class External : pb::IMessage<External> {
        /// <summary>
        /// Shared parser for External; each parse starts from a fresh empty instance.
        /// </summary>
        private static readonly pb::MessageParser<External> _parser = new pb::MessageParser<External>(() => new External());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<External> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // External is registered as nested type 0 of User's descriptor, so reading this also
          // triggers UserReflection's setup.
          get { return global::Chat.Obj.User.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        /// <summary>Field number for the "test_id" field.</summary>
        public const int TestIdFieldNumber = 1;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string TestId {
          // Returns an empty string unless TestId is the active case. Reading TestId while SouqaId
          // is set gives "", not the SouqaId value.
          get { return externalCase_ == ExternalOneofCase.TestId ? (string) external_ : ""; }
          set {
            // Writing overwrites the shared slot, so setting TestId after SouqaId discards
            // SouqaId.
            external_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            externalCase_ = ExternalOneofCase.TestId;
          }
        }

        /// <summary>Field number for the "souqa_id" field.</summary>
        public const int SouqaIdFieldNumber = 2;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public string SouqaId {
          get { return externalCase_ == ExternalOneofCase.SouqaId ? (string) external_ : ""; }
          set {
            external_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
            externalCase_ = ExternalOneofCase.SouqaId;
          }
        }

        /// <summary>
        /// One slot shared by both oneof members. It holds a string whenever externalCase_ is
        /// TestId or SouqaId, and null for None.
        /// </summary>
        private object external_;
        /// <summary>Enum of possible cases for the "external" oneof.</summary>
        public enum ExternalOneofCase {
          None = 0,
          TestId = 1,
          /// <summary>
          /// Case values equal the field numbers, 1 and 2.
          /// </summary>
          SouqaId = 2,
        }
        private ExternalOneofCase externalCase_ = ExternalOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public ExternalOneofCase ExternalCase {
          get { return externalCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public External() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public External(External other) : this() {
          // Copies only the active member; a source in case None yields an empty copy.
          switch (other.ExternalCase) {
            case ExternalOneofCase.TestId:
              TestId = other.TestId;
              break;
            case ExternalOneofCase.SouqaId:
              SouqaId = other.SouqaId;
              break;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public External Clone() {
          return new External(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearExternal() {
          // Afterwards both getters return "" and WriteTo emits nothing.
          externalCase_ = ExternalOneofCase.None;
          external_ = null;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object other) {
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
          // Inactive members read as "", so these two checks pass for a set empty TestId versus
          // nothing set. The case check below is what splits them.
          if (TestId != other.TestId) return false;
          if (SouqaId != other.SouqaId) return false;
          if (ExternalCase != other.ExternalCase) return false;
          return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          int hash = 1;
          // At most one of these two lines fires. The case XOR below then records which member, if
          // any, is set.
          if (externalCase_ == ExternalOneofCase.TestId) hash ^= TestId.GetHashCode();
          if (externalCase_ == ExternalOneofCase.SouqaId) hash ^= SouqaId.GetHashCode();
          hash ^= (int) externalCase_;
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          // At most one branch runs, since externalCase_ holds one value. A set empty TestId is
          // still written as tag 10 with length 0.
          if (externalCase_ == ExternalOneofCase.TestId) {
            output.WriteRawTag(10);
            output.WriteString(TestId);
          }
          if (externalCase_ == ExternalOneofCase.SouqaId) {
            output.WriteRawTag(18);
            output.WriteString(SouqaId);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          if (externalCase_ == ExternalOneofCase.TestId) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(TestId);
          }
          if (externalCase_ == ExternalOneofCase.SouqaId) {
            // Same cost formula as in User: a one-byte tag plus the length-prefixed string.
            size += 1 + pb::CodedOutputStream.ComputeStringSize(SouqaId);
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(External other) {
          if (other == null) {
            return;
          }
          // Other's active member replaces ours even when ours was the other member. A case of
          // None in other leaves this unchanged.
          switch (other.ExternalCase) {
            case ExternalOneofCase.TestId:
              TestId = other.TestId;
              break;
            case ExternalOneofCase.SouqaId:
              SouqaId = other.SouqaId;
              break;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          // Reads tags until the end of this message's input; unmatched tags are skipped.
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              // When both fields appear in one stream, the last one read decides the case. For
              // example, tag 10 then tag 18 ends with only SouqaId set.
              case 10: {
                TestId = input.ReadString();
                break;
              }
              case 18: {
                SouqaId = input.ReadString();
                break;
              }
            }
          }
        }
      }

    }
    #endregion
  }

  #endregion

}

#endregion Designer generated code
