/// <summary>
/// One animation of an animation shop item (its AnimationParams): played by its bundle name, the
/// animation's Name, and bought as part of the shop item that holds it.
/// </summary>
public sealed partial class AnimationItem
{
	/// <summary>The name the animation's bundle is loaded and played by.</summary>
	public string BundleName => Name;

	/// <summary>The shop item holding this animation; the shop sets it when it reads the item.</summary>
	public ShopItem ItemBundle { get; set; }
}
