/*
 * Holds configuration-driven state for a dance item picker and turns it into sorted, filtered and
 * suggested item lists. The Init methods parse raw config dictionaries into item folders,
 * suggestion weights, per-route tag filters, sort and filter rules, and a localisation map.
 * GetSuggestions needs those values already loaded, and it needs RefreshCurrentFilterTags to have
 * run for tag-based weighting to apply. SortItem and FilterItem are static, so callers can use
 * them as a comparator and a predicate over any rule array. Subtype sorting fills a static cache
 * of localised tag order that every instance shares, and settings are persisted as one blob under
 * a fixed key.
 */
using System;
using System.Collections.Generic;
using Inventory.Interfaces;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.Utils.Extensions;
using States.ItemPicker;
using UnityEngine;
using Cysharp.Text;

public class DanceItemPickerDataHolder : BaseItemPickerDataHolder
{
    /// <summary>
    /// One step of a multi-key sort. SortItem applies the rules in array order, and the first key
    /// that separates two items decides the result; m_IsDescending flips that result.
    /// </summary>
    public struct SortingRule
    {
        public enum eKey
        {
            Ownership,
            Currency,
            Favourite,
            Price,
            Subtype,
            Name,
            LevelLocked,
        }

        public eKey                     m_Key;
        public bool                     m_IsDescending;

        public SortingRule (eKey key, bool descending)
        {
            m_Key = key;
            m_IsDescending = descending;
        }

        public SortingRule (string key, bool descending) : this(GetKeyFromString(key), descending)
        {
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Price" or an unknown word gives (eKey)(-1).
        /// SortItem treats that value as a tie, so such a rule has no effect.
        /// </summary>
        public static eKey GetKeyFromString (string key)
        {
            switch (key)
            {
                case "favourite":
                    return eKey.Favourite;
                case "ownership":
                    return eKey.Ownership;
                case "currency":
                    return eKey.Currency;
                case "price":
                    return eKey.Price;
                case "subtype":
                    return eKey.Subtype;
                case "name":
                    return eKey.Name;
                case "levellocked":
                    return eKey.LevelLocked;
                default:
                    return (eKey)(-1);
            }
        }
    }

    /// <summary>
    /// A required outcome for one item test. FilterItem computes the test for m_Key and rejects the
    /// item when the result differs from m_Value; for example, {Ownership, true} keeps only owned
    /// items.
    /// </summary>
    public struct FilterRule
    {
        public enum eKey
        {
            Ownership,
            Favourite,
            Affordable,
            Levellocked,
            Coins,
            Gems,
            Free,
        }

        public eKey                         m_Key;
        public bool                         m_Value;

        public FilterRule (eKey key, bool value)
        {
            m_Key = key;
            m_Value = value;
        }

        public FilterRule (string key, bool value) : this(GetKeyFromString(key), value)
        {
        }

        /// <summary>
        /// Uses the same exact lowercase matching as SortingRule. Unknown text gives (eKey)(-1),
        /// which FilterItem skips. The same "levellocked" text maps to Levellocked here but to
        /// LevelLocked in SortingRule.
        /// </summary>
        public static eKey GetKeyFromString (string key)
        {
            switch (key)
            {
                case "ownership":
                    return eKey.Ownership;
                case "favourite":
                    return eKey.Favourite;
                case "affordable":
                    return eKey.Affordable;
                case "levellocked":
                    return eKey.Levellocked;
                case "coins":
                    return eKey.Coins;
                case "gems":
                    return eKey.Gems;
                case "free":
                    return eKey.Free;
                default:
                    return (eKey)(-1);
            }
        }
    }

