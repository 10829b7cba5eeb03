/*
 * A PostMessage whose Data is stored directly, plus a TimedOut flag.
 */
namespace LibChat.API
{
    using Newtonsoft.Json.Linq;

    using File = System.IO.File;

    public class TemporaryPostMessage : PostMessage
    {
        public override JObject Data { get; set; }

        public bool TimedOut { get; set; }
    }
}
