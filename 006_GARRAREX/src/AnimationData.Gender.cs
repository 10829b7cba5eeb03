/// <summary>
/// Which avatar body an animation is made for. None plays on either body without a swap.
/// Compared by name, lowercased, with the start of the avatar's gender name ("male", "female").
/// </summary>
public enum eAnimationGender
{
	None,
	Male,
	Female,
}

/// <summary>
/// The shop's animation parameters (generated from the shop item message) carry no gender
/// field, so the gender lives here beside it: not on the wire, set by whoever knows it (for
/// instance a catalogue loader), and None until then, which means "no gender swap needed".
/// </summary>
public sealed partial class AnimationData
{
	public eAnimationGender Gender { get; set; } = eAnimationGender.None;
}
