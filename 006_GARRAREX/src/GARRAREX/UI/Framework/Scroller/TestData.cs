/*
 * A test scroller item that builds its title from an index and gives itself a random size, either
 * when constructed or from given ranges.
 */
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class TestData : ILKWDScrollData
    {
        public string CellPrefabID { get; set; }
        public int HandlerColumnSpan { get; set; }
        public int HandlerRowSpan { get; set; }

        public float? HeightOverride { get; set; }
        public float? WidthOverride { get; set; }

        public string someTitle = "";


        public TestData(int index, string additionalString = "")
        {
            someTitle = additionalString + index.ToString();
            // Integer Random.Range excludes its maximum, so each size is 1 or 2 times 100, giving
            // 100 or 200.
            HeightOverride = 100f * UnityEngine.Random.Range(1, 3);
            WidthOverride = 100f * UnityEngine.Random.Range(1, 3);
        }

        public void RandomiseData(Vector2 widthRange, Vector2 heightRange)
        {
            // Float Random.Range includes both ends; x is the lower bound and y the upper.
            WidthOverride = UnityEngine.Random.Range(widthRange.x, widthRange.y);
            HeightOverride = UnityEngine.Random.Range(heightRange.x, heightRange.y);
        }
    }
}
