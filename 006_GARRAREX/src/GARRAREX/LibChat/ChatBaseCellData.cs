namespace GARRAREX.LibChat
{
    /// <summary>
    /// Base for chat scroller cell data. It adds Tsn to the id, size and cell identifier.
    /// </summary>
    public class ChatBaseCellData : BaseCellData
    {
        public long Tsn { get; }
            
        protected ChatBaseCellData(string id, float cellSize, string cellIdentifier, long tsn) : base(id, cellSize, cellIdentifier)
        {
            Tsn = tsn;
        }
    }
}
