/*
 * Maps panel names to binding IDs, and binding IDs to versions, through three parallel lists that
 * must stay aligned by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Homebrew.ScriptableObjects
{
    public class HomebrewLocalDataSO : ScriptableObject
    {
        [SerializeField] public List<string> m_PanelNames;
        [SerializeField] public List<string> m_BindingIDs;
        [SerializeField] public List<int> m_BindingVersions;

        public string GetBindingIDFromPanelName(string panelName)
        {
            // IndexOf finds the first match, so a duplicated panel name always resolves to its
            // first entry.
            int index = m_PanelNames.IndexOf(panelName);

            if (index > -1)
            {
                return m_BindingIDs[index];
            }

            return "";
        }

        public int GetBindingVersionFromBindingID(string bindingID)
        {
            int index = m_BindingIDs.IndexOf(bindingID);

            if (index > -1)
            {
                return m_BindingVersions[index];
            }

            // Unknown binding IDs get version 1 instead of an error.
            return 1;
        }
    }
}
