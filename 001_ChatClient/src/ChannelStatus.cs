namespace ChatClient {
  /// <summary>
  /// The first member is the default value, so default(ChannelStatus) is Subscribing.
  /// </summary>
  public enum ChannelStatus {
    Subscribing,
    Subscribed,
    Unsubscribed
  }
}
