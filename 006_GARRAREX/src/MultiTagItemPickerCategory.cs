using System.Collections.Generic;
using Inventory.Interfaces;

/// <summary>
/// Filters items by several tags: an item carrying any one of Tags passes.
/// </summary>
public class MultiTagItemPickerCategory : ItemPickerCategory
{
    public string[] Tags { get; private set; }

    /// <summary>
    /// Tag indexes, looked up once on first use; tags missing from TagMap map to -1 and match
    /// nothing.
    /// </summary>
    private int[] m_CachedTags;

    public MultiTagItemPickerCategory(string[] tags) : base(CategoryType.Multi)
    {
        Tags = tags ?? new string[0];
    }

    public override List<IItemPickerItem> FilterItems(List<IItemPickerItem> items)
    {
        if (m_CachedTags == null)
        {
            m_CachedTags = new int[Tags.Length];
            for (int i = 0; i < Tags.Length; i += 1)
            {
                m_CachedTags[i] = ShopItem.DefaultLookupTable.TagMap.IndexOf(Tags[i]);
            }
        }

        var result = new List<IItemPickerItem>(items.Count);
        foreach (IItemPickerItem pickerItem in items)
        {
            for (int i = 0; i < m_CachedTags.Length; i += 1)
            {
                if (m_CachedTags[i] != -1 && pickerItem.ContainsTag(m_CachedTags[i]))
                {
                    result.Add(pickerItem);
                    break;
                }
            }
        }

        return result;
    }
}
