// Stand-in for the game's metrics service, its telemetry channel (006_GARRAREX's WebServices.SubmitTelemetry, which the
// telemetry system's warehouse reporter calls): it keeps each batch of metrics it is sent, in the order they came.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public partial class GameWebModule
    {
        private readonly List<JsonObject> m_Telemetry = new List<JsonObject>();

        /// <summary>The telemetry batches kept so far ({"data": [{type, measure, payload}, …]} each), oldest first.</summary>
        public List<JsonObject> Telemetry
        {
            get
            {
                lock (m_Telemetry)
                {
                    return new List<JsonObject>(m_Telemetry);
                }
            }
        }

        /// <summary>Keeps the batch the game sends (metrics/1/telemetry/1/submit).</summary>
        private GameReply KeepTelemetry(GameCall call)
        {
            lock (m_Telemetry)
            {
                m_Telemetry.Add((JsonObject)call.Body.DeepClone());
            }
            return GameReply.Ok();
        }
    }
}
