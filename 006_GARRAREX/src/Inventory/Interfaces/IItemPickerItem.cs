/*
 * Item shown in a picker, with tags, brand, level, visibility and default flags. Category,
 * subcategory and type each come both as an int and as a string. Tag membership and the actual
 * subcategory are given by separate methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Inventory.Interfaces
{
    public interface IItemPickerItem : IThumbnailItem
    {
        IList<int> Tags { get; }
        string BrandID { get; }
        int Level { get; }
        bool Hidden { get; }
        bool IsDefaultItem { get; }

        int Category { get; }
        string CategoryAsString { get; }

        int Subcategory { get; }
        string SubcategoryAsString { get; }

        int Type { get; }
        string TypeAsString { get; }

        bool ContainsTag(int tagIdx);

        string GetActualSubcategory();
    }
}
