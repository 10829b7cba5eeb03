/*
 * Decides what a heartbeat should report and builds it: inside a scene it reports the room visit
 * id user variable, otherwise the current navigation source. It returns a success flag paired with
 * the metric, or false and null when there is no location.
 */
using Cysharp.Text;

namespace GARRAREX.Metrics
{
    using System;

    public class ClientHeartbeatUtils
    {
        #region Properties

        private static bool IsInScene
        {
            get
            {
                // Having no game state is treated as being in a scene.
                return Services.GameStateManager.HasNoState();
            }
        }

        #endregion
        
        #region MetricCreation

        public static ValueTuple<bool, ClientHeartbeat> CreateClientHeartbeatMetric()
        {
            string locationType = null;
            string location = null;

            if (IsInScene)
            {
                locationType = "visit_id";
                location = Services.LifeClient.GetUserVar(Services.User.SouqaID, "psv.room_visit_uuid", string.Empty);
            }
            else
            {
                locationType = "frontend";
                location = ClientNavigationUtils.CurrentSource.ToString();
            }

            // An enum's ToString is never empty, so in practice only a missing or empty visit id
            // stops the heartbeat.
            if (string.IsNullOrEmpty(location))
            {
                LogService.Log("Location is null");
                return new ValueTuple<bool, ClientHeartbeat>(false, null);
            }

            ClientHeartbeat metric = new ClientHeartbeat(locationType, location);

            LogService.Log(ZString.Format("LocationType:{0} Location:{1}", locationType, location));

            return new ValueTuple<bool, ClientHeartbeat>(true, metric);
        }

        #endregion
    }
}
