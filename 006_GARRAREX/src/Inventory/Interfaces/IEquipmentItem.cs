/*
 * Wearable item combining the picker and colour contracts, with gender, a slot name and a settable
 * ItemExcludes value.
 */
using UnityEngine;

namespace Inventory.Interfaces
{
    public interface IEquipmentItem : IItemPickerItem, IColourItem
    {
        int ItemExcludes { get; set; }
        bool IsEquipment { get; }
        ShopItem.eGender Gender { get; }
        string SlotName { get; }
    }
}
