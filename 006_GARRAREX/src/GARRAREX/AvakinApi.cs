using Brivator;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The avakin generation service, a scene object of SystemsBootstrap: the avakin generator
	/// runs its request loop as a coroutine on it.
	/// </summary>
	public class AvakinApi : MonoBehaviour
	{
		/// <summary>Configuration key: true selects the first generator (AvakinGenerator_V1).</summary>
		public const string CONFIG_USE_GENERATOR_V1 = "avakin.use_generator_v1";

		public IAvatarGenerator AvakinGenerator { get; private set; }

		/// <summary>Creates the generator once (the configured one) and points it at the CDN's avakin assets.</summary>
		public void Initialize()
		{
			SetAssetURL();
			if (AvakinGenerator != null)
			{
				return;
			}
			Services.Configuration.GetValue(CONFIG_USE_GENERATOR_V1, out bool useV1, false);
			AvakinGenerator = useV1 ? new AvakinGenerator_V1() : new AvakinGenerator_V2();
		}

		/// <summary>The avakin assets' root on the current CDN.</summary>
		public void SetAssetURL()
		{
			Avakin.CustomAssetURL = Globals.ContentDataURL("avakin/");
		}

		private void OnDestroy()
		{
			AvakinGenerator?.Shutdown();
			AvakinGenerator = null;
		}
	}
}
