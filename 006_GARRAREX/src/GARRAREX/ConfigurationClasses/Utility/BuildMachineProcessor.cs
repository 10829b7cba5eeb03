/*
 * Reshapes the raw build-machine ads JSON into a serialized BuildMachineAds object before
 * deserialization. BoostAvailable is read from the key named by the current device platform and
 * defaults to false. DaysTillBuildMachineStartAds defaults to 0. Null input returns null, and a
 * parse failure is logged and returns null.
 */
namespace GARRAREX.ConfigurationClasses.Utility
{
    using Cysharp.Text;
    using GARRAREX.Utils;
    using GARRAREX.Utils.Extensions;

    public class BuildMachineProcessor : ConfigurationItemBase
    {
        public override string BeforeDeserialize(string json)
        {
            if (json == null)
            {
                return null;
            }

            try
            {
                System.Collections.Generic.Dictionary<string, object> jsonData = JsonFx.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(json);

                BuildMachineAds data = new BuildMachineAds();

                data.BoostAvailable = jsonData.GetTypedValueOrDefault(Brivator.Hub.GetDevicePlatform(), false);
                data.DaysTillBuildMachineStartAds = jsonData.GetTypedValueOrDefault("DaysTillBuildMachineStartAds", 0);

                return JsonFx.Json.JsonWriter.Serialize(data);
            }
            catch (System.Exception exception)
            {
                LogService.LogError(ZString.Format("BuildMachineAds: BeforeDeserialize: {0}", exception.Message));
                return null;
            }
        }
    }
}
