/*
 * Metric event ads_earn_coins_survey_wall_loaded; its constructor sets no parameters.
 */
namespace GARRAREX.Metrics
{
    public class AdsEarnCoinsSurveyWallLoaded: MetricEventContainer
    {
        public AdsEarnCoinsSurveyWallLoaded() : base("ads_earn_coins_survey_wall_loaded")
        {
            
        }
    }
}
