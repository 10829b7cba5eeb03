/*
 * Defines FriendsState, a protobuf message whose only content is a repeated list of Online
 * submessages in field 1, with copy, equality, sizing, writing and parsing. Its descriptor comes
 * from PresenceReflection at index 1. The static parser creates an empty instance and calls
 * MergeFrom(CodedInputStream), where each tag-10 entry read adds one Online message to the list.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace GARRAREX.WebService.Models.Pipeline {

  public sealed class FriendsState : pb::IMessage<FriendsState>
      , global::System.IEquatable<FriendsState> 
  {
    private static readonly pb::MessageParser<FriendsState> _parser = new pb::MessageParser<FriendsState>(() => new FriendsState());

    public const int FriendsFieldNumber = 1;
    /// <summary>
    /// Readonly and created with the object, so Friends is never null. An empty list writes zero
    /// bytes and parses back as empty.
    /// </summary>
    private readonly pbc::RepeatedField<Online> friends_ = new pbc::RepeatedField<Online>();
    /// <summary>
    /// Tag 10 is field 1 length-delimited, and each Online is written with its own tag and length
    /// prefix.
    /// </summary>
    private static readonly pb::FieldCodec<global::GARRAREX.WebService.Models.Pipeline.Online> _repeated_friends_codec
        = pb::FieldCodec.ForMessage(10, global::GARRAREX.WebService.Models.Pipeline.Online.Parser);
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<FriendsState> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::GARRAREX.WebService.Models.Pipeline.PresenceReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<Online> Friends {
      get { return friends_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendsState() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendsState(FriendsState other) : this() {
      // The list is cloned so that changes to the clone's Friends do not show up in the source.
      friends_ = other.friends_.Clone();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public FriendsState Clone() {
      return new FriendsState(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as FriendsState);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(FriendsState other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Lists compare element by element in order, so the same entries in a different order are
      // not equal.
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
      // Sums, over every Online entry, one tag byte plus that entry's length prefix and body. This
      // must agree with what WriteTo emits.
      size += friends_.CalculateSize(_repeated_friends_codec);
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(FriendsState other) {
      if (other == null) {
        return;
      }
      // Appends the other list's entries and never replaces or deduplicates them.
      friends_.Add(other.friends_);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unknown fields are skipped and not kept.
            input.SkipLastField();
            break;
          case 10: {
            friends_.AddEntriesFrom(input, _repeated_friends_codec);
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