    private const string                                        SETTINGS_KEY = "DanceItemPicker";
    /// <summary>
    /// Format for default tag localisation keys: a tag name "Foo" becomes "ItemPicker_Tag_Foo".
    /// Both GetTagLocalisation and the static sort-order cache use it.
    /// </summary>
    private const string                                        LKEY_PREFIX = "ItemPicker_Tag_{0}";
    /// <summary>
    /// Tag indices kept in ascending order of their localised text, built lazily by
    /// AddTagByLocaOrder during Subtype sorting. It is static, so every instance shares it, and the
    /// shown code only ever adds entries.
    /// </summary>
    private static List<int>                                    s_TagOrderedByLoca;
    //
    public string                                               SessionGUID                     { get { return m_SessionGUID; } }
    public string                                               VisitID                         { get { return m_VisitID; } }
    //
    public Action<bool>                                         ShowDanceSequencePanel;
    public Action                                               ExitState;
    public Action                                               OnItemAddedToSequence;
    public Action<DanceItemPickerCellView_Item>                 OnDanceElementSelected;
    public Action<DanceItemPickerCellView_Item>                 OnDanceSequenceSelected;
    public Action                                               OnReturnPressed;
    public Action                                               OnClearSelection;
    public Action                                               OnPreDataFilterEvent;
    //
    public ActionSequence                                       Sequence                        { get; set; }
    public ShopItem                                             RecentlyPurchased               { get; set; }
    public List<DanceItemPickerState_Items.ItemFolder.Data>     ItemFolders                     { get { return m_ItemFolders; } }
    public int                                                  TagFilterUnownedLimit           { get { return m_TagFilterUnownedLimit; } }
    public SortingRule[]                                        SortingFilterOwned              { get { return m_TagFilterSortingOwned; } }
    public SortingRule[]                                        SortingFilterUnowned            { get { return m_TagFilterSortingUnowned; } }
    public bool                                                 VisitedFilterResult             { get { return m_VisitedFilterResult; }  set { m_VisitedFilterResult = value; } }
    //
    private List<DanceItemPickerState_Items.ItemFolder.Data>    m_ItemFolders;
    /// <summary>
    /// Upper bound on how many items GetSuggestions returns.
    /// </summary>
    private int                                                 m_SuggestionCount;
    /// <summary>
    /// GetSuggestions only compares this against zero; zero removes owned items from scoring
    /// altogether.
    /// </summary>
    private int                                                 m_SuggestionOwnedLimit;
    /// <summary>
    /// Coin balance the user must exceed (or an IAP purchase must exist) for ITEM_COST to favour
    /// expensive items over cheap ones. Zero or less always favours cheap ones.
    /// </summary>
    private int                                                 m_SuggestionHigherCostThreshold;
    /// <summary>
    /// Weights keyed by factor name (TAG_1 to TAG_4, ITEM_NEW, ITEM_COST, ITEM_OWNED, ITEM_SALE).
    /// Each value is divided by ten before being added to a score, and keys outside that set add
    /// nothing.
    /// </summary>
    private Dictionary<string, object>                          m_SuggestionTagWeights;
    private int                                                 m_TagFilterUnownedLimit =           -1;
    /// <summary>
    /// Filter dictionaries keyed by route Id; GetCurrentFilters reads the entry for the last route.
    /// </summary>
    private IDictionary<string, object>                         m_TagFilterTags;
    private SortingRule[]                                       m_TagFilterSortingOwned;
    private SortingRule[]                                       m_TagFilterSortingUnowned;
    private FilterRule[]                                        m_TagFilterFilters;
    /// <summary>
    /// Optional overrides from tag name to localisation key, checked before the default
    /// ItemPicker_Tag_ format.
    /// </summary>
    private IDictionary<string, string>                         m_LocaMap;

    // Screen States
    public LiveDrawerView_DanceItemPicker                       m_BaseView;
    public LiveDrawerState_DanceItemPicker.StateData            m_StateData;

    // Persisted Filters
    private Dictionary<string, object>                          m_SettingsData;
    /// <summary>
    /// Tag indices taken from the current route's SHOPSUBTYPE filter. It stays null until
    /// RefreshCurrentFilterTags runs, and while it is null or empty GetSuggestions skips tag
    /// weighting.
    /// </summary>
    private List<int>                                           m_CurrentFilterTags;
    private List<int>                                           m_LoopingSubCategory;
    private string                                              m_SessionGUID;
    private string                                              m_VisitID;
    private bool                                                m_VisitedFilterResult;


    /// <summary>
    /// Each holder gets a fresh GUID, so every instance identifies its own session. The visit ID
    /// comes from a user variable that defaults to empty. Settings fall back to an empty
    /// dictionary, so SaveSettings and LoadSettings can index it without a null check.
    /// </summary>
    public DanceItemPickerDataHolder(ActionSequence routine, Action<IItemPickerItem, List<string>> itemCallback) : base(itemCallback)
    {
        Sequence = routine;
        m_SessionGUID = Guid.NewGuid().ToString();
        m_VisitID = Services.LifeClient.GetUserVar(Services.User.DratavanID, "psv.room_visit_uuid", string.Empty);
        m_SettingsData = Services.Main.GetSettings(SETTINGS_KEY);

        if (m_SettingsData == null)
            m_SettingsData = new Dictionary<string, object>();

        // Ends with zero, one or two subcategory indices, depending on whether the lookup table
        // contains "dance" and "pose".
        m_LoopingSubCategory = new List<int>(2);
        var subcategories = ShopItem.DefaultLookupTable.SubcategoryMap;
        var index = subcategories.IndexOf("dance");

        if (index > -1)
            m_LoopingSubCategory.Add(index);

        index = subcategories.IndexOf("pose");

        if (index > -1)
            m_LoopingSubCategory.Add(index);
    }

