// Stand-in for Unity IAP's UnityEngine.Purchasing.MiniJson: JSON text of plain values, as UDP's MiniJson writes it.
namespace UnityEngine.Purchasing
{
    public static partial class MiniJson
    {
        public static string JsonEncode(object json)
        {
            return UnityEngine.UDP.Common.MiniJson.JsonEncode(json);
        }
    }
}
