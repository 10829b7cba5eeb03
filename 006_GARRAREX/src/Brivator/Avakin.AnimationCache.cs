using System.Collections.Generic;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.Utils;
using UnityEngine;

namespace Brivator
{
	public static partial class Avakin
	{
		/// <summary>
		/// The animation bundles (set_life-bundle, an animation item's bundle, ...) loaded from the
		/// CDN, one per name, shared by every avakin that plays them; holders count themselves in
		/// through the bundle's RefCount.
		/// </summary>
		public static class AnimationCache
		{
			private static readonly Dictionary<string, RefCount<AnimationBundle>> s_Bundles = new Dictionary<string, RefCount<AnimationBundle>>();

			/// <summary>
			/// The bundle of that name, loading it on first request; a bundle whose load failed is
			/// loaded again. addRef counts the caller in as a holder.
			/// </summary>
			public static RefCount<AnimationBundle> LoadAnimationBundle(string bundleName, bool platformSpecific, bool addRef)
			{
				if (!s_Bundles.TryGetValue(bundleName ?? string.Empty, out RefCount<AnimationBundle> bundle) || bundle.GetValue().IsInvalidAssetBundle())
				{
					bundle = new RefCount<AnimationBundle>(new AnimationBundle(bundleName, platformSpecific));
					s_Bundles[bundleName ?? string.Empty] = bundle;
				}

				if (addRef)
				{
					bundle.AddRef();
				}
				return bundle;
			}
		}

		/// <summary>One animation bundle as it loads: pending, loaded, or invalid (its load failed).</summary>
		public class AnimationBundle
		{
			private readonly string m_Name;
			private AssetBundle m_AssetBundle;
			private bool m_Pending;
			private bool m_Invalid;

			public string Name => m_Name;
			public AssetBundle AssetBundle => m_AssetBundle;

			public AnimationBundle(string name, bool platformSpecific)
			{
				m_Name = name;
				if (string.IsNullOrEmpty(name))
				{
					m_Invalid = true;
					return;
				}

				m_Pending = true;
				Services.ResourceManager.Get<AssetBundle>(Globals.DataURL(name, platformSpecific), ResourceOptions.Default(), OnLoaded);
			}

			public bool HavePendingLoadsFinished()
			{
				return !m_Pending;
			}

			public bool IsAssetBundleLoaded()
			{
				return m_AssetBundle != null;
			}

			public bool IsInvalidAssetBundle()
			{
				return m_Invalid;
			}

			private void OnLoaded(Future<AssetBundle> result)
			{
				m_Pending = false;
				if (result.IsSuccess && result.Get() != null)
				{
					m_AssetBundle = result.Get();
				}
				else
				{
					m_Invalid = true;
				}
			}
		}
	}
}
