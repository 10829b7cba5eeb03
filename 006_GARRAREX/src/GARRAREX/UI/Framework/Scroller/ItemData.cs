/*
 * Sample entry built on TestData; it picks the ItemCell prefab and a random width and height
 * between 25 and 200.
 */
using UnityEngine;

namespace GARRAREX.UI.Framework.Scroller
{
    public class ItemData : TestData
    {
        public ItemData(int index, string additionalString = "") : base(index, additionalString)
        {
            CellPrefabID = "ItemCell";
            WidthOverride = Random.Range(25f, 200f);
            HeightOverride = Random.Range(25f, 200f);
        }
    }
}
