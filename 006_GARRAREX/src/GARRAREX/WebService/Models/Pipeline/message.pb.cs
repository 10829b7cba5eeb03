/*
 * Sets up Protocol Buffers reflection for a pipeline API file and defines its Authenticate
 * message. The ApiReflection static constructor decodes an embedded base64 file descriptor, links
 * it to the descriptors of the files it depends on, and registers the C# types. These are the
 * ConnectionStatus enum and the messages Authenticate, Envelope, Error, Void and Chat, with
 * Envelope's fields grouped into a "Payload" oneof. Authenticate holds one string, Token, and
 * finds its descriptor by position in that registered list. Serialization follows proto3 rules: an
 * empty token is never written, and reading stops at the end of input.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace GARRAREX.WebService.Models.Pipeline {

/// <summary>Holder for reflection information generated from pipeline/api.proto</summary>
public static class ApiReflection {

  #region Descriptor
  /// <summary>File descriptor for pipeline/api.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    // Returns the descriptor built in the static constructor, which the runtime runs once before
    // this getter's first use.
    get { return descriptor; }
  }
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// Dependency descriptors are built first, and their reflection classes are touched when they are
  /// passed in, so an import cycle would show up here.
  /// </summary>
  static ApiReflection() {
    // The concatenated pieces form one base64 string of serialized descriptor bytes, and they must
    // stay in order and unchanged.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChJwaXBlbGluZS9hcGkucHJvdG8SCHBpcGVsaW5lGhNwaXBlbGluZS9mZWVk",
          "LnByb3RvGhpwaXBlbGluZS9zb2NpYWxldmVudC5wcm90bxoXcGlwZWxpbmUv",
          "cHJlc2VuY2UucHJvdG8aFnBpcGVsaW5lL2ZyaWVuZHMucHJvdG8aGnBpcGVs",
          "aW5lL3NvY2lhbGdyYXBoLnByb3RvGhRwaXBlbGluZS9nYW1lcy5wcm90bxoU",
          "cGlwZWxpbmUvZXZlbnQucHJvdG8aE3BpcGVsaW5lL2l0ZW0ucHJvdG8aF3Bp",
          "cGVsaW5lL2xhc3RzZWVuLnByb3RvGhdwaXBlbGluZS9yZWxhdGlvbi5wcm90",
          "bxoZY2hhdC9hcGkvcHViL2NvbW1vbi5wcm90bxoUY2hhdC9vYmovZXZlbnQu",
          "cHJvdG8iHQoMQXV0aGVudGljYXRlEg0KBXRva2VuGAEgASgJIrsGCghFbnZl",
          "bG9wZRIKCgJpZBgBIAEoCRIgCgVlcnJvchgCIAEoCzIPLnBpcGVsaW5lLkVy",
          "cm9ySAASLAoGc3RhdHVzGAMgASgOMhoucGlwZWxpbmUuQ29ubmVjdGlvblN0",
          "YXR1c0gAEh4KBHZvaWQYCSABKAsyDi5waXBlbGluZS5Wb2lkSAASMgoNc29j",
          "aWFsX2V2ZW50cxgIIAEoCzIZLnBpcGVsaW5lLlNvY2lhbEV2ZW50c01hcEgA",
          "EiYKCHByZXNlbmNlGAogASgLMhIucGlwZWxpbmUuUHJlc2VuY2VIABIrCgtm",
          "cmllbmRfbGlzdBgLIAEoCzIULnBpcGVsaW5lLkZyaWVuZExpc3RIABIiCgZm",
          "cmllbmQYDCABKAsyEC5waXBlbGluZS5GcmllbmRIABIsCgtzb2NpYWxHcmFw",
          "aBgXIAEoCzIVLnBpcGVsaW5lLlNvY2lhbEdyYXBoSAASIAoFZXZlbnQYDyAB",
          "KAsyDy5waXBlbGluZS5FdmVudEgAEh4KBGl0ZW0YECABKAsyDi5waXBlbGlu",
          "ZS5JdGVtSAASLQoMZ2FtZV9yZXF1ZXN0GBEgASgLMhUucGlwZWxpbmUuR2Ft",
          "ZVJlcXVlc3RIABIvCg1nYW1lX3Jlc3BvbnNlGBIgASgLMhYucGlwZWxpbmUu",
          "R2FtZVJlc3BvbnNlSAASHgoEZmVlZBgTIAEoCzIOLnBpcGVsaW5lLkZlZWRI",
          "ABImCghyZWxhdGlvbhgUIAEoCzISLnBpcGVsaW5lLlJlbGF0aW9uSAASLgoM",
          "ZnJpZW5kX3N0YXRlGBUgASgLMhYucGlwZWxpbmUuRnJpZW5kc1N0YXRlSAAS",
          "JgoEYXV0aBgWIAEoCzIWLnBpcGVsaW5lLkF1dGhlbnRpY2F0ZUgAEi0KCWxh",
          "c3Rfc2VlbhhkIAEoCzIYLnBpcGVsaW5lLkxhc3RTZWVuVXBkYXRlSAASHgoE",
          "Y2hhdBgHIAEoCzIOLnBpcGVsaW5lLkNoYXRIABIRCgd1c2VyX2lkGID0AyAB",
          "KAMSEwoJdGltZXN0YW1wGIH0AyABKAMSFAoKc2Vzc2lvbl9pZBiC9AMgASgJ",
          "QgkKB3BheWxvYWQiWgoFRXJyb3ISDAoEY29kZRgBIAEoBRIPCgdtZXNzYWdl",
          "GAIgASgJIjIKBENvZGUSFQoRUlVOVElNRV9FWENFUFRJT04QABITCg9JTlZB",
          "TElEX1BBWUxPQUQQASIGCgRWb2lkIhcKBENoYXQSDwoHcGF5bG9hZBgBIAEo",
          "DCpGChBDb25uZWN0aW9uU3RhdHVzEg0KCUNvbm5lY3RlZBAAEhAKDERpc2Nv",
          "bm5lY3RlZBABEhEKDVNlcnZlclJlcGxhY2UQAkJKWiZnaXRodWIuY29tL2xr",
          "d2QvbGt3ZC1wcm90by1nby9waXBlbGluZaoCH0xLV0QuV2ViU2VydmljZS5N",
          "b2RlbHMuUGlwZWxpbmViBnByb3RvMw=="));
    // The type-info array must list messages in the same order as the descriptor, because each
    // class reads its own descriptor as MessageTypes[i]. Envelope's entry names its fields plus
    // the single oneof "Payload", and Error's entry registers its nested Code enum.
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { FeedReflection.Descriptor, SocialeventReflection.Descriptor, PresenceReflection.Descriptor, FriendsReflection.Descriptor, global::Pipeline.SocialgraphReflection.Descriptor, global::Pipeline.GamesReflection.Descriptor, EventReflection.Descriptor, ItemReflection.Descriptor, global::Pipeline.LastseenReflection.Descriptor, RelationReflection.Descriptor, global::Chat.Api.Pub.CommonReflection.Descriptor, global::Chat.Obj.EventReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(new[] {typeof(global::GARRAREX.WebService.Models.Pipeline.ConnectionStatus), }, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::GARRAREX.WebService.Models.Pipeline.Authenticate), global::GARRAREX.WebService.Models.Pipeline.Authenticate.Parser, new[]{ "Token" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GARRAREX.WebService.Models.Pipeline.Envelope), global::GARRAREX.WebService.Models.Pipeline.Envelope.Parser, new[]{ "Id", "Error", "Status", "Void", "SocialEvents", "Presence", "FriendList", "Friend", "SocialGraph", "Event", "Item", "GameRequest", "GameResponse", "Feed", "Relation", "FriendState", "Auth", "LastSeen", "Chat", "UserId", "Timestamp", "SessionId" }, new[]{ "Payload" }, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GARRAREX.WebService.Models.Pipeline.Error), global::GARRAREX.WebService.Models.Pipeline.Error.Parser, new[]{ "Code", "Message" }, null, new[]{ typeof(global::GARRAREX.WebService.Models.Pipeline.Error.Types.Code) }, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GARRAREX.WebService.Models.Pipeline.Void), global::GARRAREX.WebService.Models.Pipeline.Void.Parser, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::GARRAREX.WebService.Models.Pipeline.Chat), global::GARRAREX.WebService.Models.Pipeline.Chat.Parser, new[]{ "Payload" }, null, null, null)
        }));
  }
  #endregion

}
#region Messages
public sealed class Authenticate : pb::IMessage<Authenticate>
{
  /// <summary>
  /// The factory returns a fresh Authenticate for each parse, so parsed messages never share state.
  /// </summary>
  private static readonly pb::MessageParser<Authenticate> _parser = new pb::MessageParser<Authenticate>(() => new Authenticate());

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<Authenticate> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 0 ties this class to the first message in the descriptor, which matches the first
    // type-info entry registered above.
    get { return global::GARRAREX.WebService.Models.Pipeline.ApiReflection.Descriptor.MessageTypes[0]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  /// <summary>Field number for the "token" field.</summary>
  public const int TokenFieldNumber = 1;
  /// <summary>
  /// Starts as "" and never holds null, because the setter rejects null through CheckNotNull.
  /// </summary>
  private string token_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public string Token {
    get { return token_; }
    set {
      token_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public Authenticate() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public Authenticate(Authenticate other) : this() {
    // Strings are immutable, so copying the reference gives a full, independent copy.
    token_ = other.token_;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public Authenticate Clone() {
    return new Authenticate(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as Authenticate);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(Authenticate other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // C# string != compares ordinally, so two tokens count as equal only when they have identical
    // characters.
    if (Token != other.Token) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    int hash = 1;
    // An empty token leaves the hash at 1, which is consistent with Equals treating all
    // empty-token messages as equal.
    if (Token.Length != 0) hash ^= Token.GetHashCode();
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // A default (empty) token writes nothing, so a fresh Authenticate serializes to zero bytes.
    if (Token.Length != 0) {
      // 10 is (field 1 << 3) | wire type 2, the length-delimited string form.
      output.WriteRawTag(10);
      output.WriteString(Token);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (Token.Length != 0) {
      // The 1 counts the single tag byte, and ComputeStringSize adds the length prefix plus the
      // UTF-8 bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Token);
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(Authenticate other) {
    if (other == null) {
      return;
    }
    // An empty token in the other message does not overwrite this one, so merging can never clear
    // a token that is already set.
    if (other.Token.Length != 0) {
      Token = other.Token;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
        default:
          // There is no store for unknown fields, so they are dropped and will be lost if the
          // message is written again.
          input.SkipLastField();
          break;
        case 10: {
          // If tag 10 appears more than once, the last value wins.
          Token = input.ReadString();
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
