/*
 * Demo of category lists that expand in place. Each ExpandableScroller reports expand and collapse
 * through OnCellExpanded. The handlers insert the category's items right after the category cell,
 * or remove them again. Start fills both lists with the same eight categories.
 */
using System.Collections.Generic;
using GARRAREX.UI.Framework.Scroller;
using GARRAREX.UI.Panels;
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class Panel_ExpandableScrollExample : Panel
    {

        [SerializeField]

        private ExpandableScroller m_VerticalScroller;
        private GARRAREXScrollData<ILKWDScrollData> m_VerticalScrollData;

        [SerializeField]

        private ExpandableScroller m_HorizontalScroller;
        private GARRAREXScrollData<ILKWDScrollData> m_HorizontalScrollData;

        protected override void Awake()
        {
            base.Awake();

            m_VerticalScrollData = new GARRAREXScrollData<ILKWDScrollData>(m_VerticalScroller);
            // The callback is set in Awake, before Start adds any category cells.
            m_VerticalScroller.OnCellExpanded = OnCatagoryExpanded;

            m_HorizontalScrollData = new GARRAREXScrollData<ILKWDScrollData>(m_HorizontalScroller);
            m_HorizontalScroller.OnCellExpanded = OnHorizontalCatagoryExpanded;
        }

        public void Back()
        {
            Services.UIManager.Pop(this);
        }

        /// <summary>
        /// Expanding at DataIndex 2 with five items puts them at 3 to 7; collapsing removes five
        /// items starting at 3.
        /// </summary>
        void OnHorizontalCatagoryExpanded(CatagoryCell cell)
        {
            if (cell.Expanded)
            {
                cell.Data.LoadNewData();
                // The item list is loaded first, so the insert uses the category's current data.
                m_HorizontalScrollData.InsertItems(cell.DataIndex + 1, cell.Data.Data,true);
                // Add catagories data items to the provided index of the catagory.
            }
            else
            {
                // The count is read before ClearData, because clearing empties the list the count
                // comes from.
                var dataCount = cell.Data.Data.Count;
                // Remove all clothes/petkins id's from the panel
                cell.Data.ClearData();
                m_HorizontalScrollData.RemoveItems(cell.DataIndex + 1, dataCount);
            }
        }

        /// <summary>
        /// Same insert and remove steps as the horizontal handler, applied to the vertical list.
        /// </summary>
        void OnCatagoryExpanded(CatagoryCell cell)
        {
            if (cell.Expanded)
            {
                cell.Data.LoadNewData();
                // Inserted at DataIndex + 1, so items stay directly under their category.
                m_VerticalScrollData.InsertItems(cell.DataIndex + 1, cell.Data.Data,true);
                // Add catagories data items to the provided index of the catagory.
            }
            else
            {
                var dataCount = cell.Data.Data.Count;
                // Remove all clothes/petkins id's from the panel
                cell.Data.ClearData();
                // The removal starts right after the category cell, so the category itself stays.
                m_VerticalScrollData.RemoveItems(cell.DataIndex + 1, dataCount);
            }
        }

        void Start()
        {
            var data = CreateCatagories();
            m_VerticalScrollData.InsertItems(0, data,true);

            var dataH = CreateCatagories();
            m_HorizontalScrollData.InsertItems(0, dataH, true);
        }

        /// <summary>
        /// Eight category entries; both lists receive separate copies built by two calls.
        /// </summary>
        List<ILKWDScrollData> CreateCatagories()
        {
            var returnValue = new List<ILKWDScrollData>();
            returnValue.Add(new CatagoryData("Clothes"));
            returnValue.Add(new CatagoryData("PetKins"));
            returnValue.Add(new CatagoryData("1"));
            returnValue.Add(new CatagoryData("2"));
            returnValue.Add(new CatagoryData("3"));
            returnValue.Add(new CatagoryData("4"));
            returnValue.Add(new CatagoryData("5"));
            returnValue.Add(new CatagoryData("6"));
            return returnValue;
        }
    }
}
