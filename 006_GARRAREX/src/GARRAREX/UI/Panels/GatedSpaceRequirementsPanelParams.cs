/*
 * Reads a gated space's follow-up data out of a loosely typed dictionary and holds the settings a
 * requirements panel is built from. The two static readers are independent: one pulls the next
 * scene area id, the other turns each scene rules entry into a TravelSceneRequirements in array
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.Utils.Extensions;


/// <summary>
/// Parameters to be used with the GatedSpaceRequirementsPanel
/// </summary>
/// 
namespace GARRAREX.UI.Panels
{
    public class GatedSpaceRequirementsPanelParams
    {
        public string Title = null;
        public string Description = null;
        public string SpaceImageUrl = null;
        public string ButtonText = null;
        public string RequirementsText = null;
        public string SelectRequirementsText = null;
        public string RequirementsMetText = null;
        public int NextSceneAreaId = -1;
        public TravelSceneRequirements.ColourSettings RuleTickColours = null;
        public List<TravelSceneRequirements> SceneEntryRules = null;
        public bool EnterSelected = false;

        public static int GetNextSceneData(Dictionary<string, object> data)
        {
            // Stays -1 when data is null; -1 is also the fallback handed to GetValidEntry for that
            // key.
            int result = -1;

            if (data != null)
            {
                data.GetValidEntry("next_scene_area_id", out result, -1);
            }

            return(result);
        }

        public static List<TravelSceneRequirements> GetSceneEntryRulesData(Dictionary<string, object> data)
        {
            if (data == null)
            {
                return (null);
            }

            // Null, not an empty list, comes back when the rules entry is missing or has no items,
            // so callers must check for null.
            List<TravelSceneRequirements> result = null;

            // Scene Rules
            if (data.GetValidEntry("scene_rules", out Dictionary<string, object>[] items, null) && (items.Length > 0))
            {
                result = new List<TravelSceneRequirements>(items.Length);

                for(int i = 0; i < items.Length; i++)
                {
                    TravelSceneRequirements requirements = new TravelSceneRequirements(items[i]);

                    result.Add(requirements);
                }
            }

            return(result);
        }
    }
}
