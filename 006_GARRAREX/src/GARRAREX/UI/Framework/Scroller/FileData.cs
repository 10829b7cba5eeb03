/*
 * Leaf entry of the sample list that holds a file name and uses the FileCell prefab; its spans
 * stay 0 and its size overrides stay null unless a caller sets them.
 */
namespace GARRAREX.UI.Framework.Scroller
{
    public class FileData : ILKWDScrollData
    {
        public string FileName
        {
            get
            {
                return m_FileName;
            }
        }

        public string CellPrefabID { get; set; }
        public int HandlerColumnSpan { get; set; }
        public int HandlerRowSpan { get; set; }
        public float? HeightOverride { get; set; }
        public float? WidthOverride { get; set; }

        string m_FileName = "";

        public FileData(string fileName)
        {
            m_FileName = fileName;
            CellPrefabID = "FileCell";
        }
    }
}
