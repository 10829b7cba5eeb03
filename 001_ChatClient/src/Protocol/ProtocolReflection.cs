#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ChatClient.Protocol {
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public static partial class ProtocolReflection {

    #region Descriptor
    /// <summary>
    /// Read-only access to the shared file descriptor. Once the static constructor has completed,
    /// this is never null. Each message class's Descriptor getter calls it and indexes
    /// MessageTypes, for example TextMessage at 4.
    /// </summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor in this file. Message classes pick their
    /// MessageDescriptor from it by position, so TextMessage reads entry 4 and
    /// TextMessageChainEvent entry 16. Those positions match their places in the CLR type list
    /// passed to FromGeneratedCode below.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// Runs once, before the first use of any static member, and the runtime serializes it across
    /// threads, so no locking is needed here. If decoding or building throws, the exception
    /// surfaces as a TypeInitializationException. Every later use of ProtocolReflection then fails
    /// as well, and so does every message Descriptor getter that goes through it.
    /// </summary>
    static ProtocolReflection() {
      // The chunks are joined with string.Concat and turned from Base64 into the serialized schema
      // bytes that FromGeneratedCode parses. Convert.FromBase64String throws FormatException on
      // malformed input, and that would fail type initialization. The schema's messages, fields
      // and enums must stay in step with the CLR type list below. Changing one without the other
      // breaks the binding between descriptors and classes.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "Cg5wcm90b2NvbC5wcm90bxoZZ29vZ2xlL3Byb3RvYnVmL2FueS5wcm90byK8",
            "AQoHTWVzc2FnZRIPCgd2ZXJzaW9uGAEgASgFEhIKCnJlcXVlc3RfaWQYAiAB",
            "KAMSDQoFcm91dGUYAyABKAkSJgoHaGVhZGVycxgEIAMoCzIVLk1lc3NhZ2Uu",
            "SGVhZGVyc0VudHJ5EiUKB3BheWxvYWQYBSABKAsyFC5nb29nbGUucHJvdG9i",
            "dWYuQW55Gi4KDEhlYWRlcnNFbnRyeRILCgNrZXkYASABKAkSDQoFdmFsdWUY",
            "AiABKAk6AjgBIiQKCENtZEVycm9yEhgKBGNvZGUYASABKA4yCi5FcnJvckNv",
            "ZGUiGgoJQ21kQXV0aEluEg0KBXRva2VuGAEgASgJImAKCkNtZEF1dGhPdXQS",
            "DwoHdXNlcl9pZBgBIAEoCRIQCgh1c2VybmFtZRgCIAEoCRIbChN2ZXJpZmlj",
            "YXRpb25fc3RhdHVzGAMgASgFEhIKCmV4cGlyZXNfYXQYBCABKAMiMgoLVGV4",
            "dE1lc3NhZ2USEgoKbWVzc2FnZV9pZBgBIAEoCRIPCgdtZXNzYWdlGAIgASgJ",
            "IlcKF01lc3NhZ2VQcm9jZXNzaW5nUmVzdWx0EhIKCm1lc3NhZ2VfaWQYASAB",
            "KAkSKAoGc3RhdHVzGAIgASgOMhguTWVzc2FnZVByb2Nlc3NpbmdTdGF0dXMi",
            "TgoQQ21kU2VuZE1lc3NhZ2VJbhISCgpjaGFubmVsX2lkGAEgASgJEiYKCG1l",
            "c3NhZ2VzGAIgAygLMhQuZ29vZ2xlLnByb3RvYnVmLkFueSJSChFDbWRTZW5k",
            "TWVzc2FnZU91dBISCgpjaGFubmVsX2lkGAEgASgJEikKB3Jlc3VsdHMYAiAD",
            "KAsyGC5NZXNzYWdlUHJvY2Vzc2luZ1Jlc3VsdCIkCg5DbWRTdWJzY3JpYmVJ",
            "bhISCgpjaGFubmVsX2lkGAEgASgJImgKD0NtZFN1YnNjcmliZU91dBISCgpj",
            "aGFubmVsX2lkGAEgASgJEhQKDGNoYW5uZWxfbmFtZRgCIAEoCRIUCgxhZ2Vf",
            "dmVyaWZpZWQYAyABKAgSFQoNbGFzdF9ldmVudF9pZBgEIAEoCSImChBDbWRV",
            "bnN1YnNjcmliZUluEhIKCmNoYW5uZWxfaWQYASABKAkiJwoRQ21kVW5zdWJz",
            "Y3JpYmVPdXQSEgoKY2hhbm5lbF9pZBgBIAEoCSJTCg5DbWRHZXRFdmVudHNJ",
            "bhISCgpjaGFubmVsX2lkGAEgASgJEg8KB2Zyb21faWQYAiABKAkSDQoFdG9f",
            "aWQYAyABKAkSDQoFbGltaXQYBCABKAUiIAoPQ21kR2V0RXZlbnRzT3V0Eg0K",
            "BWNvdW50GAEgASgFImMKCkNoYWluRXZlbnQSCgoCaWQYASABKAkSEQoJcGFy",
            "ZW50X2lkGAIgASgJEhIKCm1lc3NhZ2VfaWQYAyABKAkSDwoHdXNlcl9pZBgE",
            "IAEoCRIRCgl0aW1lc3RhbXAYBSABKAMiSwoPTXNnUGF5bG9hZEV2ZW50EhIK",
            "CmNoYW5uZWxfaWQYASABKAkSJAoGZXZlbnRzGAIgAygLMhQuZ29vZ2xlLnBy",
            "b3RvYnVmLkFueSJUChVUZXh0TWVzc2FnZUNoYWluRXZlbnQSGQoEcm9vdBgB",
            "IAEoCzILLkNoYWluRXZlbnQSDwoHbWVzc2FnZRgCIAEoCRIPCgdkZWxldGVk",
            "GAMgASgIIlUKE0NoYWluRXZlbnRDb250YWluZXISGQoEcm9vdBgBIAEoCzIL",
            "LkNoYWluRXZlbnQSIwoFZXZlbnQYAiABKAsyFC5nb29nbGUucHJvdG9idWYu",
            "QW55Ii4KGERlbGV0ZWRNZXNzYWdlQ2hhaW5FdmVudBISCgptZXNzYWdlX2lk",
            "GAIgASgJIlEKFk1zZ0NoYW5uZWxVbnN1YnNjcmliZWQSEgoKY2hhbm5lbF9p",
            "ZBgBIAEoCRIjCgZyZWFzb24YAiABKA4yEy5VbnN1YnNjcmliZWRSZWFzb24q",
            "2AMKCUVycm9yQ29kZRIYChRFUlJPUl9DT0RFX1VOREVGSU5FRBAAEh0KGUVS",
            "Uk9SX0NPREVfQlJPS0VOX0NPTU1BTkQQARIeChpFUlJPUl9DT0RFX1VOS05P",
            "V05fQ09NTUFORBACEh0KGUVSUk9SX0NPREVfQ09NTUFORF9GQUlMRUQQAxIj",
            "Ch9FUlJPUl9DT0RFX0FVVEhPUklaQVRJT05fRkFJTEVEEAQSHQoZRVJST1Jf",
            "Q09ERV9OT1RfQVVUSE9SSVpFRBAFEiMKH0VSUk9SX0NPREVfTk9UX0FfQ0hB",
            "Tk5FTF9NRU1CRVIQBhIqCiZFUlJPUl9DT0RFX0ZPUl9BR0VfVkVSSUZJRURf",
            "VVNFUlNfT05MWRAHEiAKHEVSUk9SX0NPREVfQ0hBTk5FTF9OT1RfRk9VTkQQ",
            "CBIdChlFUlJPUl9DT0RFX05PVF9TVUJTQ1JJQkVEEAkSHgoaRVJST1JfQ09E",
            "RV9DT01NQU5EX1RJTUVPVVQQChIfChtFUlJPUl9DT0RFX0NPTU1BTkRfRkxP",
            "T0RJTkcQCxIeChpFUlJPUl9DT0RFX05PX0VWRU5UU19GT1VORBAMEhwKGEVS",
            "Uk9SX0NPREVfREFUQV9DT05GTElDVBANKn8KF01lc3NhZ2VQcm9jZXNzaW5n",
            "U3RhdHVzEh4KGlBST0NFU1NJTkdfU1RBVFVTX0FDQ0VQVEVEEAASIgoeUFJP",
            "Q0VTU0lOR19TVEFUVVNfRklMVEVSRURfT1VUEAESIAocUFJPQ0VTU0lOR19T",
            "VEFUVVNfRFVQTElDQVRFRBACKqICChJVbnN1YnNjcmliZWRSZWFzb24SHgoa",
            "VU5TVUJTQ1JJQkVfUkVBU09OX1VOS05PV04QABIjCh9VTlNVQlNDUklCRV9S",
            "RUFTT05fTk9UX0FfTUVNQkVSEAESIwofVU5TVUJTQ1JJQkVfUkVBU09OX0FH",
            "RV9WRVJJRklFRBACEigKJFVOU1VCU0NSSUJFX1JFQVNPTl9DSEFOTkVMX05P",
            "VF9GT1VORBADEikKJVVOU1VCU0NSSUJFX1JFQVNPTl9NQU5VQUxfVU5TVUJT",
            "Q1JJQkUQBBIoCiRVTlNVQlNDUklCRV9SRUFTT05fQ09OTkVDVElPTl9DTE9T",
            "RUQQBRIjCh9VTlNVQlNDUklCRV9SRUFTT05fVU5BVVRIT1JJWkVEEAZCIloK",
            "Li9wcm90b2NvbKoCE0NoYXRDbGllbnQuUHJvdG9jb2xiBnByb3RvMw=="));
      // Builds the descriptor from the bytes with the Any descriptor as its only dependency. It
      // then binds CLR types: first three enums (ErrorCode, MessageProcessingStatus,
      // UnsubscribedReason), then twenty message classes, each with its parser and property names
      // listed in field order. Only Message carries a nested-type list, and it holds a single null
      // because that nested type has no CLR class. A class's position in this list is its
      // MessageTypes index, so reordering entries would hand message classes the wrong
      // descriptors.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Google.Protobuf.WellKnownTypes.AnyReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::ChatClient.Protocol.ErrorCode), typeof(global::ChatClient.Protocol.MessageProcessingStatus), typeof(global::ChatClient.Protocol.UnsubscribedReason), }, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.Message), global::ChatClient.Protocol.Message.Parser, new[]{ "Version", "RequestId", "Route", "Headers", "Payload" }, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdError), global::ChatClient.Protocol.CmdError.Parser, new[]{ "Code" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdAuthIn), global::ChatClient.Protocol.CmdAuthIn.Parser, new[]{ "Token" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdAuthOut), global::ChatClient.Protocol.CmdAuthOut.Parser, new[]{ "UserId", "Username", "VerificationStatus", "ExpiresAt" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.TextMessage), global::ChatClient.Protocol.TextMessage.Parser, new[]{ "MessageId", "Message" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.MessageProcessingResult), global::ChatClient.Protocol.MessageProcessingResult.Parser, new[]{ "MessageId", "Status" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdSendMessageIn), global::ChatClient.Protocol.CmdSendMessageIn.Parser, new[]{ "ChannelId", "Messages" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdSendMessageOut), global::ChatClient.Protocol.CmdSendMessageOut.Parser, new[]{ "ChannelId", "Results" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdSubscribeIn), global::ChatClient.Protocol.CmdSubscribeIn.Parser, new[]{ "ChannelId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdSubscribeOut), global::ChatClient.Protocol.CmdSubscribeOut.Parser, new[]{ "ChannelId", "ChannelName", "AgeVerified", "LastEventId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdUnsubscribeIn), global::ChatClient.Protocol.CmdUnsubscribeIn.Parser, new[]{ "ChannelId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdUnsubscribeOut), global::ChatClient.Protocol.CmdUnsubscribeOut.Parser, new[]{ "ChannelId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdGetEventsIn), global::ChatClient.Protocol.CmdGetEventsIn.Parser, new[]{ "ChannelId", "FromId", "ToId", "Limit" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.CmdGetEventsOut), global::ChatClient.Protocol.CmdGetEventsOut.Parser, new[]{ "Count" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.ChainEvent), global::ChatClient.Protocol.ChainEvent.Parser, new[]{ "Id", "ParentId", "MessageId", "UserId", "Timestamp" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.MsgPayloadEvent), global::ChatClient.Protocol.MsgPayloadEvent.Parser, new[]{ "ChannelId", "Events" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.TextMessageChainEvent), global::ChatClient.Protocol.TextMessageChainEvent.Parser, new[]{ "Root", "Message", "Deleted" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.ChainEventContainer), global::ChatClient.Protocol.ChainEventContainer.Parser, new[]{ "Root", "Event" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.DeletedMessageChainEvent), global::ChatClient.Protocol.DeletedMessageChainEvent.Parser, new[]{ "MessageId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::ChatClient.Protocol.MsgChannelUnsubscribed), global::ChatClient.Protocol.MsgChannelUnsubscribed.Parser, new[]{ "ChannelId", "Reason" }, null, null, null)
          }));
    }
    #endregion
  }
}

#endregion Designer generated code
