/*
 * Filters a list of picker items down to those that carry this category's tag and none of its
 * exclude tags. Tag names are turned into indices through ShopItem.DefaultLookupTable.TagMap, and
 * those indices are kept for later calls. Settings come from Deserialise or Clone. A category
 * whose Id is "AreasNew" sorts the items and tops its result up with untagged items, up to the
 * configured extraApartments count. GetChildrenCategories drops tag children locked to another
 * gender, and GetIconPath adds a gender prefix to Key when an alt icon is set.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Inventory.Interfaces;
using GARRAREX.Utils.Extensions;
using UnityEngine;
using UnityEngine.Serialization;

public class TagItemPickerCategory : ItemPickerCategory
{
    public enum State
    {
        None,
        Male,
        Female,
        /// <summary>
        /// Neither shares the value 0 with None, so both mean the category is not gender-locked,
        /// and ProcessTagCategory keeps it.
        /// </summary>
        Neither = None
    }

    /// <summary>
    /// Holds a State rather than a bool; it stays None unless Deserialise finds a valid "Gender"
    /// entry, whose integer is cast straight to State.
    /// </summary>
    public State IsGenderLocked { get; private set; }

    public string[] ExcludeTags { get; private set; }

    public bool HasAltIcon { get; private set; }

    /// <summary>
    /// Tag indices for ExcludeTags, built the first time they are needed in FilterItems and then
    /// reused by both of its paths; they reflect the array as it was at that moment.
    /// </summary>
    private int[] m_CacheExcludeTag;

    /// <summary>
    /// -1 means Key has not been resolved yet; while the lookup still yields -1, it is repeated on
    /// every FilterItems call.
    /// </summary>
    private int m_CachedTag = -1;

    public TagItemPickerCategory() : base(CategoryType.Tag)
    {
    }

    public TagItemPickerCategory(CategoryType categoryType) : base(categoryType)
    {
    }

    public TagItemPickerCategory(string id, string tag, string[] excludeTags = null) : base(CategoryType.Tag)
    {
        Id = id;
        Key = tag;
        ExcludeTags = excludeTags;
    }

    /// <summary>
    /// Gender is overwritten only when a valid entry exists, but ExcludeTags is always replaced by
    /// the "Exclude" output, and AltIcon is read with false as its default.
    /// </summary>
    public override void Deserialise(Dictionary<string, object> data)
    {
        base.Deserialise(data);

        if (data.GetValidEntry("Gender", out int gender))
        {
            IsGenderLocked = (State) gender;
        }

        data.GetValidEntry("Exclude", out string[] exclude);
        ExcludeTags = exclude;

        data.GetValidEntry("AltIcon", out bool altIcon, false);
        HasAltIcon = altIcon;
    }

    /// <summary>
    /// Copies from the argument into this instance, so the parameter is the source; ExcludeTags
    /// shares the same array, and the cached tag indices are not copied, so this instance resolves
    /// its own.
    /// </summary>
    public void Clone(TagItemPickerCategory clone)
    {
        base.Clone(clone);
        IsGenderLocked = clone.IsGenderLocked;
        ExcludeTags = clone.ExcludeTags;
        HasAltIcon = clone.HasAltIcon;
    }

    public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
    {
        if (m_CachedTag == -1)
        {
            m_CachedTag = ShopItem.DefaultLookupTable.TagMap.IndexOf(Key);
        }

        var result = new List<IItemPickerItem>(items.Count);
        if (string.Equals(Id, "AreasNew", StringComparison.OrdinalIgnoreCase))
        {
            var count = ShopUtils.ShopConfig.extraApartments;
            var fallBackItems = new List<IItemPickerItem>(count);

            // Sorts the caller's list in place with ShopSort.NewOld, so fallback items are taken
            // in that order and the caller also sees the reordered list.
            items.Sort(ShopSort.NewOld);
            foreach (IItemPickerItem pickerItem in items)
            {
                // Excluded items are skipped before the tag test here, so they can enter neither
                // the result nor the fallback list.
                if (!ExcludeTags.IsNullOrEmpty())
                {
                    if (m_CacheExcludeTag == null)
                    {
                        m_CacheExcludeTag = new int[ExcludeTags.Length];
                        for (int i = 0; i < ExcludeTags.Length; i += 1)
                        {
                            m_CacheExcludeTag[i] = ShopItem.DefaultLookupTable.TagMap.IndexOf(ExcludeTags[i]);
                        }
                    }

                    var fail = false;
                    for (int i = 0; i < m_CacheExcludeTag.Length; i += 1)
                    {
                        if (pickerItem.ContainsTag(m_CacheExcludeTag[i]))
                        {
                            fail = true;
                            break;
                        }
                    }

                    if (fail)
                        continue;
                }

                // Every tagged item is kept with no limit, while untagged items are collected only
                // until the fallback list holds extraApartments of them.
                if (pickerItem.ContainsTag(m_CachedTag))
                {
                    result.Add(pickerItem);
                }
                else if (fallBackItems.Count < count)
                {
                    fallBackItems.Add(pickerItem);
                }
            }

            // Fallback tops the result up to extraApartments items in total, never beyond it.
            // Example: extraApartments 5, 2 tagged items, 7 untagged items gives 5 kept fallbacks,
            // needs 5, and 3 fallbacks added for 5 in total. Since needs never exceeds
            // result.Count plus fallBackItems.Count, placed stays in range.
            var needs = Math.Min(count, result.Count + fallBackItems.Count);
            var placed = 0;
            // When tagged items alone reach the limit, nothing is added: extraApartments 3 with 4
            // tagged items gives needs 3, which is below result.Count 4, so the result keeps all
            // 4.
            while (result.Count < needs)
            {
                result.Add(fallBackItems[placed]);
                placed += 1;
            }
        }
        else
        {
            foreach (IItemPickerItem pickerItem in items)
            {
                // Outside AreasNew only tagged items are considered and there is no fallback; a
                // body item that disallows body morph items is dropped before the exclude check.
                if (pickerItem.ContainsTag(m_CachedTag))
                {
                    if (pickerItem is IBodyItem bodyItem && !bodyItem.AllowBodyMorphItem())
                    {
                        continue;
                    }

                    if (!ExcludeTags.IsNullOrEmpty())
                    {
                        if (m_CacheExcludeTag == null)
                        {
                            m_CacheExcludeTag = new int[ExcludeTags.Length];
                            for (int i = 0; i < ExcludeTags.Length; i += 1)
                            {
                                m_CacheExcludeTag[i] = ShopItem.DefaultLookupTable.TagMap.IndexOf(ExcludeTags[i]);
                            }
                        }

                        var fail = false;
                        for (int i = 0; i < m_CacheExcludeTag.Length; i += 1)
                        {
                            if (pickerItem.ContainsTag(m_CacheExcludeTag[i]))
                            {
                                fail = true;
                                break;
                            }
                        }

                        if (fail)
                            continue;
                    }

                    result.Add(pickerItem);
                }
            }
        }

        return result;
    }

    private bool DoesNotHaveTag(IItemPickerItem x) => !x.ContainsTag(m_CachedTag);

    /// <summary>
    /// Returns null when there are no children or no data; otherwise it returns a new list in child
    /// order, with non-tag children passed through unchanged.
    /// </summary>
    public override List<ItemPickerCategory> GetChildrenCategories(ItemPickerData data)
    {
        if (ChildrenCategories != null && data != null)
        {
            return GetChildrenAvakin(data);
        }

        return null;
    }

    private List<ItemPickerCategory> GetChildrenAvakin(ItemPickerData data)
    {
        var result = new List<ItemPickerCategory>();
        //list only contains AllTagItemPickerCategory, this can be used to check for empty result.
        if (ChildrenCategories.Count == 1 && data.RemoveAllIfOnlyChild && ChildrenCategories[0] is AllTagItemPickerCategory)
        {
            // This empty list is distinct from the null that is returned when there are no
            // children at all.
            return result;
        }

        ItemPickerCategory itemPickerCategory = null;
        for (int i = 0; i < ChildrenCategories.Count; i++)
        {
            if (ChildrenCategories[i] is TagItemPickerCategory tic)
            {
                itemPickerCategory = ProcessTagCategory(data, tic);
                if (itemPickerCategory != null)
                {
                    result.Add(itemPickerCategory);
                }
            }
            else
            {
                result.Add(ChildrenCategories[i]);
            }
        }

        return result;
    }

    /// <summary>
    /// A gender-locked child is dropped (null) unless the data's gender is its own or any.
    /// </summary>
    private static ItemPickerCategory ProcessTagCategory(ItemPickerData data, TagItemPickerCategory category)
    {
        switch (category.IsGenderLocked)
        {
            // When a case's when-guard is false, control falls to default, so a Male-locked
            // category survives for MALE or ANY, and None or Neither always returns the category.
            case State.Male when data.CurrentGender != ShopItem.eGender.MALE && data.CurrentGender != ShopItem.eGender.ANY:
            case State.Female when data.CurrentGender != ShopItem.eGender.FEMALE && data.CurrentGender != ShopItem.eGender.ANY:
                return null;
            default:
                return category;
        }
    }

    public override string GetIconPath()
    {
        // Key is returned as is unless HasAltIcon is set and ExtraData is a string; for example,
        // Key "top" with "female01" gives "f_top", with "male01" gives "m_top", and any other
        // string gives "top".
        if (!HasAltIcon || ExtraData == null)
            return Key;

        string genderStr = ExtraData as string;
        if (string.IsNullOrEmpty(genderStr))
            return Key;

        switch (genderStr)
        {
            case "female01":
                return ZString.Format("{0}{1}", "f_", Key);
            case "male01":
                return ZString.Format("{0}{1}", "m_", Key);
        }

        return Key;
    }
}
