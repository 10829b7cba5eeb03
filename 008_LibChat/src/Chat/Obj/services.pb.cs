/*
 * ServiceReflection builds and exposes the schema for the ExternalSession message, a message with
 * UserId and SessionId properties, for use by reflection and descriptor-based features.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Obj {

  /// <summary>Holder for reflection information generated from chat/obj/service.proto</summary>
  public static class ServiceReflection {

    #region Descriptor
    /// <summary>File descriptor for chat/obj/service.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The static constructor runs once, before Descriptor is first read, and decodes the
    /// serialized descriptor bytes from Base64.
    /// </summary>
    static ServiceReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChZjaGF0L29iai9zZXJ2aWNlLnByb3RvEghjaGF0Lm9iaiI2Cg9FeHRlcm5h",
            "bFNlc3Npb24SDwoHdXNlcl9pZBgBIAEoCRISCgpzZXNzaW9uX2lkGAIgASgJ",
            "QihaJmdpdGh1Yi5jb20vbGt3ZC9sa3dkLXByb3RvLWdvL2NoYXQvb2JqYgZw",
            "cm90bzM="));
      // The file declares no dependencies; ExternalSession is registered with its parser and the
      // property names UserId and SessionId, with no oneofs or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Chat.Obj.ExternalSession), global::Chat.Obj.ExternalSession.Parser, new[]{ "UserId", "SessionId" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
