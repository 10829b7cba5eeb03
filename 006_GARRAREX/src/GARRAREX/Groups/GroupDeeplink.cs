/*
 * Turns a deep-link path into a group location, a group id and a user id, then hands itself to the
 * game state manager, which pushes State_Groups. LoadParameters fills the fields from the path
 * segments, Reset puts them back to their defaults, and ExistingTabLocation maps Location onto the
 * existing-group tab of the same name.
 */
using System;
using GARRAREX.Core;

namespace GARRAREX.Groups
{
    public class GroupDeeplink
    {
        public enum eLocation
        {
            None,
            Search,
            Pending,
            Create,
            Main,
            Chat,
            Management
        }

        public eLocation Location { get; private set; }
        public string GroupId { get; private set; }
        public long UserId { get; private set; }

        public State_GroupExisting.ButtonTab ExistingTabLocation()
        {
            // The match is by enum name, so only a Location whose name also exists in ButtonTab
            // maps across. Any other name gives None.
            if (!Enum.TryParse(Location.ToString(), out State_GroupExisting.ButtonTab value))
            {
                return State_GroupExisting.ButtonTab.None;
            }

            return value;
        }

        public void Reset()
        {
            Location = eLocation.None;
            GroupId = string.Empty;
            // -1 stands for no user.
            UserId = -1;
        }

        public bool LoadParameters(string[] pathSegments)
        {
            // Segment 0 is never read. A missing or unknown name in segment 1 leaves Location as
            // it was.
            if (pathSegments.Length > 1 && Enum.TryParse(pathSegments[1], out eLocation location))
            {
                Location = location;
            }

            if (pathSegments.Length > 2)
            {
                GroupId = pathSegments[2];
                // A third segment that parses as long, e.g. "12345", becomes UserId and clears
                // GroupId.
                if (long.TryParse(GroupId, out var id))
                {
                    UserId = id;
                    GroupId = string.Empty;
                }
            }

            // Always returns true, even when no segment matched.
            return true;
        }

        public void Process()
        {
            Services.GameStateManager.Push<State_Groups>(this);
        }
    }
}
