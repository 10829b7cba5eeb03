/*
 * Marketplace item-picker state built on the base picker holder. It stores the avatar being edited
 * and forwards equip, unequip and reset requests to the base's current selection. That selection
 * is keyed by each item's subcategory string. The holder supplies no initial items of its own.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Inventory.Interfaces;

namespace States.Marketplace
{
    public class MarketplaceDataHolder : ItemPicker.BaseItemPickerDataHolder
    {
        /// <summary>
        /// Fixed to shop pricing for every instance; nothing here changes it.
        /// </summary>
        public ItemPickerData.PriceDisplay PriceDisplayType => ItemPickerData.PriceDisplay.Shop;
        
        public EditableAvakin EditableAvakin { get; private set; }

        public MarketplaceDataHolder(System.Action<IItemPickerItem, List<string>> itemCallback) : base(itemCallback)
        {
        }

        public void SetEditableAvakin(EditableAvakin avakin)
        {
            EditableAvakin = avakin;
        }

        /// <summary>
        /// A null item is ignored; otherwise true adds the item to the current selection and false
        /// removes it.
        /// </summary>
        public void Equip(bool equip, IItemPickerItem item)
        {
            if (item == null)
            {
                return;
            }
            
            if (equip)
            {
                m_Current.Equip(item);
            }
            else
            {
                m_Current.Unequip(item);
            }
        }

        public bool IsEquip(IItemPickerItem item)
        {
            if (item == null)
            {
                return false;
            }

            // The lookup uses the item's actual subcategory as the key, so an item counts as
            // equipped only if the entry in its slot is non-null and has the same ID.
            string key = item.GetActualSubcategory();
            
            return m_Current.Equipped.ContainsKey(key) && m_Current.Equipped[key] != null && m_Current.Equipped[key].ID == item.ID;
        }

        public IItemPickerItem GetEquipped(string key)
        {
            // Returns null when nothing is stored under the key.
            return m_Current.Equipped.TryGetValue(key, out IItemPickerItem item)
                ? item
                : null;
        }

        public void ResetEquipList()
        {
            m_Current.UnequipAll();
        }

        /// <summary>
        /// Completes without waiting and returns a new empty list each call.
        /// </summary>
        protected override async UniTask<List<IItemPickerItem>> GetInitialItemList(BaseItemPickerData currentData)
        {
            await UniTask.CompletedTask;

            return new List<IItemPickerItem>();
        }
    }
}
