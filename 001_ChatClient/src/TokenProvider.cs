namespace ChatClient {
  /// <summary>
  /// Returns a string token on each call.
  /// </summary>
  public delegate string TokenProvider();
}
