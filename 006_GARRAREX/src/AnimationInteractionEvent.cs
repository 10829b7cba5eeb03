using GARRAREX;

/// <summary>A context menu entry that plays an animation (its bundle) on the live avatar at once.</summary>
public class AnimationInteractionEvent : BaseInteractionEvent
{
    private readonly string m_BundleName;
    private readonly bool m_Loop;

    public AnimationInteractionEvent(string text, string icon, ItemInteraction parent, string bundleName, bool loop) : base(text, icon, parent)
    {
        m_BundleName = bundleName;
        m_Loop = loop;
    }

    public override void Execute()
    {
        Services.LifeClient.LiveAvatar.PlayAnimationImmediate(m_BundleName, m_Loop);
    }
}
