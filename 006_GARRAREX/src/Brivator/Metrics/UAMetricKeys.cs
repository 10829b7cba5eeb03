namespace Brivator.Metrics
{
    /// <summary>
    /// Keys of the arguments a purchase is tracked with, beside the trackers' own "af_" keys.
    /// UnityIAPProduct carries the store's product object.
    /// </summary>
    public class UAMetricKeys
    {
        public static readonly string UnityIAPProduct = "UnityIAPProduct";
    }
}
