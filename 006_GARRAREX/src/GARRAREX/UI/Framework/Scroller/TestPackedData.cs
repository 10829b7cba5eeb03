/*
 * A test scroller item whose cells span one column and one row; its title shows the index followed
 * by those spans, and each creation is logged.
 */
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class TestPackedData : ILKWDScrollData
    {
        public string CellPrefabID { get; set; }
        public int HandlerColumnSpan { get; set; }
        public int HandlerRowSpan { get; set; }

        public float? HeightOverride { get; set; }
        public float? WidthOverride { get; set; }

        public string someTitle = "";

        public TestPackedData(int index, string additionalString = "")
        {
            int cSpan = 1;
            int rSpan = 1;
            
            // For index 3 with no prefix, the title is 3[1,1].
            someTitle = additionalString + index.ToString() + "[" + cSpan.ToString() + "," + rSpan.ToString() + "]";
            LogService.Log("ADDING DATA " + index.ToString() + " " + someTitle);
            HandlerColumnSpan = cSpan;
            HandlerRowSpan = rSpan;
        }

        /// <summary>
        /// Called by generic HandlerColumn to request data
        /// </summary>
        public object RequestDataObject()
        {
            // The item serves as its own data object.
            return this;
        }
    }
}
