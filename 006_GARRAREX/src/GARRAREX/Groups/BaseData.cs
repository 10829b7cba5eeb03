/*
 * Holds a title fixed at construction, a selection flag, and a cell name and height that only
 * subclasses set.
 */
namespace GARRAREX.Groups
{
    public class BaseData
    {
        public string CellName { get; protected set; }
        public int CellHeight { get; protected set; }

        public string Title { get; }
        public bool Selected { get; set; }

        protected BaseData(string title) { Title = title; }
    }
}
