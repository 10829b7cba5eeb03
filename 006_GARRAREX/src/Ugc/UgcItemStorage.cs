/*
 * Stores UgcItem objects in three places: a general cache capped by itemCapacity, a small
 * disposable cache capped by disposableCapacity, and an uncapped dictionary of applied items. It
 * also records which item ids each avakin id has registered as temporary. TryGetItem searches the
 * three stores in a fixed order. Temporary items are registered per avakin through AddAppliedItem
 * or AddDisposableItem. They are released by RemoveTempItem or RemoveAllTempItems, which keep any
 * id that another avakin still lists. Destroy empties all four collections at once.
 */
using System.Collections.Generic;

using GARRAREX.Containers;

using Ugc.Core;
using Ugc.Utils;

namespace Ugc
{
    public class UgcItemStorage
    {
        /// <summary>
        /// Filled only by AddItem and emptied only by RemoveItem or Destroy; these items are never
        /// tied to an avakin id.
        /// </summary>
        private readonly LRUCache<string, UgcItem> _items;
        private readonly QueueCache<string, UgcItem> _disposableItems;

        /// <summary>
        /// Uncapped, so an applied item stays here until every avakin that listed it has released
        /// it.
        /// </summary>
        private readonly Dictionary<string, UgcItem> _appliedItems = new Dictionary<string, UgcItem>();
        /// <summary>
        /// Maps each avakin id to the ids it registered as applied or disposable. One id may appear
        /// under several avakins, and the release methods depend on that overlap.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _avakinTempItems = new Dictionary<string, HashSet<string>>();

        public UgcItemStorage(int itemCapacity = 1024, int disposableCapacity = 16)
        {
            _items = new LRUCache<string, UgcItem>(itemCapacity);
            _disposableItems = new QueueCache<string, UgcItem>(disposableCapacity);
        }

        public void Destroy()
        {
            _items.Clear();
            _appliedItems.Clear();
            _disposableItems.Clear();
            _avakinTempItems.Clear();
        }

        /// <summary>
        /// The first hit wins in the order disposable, general, applied. If the same id sits in two
        /// stores, the disposable copy is returned.
        /// </summary>
        public bool TryGetItem(string itemId, out UgcItem item)
        {
            if (_disposableItems.TryGetValue(itemId, out item))
            {
                return true;
            }

            if (_items.TryGetValue(itemId, out item))
            {
                return true;
            }

            if (_appliedItems.TryGetValue(itemId, out item))
            {
                return true;
            }

            item = null;
            return false;
        }

        public void AddItem(UgcItem item)
        {
            _items.Add(item.ID, item);
        }

        public void RemoveItem(UgcItem item)
        {
            _items.Delete(item.ID);
        }

        /// <summary>
        /// Re-adding an id overwrites the stored item, and the HashSet ignores a repeated id for
        /// the same avakin.
        /// </summary>
        public void AddAppliedItem(string avakinId, UgcItem item)
        {
            _appliedItems[item.ID] = item;

            if(!_avakinTempItems.ContainsKey(avakinId))
            {
                _avakinTempItems[avakinId] = new HashSet<string>();
            }

            _avakinTempItems[avakinId].Add(item.ID);
        }

        /// <summary>
        /// If avakins A and B both list "x", RemoveAllTempItems("A") leaves "x" stored because B
        /// still holds it. A later call for B then drops it, trying the applied store first and the
        /// disposable store only if that removal fails. The avakin's entry is removed even when it
        /// had none.
        /// </summary>
        public void RemoveAllTempItems(string avakinId)
        {
            if (_avakinTempItems.TryGetValue(avakinId, out var itemIds))
            {
                foreach (var itemId in itemIds)
                {
                    if (IsHeldByOtherAvakin(avakinId, itemId))
                    {
                        continue;
                    }

                    if (!_appliedItems.Remove(itemId))
                    {
                        _disposableItems.Remove(itemId);
                    }
                }
            }

            _avakinTempItems.Remove(avakinId);
        }

        /// <summary>
        /// Linear scan over every avakin's set; the avakin passed in is excluded.
        /// </summary>
        private bool IsHeldByOtherAvakin(string avakinId, string itemId)
        {
            foreach (var pair in _avakinTempItems)
            {
                if (pair.Key != avakinId && pair.Value.Contains(itemId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The id is dropped from this avakin's own set before the ownership check, so only other
        /// avakins can keep it alive. An unknown avakin makes this a no-op.
        /// </summary>
        public void RemoveTempItem(string avakinId, string itemId)
        {
            if (_avakinTempItems.TryGetValue(avakinId, out var itemIds))
            {
                itemIds.Remove(itemId);

                if (IsHeldByOtherAvakin(avakinId, itemId))
                {
                    return;
                }

                if (!_appliedItems.Remove(itemId))
                {
                    _disposableItems.Remove(itemId);
                }
            }
        }

        public void AddDisposableItem(string avakinId, UgcItem item)
        {
            // A non-null id returned by Add is removed from this avakin's set. A newly created set
            // could not contain it, so that only happens in the else branch.
            string removedItemId = _disposableItems.Add(item.ID, item);

            if (!_avakinTempItems.ContainsKey(avakinId))
            {
                _avakinTempItems[avakinId] = new HashSet<string>();
            }
            else if(removedItemId != null)
            {
                _avakinTempItems[avakinId].Remove(removedItemId);
            }

            _avakinTempItems[avakinId].Add(item.ID);
        }
    }
}
