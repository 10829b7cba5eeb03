/*
 * Outfit-specific template set that reuses TemplateSet's parsing of the same dictionary, then
 * derives a gender from the category and reads the required "item_excludes" field.
 */
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Data.Resources;
using UnityEngine;

namespace Ugc.Core
{
    public class OutfitTemplateSet : TemplateSet
    {
        public const bool HasColorSets = false;
        public readonly Color32 DefaultColor = Color.white;
        public readonly ColorSettings ColorParams;
        public readonly int ItemExcludes;

        public readonly ShopItem.eGender Gender;

        /// <summary>
        /// Aliases the base class's SubcategoryAsString.
        /// </summary>
        public string SlotName => SubcategoryAsString;

        public OutfitTemplateSet(IReadOnlyDictionary<string, object> setData, string templateSetUrl = null) : base(setData, templateSetUrl)
        {
            // Any category other than OUTFIT_MALE maps to FEMALE.
            Gender = Category == (int) ShopItem.eItemCategory.OUTFIT_MALE
                ? ShopItem.eGender.MALE
                : ShopItem.eGender.FEMALE;

            // The value must be a boxed int exactly; a long or double from the JSON leaves
            // ItemExcludes at 0 and logs an error.
            if (setData.TryGetValue("item_excludes", out var value) && value is int data)
            {
                ItemExcludes = data;
                return;
            }

            LogService.LogError("Template set does not contain valid 'item_excludes' field: " + Id);
        }
    }
}
