
/*
 * Builds a core client metric for the age verification prompt, recording the scene and area it was
 * shown for and the route by which the scene was entered. Either constructor fills these details;
 * the action key is present only after SetAction is chained.
 */
namespace GARRAREX.Metrics
{
    public class AgeVerificationPrompt : CoreClient
    {
        public const string METRIC_EVENT_NAME = "age_verification_prompt";

        private string SceneAssetPath;
        private int AreaId;
        private string Source;
        private string Action;

        private void SetAreaDetails(string apartmentName, int areaId)
        {
            SceneAssetPath = apartmentName;
            AreaId = areaId;
            // A null or empty path is reported as the literal "empty", while the private field
            // keeps the original value.
            parameters["scene_asset_path"] = string.IsNullOrEmpty(SceneAssetPath) ? "empty" : SceneAssetPath;
            parameters["area_id"] = AreaId;
        }
        private void SetOtherDetails(global::LifeClient.eSceneEnterRoute sceneEnterRoute)
        {
            Source = Services.LifeClient.SceneEnterRouteStrings[sceneEnterRoute];
            parameters["source"] = Source;
        }

        public AgeVerificationPrompt SetAction(bool verificationFlow)
        {
            // true becomes "visited_link" and false becomes "close".
            Action = verificationFlow ? "visited_link" : "close";
            parameters["action"] = Action;
            return this;
        }

        public AgeVerificationPrompt(Apartment apartment, global::LifeClient.eSceneEnterRoute sceneEnterRoute)
            : base(METRIC_EVENT_NAME)
        {
            // Uses the header's scene path when header data is present, otherwise the apartment
            // name.
            SetAreaDetails(apartment.HeaderData == null ? apartment.ApartmentName : apartment.HeaderData.scenePath, apartment.AreaId);
            SetOtherDetails(sceneEnterRoute);
        }
	public AgeVerificationPrompt(Assets.Scripts.UI.Data.SpaceInfoDataObject spaceInfo, global::LifeClient.eSceneEnterRoute sceneEnterRoute)
            : base(METRIC_EVENT_NAME)
        {
            SetAreaDetails(spaceInfo.ScenePath, spaceInfo.AreaId);
            SetOtherDetails(sceneEnterRoute);
        }
    }
}
