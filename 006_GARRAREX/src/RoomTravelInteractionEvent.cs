using GARRAREX;

/// <summary>A context menu entry that moves the player to another room of the apartment (through its transition node).</summary>
public class RoomTravelInteractionEvent : BaseInteractionEvent
{
    private readonly int m_RoomIndex;

    public RoomTravelInteractionEvent(string text, string icon, ItemInteraction parent, int roomIndex) : base(text, icon, parent)
    {
        m_RoomIndex = roomIndex;
    }

    /// <summary>Only when the room is not the shown one and it has a way in.</summary>
    public override bool IsExecutable()
    {
        return base.IsExecutable() && !Services.Apartment.IsRoomActive(m_RoomIndex)
            && !string.IsNullOrEmpty(Services.Apartment.GetRoomTransitionNodeNameFromIndex(m_RoomIndex));
    }

    public override void Execute()
    {
        string transitionNodeName = Services.Apartment.GetRoomTransitionNodeNameFromIndex(m_RoomIndex);
        if (!string.IsNullOrEmpty(transitionNodeName))
        {
            Services.LifeClient.ActionTransitionUser(Services.User.DratavanID, transitionNodeName);
        }
    }
}
