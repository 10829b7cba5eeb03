/*
 * Builds, once per process, the protobuf file descriptor that Friend and FriendList return from
 * their Descriptor properties for reflection and JSON formatting. The static constructor decodes
 * an embedded base64 descriptor and declares no dependencies on other descriptor files. It then
 * binds the two message classes to that descriptor's messages with their property names and
 * Friend's nested RelationshipStatus enum.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

namespace GARRAREX.WebService.Models.Pipeline {

  public static class FriendsReflection {
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this before Descriptor is first read, so callers never see the field still
    /// null.
    /// </summary>
    static FriendsReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChZwaXBlbGluZS9mcmllbmRzLnByb3RvEghwaXBlbGluZSKyAQoGRnJpZW5k",
            "EhEKCWZyaWVuZF9pZBgBIAEoAxIzCgZzdGF0dXMYAiABKA4yIy5waXBlbGlu",
            "ZS5GcmllbmQuUmVsYXRpb25zaGlwU3RhdHVzImAKElJlbGF0aW9uc2hpcFN0",
            "YXR1cxIICgRub25lEAASCgoGZnJpZW5kEAESCwoHcmVxdWVzdBACEgsKB3Bl",
            "bmRpbmcQAxILCgdibG9ja2VkEAQSDQoJYmxvY2tlZG1lEAUiLwoKRnJpZW5k",
            "TGlzdBIhCgdmcmllbmRzGAEgAygLMhAucGlwZWxpbmUuRnJpZW5kQkpaJmdp",
            "dGh1Yi5jb20vbGt3ZC9sa3dkLXByb3RvLWdvL3BpcGVsaW5lqgIfTEtXRC5X",
            "ZWJTZXJ2aWNlLk1vZGVscy5QaXBlbGluZWIGcHJvdG8z"));
      // The type entries must follow the order of messages in the descriptor, because classes
      // fetch their message by position. FriendList, for example, uses MessageTypes[1].
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::GARRAREX.WebService.Models.Pipeline.Friend), global::GARRAREX.WebService.Models.Pipeline.Friend.Parser, new[]{ "FriendId", "Status" }, null, new[]{ typeof(global::GARRAREX.WebService.Models.Pipeline.Friend.Types.RelationshipStatus) }, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::GARRAREX.WebService.Models.Pipeline.FriendList), global::GARRAREX.WebService.Models.Pipeline.FriendList.Parser, new[]{ "Friends" }, null, null, null)
          }));
    }

  }
}

#endregion Designer generated code