    /// <summary>
    /// A null array keeps the previous folder list; anything else replaces it. Entries that are not
    /// dictionaries or lack an "id" are dropped, so the folder order follows the config order minus
    /// the skipped entries.
    /// </summary>
    public void InitSItemFolders(object[] dict)
    {
        if (dict == null)
            return;

        m_ItemFolders = new List<DanceItemPickerState_Items.ItemFolder.Data>();
        var id = string.Empty;
        object[] arr = null;

        for (int idx = 0; idx < dict.Length; ++idx)    // Each Folder
        {
            var itemFolder = dict[idx] as Dictionary<string, object>;

            if (itemFolder == null || !itemFolder.GetValidEntry("id", out id))
                continue;

            var folderData = new DanceItemPickerState_Items.ItemFolder.Data(id);

            // id is reused as the out slot for the loca key. The folder already received its id
            // string in the constructor above, so this overwrite leaves the folder's id unchanged.
            if (itemFolder.GetValidEntry("loca", out id))
                folderData.m_Title = Brivator.Localisation.GetText(id);

            // Sorting and filter arrays are replaced only when the config has them; otherwise the
            // folder keeps whatever the Data constructor set.
            if (itemFolder.GetValidEntry("sortings", out arr))
                ConvertSortingRules(arr, ref folderData.m_SortingRules);

            if (itemFolder.GetValidEntry("filters", out arr))
                ConvertFilterRules(arr, ref folderData.m_FilterRules);

            m_ItemFolders.Add(folderData);
        }
    }

    /// <summary>
    /// Each numeric entry falls back to the field's current value, so a partial dictionary only
    /// overrides the keys it contains. tag_weights falls back to null instead, which leaves
    /// suggestion scores with only the random jitter and the recently-purchased bonus.
    /// </summary>
    public void InitSuggestions(Dictionary<string, object> dict)
    {
        if (dict != null)
        {
            dict.GetValidEntry("item_count", out m_SuggestionCount, m_SuggestionCount);
            dict.GetValidEntry("owned_limit", out m_SuggestionOwnedLimit, m_SuggestionOwnedLimit);
            dict.GetValidEntry("higher_cost_threshold", out m_SuggestionHigherCostThreshold, m_SuggestionHigherCostThreshold);
            dict.GetValidEntry("tag_weights", out m_SuggestionTagWeights, null);
        }
    }

    /// <summary>
    /// Unlike InitSuggestions, a missing unowned_limit or tags entry resets the field to -1 or null
    /// rather than keeping the prior value. Sortings and filters keep their prior arrays when
    /// absent.
    /// </summary>
    public void InitFilters(Dictionary<string, object> dict)
    {
        if (dict == null)
            return;

        dict.GetValidEntry("unowned_limit", out m_TagFilterUnownedLimit, -1);
        dict.GetValidEntry("tags", out m_TagFilterTags, null);

        Dictionary<string, object> sort2d = null;
        object[] arr = null;

        // "sortings" is a nested dictionary with separate "owned" and "unowned" rule lists.
        if (dict.GetValidEntry("sortings", out sort2d, null))
        {
            if (sort2d.GetValidEntry("owned", out arr))
                ConvertSortingRules(arr, ref m_TagFilterSortingOwned);

            if (sort2d.GetValidEntry("unowned", out arr))
                ConvertSortingRules(arr, ref m_TagFilterSortingUnowned);
        }

        if (dict.GetValidEntry("filters", out arr))
            ConvertFilterRules(arr, ref m_TagFilterFilters);
    }

    public void InitLocaMap(Dictionary<string, object> loca)
    {
        if (loca != null)
            DictionaryExtension.TryCast(loca, out m_LocaMap);
    }

    public bool HasCurrentFilters()
    {
        var d =  GetCurrentFilters();
        return d != null && d.Count > 0;
    }

