/*
 * Picker item with additional images and area data.
 */
namespace Inventory.Interfaces
{
    public interface IApartmentItem : IItemPickerItem, IAdditionalImageItem
    {
        AreaData AreaParams { get; }

    }
}
