/*
 * Turns the raw disabled-features JSON into a serialized DisabledFeatures object with one flag per
 * feature for the current platform. The raw JSON is keyed by platform name. The matching section
 * is used, or an empty one if the name is missing or its value is not an object. Each flag is read
 * from that feature's own object inside the section, using the key held in m_FeatureName. Null
 * input is passed back unchanged, and a parse failure is logged and returns null.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using Cysharp.Text;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    using System.Collections.Generic;

    public class DisabledFeaturesProcessor : ConfigurationItemBase
    {
        public override string BeforeDeserialize(string json)
        {
            if (json == null)
            {
                return json;
            }

            try
            {
                Dictionary<string, object> jsonData = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(json);

                DisabledFeatures data = new DisabledFeatures();

                // A null platform name falls back to "Unknown", which then only matches a section
                // with that exact key.
                string platformName = Brivator.Hub.GetPlatformName() ?? "Unknown";

                Dictionary<string, object> platformDict = null;

                if (jsonData.TryGetValue(platformName, out object platformValue) && platformValue is Dictionary<string, object> platformDictionary)
                {
                    platformDict = platformDictionary;
                }
                else
                {
                    platformDict = new Dictionary<string, object>();
                }

                FeatureCheck("rate_panel_feature", out data.rate_panel_feature);
                FeatureCheck("brand_url_feature", out data.brand_url_feature);
                FeatureCheck("fashion_contest", out data.fashion_contest);
                FeatureCheck("user_reporting_mail", out data.user_reporting_mail);
                FeatureCheck("disable_email_ascii_only", out data.disable_email_ascii_only);
                FeatureCheck("enable_csm_reporting", out data.enable_csm_reporting);
                FeatureCheck("enable_chat_reporting", out data.enable_chat_reporting);
                FeatureCheck("enable_recommended_items", out data.enable_recommended_items);

                return JsonFx.Json.JsonWriter.Serialize(data);

                // This local function can be called above its declaration and reads the captured
                // platformDict. A feature whose entry is missing, is not an object, or lacks the
                // m_FeatureName key ends up false.
                void FeatureCheck(string name, out bool feature)
                {
                    feature = false;

                    if (platformDict.TryGetValue(name, out object value) && value is Dictionary<string, object> dict)
                    {
                        dict.GetValidEntry(DisabledFeaturesProcessor.m_FeatureName, out feature, false);
                    }
                }
            }
            catch (System.Exception exception)
            {
                LogService.LogError(ZString.Format("DisabledFeatures: BeforeDeserialize: {0}", exception.Message));
                return null;
            }
        }

        /// <summary>
        /// Key looked up inside every feature's object.
        /// </summary>
        private static string m_FeatureName = "Jordan";
    }
}
