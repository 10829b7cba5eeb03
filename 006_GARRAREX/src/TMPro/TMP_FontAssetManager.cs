using System.Collections.Generic;
using UnityEngine;

namespace TMPro.GARRAREX
{
	/// <summary>
	/// Loads the fallback font assets (the scripts the main font lacks, such as Arabic or CJK)
	/// from Resources/Fonts/Fallback into TMP's global fallback list, and unloads them again when
	/// a screen that needed them closes.
	/// </summary>
	public class TMP_FontAssetManager
	{
		private const string FallbackFontsPath = "Fonts/Fallback";

		private static TMP_FontAssetManager s_Instance;

		public static TMP_FontAssetManager Instance => s_Instance ?? (s_Instance = new TMP_FontAssetManager());

		private readonly List<TMP_FontAsset> m_LoadedFonts = new List<TMP_FontAsset>();

		public bool Initialised { get; private set; }

		public void Initialise()
		{
			if (Initialised)
			{
				return;
			}

			Initialised = true;
			LoadFonts();
		}

		/// <summary>
		/// Adds the fallback fonts not yet in TMP's fallback list.
		/// </summary>
		public void LoadFonts()
		{
			foreach (TMP_FontAsset font in Resources.LoadAll<TMP_FontAsset>(FallbackFontsPath))
			{
				if (font == null || m_LoadedFonts.Contains(font))
				{
					continue;
				}

				m_LoadedFonts.Add(font);
				if (!TMP_Settings.fallbackFontAssets.Contains(font))
				{
					TMP_Settings.fallbackFontAssets.Add(font);
				}
			}
		}

		/// <summary>
		/// Takes the loaded fallback fonts out of TMP's list. With reload they are read again at
		/// once (a language change); without, they load on the next LoadFonts.
		/// </summary>
		public void UnloadFonts(bool reload)
		{
			foreach (TMP_FontAsset font in m_LoadedFonts)
			{
				TMP_Settings.fallbackFontAssets.Remove(font);
			}

			m_LoadedFonts.Clear();

			if (reload)
			{
				LoadFonts();
			}
		}
	}
}