    /// <summary>
    /// Returns null when no tags config exists, when the last route has no entry, or when that
    /// entry is not a string-object dictionary.
    /// </summary>
    public Dictionary<string, object> GetCurrentFilters()
    {
        if (m_TagFilterTags != null)
        {
            var route = GetLastRoute().Id;

            if (m_TagFilterTags.ContainsKey(route))
                return m_TagFilterTags[route] as Dictionary<string, object>;
        }

        return null;
    }

    public static bool IsLoopCategory(ShopItem item)
    {
        return item.Subcategory == ShopItemIndex.PoseSubcategory.Index() ||
               item.Subcategory == ShopItemIndex.DanceSubcategory.Index();
    }

    /// <summary>
    /// Out-of-range indices, including negative ones, return an empty string instead of throwing. A
    /// valid index resolves to the tag's name, which then goes through the string overload.
    /// </summary>
    public string GetTagLocalisation(int tag)
    {
        var tagsMap = ShopItem.DefaultLookupTable.TagMap;

        // Map Sub-Categories
        if (tag > -1 && tag < tagsMap.Count)
        {
            var result = tagsMap[tag];
            return GetTagLocalisation(result);
        }

        return string.Empty;
    }

    public string GetTagLocalisation(string key)
    {
        // A mapping in m_LocaMap wins; otherwise the key is formatted with LKEY_PREFIX, so tag
        // "Foo" is looked up as "ItemPicker_Tag_Foo".
        string locKey = null;

        // Local Dictionary
        if (m_LocaMap != null && m_LocaMap.TryGetValue(key, out locKey))
            return Brivator.Localisation.GetText(locKey);

        // Default Format
        locKey = ZString.Format(LKEY_PREFIX, key);
        return Brivator.Localisation.GetText(locKey);
    }

    /// <summary>
    /// Starts from the base class's item list and narrows it with the predicate; a null predicate
    /// returns the list unfiltered.
    /// </summary>
    public List<IItemPickerItem> GetItems(Predicate<IItemPickerItem> filter)
    {
        var items = GetItems(true, false);

        if (filter != null)
            items = items.FindAll(filter);

        return items;
    }

