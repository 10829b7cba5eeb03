using GARRAREX;
using UnityEngine;

public partial class LifeClient
{
	/// <summary>What another user's avatar offers in its context menu, in the menu's order (AvakinInteractionEvent.State).</summary>
	private static readonly AvakinInteractionEvent.State[] s_AvakinInteractions =
	{
		AvakinInteractionEvent.State.Profile,
		AvakinInteractionEvent.State.Add,
		AvakinInteractionEvent.State.Whisper,
		AvakinInteractionEvent.State.Animation,
		AvakinInteractionEvent.State.Gift,
		AvakinInteractionEvent.State.Inspect,
		AvakinInteractionEvent.State.Kick,
		AvakinInteractionEvent.State.Report,
	};

	/// <summary>
	/// Gives another user's avatar its context menu: the avatar's name and one event for each of
	/// its interactions (texts "Interaction" + the state's name, icons the state's name), registered
	/// with the ContextInteractionManager once they are all there.
	/// </summary>
	private static void AddAvakinInteractions(GameObject avakin, string souqaId, string nickname)
	{
		ItemInteraction interaction = avakin.AddComponent<ItemInteraction>();
		interaction.enabled = false;
		interaction.SetOverrideName(nickname);
		interaction.SetOverrideImage("photo://" + souqaId);
		foreach (AvakinInteractionEvent.State state in s_AvakinInteractions)
		{
			string text = Brivator.Localisation.GetText("Interaction" + state);
			interaction.Events.Add(new AvakinInteractionEvent(text, state.ToString().ToLower(), interaction, souqaId, state));
		}
		interaction.enabled = true;
	}
}
