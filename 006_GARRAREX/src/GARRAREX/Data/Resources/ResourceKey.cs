using System;

namespace GARRAREX.Data.Resources
{
	/// <summary>
	/// What a loaded resource is pooled under: its URL, the type it was loaded as and its version.
	/// Two keys are equal when all three are.
	/// </summary>
	public readonly struct ResourceKey : IEquatable<ResourceKey>
	{
		public readonly string URL;
		public readonly Type Type;
		public readonly int Version;

		public ResourceKey(string lUrl, Type lType, int lVersion)
		{
			URL = lUrl;
			Type = lType;
			Version = lVersion;
		}

		public bool Equals(ResourceKey lOther)
		{
			return string.Equals(URL, lOther.URL, StringComparison.Ordinal) && Type == lOther.Type && Version == lOther.Version;
		}

		public override bool Equals(object lOther)
		{
			return lOther is ResourceKey lKey && Equals(lKey);
		}

		public static bool operator ==(ResourceKey lLeft, ResourceKey lRight) => lLeft.Equals(lRight);

		public static bool operator !=(ResourceKey lLeft, ResourceKey lRight) => !lLeft.Equals(lRight);

		public override int GetHashCode()
		{
			return HashCode.Combine(URL, Type, Version);
		}

		public override string ToString()
		{
			return URL + " (" + (Type != null ? Type.Name : "?") + " v" + Version + ")";
		}
	}
}
