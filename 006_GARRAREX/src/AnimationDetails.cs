/// <summary>
/// The item in an animation slot of an avakin ("set", …): an ItemDetails whose bundle is an
/// animation bundle (its name ends in "-bundle").
/// </summary>
public class AnimationDetails : ItemDetails
{
	public const string BundleSuffix = "-bundle";

	public AnimationDetails(string slotName) : base(slotName)
	{
	}

	public bool HasAnimation => HasItem;

	public static bool IsAnimationBundle(string bundleName) => bundleName != null && bundleName.EndsWith(BundleSuffix, System.StringComparison.Ordinal);
}
