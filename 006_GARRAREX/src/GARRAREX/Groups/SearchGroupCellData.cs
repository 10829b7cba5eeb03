/*
 * Scroller row data for one group in search results, 128 high under the "GroupSearch" identifier,
 * which remembers the group's type so Refresh can report a change.
 */
using GARRAREX.UI;

namespace GARRAREX.Groups
{
    public class SearchGroupCellData : iSingleCellInformation, iEnhancedScrollerCellInformation
    {
      private const string CellId = "GroupSearch";
      private const float CellHeight = 128f;

      public string CellIdentifier { get; set; }

      public float CellSize { get; set; }

      public GroupData Group { get; }

      private int GroupType { get; set; }

      public bool IsDirty { get; set; }

      public SearchGroupCellData(GroupData group)
      {
        this.CellIdentifier = CellId;
        this.CellSize = CellHeight;
        this.Group = group;
        this.GroupType = this.Group.GroupType;
      }

      public void Refresh()
      {
        // IsDirty is true only if GroupType changed since construction or the last Refresh; the
        // snapshot is then updated, so a second Refresh with no change clears it.
        this.IsDirty = this.GroupType != this.Group.GroupType;
        this.GroupType = this.Group.GroupType;
      }
    }
}
