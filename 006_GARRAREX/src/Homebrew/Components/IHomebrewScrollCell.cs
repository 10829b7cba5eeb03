namespace Homebrew.Components
{
    /// <summary>
    /// Cells in a Homebrew scroll list implement this to receive their references by clone ID.
    /// </summary>
    public interface IHomebrewScrollCell
    {
        /// <summary>
        /// Sets the homebrew Model data and Controller references
        /// </summary>
        /// <param name="cloneID">If/how should this element be recycled/reused</param>
        void SetHomebrewReferences(string cloneID);
    }
}