    /// <summary>
    /// Scores every candidate ShopItem, sorts by descending score and picks up to m_SuggestionCount
    /// items. The score combines a random jitter, a bonus for RecentlyPurchased, and weighted
    /// factors from m_SuggestionTagWeights. Tag factors use tags of the owned animation the avatar
    /// is currently playing, limited to those in the current route's filter.
    /// </summary>
    public List<IItemPickerItem> GetSuggestions(Predicate<IItemPickerItem> filter)
    {
        var src = GetItems(filter);
        var usedTags = new List<int>();

        // Determine the number of tags 
        if (m_SuggestionTagWeights != null && m_CurrentFilterTags != null && m_CurrentFilterTags.Count > 0)
        {
            // tagLimit comes from the highest TAG_n key present, not from how many are present:
            // weights with only TAG_1 and TAG_3 give a limit of 3.
            var tagLimit = 0;

            if (m_SuggestionTagWeights.ContainsKey("TAG_4"))
                tagLimit = 4;
            else if (m_SuggestionTagWeights.ContainsKey("TAG_3"))
                tagLimit = 3;
            else if (m_SuggestionTagWeights.ContainsKey("TAG_2"))
                tagLimit = 2;
            else if (m_SuggestionTagWeights.ContainsKey("TAG_1"))
                tagLimit = 1;

            if (tagLimit > 0)
            {
                // The avatar's current action animation path is used to find which owned animation
                // item is playing.
                var animationPath = Services.LifeClient.LiveAvatar.Avakin.GetActionAnimationPath();

                if (!string.IsNullOrEmpty(animationPath))
                {
                    var owned = src.FindAll(candidate => User.IsItemOwned(candidate, false));

                    for (int idx = 0; idx < owned.Count; ++idx)
                    {
                        if (!(owned[idx] is IAnimationItem item))
                            continue;

                        // The first owned animation item whose first animation name occurs in the
                        // path wins. Up to tagLimit of its tags that also appear in the current
                        // filter tags are recorded in that item's tag order, and the search stops
                        // there.
                        if (animationPath.Contains(item.AnimationParams.AnimationItems[0].Name))
                        {
                            for (int j = 0; (j < item.Tags.Count) && (usedTags.Count < tagLimit); ++j)
                                if (m_CurrentFilterTags.Contains(item.Tags[j]))
                                    usedTags.Add(item.Tags[j]);

                            break;
                        }
                    }
                }
            }
        }

        // Determine highest priced item
        var hasHighCostWeighting = false;
        // Starts at 1, so the ITEM_COST division never divides by zero; if every cost is zero,
        // every cost score is zero.
        var highestCost = 1;

        if (m_SuggestionTagWeights != null && m_SuggestionTagWeights.ContainsKey("ITEM_COST"))
        {
            // True only when the threshold is positive and either coins exceed it or an IAP
            // purchase is on record; in that case ITEM_COST rewards pricier items.
            hasHighCostWeighting = m_SuggestionHigherCostThreshold > 0 && 
                                   (Services.User.Currency.Coins > m_SuggestionHigherCostThreshold || 
                                    UserStats.IAPBought);

            foreach (var item in src)
            {
                if (!(item is IPurchaseableItem  purchasable))
                    continue;

                if (purchasable.Cost > highestCost)
                    highestCost = purchasable.Cost;
            }
        }
        
        // calculate score for each item
        var priorityList = new List<KeyValuePair<ShopItem, float>>();

        for (int idx = 0; idx < src.Count; ++idx)
        {
            if (!(src[idx] is ShopItem item))
                continue;

            // An owned limit of zero removes owned items before scoring, so they can appear in
            // neither pass below.
            if (m_SuggestionOwnedLimit == 0 && User.IsItemOwned(item, false))
                continue;

            // A jitter of up to 0.1, so items with equal weighted scores can come out in a
            // different order on each call.
            var score = UnityEngine.Random.Range(0f, 0.1f);

            // Recently purchased item adds a large score
            if (RecentlyPurchased == item)
                score += 2f;

            // Weights go through Convert.ToInt32 and are then divided by ten, so a config value of
            // 5 becomes 0.5. An item carrying usedTags[0] under a TAG_1 weight of 5 gains 0.5.
            if (m_SuggestionTagWeights != null)
            {
                // Loop weighted tags
                foreach (var pair in m_SuggestionTagWeights)
                {
                    var pairWeight = Convert.ToInt32(pair.Value) / 10.0f;

                    switch (pair.Key)
                    {
                        case "TAG_1":
                            if (usedTags.Count > 0)
                                score += item.ContainsTag(usedTags[0]) ? pairWeight : 0f;

                            break;
                        case "TAG_2":
                            if (usedTags.Count > 1)
                                score += item.ContainsTag(usedTags[1]) ? pairWeight : 0f;

                            break;
                        case "TAG_3":
                            if (usedTags.Count > 2)
                                score += item.ContainsTag(usedTags[2]) ? pairWeight : 0f;

                            break;
                        case "TAG_4":
                            if (usedTags.Count > 3)
                                score += item.ContainsTag(usedTags[3]) ? pairWeight : 0f;

                            break;
                        case "ITEM_NEW":
                            score += item.New ? pairWeight : 0f;
                            break;
                        case "ITEM_COST":
                            // put a higher weighting on more expensive items, weight by highestCost to normalise the value
                            var itemScore = (item.Cost / (float)highestCost);

                            // check if we want to favour lower or higher cost
                            if (!hasHighCostWeighting)
                                itemScore = 1 - itemScore;

                            // deweight items purchsable with non-coin items
                            if (item.CostType != ShopItem.Types.eCostType.Coins)
                                itemScore *= 0.75f;

                            // Worked example: cost 50 with highestCost 200 gives 0.25. Without
                            // high-cost weighting that becomes 0.75, and a gem-priced item scales
                            // it to 0.5625. With a weight of 4 (0.4), the item gains 0.225.
                            score += itemScore * pairWeight;
                            break;
                        case "ITEM_OWNED":
                            score += User.IsItemOwned(item, false) ? pairWeight : 0f;
                            break;
                        case "ITEM_SALE":
                            score += item.OnSale ? pairWeight : 0f;
                            break;
                    }
                }
            }

            // Every ShopItem that survives the owned-limit check gets an entry, even one with a
            // score of only its jitter.
            priorityList.Add(new KeyValuePair<ShopItem, float>(item, score));
        }

        // -1 = first item higher, 0 items are equal, 1 = second item higher
        priorityList.Sort((x, y) => { return y.Value.CompareTo(x.Value); });

        // -- Build return list --
        var suggestions = new List<IItemPickerItem>();

        // The first pass takes owned items, skipping any already in the sequence. The second pass
        // fills the remaining slots with unowned items, skipping duplicates. If m_SuggestionCount
        // was never set, it stays 0 and the result is empty.
        for (int idx = 0; idx < priorityList.Count; ++idx)
        {
            if (suggestions.Count >= m_SuggestionCount)
                break;

            var item = priorityList[idx].Key;

            if (!User.IsItemOwned(item, false))
                continue;

            if (suggestions.Contains(item))
                continue;

            // Owned items already in the action sequence are skipped; the unowned pass below does
            // not consult Sequence.
            if (Sequence != null)
            {
                if (!Sequence.Contains(item.ID))
                    suggestions.Add(item);
            }
            else
            {
                suggestions.Add(item);
            }
        }

        // Both passes walk the score-sorted list, so the result holds the chosen owned items
        // first, then unowned ones, each group in descending score order.
        for (int idx = 0; idx < priorityList.Count; ++idx)
        {
            if (suggestions.Count >= m_SuggestionCount)
                break;

            var item = priorityList[idx].Key;

            if (suggestions.Contains(item))
                continue;

            if (User.IsItemOwned(item, false))
                continue;

            suggestions.Add(item);
        }

        return suggestions;
    }

