/*
 * Four connection states; Disconnected, value zero, is the default of an unset field.
 */
namespace ChatClient {
  public enum ConnectionStatus {
    Disconnected,
    Connected,
    Stopped,
    Connecting
  }
}
