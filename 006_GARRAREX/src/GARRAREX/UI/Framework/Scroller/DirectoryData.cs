/*
 * Directory row that can also act as a sticky header: it uses the DirectoryCell prefab, spans four
 * handler columns, logs its ID when created and holds child FileData entries. OnExpanded is a
 * settable callback taking the header and its cell, and Expanded is a plain stored flag.
 * OnLoadData replaces the children with three files named 0, 1 and 2, and Clear empties the
 * current list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class DirectoryData : ILKWDScrollData, iStickyHeader
    {
        public string ID
        {
            get
            {
                return m_ID;
            }
        }

        public int DataCount
        {
            get
            {
                // Counts whatever list Data currently returns, so it drops to zero after Clear and
                // becomes three after OnLoadData.
                return m_Data.Count;
            }
        }

        public List<ILKWDScrollData> Data
        {
            get
            {
                return m_Data;
            }
        }

        public bool Expanded
        {
            get
            {
                return m_Expanded;
            }
            set
            {
                m_Expanded = value;
            }
        }

        public Action<iStickyHeader, GARRAREXAbstractScrollCell> OnExpanded { get; set; }

        public string CellPrefabID { get; set; }
        public int HandlerColumnSpan { get; set; }
        public int HandlerRowSpan { get; set; }
        public float? HeightOverride { get; set; }
        public float? WidthOverride { get; set; }

        string m_ID = "";
        List<ILKWDScrollData> m_Data = new List<ILKWDScrollData>();
        bool m_Expanded = false;

        public DirectoryData(string catacoryID, int dataIndex)
        {
            m_ID = catacoryID;
            LogService.Log("Dict cell ID " + catacoryID);
            CellPrefabID = "DirectoryCell";
            HandlerColumnSpan = 4;
        }

        public void OnLoadData()
        {
            // Assigns a new list rather than clearing, so a list fetched from Data before this
            // call keeps its old contents.
            m_Data = new List<ILKWDScrollData>();
            int count = 3;
            for (int i = 0; i < count; ++i)
            {
                m_Data.Add(new FileData(i.ToString()));
            }
        }

        public void Clear()
        {
            // Clears in place, which also empties any list reference obtained earlier from Data.
            m_Data.Clear();
        }
    }
}
