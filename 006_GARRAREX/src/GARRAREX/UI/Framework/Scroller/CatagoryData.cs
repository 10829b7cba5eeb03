/*
 * Expandable category row for the scroll list: it uses the CatagoryCell prefab, spans four handler
 * columns, and keeps its own list of child entries plus an expanded flag that it only stores.
 * LoadNewData fills six ItemData children, and RequestDataObject returns the object itself.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GARRAREX.UI.Framework.Scroller
{
    public class CatagoryData : ILKWDScrollData
    {
        public string ID
        {
            get
            {
                return m_ID;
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

        public string CellPrefabID { get; set; }
        public int HandlerColumnSpan { get; set; }
        public int HandlerRowSpan { get; set; }
        public float? HeightOverride { get; set; }
        public float? WidthOverride { get; set; }

        string m_ID = "";
        List<ILKWDScrollData> m_Data = new List<ILKWDScrollData>();
        bool m_Expanded = false;

        public CatagoryData(string catacoryID)
        {
            m_ID = catacoryID;
            CellPrefabID = "CatagoryCell";
            HandlerColumnSpan = 4;
        }

        public void LoadNewData()
        {
            // Assigns a fresh list rather than clearing, so a list fetched earlier from Data keeps
            // its old items; the children get indices 0 to 5.
            m_Data = new List<ILKWDScrollData>();
            int count = 6;
            for (int i = 0; i < count; ++i)
            {
                m_Data.Add(new ItemData(i));
            }
        }

        public void ClearData()
        {
            // Empties the current list in place, so any reference taken from Data sees it emptied
            // too.
            m_Data.Clear();
        }

        public object RequestDataObject()
        {
            return this;
        }
    }
}
