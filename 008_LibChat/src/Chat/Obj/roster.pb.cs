/*
 * RosterUser is a protocol buffer message with three parts: a user id string, an optional Cursor
 * held as a one-member oneof, and an optional nested Options message. In Options, the auth and
 * noise enums each sit in their own oneof, so an explicitly stored default can be told apart from
 * an unset field. Input is read through Parser or MergeFrom(CodedInputStream), which dispatch on
 * wire tags. Output goes through CalculateSize and WriteTo, which test the same presence
 * conditions so the computed size matches the bytes written. Clone, Equals, GetHashCode and
 * MergeFrom(message) all treat an empty UserId, a null Opts and a None oneof case as absent.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Obj {

  #region Messages
  public sealed class RosterUser : pb::IMessage<RosterUser> {
    /// <summary>
    /// The parser creates each message through this factory with the parameterless constructor,
    /// then merges the input into it.
    /// </summary>
    private static readonly pb::MessageParser<RosterUser> _parser = new pb::MessageParser<RosterUser>(() => new RosterUser());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<RosterUser> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Index 1 selects the second message type in the RosterReflection file descriptor; it must
      // follow the declaration order there or reflection and JSON output will describe the wrong
      // message.
      get { return global::Chat.Obj.RosterReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RosterUser() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RosterUser(RosterUser other) : this() {
      // Strings are immutable, so sharing the reference is enough; Opts and Cursor are cloned
      // rather than shared.
      userId_ = other.userId_;
      Opts = other.opts_ != null ? other.Opts.Clone() : null;
      // Only the Cursor case carries data; a source with case None leaves the copy's cursor unset.
      switch (other.OptionalCursorCase) {
        case OptionalCursorOneofCase.Cursor:
          Cursor = other.Cursor.Clone();
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public RosterUser Clone() {
      return new RosterUser(this);
    }

    /// <summary>Field number for the "user_id" field.</summary>
    public const int UserIdFieldNumber = 1;
    /// <summary>
    /// Defaults to empty, and the setter rejects null, so UserId.Length is read everywhere without
    /// a null check; an empty id counts as absent and is not serialized.
    /// </summary>
    private string userId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string UserId {
      get { return userId_; }
      set {
        // Passing null throws ArgumentNullException instead of storing it.
        userId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "cursor" field.</summary>
    public const int CursorFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Obj.Cursor Cursor {
      // Reads through the case field, so a cleared or never-set oneof yields null.
      get { return optionalCursorCase_ == OptionalCursorOneofCase.Cursor ? (global::Chat.Obj.Cursor) optionalCursor_ : null; }
      set {
        optionalCursor_ = value;
        // Assigning null sets the case back to None, so it has the same effect as
        // ClearOptionalCursor.
        optionalCursorCase_ = value == null ? OptionalCursorOneofCase.None : OptionalCursorOneofCase.Cursor;
      }
    }

    /// <summary>Field number for the "opts" field.</summary>
    public const int OptsFieldNumber = 3;
    /// <summary>
    /// Null means absent; there is no default instance, so Opts must be checked for null before
    /// use.
    /// </summary>
    private global::Chat.Obj.RosterUser.Types.Options opts_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public global::Chat.Obj.RosterUser.Types.Options Opts {
      get { return opts_; }
      set {
        opts_ = value;
      }
    }

    /// <summary>
    /// Holds the oneof's value as object, while optionalCursorCase_ records which member it holds;
    /// the setter and ClearOptionalCursor change both together.
    /// </summary>
    private object optionalCursor_;
    /// <summary>Enum of possible cases for the "OptionalCursor" oneof.</summary>
    public enum OptionalCursorOneofCase {
      None = 0,
      /// <summary>
      /// The case value equals the cursor's field number 2, and GetHashCode XORs it into the hash.
      /// </summary>
      Cursor = 2,
    }
    private OptionalCursorOneofCase optionalCursorCase_ = OptionalCursorOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public OptionalCursorOneofCase OptionalCursorCase {
      get { return optionalCursorCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearOptionalCursor() {
      optionalCursorCase_ = OptionalCursorOneofCase.None;
      optionalCursor_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as RosterUser);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(RosterUser other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // UserId is never null because of its setter, so this is a plain value comparison.
      if (UserId != other.UserId) return false;
      // object.Equals handles a null on either side before calling the Cursor's own Equals.
      if (!object.Equals(Cursor, other.Cursor)) return false;
      if (!object.Equals(Opts, other.Opts)) return false;
      if (OptionalCursorCase != other.OptionalCursorCase) return false;
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Only present fields contribute, so two messages that compare Equal get the same hash.
      if (UserId.Length != 0) hash ^= UserId.GetHashCode();
      if (optionalCursorCase_ == OptionalCursorOneofCase.Cursor) hash ^= Cursor.GetHashCode();
      if (opts_ != null) hash ^= Opts.GetHashCode();
      // XORing in the case number, 0 or 2, further separates a set cursor from an unset one.
      hash ^= (int) optionalCursorCase_;
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Fields are written in field-number order, each after its tag byte; 10, 18 and 26 are fields
    /// 1, 2 and 3 with the length-delimited wire type 2, computed as field number times 8 plus 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      if (UserId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(UserId);
      }
      if (optionalCursorCase_ == OptionalCursorOneofCase.Cursor) {
        output.WriteRawTag(18);
        output.WriteMessage(Cursor);
      }
      if (opts_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Opts);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      int size = 0;
      if (UserId.Length != 0) {
        // The 1 counts the tag byte; for UserId "abc", ComputeStringSize gives one length byte
        // plus three bytes, so this adds 5.
        size += 1 + pb::CodedOutputStream.ComputeStringSize(UserId);
      }
      // These conditions mirror WriteTo exactly; if one changes without the other, the length
      // prefix written for an enclosing message will not match its bytes.
      if (optionalCursorCase_ == OptionalCursorOneofCase.Cursor) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Cursor);
      }
      if (opts_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Opts);
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(RosterUser other) {
      // A null source is ignored rather than throwing.
      if (other == null) {
        return;
      }
      // An empty id in the source counts as absent and does not overwrite this message's id.
      if (other.UserId.Length != 0) {
        UserId = other.UserId;
      }
      // Opts is merged field by field rather than replaced, so options set here but absent in the
      // source survive.
      if (other.opts_ != null) {
        if (opts_ == null) {
          opts_ = new global::Chat.Obj.RosterUser.Types.Options();
        }
        Opts.MergeFrom(other.Opts);
      }
      switch (other.OptionalCursorCase) {
        case OptionalCursorOneofCase.Cursor:
          // The cursor is merged into our own instance, so the two messages never share one
          // Cursor instance.
          if (Cursor == null) {
            Cursor = new global::Chat.Obj.Cursor();
          }
          Cursor.MergeFrom(other.Cursor);
          break;
      }

    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, ending the loop; fields may come in any order
      // or repeat, and a later string overwrites an earlier one.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unknown tags, including known field numbers with another wire type, are skipped and
            // not kept, so they are gone when the message is written again.
            input.SkipLastField();
            break;
          case 10: {
            UserId = input.ReadString();
            break;
          }
          case 18: {
            // A fresh Cursor is seeded with any existing one, read into, then assigned; a repeated
            // cursor field thus merges with the earlier one, and the setter keeps the case in
            // step.
            global::Chat.Obj.Cursor subBuilder = new global::Chat.Obj.Cursor();
            if (optionalCursorCase_ == OptionalCursorOneofCase.Cursor) {
              subBuilder.MergeFrom(Cursor);
            }
            input.ReadMessage(subBuilder);
            Cursor = subBuilder;
            break;
          }
          case 26: {
            // Unlike the cursor, Options is read in place into the existing instance, which is
            // created only on first use.
            if (opts_ == null) {
              opts_ = new global::Chat.Obj.RosterUser.Types.Options();
            }
            input.ReadMessage(opts_);
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the RosterUser message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static class Types {
      /// <summary>
      /// User is 0, so it is also what Options.Auth returns when unset.
      /// </summary>
      public enum AuthLevel {
        [pbr::OriginalName("USER")] User = 0,
        [pbr::OriginalName("OWNER")] Owner = 1,
      }

      /// <summary>
      /// Normal is 0 and is what Options.Noise returns when unset.
      /// </summary>
      public enum NoiseLevel {
        [pbr::OriginalName("NORMAL")] Normal = 0,
        [pbr::OriginalName("SILENT")] Silent = 1,
      }

      public sealed class Options : pb::IMessage<Options> {
        private static readonly pb::MessageParser<Options> _parser = new pb::MessageParser<Options>(() => new Options());
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pb::MessageParser<Options> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public static pbr::MessageDescriptor Descriptor {
          // Options is the first nested type of the RosterUser descriptor.
          get { return global::Chat.Obj.RosterUser.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Options() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Options(Options other) : this() {
          // Each switch copies a value only when the source has that oneof set, so unset fields
          // stay unset in the copy.
          switch (other.OptionalAuthCase) {
            case OptionalAuthOneofCase.Auth:
              Auth = other.Auth;
              break;
          }

          switch (other.OptionalNoiseCase) {
            case OptionalNoiseOneofCase.Noise:
              Noise = other.Noise;
              break;
          }

        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public Options Clone() {
          return new Options(this);
        }

        /// <summary>Field number for the "auth" field.</summary>
        public const int AuthFieldNumber = 1;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Chat.Obj.RosterUser.Types.AuthLevel Auth {
          // An unset auth reads as User, just like one set explicitly to User; only
          // OptionalAuthCase tells them apart.
          get { return optionalAuthCase_ == OptionalAuthOneofCase.Auth ? (global::Chat.Obj.RosterUser.Types.AuthLevel) optionalAuth_ : global::Chat.Obj.RosterUser.Types.AuthLevel.User; }
          set {
            optionalAuth_ = value;
            // Any assignment, including User, marks the field present, so it is written even
            // though it equals the default.
            optionalAuthCase_ = OptionalAuthOneofCase.Auth;
          }
        }

        /// <summary>Field number for the "noise" field.</summary>
        public const int NoiseFieldNumber = 2;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public global::Chat.Obj.RosterUser.Types.NoiseLevel Noise {
          get { return optionalNoiseCase_ == OptionalNoiseOneofCase.Noise ? (global::Chat.Obj.RosterUser.Types.NoiseLevel) optionalNoise_ : global::Chat.Obj.RosterUser.Types.NoiseLevel.Normal; }
          set {
            optionalNoise_ = value;
            optionalNoiseCase_ = OptionalNoiseOneofCase.Noise;
          }
        }

        /// <summary>
        /// The setter stores a boxed AuthLevel, while MergeFrom(CodedInputStream) stores the boxed
        /// int from ReadEnum; the getter's cast accepts either, since the CLR unboxes a boxed int
        /// to an int-based enum.
        /// </summary>
        private object optionalAuth_;
        /// <summary>Enum of possible cases for the "OptionalAuth" oneof.</summary>
        public enum OptionalAuthOneofCase {
          None = 0,
          Auth = 1,
        }
        private OptionalAuthOneofCase optionalAuthCase_ = OptionalAuthOneofCase.None;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public OptionalAuthOneofCase OptionalAuthCase {
          get { return optionalAuthCase_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void ClearOptionalAuth() {
          optionalAuthCase_ = OptionalAuthOneofCase.None;
          optionalAuth_ = null;
        }

        /// <summary>
        /// Like optionalAuth_, this holds either a NoiseLevel or a raw int read from the wire.
        /// </summary>
        private object optionalNoise_;
        /// <summary>Enum of possible cases for the "OptionalNoise" oneof.</summary>
        public enum OptionalNoiseOneofCase {
          None = 0,
          Noise = 2,
        }
        private OptionalNoiseOneofCase optionalNoiseCase_ = OptionalNoiseOneofCase.None;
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
        public override bool Equals(object other) {
          return Equals(other as Options);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(Options other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Unset fields read as their defaults, so the case comparisons below are what separate
          // an explicit default from an absent field.
          if (Auth != other.Auth) return false;
          if (Noise != other.Noise) return false;
          if (OptionalAuthCase != other.OptionalAuthCase) return false;
          if (OptionalNoiseCase != other.OptionalNoiseCase) return false;
          return true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode() {
          int hash = 1;
          if (optionalAuthCase_ == OptionalAuthOneofCase.Auth) hash ^= Auth.GetHashCode();
          if (optionalNoiseCase_ == OptionalNoiseOneofCase.Noise) hash ^= Noise.GetHashCode();
          // XORing in the case numbers separates explicit defaults from unset fields: with nothing
          // set the hash is 1, while Auth set to User gives 1 ^ 0 ^ 1 = 0.
          hash ^= (int) optionalAuthCase_;
          hash ^= (int) optionalNoiseCase_;
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void WriteTo(pb::CodedOutputStream output) {
          // Presence, not value, decides whether a field is written: Auth set to User still emits
          // tag 8, field 1 with the varint wire type, followed by 0.
          if (optionalAuthCase_ == OptionalAuthOneofCase.Auth) {
            output.WriteRawTag(8);
            output.WriteEnum((int) Auth);
          }
          if (optionalNoiseCase_ == OptionalNoiseOneofCase.Noise) {
            output.WriteRawTag(16);
            output.WriteEnum((int) Noise);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CalculateSize() {
          int size = 0;
          if (optionalAuthCase_ == OptionalAuthOneofCase.Auth) {
            // One tag byte plus the varint; the declared values 0 and 1 each take one byte, so
            // both fields set gives a size of 4.
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Auth);
          }
          if (optionalNoiseCase_ == OptionalNoiseOneofCase.Noise) {
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Noise);
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void MergeFrom(Options other) {
          if (other == null) {
            return;
          }
          // Only fields the source has set are copied, so fields it lacks keep this message's
          // values.
          switch (other.OptionalAuthCase) {
            case OptionalAuthOneofCase.Auth:
              Auth = other.Auth;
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
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                input.SkipLastField();
                break;
              case 8: {
                // ReadEnum returns a plain int, so a number outside AuthLevel's members is stored
                // as it is.
                optionalAuth_ = input.ReadEnum();
                optionalAuthCase_ = OptionalAuthOneofCase.Auth;
                break;
              }
              case 16: {
                // Tag 16 is field 2 with the varint wire type, 2 times 8 plus 0.
                optionalNoise_ = input.ReadEnum();
                optionalNoiseCase_ = OptionalNoiseOneofCase.Noise;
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
