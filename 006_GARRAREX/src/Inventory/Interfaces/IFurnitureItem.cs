/*
 * Placeable picker item that answers furniture feature queries.
 */
namespace Inventory.Interfaces
{
    public interface IFurnitureItem : IPlacementItem, IItemPickerItem
    {
        bool HasFeature(ShopItem.eFurnitureFeature lFurnitureFeature);
    }
}
