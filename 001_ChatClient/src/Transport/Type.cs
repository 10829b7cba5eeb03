namespace ChatClient.Transport {
  /// <summary>
  /// The kind of a frame: text carries the ping and pong markers, binary the protocol messages.
  /// </summary>
  public enum Type {
    Text,
    Binary
  }
}
