/// <summary>A context menu entry on a petkin that makes it the player's favourite (the one that follows them).</summary>
public class PetkinFavouriteInteractionEvent : BaseInteractionEvent
{
    public PetkinFavouriteInteractionEvent(string text, string icon, ItemInteraction parent) : base(text, icon, parent)
    {
    }

    /// <summary>Only for a petkin item that is not the favourite already.</summary>
    public override bool IsExecutable()
    {
        return base.IsExecutable() && Interaction.Item != null && Interaction.Item.ID != PetkinUserSettings.GetSavedFavourite();
    }

    public override void Execute()
    {
        PetkinUserSettings.SaveFavouritePetkin(Interaction.Item.ID);
    }
}
