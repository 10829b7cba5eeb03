/*
 * Logger that can attach a named value through AddField and return an IFieldLogger.
 */
namespace ChatClient {
  public interface IFieldLogger : ILogger {
    IFieldLogger AddField(string name, object value);
  }
}
