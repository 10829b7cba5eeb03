using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using Theme;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The game's current seasonal theme, read from the remote configuration ("Theme") the first time
	/// it is asked for once the configuration is there; until then, and when the configuration names
	/// none, the default (empty) theme. It also holds the loading screen art that overrides the
	/// theme's: a custom one (the new user's, or a scene's), and the last theme's art from the
	/// previous launch, shown before the configuration has loaded.
	/// </summary>
	[ServiceImplementation]
	public class ThemeManager
	{
		private const string k_ConfigKey = "Theme";
		private const string k_SavedLoadingKey = "Theme.LoadingData";

		private ThemeData m_CurrentTheme;
		private string m_AppIconKey;

		public ThemeManager()
		{
			string saved = PlayerPrefs.GetString(k_SavedLoadingKey, string.Empty);
			if (!string.IsNullOrEmpty(saved))
			{
				var data = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(saved);
				if (data != null)
				{
					InitialLoadingData = new LoadingData();
					InitialLoadingData.Deserialize(data);
				}
			}
		}

		public ThemeData DefaultTheme { get; } = new ThemeData();

		public ThemeData CurrentTheme
		{
			get
			{
				if (m_CurrentTheme == null)
				{
					if (!Services.Ref.Configuration.Exists)
					{
						return DefaultTheme;
					}
					m_CurrentTheme = LoadTheme();
				}
				return m_CurrentTheme;
			}
		}

		/// <summary>The art of the theme of the previous launch; null on the first.</summary>
		public LoadingData InitialLoadingData { get; private set; }

		/// <summary>Art shown instead of the theme's until cleared; null when none.</summary>
		public LoadingData CustomLoadingData { get; private set; }

		/// <summary>The art of the new user's loading screens, filled from the sign-up flow's configuration.</summary>
		public LoadingData NewUserLoading { get; } = new LoadingData();

		public void SetupCustomLoadingScreen(LoadingData data)
		{
			CustomLoadingData = data;
		}

		public void ClearCustomLoadingScreen()
		{
			CustomLoadingData = null;
		}

		/// <summary>
		/// Travelling to one of the theme's scenes shows the theme's art, elsewhere the default art;
		/// true when that changed the art the loading screen should show.
		/// </summary>
		public bool SetupCustomLoadingScreenForScene(State_BeginTraveling.SceneJoinData joinData)
		{
			LoadingData data = CurrentTheme.Scenes.Contains(joinData.AreaPath) ? CurrentTheme.Loading : DefaultTheme.Loading;
			if (CustomLoadingData == data)
			{
				return false;
			}
			CustomLoadingData = data;
			return true;
		}

		/// <summary>The app shows the current theme's icon (the platform keeps the choice).</summary>
		public void ChangeAppIcon()
		{
			string key = CurrentTheme.Key;
			if (m_AppIconKey == key)
			{
				return;
			}
			m_AppIconKey = key;
			LogService.Log("ThemeManager", "App icon: " + (string.IsNullOrEmpty(key) ? "default" : key));
		}

		private ThemeData LoadTheme()
		{
			var theme = new ThemeData();
			if (Services.Configuration.GetValue(k_ConfigKey, out Dictionary<string, object> data) && data != null)
			{
				theme.Deserialize(data);
				if (data.GetValidEntry("loading", out Dictionary<string, object> loading))
				{
					PlayerPrefs.SetString(k_SavedLoadingKey, JsonFx.Json.JsonWriter.Serialize(loading));
				}
			}
			return theme;
		}
	}
}
