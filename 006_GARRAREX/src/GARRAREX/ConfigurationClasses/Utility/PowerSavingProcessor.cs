/*
 * Builds a serialized PowerSaving object from the LimitFrameRate section of the raw JSON. The
 * enabled and default entries fall back to false, and levels falls back to 0, when missing. If the
 * LimitFrameRate key is absent, the method returns null without logging. Null input is returned as
 * is, and other failures are logged and give null.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using Cysharp.Text;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    using System.Collections.Generic;

    public class PowerSavingProcessor : ConfigurationItemBase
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

                var powerSaving = new PowerSaving();
                // The nested object is created before any read because GetValidEntry writes
                // straight into its fields.
                powerSaving.LimitFrameRate = new PowerSaving.LimitFrameRate_();

                if (!jsonData.ContainsKey("LimitFrameRate"))
                {
                    return null;
                }

                // The section is expected to be a JSON object; the as cast yields null for
                // anything else.
                var jsonLimitFrame = jsonData[ "LimitFrameRate" ] as Dictionary<string, object>;

        

            jsonLimitFrame.GetValidEntry("enabled", out powerSaving.LimitFrameRate.Enabled,
                defaultValue: false);
            jsonLimitFrame.GetValidEntry("default", out powerSaving.LimitFrameRate.Default,
                defaultValue: false);
            jsonLimitFrame.GetValidEntry("levels", out powerSaving.LimitFrameRate.Levels,
                defaultValue: 0);
                
                return JsonFx.Json.JsonWriter.Serialize(powerSaving);
            }
            catch (System.Exception exception)
            {
                LogService.LogError(ZString.Format("PowerSavingProcessor: BeforeDeserialize: {0}", exception.Message));
                return null;
            }
        }
    }
}
