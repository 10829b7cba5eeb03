/*
 * Wraps a user-generated item as an outfit piece so the inventory, equipment, picker, thumbnail
 * and colour interfaces can use it. The base UgcItem is built first. The variant's template set is
 * then kept if it is an OutfitTemplateSet, and the default colour, colour settings, gender and
 * slot properties read through to that set. ItemExcludes starts with the set's value but has a
 * public setter, so callers can change it for this item alone. If the set has any other type, an
 * error naming the item, variant and set ids is logged.
 */
using UnityEngine;
using System.Collections.Generic;
using Inventory.Interfaces;

namespace Ugc.Core
{
    public class UgcOutfitItem : UgcItem, IOutfitItem, IEquipmentItem, IItemPickerItem, IThumbnailItem, IInventoryItem, IColourItem
    {
        private readonly OutfitTemplateSet _outfitTemplateSet;
        
        public Color32 DefaultColor => _outfitTemplateSet.DefaultColor;
        /// <summary>
        /// This is fixed at false whatever the template set holds.
        /// </summary>
        public bool HasColorSets => false;
        public ColorSettings ColorParams => _outfitTemplateSet.ColorParams;
        public int ItemExcludes { get; set; }
        public bool IsEquipment => true;
        public global::ShopItem.eGender Gender => _outfitTemplateSet.Gender;
        public string SlotName => _outfitTemplateSet.SlotName;

        public UgcOutfitItem(string id, string name, List<Material> materials, TemplateVariant templateVariant, bool isLoadThumbnail = true)
        : base(id, name, materials, templateVariant, isLoadThumbnail)
        {
            // The pattern match checks the type and casts in one step, so a set of another type
            // goes to the error branch.
            if (templateVariant.TemplateSet is OutfitTemplateSet outfitTemplateSet)
            {
                _outfitTemplateSet = outfitTemplateSet;
                ItemExcludes = _outfitTemplateSet.ItemExcludes;
            }
            else
            {
                GARRAREX.LogService.LogError($"UgcOutfitItem '{id}' provide Template '{templateVariant.ID}' without a OutfitTemplateSet '{templateVariant.TemplateSet.Id}'");
            }
        }
    }
}
