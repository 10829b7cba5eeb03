/*
 * Inventory item that lists its bundled items as strings.
 */
using Google.Protobuf.Collections;

namespace Inventory.Interfaces
{
    public interface IBundleItem : IInventoryItem
    {
        RepeatedField<string> BundleItems { get; }

    }
}
