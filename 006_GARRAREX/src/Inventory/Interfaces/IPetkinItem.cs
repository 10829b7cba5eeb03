/*
 * Placeable picker item with petkin data.
 */
namespace Inventory.Interfaces
{
    public interface IPetkinItem : IPlacementItem, IItemPickerItem
    {
        PetkinData PetkinParams { get; }

    }
}
