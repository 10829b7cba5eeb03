/*
 * JSON-bound shop item attributes whose keys contain spaces, mapped onto fields with JsonProperty.
 */
using Newtonsoft.Json;

namespace GARRAREX
{
    public struct NativeEComShopItemAttributes
    {
        [JsonProperty("Actual Color")]
        public string ActualColor;
        [JsonProperty("Clothing Size")]
        public string ClothingSize;
    }
}
