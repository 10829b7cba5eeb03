/*
 * Defines a request message with no fields for the Protocol Buffers runtime: it serializes to zero
 * bytes, parses any input by skipping every field, and every non-null instance equals every other.
 * Its descriptor is entry 0 of the file descriptor held by SessionReflection.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Api.Pub.Session {

  #region Messages
  public sealed class Events_Req : pb::IMessage<Events_Req> {
    /// <summary>
    /// Shared parser; its factory builds an empty instance that MergeFrom(CodedInputStream) then
    /// fills, which for this message means discarding all input.
    /// </summary>
    private static readonly pb::MessageParser<Events_Req> _parser = new pb::MessageParser<Events_Req>(() => new Events_Req());
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Events_Req> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::Chat.Api.Pub.Session.SessionReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Events_Req() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Events_Req(Events_Req other) : this() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Events_Req Clone() {
      return new Events_Req(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // The as cast yields null for any object that is not an Events_Req, so such comparisons
      // return false.
      return Equals(other as Events_Req);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Events_Req other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      return true;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Constant hash, consistent with Equals treating all instances as equal.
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
    public void MergeFrom(Events_Req other) {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadTag returns 0 at end of input; each field read is skipped, so unknown fields are
      // dropped rather than kept.
      while (input.ReadTag() != 0) {
        input.SkipLastField();
      }
    }

  }

  #endregion

}

#endregion Designer generated code
