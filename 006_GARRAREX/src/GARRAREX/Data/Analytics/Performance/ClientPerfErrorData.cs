/*
 * JSON payload naming failed message ids and unrecoverable errors, serialized under the JsonFx
 * names shown.
 */
using System.Collections.Generic;
using JsonFx.Json;

namespace GARRAREX.Data.Analytics.Performance
{
    public class ClientPerfErrorData
    {
        [JsonName("failed_message_ids")]
        public List<string> m_FailedIds;

        [JsonName("unrecoverable_errors")]
        public Dictionary<string, object> m_Errors;
    }
}
