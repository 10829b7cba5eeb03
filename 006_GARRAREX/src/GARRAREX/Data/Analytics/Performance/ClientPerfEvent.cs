/*
 * Builds one performance event with a fresh GUID as its id, a required non-empty type and a
 * parameter dictionary, serialized under the JsonFx names id, type and data.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.Data.Analytics.Performance
{
    public class ClientPerfEvent
    {
        public static readonly DateTime StartTime = new DateTime(1970, 1, 1);

        [JsonName("id")]
        public string m_Id;
        [JsonName("type")]
        public string m_Type;
        [JsonName("data")]
        public Dictionary<string, object> m_Data;

        public ClientPerfEvent(string category)
        {
            m_Id = System.Guid.NewGuid().ToString();
            m_Type = category;
            m_Data = new Dictionary<string, object>();

            // A null or empty category throws ArgumentException after the id and dictionary are
            // already set.
            if (string.IsNullOrEmpty(m_Type))
            {
                throw new ArgumentException("Name cannot be null/empty");
            }
        }

        public void AddParameter(string id, object value)
        {
            // First value wins: adding an id that is already present is silently ignored rather
            // than overwriting or throwing.
            if (!m_Data.ContainsKey(id))
            {
                m_Data.Add(id, value);
            }
        }
    }
}
