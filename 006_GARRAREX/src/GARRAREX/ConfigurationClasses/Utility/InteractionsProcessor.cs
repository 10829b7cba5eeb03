/*
 * Maps the hyphenated keys of the raw interactions JSON onto an Interactions object and serializes
 * it for the normal deserializer. Missing keys fall back to defaults: gifting, interactions and
 * the interaction tutorial enabled, a gifting cool-down of 60000, and at most one concurrent gift.
 * Null input is returned as is, and parse errors are logged and give null.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using Cysharp.Text;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    using System.Collections.Generic;

    public class InteractionsProcessor : ConfigurationItemBase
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

                Interactions data = new Interactions();
                data.GiftitingEnabled = jsonData.GetTypedValueOrDefault("gifting-enabled", true);
                data.GitftingCoolDown = jsonData.GetTypedValueOrDefault("gifting-cool-down", 60000);
                data.GiftingMaxConcurrent = jsonData.GetTypedValueOrDefault("gifting-max-concurrent", 1);

                data.InteractionEnabled = jsonData.GetTypedValueOrDefault("interaction-enabled", true);
                data.InteractionTutorialEnabled = jsonData.GetTypedValueOrDefault("interaction-tutorial-enabled", true);

                return JsonFx.Json.JsonWriter.Serialize(data);
            }
            catch (System.Exception exception)
            {
                LogService.LogError(ZString.Format("Interactions: BeforeDeserialize: {0}", exception.Message));
                return null;
            }
        }
    }
}
