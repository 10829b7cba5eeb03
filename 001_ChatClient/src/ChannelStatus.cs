namespace ChatClient {
  /// <summary>
  /// The first member is the default value, so default(ChannelStatus) is Subscribing.
  /// </summary>
  public enum ChannelStatus {
    Subscribing,
    Subscribed,
    Unsubscribed,

    /// <summary>The name the game reads for Subscribing.</summary>
    Connecting = Subscribing,
    /// <summary>The name the game reads for Subscribed.</summary>
    Connected = Subscribed,
    /// <summary>The name the game reads for Subscribed, once the channel is joined.</summary>
    Joined = Subscribed,
    /// <summary>The name the game reads for Unsubscribed.</summary>
    Shutdown = Unsubscribed
  }
}
