/*
 * Builds travel intent metrics that say where the player is travelling from and to.
 * CreateTravelIntentMetric works out the origin from the current game state: either an in-world
 * visit, with its visit id and area id, or a frontend screen. It returns a (sent, intent) pair,
 * where false means no origin was found and the intent is null. CreateQuickJoinTravelIntentMetric
 * wraps it and rewrites the context to include the destination name.
 */
using Cysharp.Text;

namespace GARRAREX.Metrics
{
    public class TravelIntentUtils
    {
        /// <summary>
        /// Member names are sent unchanged as the context string; for example, travel_menu_jobs is
        /// sent as "travel_menu_jobs".
        /// </summary>
        public enum Context
        {
            unknown,
            post_login,
            travel_node,
            travel_menu_social_spots,
            travel_menu_jobs,
            travel_menu_games,
            travel_menu_my_apartments,
            travel_menu_friends_apartments,
            travel_menu_vip,
            travel_menu_search_apartments,
            travel_menu_open_apartments,
            news_feed,
            deep_link,
            sidebar_exitscene,
            on_demand_iap,
            friend_join,
            friend_invite,
            rejoin,
            kicked,
            profile_stream,
            apartment_preview,
            quick_join,
            gated_space,
            scene_load_failed
        }
        public enum LocationType
        {
            frontend,
            visit_id
        }

        /// <summary>
        /// Shared static value; null means no context is recorded, which is also what
        /// ResetCurrentContext restores.
        /// </summary>
        public static Context? CurrentContext = null;

        public static void ResetCurrentContext()
        {
            CurrentContext = null;
        }

        public static (bool travelIntentSent, TravelIntent travelIntent) CreateQuickJoinTravelIntentMetric(string destinationAreaName)
        {
            (bool travelIntentSent, TravelIntent travelIntent) = TravelIntentUtils.CreateTravelIntentMetric(TravelIntentUtils.LocationType.visit_id, null, Context.quick_join);
            // travelIntent is null when creation failed, so the context is rewritten only on
            // success. For example, "Plaza" gives "quick_join_Plaza".
            if (travelIntentSent)
            {
                travelIntent.SetContext(ZString.Format("quick_join_{0}", destinationAreaName));
            }
            return (travelIntentSent, travelIntent);
        }

        public static (bool travelIntentSent, TravelIntent travelIntent) CreateTravelIntentMetric(LocationType destinationLocationType, string destinationAreaId = null, Context context = Context.unknown)
        {
            string originLocationType = null;
            string originLocation = null;
            string originAreaId = null;
            TravelIntent travelIntent;

            // With no game state, the origin is treated as a visit. Its location is the
            // psv.room_visit_uuid user variable, with "loading_screen" passed as the third
            // argument while the loading panel is active.
            if (Services.GameStateManager.HasNoState())
            {
                bool isCurrentlyLoading = Services.UIManager.IsActive<GARRAREX.UI.Panels.Panel_LoadingScreen>();
                originLocationType = LocationType.visit_id.ToString();
                originLocation = Services.LifeClient.GetUserVar(Services.User.SouqaID, "psv.room_visit_uuid", isCurrentlyLoading ? "loading_screen" : string.Empty);
                originAreaId = Services.Apartment.AreaId.ToString();
            }
            else
            {
                originLocationType = LocationType.frontend.ToString();
                originLocation = ClientNavigationUtils.CurrentSource.ToString();
            }
            // An empty origin aborts with (false, null) after a debug assertion. For example, a
            // missing visit uuid outside the loading screen ends here.
            if (string.IsNullOrEmpty(originLocation))
            {
                DebugAssert.Message("TravelIntentUtils.CreateTravelIntentMetric: currentLocation is null or empty, cannot send travel intent metric");
                return (false, null);
            }

            travelIntent = new TravelIntent(originLocationType, destinationLocationType.ToString(), originLocation);
            // Area ids are set only when known. The frontend branch never sets the current area
            // id.
            if (destinationAreaId != null)
            {
                travelIntent.SetDestinationAreaId(destinationAreaId);
            }
            if (originAreaId != null)
            {
                travelIntent.SetCurrentAreaId(originAreaId);
            }
            travelIntent.SetContext(context.ToString());
            return (true, travelIntent);
        }
    }
}
