namespace ChatClient {
  /// <summary>
  /// Produces request ids as long values.
  /// </summary>
  public delegate long ReqIDGen();
}
