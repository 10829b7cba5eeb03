namespace Smartfox.Networking.Components.UI
{
	/// <summary>
	/// What the player must do with the item they pick before the picker confirms: nothing, wear
	/// it, own it, or the "offer" forms, where a missing item can be bought from the picker.
	/// Parsed from the scene action's text without regard to case.
	/// </summary>
	public enum ConfirmRequirement
	{
		none,
		wear,
		own,
		offerOwn,
		offerWear
	}
}
