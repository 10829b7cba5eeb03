using System.Collections;
using System.Collections.Generic;

namespace GARRAREX
{
	/// <summary>
	/// The versions of the features this client speaks with other clients, sent to the server at
	/// login ("ft") so that each client can read the others' (LifeClient.GetUserFeatureVersion).
	/// Another client's version of a feature is compatible when it is at least the oldest one
	/// this client still understands.
	/// </summary>
	public static class FeatureVersions
	{
		private struct Feature
		{
			public int Version;
			public int MinCompatible;
		}

		private static readonly Dictionary<string, Feature> s_Features = new Dictionary<string, Feature>
		{
			{ "avakin-interactions", new Feature { Version = 1, MinCompatible = 1 } },
		};

		/// <summary>False for a feature this client lacks, or another client's version older than it understands.</summary>
		public static bool IsVersionCompatible(string feature, int otherVersion)
		{
			return feature != null && s_Features.TryGetValue(feature, out Feature entry) && otherVersion >= entry.MinCompatible;
		}

		public static Hashtable ToHashTable()
		{
			Hashtable table = new Hashtable();
			foreach (KeyValuePair<string, Feature> entry in s_Features)
			{
				table[entry.Key] = entry.Value.Version;
			}
			return table;
		}
	}
}
