/*
 * Maps an error response's JSON keys error_type, error_description and error_data onto fields
 * through JsonFx JsonName attributes.
 */
using JsonFx.Json;
using UnityEngine;

namespace GARRAREX.Data.Analytics.Performance
{
    //API responses from Data Ingestion Server
    public class ClientPerfRespose
    {
        [JsonName("error_type")] public string m_ErrorType;
        [JsonName("error_description")] public string m_ErrorDescription;
        [JsonName("error_data")] public ClientPerfErrorData m_ErrorData;
    }
}
