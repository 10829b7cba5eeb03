/*
 * Builds a "login_new_tutorials" event with content, action and a scene_asset_path worked out when
 * the event is constructed.
 */
namespace GARRAREX.Metrics
{
    public class LoginNewTutorials : MetricEventContainer
    {
        // === VARIABLES ====================================================
        static string GetApartmentName()
        {
            // The Frontend app state wins over the apartment lookup. If the apartment service is
            // also absent, or the apartment name is null, the value is "Unknown".
            if (Services.Ref.Main.Exists && Services.Main.AppState == Main.eAppState.Frontend)
            {
                return "Frontend";
            }

            if (Services.Ref.Apartment.Exists)
            {
                return Services.Apartment.ApartmentName ?? "Unknown";
            }

            return "Unknown";
        }

        void SetSceneAssetPath()
        {
            parameters["scene_asset_path"] = GetApartmentName();
        }
	
        void SetContent(string value) { parameters["content"] = value; }
        void SetAction(string value) { parameters["action"] = value; }

        public LoginNewTutorials(string content, string action) : base("login_new_tutorials")
        {
            SetSceneAssetPath();
            SetContent(content);
            SetAction(action);
        }
    }
}
