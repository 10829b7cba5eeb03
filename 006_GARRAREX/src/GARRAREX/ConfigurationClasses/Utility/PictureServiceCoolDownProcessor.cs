/*
 * Converts raw picture-service JSON, an object of named sections, into a single "Pictures" object
 * that holds one PictureSettings per section. Sections missing either setting are skipped. Null
 * input is returned as is, and any failure, including a malformed section, is logged and gives
 * null.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using Cysharp.Text;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    using System.Collections.Generic;

    public class PictureServiceCoolDownProcessor : ConfigurationItemBase
    {
        public override string BeforeDeserialize(string json)
        {
            if (json == null)
            {
                return json;
            }

            try
            {
                // The raw JSON is read straight into nested dictionaries, so every top-level value
                // is expected to be an object.
                Dictionary<string, Dictionary<string, object>> jsonData =
                    JsonFx.Json.JsonReader.Deserialize<Dictionary<string, Dictionary<string, object>>>(json);

                Dictionary<string, PictureServiceCoolDown.PictureSettings> processedData =
                    new Dictionary<string, PictureServiceCoolDown.PictureSettings>();

                foreach (KeyValuePair<string, Dictionary<string, object>> pair in jsonData)
                {
                    // A section is kept only when it has both "enabled" and "cool-down". The
                    // direct casts need a JSON boolean and an integer; a value of another type
                    // throws, and the whole result becomes null.
                    if (pair.Value.TryGetValue("enabled", out var enabled) &&
                        pair.Value.TryGetValue("cool-down", out var coolDown))
                    {
                        processedData.Add(pair.Key, new PictureServiceCoolDown.PictureSettings
                        {
                            Enabled = (bool)enabled,
                            CoolDown = (int)coolDown
                        });
                    }
                }

                var desiredJson = new Dictionary<string, object>();
                desiredJson.Add("Pictures", processedData);

                return JsonFx.Json.JsonWriter.Serialize(desiredJson);
            }
            catch (System.Exception exception)
            {
                LogService.LogError(ZString.Format("PhotoFilter: BeforeDeserialize: {0}", exception.Message));
                return null;
            }
        }
    }
}
