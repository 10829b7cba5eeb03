/*
 * Protocol route strings: five cmd/ commands plus msg/events and ctrl/events. Being const, their
 * values are copied into callers, so any change needs those callers recompiled.
 */
namespace ChatClient.Protocol {
  /// <summary>RPC route identifiers.</summary>
  public sealed partial class Routes {
    public const string RouteAuth = "cmd/auth";
    public const string RouteSendMessages = "cmd/send_messages";
    public const string RouteGetEvents = "cmd/get_events";
    public const string RouteSubscribe = "cmd/subscribe";
    public const string RouteUnsubscribe = "cmd/unsubscribe";
    public const string MsgEvents = "msg/events";
    public const string CtrlEvents = "ctrl/events";
  }
}
