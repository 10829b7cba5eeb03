/*
 * Base inventory item contract: ID, name, bundle name and a feature requirement check.
 */
using Inventory;

namespace Inventory.Interfaces
{
    public interface IInventoryItem
    {
        string ID { get; }
        string Name { get; }
        string BundleName { get; }


        bool AreFeatureRequirementsMet();
    }
}
