namespace LibChat.API.Interfaces
{
    /// <summary>
    /// A message that carries a payload (JSON as UTF-8 bytes) which updates can replace or clear.
    /// </summary>
    public interface IPayloadMessage
    {
        byte[] Payload { get; set; }
    }
}
