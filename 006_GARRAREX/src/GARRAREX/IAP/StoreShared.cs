/*
 * Pairs a store product ID with a generated shared unique ID built from a zero-padded index.
 */
using Cysharp.Text;

namespace GARRAREX.IAP
{
    public class StoreShared
    {
        public string UniqueID { get; }
        public string ProductID { get; }

        public StoreShared(string productId, int index = 0)
        {
            ProductID = productId;
            // The index is padded to three digits, so index 7 gives "shared_item_unique_id_007".
            UniqueID = ZString.Format("shared_item_unique_id_{0:D3}", index);
        }
    }
}
