/*
 * Maps object IDs to active flags for one data index and applies them to the matching GameObjects
 * of a loaded panel. AddStateReference only inserts, defaulting to false, while SetObjectState
 * inserts or overwrites.
 */
using System.Collections.Generic;
using static GARRAREX.Services;
using GARRAREX.UI.Framework.Scroller;

namespace Homebrew.Components
{
   public class HomebrewCellStateContainer
   {
       private Dictionary<string, bool> _cachedStates = new Dictionary<string, bool>();

       public void SetObjectState(string key, bool state)
       {
           _cachedStates[key] = state;
       }

       public void AddStateReference(string id, bool defaultState = false)
       {
           if (!_cachedStates.ContainsKey(id))
           {
               _cachedStates.Add(id, defaultState);
           }
       }

       public bool ContainsKey(string key)
       {
           return _cachedStates.ContainsKey(key);
       }

       public void OnRefresh(string panelRef)
       {
           // If the panel is not loaded, or an ID has no GameObject reference, it is skipped
           // without error. The stored states are left intact for the next refresh.
           Panels.Panel_HomebrewMiniGame ownerPanel = UIManager.HomebrewManager.GetLoadedPanel(panelRef);

           if (ownerPanel != null)
           {
                foreach (KeyValuePair<string, bool> state in _cachedStates)
                {
                    UnityEngine.GameObject go = ownerPanel.References.GetElementOfType<UnityEngine.GameObject>(state.Key);
                    if (go != null)
                    {
                        go.SetActive(state.Value);
                    }
                }
           }
       }
   }
}
