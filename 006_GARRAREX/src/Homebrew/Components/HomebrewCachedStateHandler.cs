/*
 * Keeps on/off states for objects inside scroll cells, grouped by data index rather than by cell,
 * with one HomebrewCellStateContainer per index keyed by object ID. The constructor subscribes to
 * panel-wide state broadcasts, which update every container that already references an ID.
 * RefreshActiveState then pushes one index's stored states onto the panel's objects.
 */
using System.Collections.Generic;
using Homebrew.Core;
using GARRAREX;
using GARRAREX.UI.Framework.Scroller;

namespace Homebrew.Components
{
    public class HomebrewCachedStateHandler : IHomebrewStateCache
    {
        private readonly Dictionary<int, HomebrewCellStateContainer> _cachedStates = new Dictionary<int, HomebrewCellStateContainer>();

        public HomebrewCachedStateHandler()
        {
            PanelActions.SetOnActiveStates(ActiveStatesSet);
        }

        public void Clear()
        {
          
        }

        void ActiveStatesSet(Dictionary<string, bool> states)
        {
            foreach (KeyValuePair<string, bool> state in states)
            {
                foreach (HomebrewCellStateContainer container in _cachedStates.Values)
                {
                    // IDs never added through AddCachedObject are ignored, so a broadcast cannot
                    // create new entries.
                    if (container.ContainsKey(state.Key))
                    {
                        container.SetObjectState(state.Key, state.Value);
                    }
                }
            }
        }

        public void AddCachedObject(int dataIndex, string id)
        {
            // The container for an index is created on first use. A repeated ID keeps its existing
            // state, because AddStateReference does not overwrite.
            if (!_cachedStates.ContainsKey(dataIndex))
            {
                _cachedStates.Add(dataIndex, new HomebrewCellStateContainer());
            }
            
            _cachedStates[dataIndex].AddStateReference(id);
        }

        public bool CachedDataIndex(int dataIndex)
        {
            return _cachedStates.ContainsKey(dataIndex);
        }

        /// <summary>
        /// Indexes with no cached container are skipped, so nothing is touched for them.
        /// </summary>
        public void RefreshActiveState(int dataIndex, string panelRef)
        {
            if (_cachedStates.ContainsKey(dataIndex))
            {
                _cachedStates[dataIndex].OnRefresh(panelRef);
            }
        }
    }
}