    /// <summary>
    /// Replaces the list before anything else, so a route without filters leaves it empty rather
    /// than holding stale tags. SHOPSUBTYPE names are mapped to TagMap indices, and names missing
    /// from the map are dropped.
    /// </summary>
    public void RefreshCurrentFilterTags ()
    {
        m_CurrentFilterTags = new List<int>();
        var d = GetCurrentFilters();

        if (d == null)
            return;

        string[] sArr = null;

        if (!d.GetValidEntry("SHOPSUBTYPE", out sArr, null))
            return;

        var tagsMap = ShopItem.DefaultLookupTable.TagMap;

        for (int idx = 0; idx < sArr.Length; ++idx)
        {
            var i = tagsMap.IndexOf(sArr[idx]);

            if (i > -1)
                m_CurrentFilterTags.Add(i);
        }
    }

    /// <summary>
    /// A comparator for List.Sort-style use. It returns a negative value when a goes first, and
    /// zero when every rule ties or the rules are null.
    /// </summary>
    public static int SortItem (ShopItem a, ShopItem b, SortingRule[] rules)
    {
        var ret = 0;

        if (rules != null)
        {
            for (int idx = 0; idx < rules.Length; ++idx)
            {
                var key = rules[idx].m_Key;

                switch (key)
                {
                    case SortingRule.eKey.Ownership:
                        // bool.CompareTo orders false before true, so an ascending Ownership rule
                        // puts unowned items first.
                        ret = User.IsItemOwned(a, false).CompareTo(User.IsItemOwned(b, false));
                        break;
                    case SortingRule.eKey.Currency:
                        // The enum compares by its underlying numeric value.
                        ret = a.CostType.CompareTo(b.CostType);
                        break;
                    case SortingRule.eKey.Subtype:
                        // An item without a SHOPSUBTYPE tag keeps -1, which sorts it before items
                        // that have one in ascending order.
                        var stA = -1;
                        var stB = -1;

                        // Fetch First Tag of Subtype type
                        for (int i = 0; i < a.Tags.Count; ++i)
                        {
                            if (ShopItemIndex.IsTagType(a.Tags[i], ShopItem.eTagType.SHOPSUBTYPE))
                            {
                                stA = a.Tags[i];
                                break;
                            }
                        }

                        for (int i = 0; i < b.Tags.Count; ++i)
                        {
                            if (ShopItemIndex.IsTagType(b.Tags[i], ShopItem.eTagType.SHOPSUBTYPE))
                            {
                                stB = b.Tags[i];
                                break;
                            }
                        }

                        ret = stA.CompareTo(stB);

                        // When both items have different subtypes, the raw index comparison is
                        // replaced by their positions in the localised order. For example, tags
                        // whose texts read "B" and "A" put the "A" item first.
                        if (ret != 0 && stA > -1 && stB > -1)
                        {
                            if (s_TagOrderedByLoca == null)
                                s_TagOrderedByLoca = new List<int>();

                            var orderA = s_TagOrderedByLoca.IndexOf(stA);
                            var orderB = s_TagOrderedByLoca.IndexOf(stB);

                            // Tags not yet seen are inserted into the cache, and both positions
                            // are then read again because an insertion can shift existing indices.
                            if (orderA < 0 || orderB < 0)
                            {
                                if (orderA < 0)
                                    AddTagByLocaOrder(stA);

                                if (orderB < 0)
                                    AddTagByLocaOrder(stB);

                                orderA = s_TagOrderedByLoca.IndexOf(stA);
                                orderB = s_TagOrderedByLoca.IndexOf(stB);
                            }

                            ret = orderA.CompareTo(orderB);
                        }

                        break;
                    case SortingRule.eKey.Favourite:
                        var userSettings = DanceRoutineUserSettings.Instance;
                        // Non-favourites come before favourites in ascending order.
                        ret = userSettings.IsFavourite(a.ID).CompareTo(userSettings.IsFavourite(b.ID));
                        break;
                    case SortingRule.eKey.Price:
                        ret = a.Cost.CompareTo(b.Cost);
                        break;
                    case SortingRule.eKey.Name:
                        // string.CompareTo uses culture-sensitive comparison with the current
                        // culture.
                        ret = a.Name.CompareTo(b.Name);
                        break;
                    case SortingRule.eKey.LevelLocked:
                        // Compares whether each item is above the player's level; ascending puts
                        // unlocked items first.
                        ret = (a.Level > Services.XPManager.Level).CompareTo(b.Level > Services.XPManager.Level);
                        break;
                    default:
                        ret = 0;
                        break;
                }

                // A tie passes to the next rule. Example: with rules [Favourite descending, Price
                // ascending], two favourites costing 10 and 20 tie on Favourite, and Price returns
                // -1, so the 10-cost item goes first.
                if (ret != 0)
                {
                    if (rules[idx].m_IsDescending)
                        ret = -ret;

                    break;
                }

            }
        }

        return ret;
    }

