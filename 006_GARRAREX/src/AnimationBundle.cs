/// <summary>
/// Names of animation bundles. A bundle is named for the avakin behaviour it animates first
/// ("idle", "walk", "dance", …), then its own words, e.g. "dance_disco_01-bundle"; the shop shows
/// the behaviour's icon ("local://Shop/animation_dance").
/// </summary>
public static class AnimationBundle
{
	/// <summary>
	/// The behaviour part of a bundle name or path, in lower case: the file name without the
	/// "-bundle" suffix, up to its first '_'. An empty name gives an empty string.
	/// </summary>
	public static string GetBehaviourFromName(string bundleName)
	{
		if (string.IsNullOrEmpty(bundleName))
		{
			return string.Empty;
		}

		string name = bundleName.Substring(bundleName.LastIndexOf('/') + 1);
		if (AnimationDetails.IsAnimationBundle(name))
		{
			name = name.Substring(0, name.Length - AnimationDetails.BundleSuffix.Length);
		}

		int separator = name.IndexOf('_');
		if (separator > 0)
		{
			name = name.Substring(0, separator);
		}

		return name.ToLowerInvariant();
	}
}
