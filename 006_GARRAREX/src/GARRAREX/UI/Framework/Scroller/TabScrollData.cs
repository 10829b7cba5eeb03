namespace GARRAREX.UI.Framework.Scroller
{
    /// <summary>
    /// Sample scroll data of a tab: its label only. Spans and size overrides stay at their
    /// defaults, so the cell sizes itself to the label.
    /// </summary>
    public class TabScrollData : ILKWDScrollData
    {
        public string CellPrefabID { get; set; }
        public int HandlerColumnSpan { get; set; }
        public int HandlerRowSpan { get; set; }
        public float? HeightOverride { get; set; }
        public float? WidthOverride { get; set; }

        public string Title { get; }

        public TabScrollData(string title)
        {
            Title = title;
            CellPrefabID = "TabCell";
        }
    }
}
