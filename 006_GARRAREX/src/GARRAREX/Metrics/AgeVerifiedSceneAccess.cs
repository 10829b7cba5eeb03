
/*
 * Builds a core client metric recording whether entry to an age-verified scene was allowed, with
 * the scene path and area id, taken from either an apartment or a space info object.
 */
namespace GARRAREX.Metrics
{
    public class AgeVerifiedSceneAccess : CoreClient
    {
        public const string METRIC_EVENT_NAME = "age_verified_scene_access";

        private string SceneAssetPath;
        private int AreaID;
        private bool EntryAllowed;

        private void SetAreaDetails(string sceneAssetPath, int areaID, bool entryAllowed)
        {
            SceneAssetPath = sceneAssetPath;
            AreaID = areaID;
            EntryAllowed = entryAllowed;
            // A null or empty path is sent as "empty".
            parameters["scene_asset_path"] = string.IsNullOrEmpty(SceneAssetPath) ? "empty" : SceneAssetPath;
            parameters["area_id"] = AreaID;
            parameters["entry_allowed"] = EntryAllowed;
        }

        public AgeVerifiedSceneAccess(Apartment apartment, bool entryAllowed)
            : base(METRIC_EVENT_NAME)
        {
            // The header's scene path is used when header data is present; otherwise the apartment
            // name serves as the path.
            SetAreaDetails(apartment.HeaderData == null ? apartment.ApartmentName : apartment.HeaderData.scenePath, apartment.AreaId, entryAllowed);
        }
        public AgeVerifiedSceneAccess(Assets.Scripts.UI.Data.SpaceInfoDataObject spaceInfo, bool entryAllowed)
            : base(METRIC_EVENT_NAME)
        {
            SetAreaDetails(spaceInfo.ScenePath, spaceInfo.AreaId, entryAllowed);
        }
    }
}
