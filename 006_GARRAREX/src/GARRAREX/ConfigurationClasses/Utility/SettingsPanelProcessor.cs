/*
 * Renames two raw settings-panel keys that contain spaces, "Restricted Pages" to "RestrictedPages"
 * and "Restricted Cells" to "RestrictedCells". Every other key is copied unchanged before the
 * result is serialized again. Null input is returned as is, and parse errors are logged and give
 * null.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using Cysharp.Text;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    using System.Collections.Generic;

    public class SettingsPanelProcessor : ConfigurationItemBase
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

                Dictionary<string, object> desiredJson = new Dictionary<string, object>();

                foreach (KeyValuePair<string, object> pair in jsonData)
                {
                    // If the raw data holds both the spaced and the joined form of a name, the
                    // second Add throws and the catch returns null.
                    switch (pair.Key)
                    {
                        case "Restricted Pages":
                            desiredJson.Add("RestrictedPages", pair.Value);
                            break;
                        case "Restricted Cells":
                            desiredJson.Add("RestrictedCells", pair.Value);
                            break;
                        default:
                            desiredJson.Add(pair.Key, pair.Value);
                            break;
                    }
                }

                return JsonFx.Json.JsonWriter.Serialize(desiredJson);
            }
            catch (System.Exception exception)
            {
                LogService.LogError(ZString.Format("SettingsPanel: BeforeDeserialize: {0}", exception.Message));
                return null;
            }
        }
    }
}
