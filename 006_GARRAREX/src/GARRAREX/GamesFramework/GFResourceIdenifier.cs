using System;

namespace GARRAREX.GamesFramework
{
	/// <summary>
	/// Names one shared resource of the games framework: the URL of the bundle it came from and
	/// its name within that bundle. Two identifiers with the same URL and name are equal, so the
	/// same name in different bundles never collides in GFModelLoader's caches.
	/// </summary>
	public struct GFResourceIdenifier : IEquatable<GFResourceIdenifier>
	{
		public string BundleURL;
		public string ResourceName;

		public bool Equals(GFResourceIdenifier other)
		{
			return BundleURL == other.BundleURL && ResourceName == other.ResourceName;
		}

		public override bool Equals(object obj)
		{
			return obj is GFResourceIdenifier other && Equals(other);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(BundleURL, ResourceName);
		}

		public override string ToString()
		{
			return BundleURL + ":" + ResourceName;
		}
	}
}
