/*
 * Regroups the flat photo-filter JSON into a nested shape before deserialization. Each top-level
 * key goes into one of three group objects, PhotoConfigs, Filters or GlobalFilterDisable, or is
 * copied through unchanged at the top level. The result is then serialized again. Null input is
 * returned as is, and parse errors are logged and give null.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using Cysharp.Text;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    using System.Collections.Generic;

    public class PhotoFiltersProcessor : ConfigurationItemBase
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

                Dictionary<string, object> photoConfigs = new Dictionary<string, object>();
                Dictionary<string, object> filterConfigs = new Dictionary<string, object>();
                Dictionary<string, object> globalFilterDisableConfigs = new Dictionary<string, object>();
                Dictionary<string, object> otherConfigs = new Dictionary<string, object>();

                foreach (KeyValuePair<string, object> pair in jsonData)
                {
                    // Checks run in order, and a key lands in the first group that matches. First
                    // come the three named photo keys, then keys starting with the case-sensitive
                    // prefix "filter", then keys containing "GlobalFilterDisable". For example,
                    // "filterGlobalFilterDisable" goes to Filters.
                    if (pair.Key == "EnhancedGFX" || pair.Key == "360Photo" || pair.Key == "MemePhoto")
                    {
                        photoConfigs.Add(pair.Key, pair.Value);
                    }
                    else if (pair.Key.StartsWith("filter"))
                    {
                        filterConfigs.Add(pair.Key, pair.Value);
                    }
                    else if (pair.Key.Contains("GlobalFilterDisable"))
                    {
                        globalFilterDisableConfigs.Add(pair.Key, pair.Value);
                    }
                    else
                    {
                        otherConfigs.Add(pair.Key, pair.Value);
                    }
                }

                var desiredJson = new Dictionary<string, object>();

                desiredJson.Add("PhotoConfigs", photoConfigs);
                desiredJson.Add("Filters", filterConfigs);
                desiredJson.Add("GlobalFilterDisable", globalFilterDisableConfigs);

                // Ungrouped keys sit beside the three group objects. A raw key already named
                // PhotoConfigs or Filters collides here: Add throws and the catch returns null.
                foreach(KeyValuePair<string, object> others in otherConfigs)
                {
                    desiredJson.Add(others.Key, others.Value);
                }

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
