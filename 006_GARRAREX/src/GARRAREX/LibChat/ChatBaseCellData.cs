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

        /// <summary>
        /// The cell showing this data was pressed; data with a press action overrides it.
        /// </summary>
        public virtual void TriggerPress()
        {
        }

        /// <summary>
        /// The cell showing this data was pressed twice.
        /// </summary>
        public virtual void TriggerDoublePress()
        {
        }
    }
}
