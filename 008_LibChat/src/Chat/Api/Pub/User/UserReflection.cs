/*
 * Holds the reflection descriptor for the public user API protobuf file and builds it once in a
 * static constructor. The descriptor's serialized bytes are decoded and linked to two dependency
 * descriptors and to a tree that maps each message to its CLR type, parser and property names.
 * Message classes in this namespace reach this descriptor when they need their own metadata.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Api.Pub.User {

  /// <summary>Holder for reflection information generated from chat/api/pub/user.proto</summary>
  public static class UserReflection {
    #region Descriptor
    /// <summary>File descriptor for chat/api/pub/user.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor, which the runtime runs once before the first
    /// access, so Descriptor never returns an unset value.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static UserReflection() {
      // The serialized file descriptor is split into base64 pieces, joined with string.Concat and
      // decoded back into the original bytes.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChdjaGF0L2FwaS9wdWIvdXNlci5wcm90bxIRY2hhdC5hcGkucHViLnVzZXIa",
            "E2NoYXQvb2JqL3VzZXIucHJvdG8aFGNoYXQvYXBpL2Vycm9yLnByb3RvIgkK",
            "B0dldF9SZXEiKAoIR2V0X1Jlc3ASHAoEdXNlchgBIAEoCzIOLmNoYXQub2Jq",
            "LlVzZXIiOwoLUmVzb2x2ZV9SZXESEAoIdXNlcl9pZHMYAyADKAkSFAoIX3Vz",
            "ZXJfaWQYASABKAlCAhgBSgQIAhADIuQCCgxSZXNvbHZlX1Jlc3ASNwoHcmVz",
            "dWx0cxgDIAMoCzImLmNoYXQuYXBpLnB1Yi51c2VyLlJlc29sdmVfUmVzcC5S",
            "ZXN1bHQSFAoIX3VzZXJfaWQYASABKAlCAhgBEi4KCV9leHRlcm5hbBgCIAEo",
            "CzIXLmNoYXQub2JqLlVzZXIuRXh0ZXJuYWxCAhgBGtQBCgZSZXN1bHQSRwoK",
            "cmVzb2x1dGlvbhgBIAEoCzIxLmNoYXQuYXBpLnB1Yi51c2VyLlJlc29sdmVf",
            "UmVzcC5SZXN1bHQuUmVzb2x1dGlvbkgAEiAKBWVycm9yGAIgASgOMg8uY2hh",
            "dC5hcGkuRXJyb3JIABpICgpSZXNvbHV0aW9uEg8KB3VzZXJfaWQYASABKAkS",
            "KQoIZXh0ZXJuYWwYAiABKAsyFy5jaGF0Lm9iai5Vc2VyLkV4dGVybmFsQhUK",
            "E3Jlc29sdXRpb25fb3JfZXJyb3IiNQoIRGF0YV9SZXESEwoJZGF0YV9wcml2",
            "GAEgASgMSABCFAoSb3B0aW9uYWxfZGF0YV9wcml2Ih4KCURhdGFfUmVzcBIR",
            "CglkYXRhX3ByaXYYASABKAwiGwoLU2V0TGFuZ19SZXESDAoEbGFuZxgBIAEo",
            "DCIOCgxTZXRMYW5nX1Jlc3BCMVovZ2l0aHViLmNvbS9sa3dkL2xrd2QtcHJv",
            "dG8tZ28vY2hhdC9hcGkvcHViL3VzZXJiBnByb3RvMw=="));
      // Reading the two dependency Descriptor properties triggers their own initialization first,
      // so those types are resolved before this file is linked. The eight top-level entries must
      // follow the message order in the decoded bytes, because positional MessageTypes lookups
      // depend on it. Each entry lists its property names, its oneof names and any nested types.
      // Get_Req and SetLang_Resp pass null for the property names because they have no fields.
      // Data_Req names the oneof OptionalDataPriv, and Resolve_Resp nests Result, which holds the
      // oneof ResolutionOrError and, nested inside it, Resolution.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Chat.Obj.UserReflection.Descriptor, global::Chat.Api.ErrorReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.Get_Req), global::Chat.Api.Pub.User.Get_Req.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.Get_Resp), global::Chat.Api.Pub.User.Get_Resp.Parser, new[]{ "User" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.Resolve_Req), global::Chat.Api.Pub.User.Resolve_Req.Parser, new[]{ "UserIds", "UserId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.Resolve_Resp), global::Chat.Api.Pub.User.Resolve_Resp.Parser, new[]{ "Results", "UserId", "External" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.Resolve_Resp.Types.Result), global::Chat.Api.Pub.User.Resolve_Resp.Types.Result.Parser, new[]{ "Resolution", "Error" }, new[]{ "ResolutionOrError" }, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.Resolve_Resp.Types.Result.Types.Resolution), global::Chat.Api.Pub.User.Resolve_Resp.Types.Result.Types.Resolution.Parser, new[]{ "UserId", "External" }, null, null, null)}) }),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.Data_Req), global::Chat.Api.Pub.User.Data_Req.Parser, new[]{ "DataPriv" }, new[]{ "OptionalDataPriv" }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.Data_Resp), global::Chat.Api.Pub.User.Data_Resp.Parser, new[]{ "DataPriv" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.SetLang_Req), global::Chat.Api.Pub.User.SetLang_Req.Parser, new[]{ "Lang" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Api.Pub.User.SetLang_Resp), global::Chat.Api.Pub.User.SetLang_Resp.Parser, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
