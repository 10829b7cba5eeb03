/*
 * A post whose Data is parsed on demand as UTF-8 JSON, either from Payload or, when Payload is
 * empty, from the latest Replace update.
 */
namespace LibChat.API
{
    using System;
    using System.Linq;
    using System.Text;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using File = System.IO.File;

    public class PostMessage : Message, Interfaces.IPayloadMessage
    {
        public virtual JObject Data
        {
            get
            {
                // A payload that isn't valid JSON yields null, and Updates is not consulted in
                // that case.
                if (Payload != null && Payload.Length > 0)
                {
                    try
                    {
                        return JObject.Parse(Encoding.UTF8.GetString(Payload));
                    }
                    catch
                    {
                    }
                }
                else if (Updates != null && Updates.Count > 0)
                {
                    var messageUpdate = Updates?.LastOrDefault(x => x.MessageType == MessageType.Replace);
                    if (messageUpdate?.Payload != null && messageUpdate.Payload.Length > 0)
                    {
                        // Copies the replacement into Payload and reads Data again, so later reads
                        // parse it directly.
                        Payload = messageUpdate.Payload;
                        return Data;
                    }
                }

                return null;
            }
            // Assignments are ignored; TemporaryPostMessage overrides Data with a stored value.
            set {}
        }

        public byte[] Payload { get; set; }
    }
}