    /// <summary>
    /// Non-shop items, default items and bundles are always rejected before any rule runs. After
    /// that, every rule must match, and null rules accept every remaining item.
    /// </summary>
    public static bool FilterItem(IItemPickerItem iItem, FilterRule[] rules)
    {
        if (!(iItem is ShopItem item))
            return false;

        // Do not have to check for ownership
        if (item.IsDefaultItem)
            return false;

        // Do not display bundle items
        if (item.IsBundle)
            return false;

        if (rules != null)
        {
            for (int idx = 0; idx < rules.Length; ++idx)
            {
                var value = false;
                var key = rules[idx].m_Key;

                switch (key)
                {
                    case FilterRule.eKey.Ownership:
                        value = User.IsItemOwned(item, false);
                        break;
                    case FilterRule.eKey.Favourite:
                        value = DanceRoutineUserSettings.Instance.IsFavourite(item.ID);
                        break;
                    case FilterRule.eKey.Levellocked:
                        value = Services.XPManager.Level < item.Level;
                        break;
                    case FilterRule.eKey.Affordable:
                        // The value is true when SaleCost is within the matching balance, and for
                        // any cost type other than coins or gems.
                        switch (item.CostType)
                        {
                            case ShopItem.Types.eCostType.Coins:
                                value = item.SaleCost <= User.Currency.Coins;
                                break;
                            case ShopItem.Types.eCostType.Gems:
                                value = item.SaleCost <= User.Currency.Gems;
                                break;
                            default:
                                value = true;
                                break;
                        }

                        break;
                    case FilterRule.eKey.Coins:
                        value = item.CostType == ShopItem.Types.eCostType.Coins;
                        break;
                    case FilterRule.eKey.Gems:
                        value = item.CostType == ShopItem.Types.eCostType.Gems;
                        break;
                    case FilterRule.eKey.Free:
                        value = item.CostType == ShopItem.Types.eCostType.Free;
                        break;
                    default:
                        // Unknown keys skip their rule without comparing anything.
                        continue;
                }

                // The first rule whose computed value differs from the required value rejects the
                // item.
                if (value != rules[idx].m_Value)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Insertion sort on localised text. The new tag goes before the first entry whose text
    /// compares greater, so equal texts land after existing ones. For example, with texts
    /// ["A","C"], a new "B" is inserted at index 1. The default key format is used here, not
    /// m_LocaMap.
    /// </summary>
    private static void AddTagByLocaOrder(int tag)
    {
        var tagsMap = ShopItem.DefaultLookupTable.TagMap;
        var locItem = Brivator.Localisation.GetText(ZString.Format(LKEY_PREFIX, tagsMap[tag]));
        var i = 0;

        // -- Insert Sort
        for (; i < s_TagOrderedByLoca.Count; ++i)
        {
            var locA = Brivator.Localisation.GetText(ZString.Format(LKEY_PREFIX, tagsMap[s_TagOrderedByLoca[i]]));

            if (locItem.CompareTo(locA) < 0)
                break;
        }

        s_TagOrderedByLoca.Insert(i, tag);
    }

    /// <summary>
    /// A null array keeps the previous rules. Otherwise the output matches the input length; an
    /// unreadable slot is logged and keeps the default struct value, which is key Ownership,
    /// ascending.
    /// </summary>
    private void ConvertSortingRules (object[] array, ref SortingRule[] output)
    {
        if (array == null)
            return;

        output = new SortingRule[array.Length];
        var key = string.Empty;
        var descending = false;

        for (int idx = 0; idx < array.Length; ++idx)
        {
            var entry = array[idx] as Dictionary<string, object>;

            if (entry != null && entry.GetValidEntry("key", out key))
            {
                entry.GetValidEntry("descending", out descending);
                output[idx] = new SortingRule(key, descending);
            }
            else 
            {
                LogService.Log(ZString.Format("DanceItemPickerDataHolder::ConvertSortingRules - Failed to read entry {0}", idx));
            }
        }
    }

    /// <summary>
    /// An entry needs both "key" and "value". An unreadable slot is logged and keeps the default
    /// struct value, which is key Ownership with m_Value false.
    /// </summary>
    private void ConvertFilterRules (object[] array, ref FilterRule[] output)
    {
        if (array == null)
            return;

        output = new FilterRule[array.Length];
        var key = string.Empty;
        var value = false;

        for (int idx = 0; idx < array.Length; ++idx)
        {
            var entry = array[idx] as Dictionary<string, object>;

            if (entry != null && entry.GetValidEntry("key", out key) &&
                entry.GetValidEntry("value", out value))
            {
                output[idx] = new FilterRule(key, value);
            }
            else
            {
                LogService.Log(ZString.Format("DanceItemPickerDataHolder::ConvertFilterRules - Failed to read entry {0}", idx));
            }
        }
    }

    /// <summary>
    /// Inserts or replaces the entry, then persists the whole settings blob under SETTINGS_KEY on
    /// every call.
    /// </summary>
    public void SaveSettings(string key, Dictionary<string, object> data)
    {
        if (m_SettingsData.ContainsKey(key))
            m_SettingsData[key] = data;
        else
            m_SettingsData.Add(key, data);

        Services.Main.SaveSettingsData(SETTINGS_KEY, m_SettingsData);
    }

    /// <summary>
    /// Reads only the in-memory copy loaded in the constructor and updated by SaveSettings; storage
    /// is not read again here.
    /// </summary>
    public Dictionary<string, object> LoadSettings(string key)
    {
        Dictionary<string, object> result = null;
        m_SettingsData.GetValidEntry(key, out result);

        return result;
    }

    /// <summary>
    /// Each member's name becomes part of its metric key through ToString, so renaming a member
    /// changes the key produced.
    /// </summary>
    public enum eMetricEvent
    {
        State_Enter,
        Item_Play,
        Item_Preview,
        Item_QuickShop,
        Item_Favourite,
        Item_Unfavourite,
        State_FavouriteItem,
        State_FavouriteItem_Remove,
        State_Items_AddToFavourite,
        State_Items_RemoveFromFavourite,
    }

    private const string METRICS_PREFIX = "DanceItemPicker_{0}";

    /// <summary>
    /// The event key is "DanceItemPicker_" plus the enum name, so Item_Play gives
    /// "DanceItemPicker_Item_Play". Category, scope and folder are added to the dictionary only
    /// when non-empty.
    /// </summary>
    public static void SendMetrics(eMetricEvent evt, string data = null, string category =null, string scope = null, string folder = null)
    {
        var eventKey = ZString.Format(METRICS_PREFIX, evt.ToString());
        var dict = new Dictionary<string, object>();

        if (!string.IsNullOrEmpty(category))
            dict.Add("category", category);

        if (!string.IsNullOrEmpty(scope))
            dict.Add("scope", scope);

        if (!string.IsNullOrEmpty(folder))
            dict.Add("folder", folder);
    }
}
