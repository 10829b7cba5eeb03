/*
 * Holds one credits block: a title key plus either a names key or a names list, filled or extended
 * later through AddNamesToList.
 */
using System.Collections.Generic;

namespace GARRAREX.UI.Settings
{
    public class CreditsNameBlockData
    {
        private List<string> m_ListNames = new List<string>();
        public List<string> List_Names => m_ListNames;

        public string TitleKey;
        public string NamesKey;
        
        public CreditsNameBlockData(string TitleKey, string NamesKey)
        {
            this.TitleKey = TitleKey;
            this.NamesKey = NamesKey;
        }
        
        public CreditsNameBlockData(string TitleKey, List<string> List_Names)
        {
            this.TitleKey = TitleKey;
            // The caller's list object itself is stored, so later changes to that list show up
            // here too.
            this.m_ListNames = List_Names;
        }

        /// <summary>
        /// ClearList true replaces the names; false appends them and keeps any duplicates.
        /// </summary>
        public void AddNamesToList(string[] Names, bool ClearList = true)
        {
            if (ClearList)
                m_ListNames.Clear();
            
            m_ListNames.AddRange(Names);
        }
    }
}
