/*
 * Keeps the typed item list behind a scroll list and keeps the list controller in step with it.
 * The constructor points the controller's insert, remove and update callbacks at this object, so
 * edits raised by the controller land in this list. InsertItems, RemoveItems and Reset change the
 * list first and then hand the whole sequence to ReloadData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace GARRAREX.UI.Framework.Scroller
{
    public class GARRAREXScrollData<T> where T : ILKWDScrollData
    {
        private GARRAREXScrollListController m_ScrollInterface;
        public List<T> m_DataList  = new List<T>();
        public int Count => m_DataList.Count;

        /// <summary>
        /// The setter only replaces the stored item and logs it; it does not call ReloadData, so
        /// the controller is not told of the change.
        /// </summary>
        public T this[int index]
        {
            get
            {
                return m_DataList[index];
            }

            set
            {
                T temp = value;
                LogService.Log("Setting data: " + temp);
                m_DataList[index] = value;
            }
        }

        public IEnumerable<ILKWDScrollData> GetData()
        {
            return m_DataList.Cast<ILKWDScrollData>();
        }

        public GARRAREXScrollData(GARRAREXScrollListController scrollInterface)
        {
            m_ScrollInterface = scrollInterface;

            m_ScrollInterface.OnInsertItems = InsertControllerItems;
            m_ScrollInterface.OnRemoveItems = RemoveControllerItems;
            m_ScrollInterface.OnDataUpdate = ReflectScrollDataChange;
            m_DataList = new List<T>();
        }

        private void ReflectScrollDataChange(object data, int index)
        {
            m_DataList[index] = (T)data;
        }

        /// <summary>
        /// Each incoming item is cast to T, so an item of another type throws InvalidCastException
        /// before anything is inserted.
        /// </summary>
        public void InsertControllerItems(int index, IList<ILKWDScrollData> data)
        {
            IList<T> newList = new List<T>();
            foreach(ILKWDScrollData item in data)
            {
                newList.Add((T)item);
            }

            InsertItems(index, newList);
        }

        public void RemoveControllerItems(int index, int count)
        {
            RemoveItems(index, count);
        }

        public void InsertItems(int index, IList<T> data, bool keepPosition = true, int scrollToIndex = -1, bool snapToData = true, float scrollCellOffset = 0f)
        {
            // The list changes before ReloadData so the controller reads the updated sequence; the
            // start index and data.Count mark the changed range, e.g. three items inserted at
            // index 5 pass 5 and 3.
            m_DataList.InsertRange(index, data);
            m_ScrollInterface.ReloadData(GetData(), keepPosition, scrollToIndex, snapToData, index, data.Count, scrollCellOffset);
        }

        public void RemoveItems(int index, int count, bool keepPosition = true, int snapToIndex = -1, bool snapToData = true, float scrollCellOffset = 0f)
        {
            m_DataList.RemoveRange(index, count);
            // The count goes in negated, so removing 2 items at index 4 passes 4 and -2.
            m_ScrollInterface.ReloadData(GetData(), keepPosition, snapToIndex, snapToData, index, -count, scrollCellOffset);
        }

        public void Reset(IList<T> newData)
        {
            m_DataList.Clear();
            m_DataList.AddRange(newData);
            m_ScrollInterface.ReloadData(GetData(), false);
        }
    }
}
