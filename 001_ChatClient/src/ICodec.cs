/*
 * Contract converting raw bytes to a Protocol.Message and back again.
 */
using ChatClient.Protocol;

namespace ChatClient {
  public interface ICodec {
    Protocol.Message Decode(byte[] buffer);
    byte[] Encode(Protocol.Message command);
  }
}
