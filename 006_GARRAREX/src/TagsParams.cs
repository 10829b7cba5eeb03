/*
 * Defines the TagsParams protobuf message, whose single field is the repeated int32 tags field
 * numbered 1, and keeps any unrecognised fields so they are written back out. Parsing goes through
 * Parser into MergeFrom(CodedInputStream), and output goes through CalculateSize and WriteTo.
 * Clone and the copy constructor give an independent copy of both the tags and the unknown fields.
 */
using System;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using Google.Protobuf.WellKnownTypes;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
public sealed class TagsParams : pb::IMessage<TagsParams> {
  /// <summary>
  /// Null until an unrecognised field is read, merged or copied; WriteTo and CalculateSize include
  /// it only when it is present.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<TagsParams> Parser { get { return _parser; } }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // The message is entry 3 of the MessageTypes list of the ShopItem reflection descriptor.
    get { return global::ShopItemReflection.Descriptor.MessageTypes[3]; }
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public const int TagsFieldNumber = 1;
  /// <summary>
  /// Tag 10 is field 1 with wire type 2, that is (1 &lt;&lt; 3) | 2, so the tags are written as one
  /// packed, length-delimited block.
  /// </summary>
  private static readonly pb::FieldCodec<int> _repeated_tags_codec
      = pb::FieldCodec.ForInt32(10);
  /// <summary>
  /// Readonly and never null; callers change the tags by editing this collection in place.
  /// </summary>
  private readonly pbc::RepeatedField<int> tags_ = new pbc::RepeatedField<int>();
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public pbc::RepeatedField<int> Tags {
    get { return tags_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public TagsParams() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public TagsParams(TagsParams other) : this() {
    tags_ = other.tags_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public TagsParams Clone() {
    return new TagsParams(this);
  }

  private static readonly pb::MessageParser<TagsParams> _parser = new pb::MessageParser<TagsParams>(() => new TagsParams());

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as TagsParams);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(TagsParams other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Tags are compared element by element in order, and only then are the unknown fields
    // compared.
    if(!tags_.Equals(other.tags_)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    hash ^= tags_.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    tags_.WriteTo(output, _repeated_tags_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    size += tags_.CalculateSize(_repeated_tags_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(TagsParams other) {
    if (other == null) {
      return;
    }
    tags_.Add(other.tags_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of the input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        // Tag 10 is the packed form and tag 8 the unpacked varint form of field 1; both are
        // accepted, because AddEntriesFrom reads either form.
        case 10:
        case 8: {
          tags_.AddEntriesFrom(input, _repeated_tags_codec);
          break;
        }
      }
    }
  }
}
