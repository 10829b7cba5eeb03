using GARRAREX;

/// <summary>A context menu entry that has the live avatar perform an action (a LifeAction, queued).</summary>
public class PlayerActionInteractionEvent : BaseInteractionEvent
{
    private readonly LifeAction m_Action;

    public PlayerActionInteractionEvent(string text, string icon, ItemInteraction parent, LifeAction action) : base(text, icon, parent)
    {
        m_Action = action;
    }

    public override void Execute()
    {
        Services.LifeClient.LiveAvatar.QueueAction(false, m_Action);
    }
}
