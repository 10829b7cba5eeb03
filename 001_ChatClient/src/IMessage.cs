/*
 * Contract for a message with a string ID; IChannel.SendMessagesAsync takes arrays of these.
 */
namespace ChatClient {
  public interface IMessage {
    string ID { get; }
  }
}
