using UnityEngine;

namespace Homebrew.Components
{
    /// <summary>
    /// Keyed by data index rather than cell index, since the two differ once the scroller loops.
    /// CachedDataIndex tells whether an index has an entry before it is refreshed.
    /// </summary>
    public interface IHomebrewStateCache
    {
        /// <summary>
        /// Clears the internal cache.
        /// </summary>
        void Clear();

        /// <summary>
        /// Stores the ID associated with a particular dataIndex
        /// </summary>
        /// <param name="dataIndex">The dataIndex to associate the ID with</param>
        /// <param name="id">The ID to associate with the dataIndex</param>
        void AddCachedObject(int dataIndex, string id);

        /// <summary>
        /// Change the state of the cached object at the specified dataIndex.
        /// </summary>
        /// <param name="dataIndex">The dataIndex to lookup</param>
        /// <param name="panelRef">The panel.</param>
        void RefreshActiveState(int dataIndex, string panelRef);

        /// <summary>
        /// Identifies whether the dataIndex is cached.
        /// </summary>
        /// <param name="dataIndex">The index to lookup</param>
        /// <returns>True if the data is currently cached.</returns>
        bool CachedDataIndex(int dataIndex);
    }
}
