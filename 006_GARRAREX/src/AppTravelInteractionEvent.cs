/*
 * Interaction entry that, when executed, calls PathToAppTravel on the live avatar with its own
 * Interaction and the fixed argument 1.
 */
using GARRAREX;
using static GARRAREX.Services;

public class AppTravelInteractionEvent : BaseInteractionEvent
{
    public AppTravelInteractionEvent(string text, string icon, ItemInteraction parent, ItemInteraction.eInteraction type) : base(text, icon, parent, type)
    {

    }

    public override void Execute()
    {
        Services.LifeClient.LiveAvatar.PathToAppTravel(Interaction, 1);
    }
}
