/*
 * Builds the reflection descriptor for the Chat.Api.Error enum once and caches it, so that
 * serializers and JSON formatting can map its values to names and numbers. The static constructor
 * turns an embedded base64 blob into descriptor bytes, and Descriptor then hands back the cached
 * result.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Chat.Api {

  /// <summary>Holder for reflection information generated from chat/api/error.proto</summary>
  public static partial class ErrorReflection {
    #region Descriptor
    /// <summary>File descriptor for chat/api/error.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only by the static constructor, which the runtime finishes before any read of
    /// Descriptor can return.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static ErrorReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChRjaGF0L2FwaS9lcnJvci5wcm90bxIIY2hhdC5hcGkqmAEKBUVycm9yEggK",
            "BE5PTkUQABIJCgVFUlJPUhABEg4KCkJBRFJFUVVFU1QQAhIRCg1OT1RBVVRI",
            "T1JJU0VEEAMSDAoITk9URk9VTkQQBBIQCgxOT1RTVVBQT1JURUQQBRIKCgZF",
            "WElTVFMQBhIPCgtNQUlOVEVOQU5DRRAHEgwKCFRSWUFHQUlOEAgSDAoIRkxP",
            "T0RJTkcQCUIuWixnaXRodWIuY29tL2xrd2QvbGt3ZC1wcm90by1nby9jaGF0",
            "L2FwaS9lcnJvcmIGcHJvdG8z"));
      // No dependency files are passed, so the encoded bytes must stand on their own. The type
      // info lists Error as the only enum and passes null for messages.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::Chat.Api.Error), }, null));
    }
    #endregion

  }
}

#endregion Designer generated code
