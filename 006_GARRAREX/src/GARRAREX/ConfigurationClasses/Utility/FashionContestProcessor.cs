/*
 * Handles fashion contest config in two passes. BeforeDeserialize does not parse the JSON; it
 * stores the whole raw text in the rawData field of a FashionContest and serializes that wrapper.
 * PostDeserialize then parses rawData into a dictionary and hands it to a new
 * FashionRestrictedEntryData, which does the actual reading.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using Cysharp.Text;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    using System.Collections.Generic;

    public class FashionContestProcessor : ConfigurationItemBase
    {
        public override string BeforeDeserialize(string json)
        {
            try
            {
                //Wrap our raw json in an object for post processing
                FashionContest data = new FashionContest();
                data.rawData = json;
                data.fashionData = null;

                return JsonFx.Json.JsonWriter.Serialize(data);
            }
            catch (System.Exception exception)
            {
                LogService.LogError(ZString.Format("FashionContest: Failed to process data before serialization: {0}", exception.Message));
            }
            // Reached only when serializing the wrapper throws, after the error is logged.
            return null;
        }
        public override void PostDeserialize(object instance)
        {
            if (instance is FashionContest)
            {
                (instance as FashionContest).fashionData = new FashionRestrictedEntryData();

                FashionContest fashionContest = instance as FashionContest;
                // rawData holds the original JSON text that BeforeDeserialize stored.
                Dictionary<string, object> jsonData = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(fashionContest.rawData);

                fashionContest.fashionData.Deserialise(jsonData);
            }
            else
                LogService.LogError("FashionContest: PostDeserialize: Instance is not of type FashionContest");
        }
    }
}
