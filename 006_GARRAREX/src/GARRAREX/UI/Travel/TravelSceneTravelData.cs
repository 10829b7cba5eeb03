/*
 * Wraps SceneTravelGameData as a scroller entry keyed by its scene's AreaId, shown in a 144-unit
 * "SocialSpot" cell.
 */
namespace GARRAREX.UI.Travel
{
    public class TravelSceneTravelData : TravelSpotBase
    {
        public SceneTravelGameData Data { get; }

        public TravelSceneTravelData(SceneTravelGameData data) : base(data.SceneData.AreaId.ToString())
        {
            CellIdentifier  = "SocialSpot";
            CellSize        = 144;
            Data            = data;
        }
    }
}
