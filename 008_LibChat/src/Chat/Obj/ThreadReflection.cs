/*
 * Supplies the reflection descriptor for Thread and its nested types: Spec with its Type enum,
 * EditTimeouts, and External with its nested Members. The static constructor decodes the embedded
 * base64 bytes once. It then binds each described message to its CLR type, parser, property names
 * and oneof names, so that reflection, JSON formatting and descriptor-based field access can find
 * these types. Nothing here reads or writes message data; it only describes the types.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Obj {

  /// <summary>Holder for reflection information generated from chat/obj/thread.proto</summary>
  public static partial class ThreadReflection {
    #region Descriptor
    /// <summary>File descriptor for chat/obj/thread.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Set once by the static constructor and never reassigned afterwards.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this once, before the first use of the class. If decoding or descriptor
    /// building throws here, every later touch of ThreadReflection fails with a
    /// TypeInitializationException rather than retrying.
    /// </summary>
    static ThreadReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChVjaGF0L29iai90aHJlYWQucHJvdG8SCGNoYXQub2JqIvMJCgZUaHJlYWQS",
            "CgoCaWQYASABKAkSIwoEc3BlYxgCIAEoCzIVLmNoYXQub2JqLlRocmVhZC5T",
            "cGVjEhAKCGRhdGFfcHViGAMgASgMEisKCGV4dGVybmFsGAQgASgLMhkuY2hh",
            "dC5vYmouVGhyZWFkLkV4dGVybmFsEhIKCGxhc3RfdHNuGAUgASgESAASFgoI",
            "X2NyZWF0b3IYBiABKAlCAhgBSAESEgoKY29tcGFjdF90bxgHIAEoBBIRCgdt",
            "aW5fdHNuGAggASgESAISMwoKZWRpdF90aW1lcxgQIAEoCzIdLmNoYXQub2Jq",
            "LlRocmVhZC5FZGl0VGltZW91dHNIAxrCBQoEU3BlYxIoCgR0eXBlGAEgASgO",
            "MhouY2hhdC5vYmouVGhyZWFkLlNwZWMuVHlwZRISCghjYXRlZ29yeRgCIAEo",
            "CUgAEhcKDWtlZXBfbWVzc2FnZXMYECABKAhIARITCgluZXdfcG9zdHMYESAB",
            "KAhIAhIVCgtwdWJfY3Vyc29ycxgSIAEoCEgDEhQKCnB1Yl9yb3N0ZXIYEyAB",
            "KAhIBBIQCgZ0eXBpbmcYFCABKAhIBRISCghjYW5fcG9zdBgVIAEoCEgGEhIK",
            "CGNhbl9lZGl0GBYgASgISAcSGAoOY2FuX3N1cHBsZW1lbnQYFyABKAhICBIY",
            "Cg50aHJlYWRfdXBkYXRlcxgYIAEoCEgJEhUKC2pvaW50X293bmVkGBkgASgI",
            "SAoSGAoOc3RyaWN0X2hpc3RvcnkYGiABKAhICxIVCgttYXhfbWVtYmVycxgb",
            "IAEoBUgMIjkKBFR5cGUSCAoETk9ORRAAEgYKAkRNEAESCgoGUFVCTElDEAIS",
            "CQoFR1JPVVAQAxIICgRURVNUEARCEwoRb3B0aW9uYWxfY2F0ZWdvcnlCGAoW",
            "b3B0aW9uYWxfa2VlcF9tZXNzYWdlc0IUChJvcHRpb25hbF9uZXdfcG9zdHNC",
            "FgoUb3B0aW9uYWxfcHViX2N1cnNvcnNCFQoTb3B0aW9uYWxfcHViX3Jvc3Rl",
            "ckIRCg9vcHRpb25hbF90eXBpbmdCEwoRb3B0aW9uYWxfY2FuX3Bvc3RCEwoR",
            "b3B0aW9uYWxfY2FuX2VkaXRCGQoXb3B0aW9uYWxfY2FuX3N1cHBsZW1lbnRC",
            "GQoXb3B0aW9uYWxfdGhyZWFkX3VwZGF0ZXNCFgoUb3B0aW9uYWxfam9pbnRf",
            "b3duZWRCGQoXb3B0aW9uYWxfc3RyaWN0X2hpc3RvcnlCFgoUb3B0aW9uYWxf",
            "bWF4X21lbWJlcnMaWgoMRWRpdFRpbWVvdXRzEhEKB3JlcGxhY2UYASABKARI",
            "ABIQCgZkZWxldGUYAiABKARIAUISChBvcHRpb25hbF9yZXBsYWNlQhEKD29w",
            "dGlvbmFsX2RlbGV0ZRp8CghFeHRlcm5hbBIRCgd0ZXN0X2lkGAEgASgJSAAS",
            "NAoHbWVtYmVycxgCIAEoCzIhLmNoYXQub2JqLlRocmVhZC5FeHRlcm5hbC5N",
            "ZW1iZXJzSAAaGwoHTWVtYmVycxIQCgh1c2VyX2lkcxgBIAMoCUIKCghleHRl",
            "cm5hbEITChFvcHRpb25hbF9sYXN0X3RzbkISChBvcHRpb25hbF9jcmVhdG9y",
            "QhIKEG9wdGlvbmFsX21pbl90c25CFQoTb3B0aW9uYWxfZWRpdF90aW1lc0Io",
            "WiZnaXRodWIuY29tL2xrd2QvbGt3ZC1wcm90by1nby9jaGF0L29iamIGcHJv",
            "dG8z"));
      // The type info tree must line up with the order of messages in the encoded descriptor.
      // Thread is top-level entry 0, and its nested entries are Spec, EditTimeouts and External in
      // that order. Each property-name array follows field order, and each second array names the
      // oneofs. The leading null means the file declares no top-level enums. Spec alone registers
      // an enum, Type. External lists one oneof, External, beside its TestId and Members
      // properties. Members has no oneofs and no nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Thread), global::Chat.Obj.Thread.Parser, new[]{ "Id", "Spec", "DataPub", "External", "LastTsn", "Creator", "CompactTo", "MinTsn", "EditTimes" }, new[]{ "OptionalLastTsn", "OptionalCreator", "OptionalMinTsn", "OptionalEditTimes" }, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Thread.Types.Spec), global::Chat.Obj.Thread.Types.Spec.Parser, new[]{ "Type", "Category", "KeepMessages", "NewPosts", "PubCursors", "PubRoster", "Typing", "CanPost", "CanEdit", "CanSupplement", "ThreadUpdates", "JointOwned", "StrictHistory", "MaxMembers" }, new[]{ "OptionalCategory", "OptionalKeepMessages", "OptionalNewPosts", "OptionalPubCursors", "OptionalPubRoster", "OptionalTyping", "OptionalCanPost", "OptionalCanEdit", "OptionalCanSupplement", "OptionalThreadUpdates", "OptionalJointOwned", "OptionalStrictHistory", "OptionalMaxMembers" }, new[]{ typeof(global::Chat.Obj.Thread.Types.Spec.Types.Type) }, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Thread.Types.EditTimeouts), global::Chat.Obj.Thread.Types.EditTimeouts.Parser, new[]{ "Replace", "Delete" }, new[]{ "OptionalReplace", "OptionalDelete" }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Thread.Types.External), global::Chat.Obj.Thread.Types.External.Parser, new[]{ "TestId", "Members" }, new[]{ "External" }, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.Thread.Types.External.Types.Members), global::Chat.Obj.Thread.Types.External.Types.Members.Parser, new[]{ "UserIds" }, null, null, null)})})
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
