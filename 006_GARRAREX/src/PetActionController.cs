using Brivator;
using GARRAREX.UI;

/// <summary>
/// Drives a player's petkin in the room: its name tag and the petkin's data (name, needs) as the
/// server last gave it. Resetting puts the petkin back to idle.
/// </summary>
public class PetActionController : ActorController
{
	public NameTag NameTag { get; set; }

	public string OwnerSouqaId { get; set; }

	public string PetkinDbId { get; set; }

	public PetkinAttributeData Attributes { get; private set; }

	/// <summary>
	/// Asks the server for the petkin's data again; Attributes takes it when it comes.
	/// </summary>
	public void RequestAttributeRefresh()
	{
		if (string.IsNullOrEmpty(OwnerSouqaId) || string.IsNullOrEmpty(PetkinDbId))
		{
			return;
		}

		Petkin.LoadPetkin(OwnerSouqaId, PetkinDbId, (success, data) =>
		{
			// The petkin may have left the room while the request was out.
			if (success && this != null)
			{
				Attributes = data;
			}
		});
	}

	public override void Reset()
	{
		PetkinController petkin = GetComponentInChildren<PetkinController>(true);
		if (petkin != null)
		{
			petkin.ChangeAnimationState(Petkin.AnimState.eAnimState.idle);
		}
	}
}
