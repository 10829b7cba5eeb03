/*
 * Chooses a graphics quality level from remote configuration values and the device's memory and
 * GPU level, and applies it. It also handles desktop and mobile display mode and resolution, and
 * scales per-slot character texture sizes. Initialise reads the configuration into
 * QualitySettingsConfig, derives MaxLevel, then runs SetLevel followed by ApplyLevelChange, the
 * same pair later callers use. SetLevel only clamps, stores and raises HasUpdated, and
 * ApplyLevelChange does the work only while that flag is set. The level, display mode and
 * resolution are kept in LifeSettings, the hint and user-change flags in PlayerPrefs, and
 * listeners added through AddSettingsUpdatedCallback receive the level after each applied change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GARRAREX;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Coroutines;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using UnityEngine;
using static GARRAREX.Services;
using Main = GARRAREX.Main;

namespace Norravik.Graphics
{
	[ServiceImplementation]
	public class QualitySettingsController
	{
		/// <summary>
		/// Multicast listeners that ApplyLevelChange invokes with the final Level.
		/// </summary>
		private Action<int> m_OnQualitySettingsUpdated;

		public int Level { get; private set; }
		public int MaxLevel { get; private set; }
		public int AssetShininessLevel { get; private set; }
		public int MaxShininessLevel { get; private set; }
		public bool MSAAEnabled { get; private set; }
		public bool HasUpdated { get; private set; }
		public bool BlacklistedDevice { get; private set; }
		public bool Initialised { get; private set; }

		private struct ConfigurationSettings
		{
			public bool msaaEnabled;
			public int msaaSamples;
			public int maxShaderLOD;
			public int maxShininessLevel;
			public int maxQualityLevel;
			public int minBalancedMemoryLevel;
			public int minBalancedGPULevel;
			public int minEnhancedMemoryLevel;
			public int minEnhancedGPULevel;
			public bool forceMaxQualityLevel;
			public int capFramerateLevels;

		}

		/// <summary>
		/// Values double as the size multiplier passed to SetTextureSizes, so High turns a
		/// 256-pixel slot into 1024.
		/// </summary>
		public enum TextureQuality
		{
			Low    = 1,
			Medium = 2,
			High   = 4,
		}

		/// <summary>
		/// Built in Initialise; SetTextureSizes walks it, so changing texture quality before
		/// Initialise would index a null array.
		/// </summary>
		private Tuple<string, int, int>[] m_baseSlotTextureSizelimits = null; //slot-name, height, width

		/// <summary>
		/// Starts at Low, so asking for Low before any other change does nothing and the base slot
		/// sizes are not pushed.
		/// </summary>
		private TextureQuality m_currentTextureQuality = TextureQuality.Low;

		/// <summary>
		/// Filled by GetRestrictedEntryValues; every later level decision reads it.
		/// </summary>
		private QualitySettingsController.ConfigurationSettings QualitySettingsConfig;

		public DeviceIdentifier.eDeviceLevel GetGPULevel()
		{
			return DeviceIdentifier.Info.GpuLevel;
		}

		public void AddSettingsUpdatedCallback(Action<int> callback)
		{
			m_OnQualitySettingsUpdated += callback;
		}

		public void RemoveSettingsUpdatedCallback(Action<int> callback)
		{
			m_OnQualitySettingsUpdated -= callback;
		}

		public void Initialise()
		{
			// Repeat calls return at once. Below, configuration has to be read before SetMaxLevel,
			// and MaxLevel has to exist before the stored level is clamped.
			if (Initialised)
				return;
			
			GetRestrictedEntryValues();
			SetMaxLevel();

			// An unknown or uninitialised stored level starts at the device maximum.
			if (LifeSettings.QualityLevel == LifeSettings.UnknownQualityLevel ||
				LifeSettings.QualityLevel == LifeSettings.UninitializedQualityLevel)
			{
				LifeSettings.QualityLevel = MaxLevel;
			}

			Valmetix.QualityStart.Apply();
			// The shininess cap can't exceed the quality cap, e.g. configured 2 with MaxLevel 1
			// gives 1.
			MaxShininessLevel = Math.Min(QualitySettingsConfig.maxShininessLevel, MaxLevel);
			// forceMaxQualityLevel overrides any stored or user-chosen level.
			if (QualitySettingsConfig.forceMaxQualityLevel)
			{
				LifeSettings.QualityLevel = MaxLevel;
			}
			
			SetLevel(LifeSettings.QualityLevel);
			// Initialised is still false here, so this first apply never regenerates characters
			// even when shininess changes.
			ApplyLevelChange();
			ApplyDisplaySettings();

			m_baseSlotTextureSizelimits = new Tuple<string, int, int>[]
			{
				new Tuple<string, int, int>("back",        256, 256),
				new Tuple<string, int, int>("neck",        128, 128),
				new Tuple<string, int, int>("headwear",    128, 128),
				new Tuple<string, int, int>("hair",        256, 256),
				new Tuple<string, int, int>("torso",       256, 256),
				new Tuple<string, int, int>("legs",        256, 256),
				new Tuple<string, int, int>("feet",        128, 128),
				new Tuple<string, int, int>("hands",       128, 128),
				new Tuple<string, int, int>("hat",         128, 128),
				new Tuple<string, int, int>("glasses",     64,  64),
				new Tuple<string, int, int>("fingernails", 64,  64),
				new Tuple<string, int, int>("facialhair",  128, 128)
			};

			// Off Android, slot textures go straight to High, four times the base size.
			if (!Valmetix.StreamingFiles.OnAndroid) {
				// Change Avatar texture settings
				SetTextureQualityLevel(TextureQuality.High);
			}

			// Set only after all setup above, so the regeneration check in ApplyLevelChange and
			// ScreenModeHelper's polling stay inactive during setup.
			Initialised = true;

			CheckCurrentScreenSettings();
		}

		void CheckCurrentScreenSettings()
		{
			// Copies the real fullscreen flag back into LifeSettings, so the stored flag matches
			// what the window ended up as after ApplyDisplaySettings.
			var fullScreen = Screen.fullScreen;
			var currentFullScreenMode = Screen.fullScreenMode;
			LifeSettings.FullScreenMode = Screen.fullScreen;
		}

		public void SetLevel(int level)
		{
			// Clamps only to MaxLevel, e.g. SetLevel(5) with MaxLevel 1 stores 1; nothing visible
			// changes until ApplyLevelChange runs.
			Level = Math.Min(level, MaxLevel);
			LifeSettings.QualityLevel = Level;

			HasUpdated = true;
		}

		public bool HasUserModifiedQualitySettings()
		{
			// A missing key and a stored 0 both count as not modified.
			int value = 0;
			if (PlayerPrefs.HasKey(PlayerPrefKeys.QualityLevelModifiedByUser))
				value = PlayerPrefs.GetInt(PlayerPrefKeys.QualityLevelModifiedByUser, 0);

			return value != 0;
		}

		public bool ShouldUserModifyQualitySettings()
		{
			//if the user has modified it, we're done.
			if (HasUserModifiedQualitySettings())
				return false;
			//if we have already told them once, don't tell them again.
			if (PlayerPrefs.GetInt(PlayerPrefKeys.QualityLevenHintShown, 0) != 0)
				return false;
			// No hint while a tutorial is available.
			if (State_FTUETodoList.IsTutorialAvailable())
				return false;
			
			return LifeSettings.QualityLevel < MaxLevel; // Check if the user hasn't already set it on a setting that would be the same on their device
		}

		public void RemindUserOfQualitySettings()
		{
			// Shows the hint at most once: the flag written after showing makes
			// ShouldUserModifyQualitySettings false from then on.
			if (ShouldUserModifyQualitySettings())
			{
				SpeechData data = new SpeechData(SpeechData.eSpeechType.Generic, 
					"Don't forget, you can improve the quality of the graphics in the Settings menu making Avakin Life look even better!",
					"NUX2_UserQualitySettingsReminder");
				
				// Dismissing the speech panel pops it off the UI stack.
				data.OnDismiss = () => { UIManager.Pop<Panel_Speech>(true); };

				Panel_Speech speech = UIManager.Push<Panel_Speech>(null, eShowType.HIDE, eLetterboxStyle.NONE, "", false);
				speech.Setup(data);
				speech.Show(true);
				
				PlayerPrefs.SetInt(PlayerPrefKeys.QualityLevenHintShown, 1);
			}
		}

		public void ResetStateToOldUser()
		{
			// Clears both flags so the hint can appear again, stores quality level 1 and flushes
			// PlayerPrefs.
			PlayerPrefs.DeleteKey(PlayerPrefKeys.QualityLevelModifiedByUser);
			PlayerPrefs.DeleteKey(PlayerPrefKeys.QualityLevenHintShown);
			PlayerPrefs.SetInt(PlayerPrefKeys.QualityLevel, 1);
			PlayerPrefs.Save();
		}

		public void ApplyLevelChange()
		{
			// Runs only after SetLevel raised HasUpdated, and clears it first so each change is
			// applied once. A Level outside 0 to 2 matches no case and gets only the mobile
			// overrides and the callback.
			if (!HasUpdated)
				return;
			
			HasUpdated = false;

			// Previous shininess, compared at the end to decide whether characters need
			// rebuilding.
			int shininessLevel = AssetShininessLevel;
			Level = Math.Min(Level, QualitySettingsConfig.maxQualityLevel);
			switch (Level)
			{
				case 0:
					LifeSettings.QualityLevel = 0;
					// Level 0 uses LOD 250 regardless of maxShaderLOD, no shininess and vSync
					// every second frame.
					Shader.globalMaximumLOD = 250;
					AssetShininessLevel = 0;
					OnEnhancedGraphicsChange(false);
					QualitySettings.vSyncCount = 2;
					if (QualitySettingsConfig.msaaEnabled)
					{
						OnMSAAChanged(false, 0);
					}
					break;
				case 1:
					LifeSettings.QualityLevel = 1;
					// With the default maxShaderLOD of 301, level 1 gets min(301, 300) = 300 and
					// level 2 gets min(301, 400) = 301.
					Shader.globalMaximumLOD = Math.Min(QualitySettingsConfig.maxShaderLOD, 300);
					AssetShininessLevel = Math.Min(QualitySettingsConfig.maxShininessLevel, 1);
					OnEnhancedGraphicsChange(false);
					QualitySettings.vSyncCount = 1;
					if (QualitySettingsConfig.msaaEnabled)
					{
						OnMSAAChanged(true, 4);
					}

					break;
				case 2:
					LifeSettings.QualityLevel = 2;
					// This sample count stands only when OnMSAAChanged doesn't run; when it does,
					// it sets antiAliasing to 8.
					QualitySettings.antiAliasing = QualitySettingsConfig.msaaSamples;
					Shader.globalMaximumLOD = Math.Min(QualitySettingsConfig.maxShaderLOD, 400);
					AssetShininessLevel = Math.Min(QualitySettingsConfig.maxShininessLevel, 2);
					QualitySettings.vSyncCount = 1;
					OnEnhancedGraphicsChange(true);
					if (QualitySettingsConfig.msaaEnabled)
					{
						OnMSAAChanged(true, 8);
					}

					break;
			}
			// Mobile Vsync is off
			if (Valmetix.StreamingFiles.OnMobile)
			{
				QualitySettings.vSyncCount = 0;
				// Replaces the per-level vSyncCount chosen above, pinning the frame rate target to
				// 60.
				Application.targetFrameRate = 60;
			}

			// Only a shininess change after initialisation triggers a full rebuild; shader LOD and
			// MSAA changes alone don't.
			if (shininessLevel != AssetShininessLevel && Initialised)
				RegenerateAvakins();
			
			m_OnQualitySettingsUpdated.AttemptInvoke(Level);
		}

		public void UpdateShaderLODLevel(int shininessLevel)
		{
			// Raises the global shader LOD for a requested shininess only when the current level
			// set it lower. For example, shininess 2 at level 1 replaces 300 with
			// min(maxShaderLOD, 301); other shininess values leave it unchanged.
			switch (shininessLevel)
			{
				case 1:
					if (Level == 0)
						Shader.globalMaximumLOD = Math.Min(QualitySettingsConfig.maxShaderLOD, 250);
					break;
				case 2:
					if (Level < 2)
						Shader.globalMaximumLOD = Math.Min(QualitySettingsConfig.maxShaderLOD, 301);
					break;
			}
		}

		void SetMaxLevel()
		{
			// A blacklisted device is capped at level 0. Example with defaults: memory 4 and GPU
			// level 3 fail the enhanced test (5 and 4) but pass balanced (3 and 2), so MaxLevel =
			// min(2, 1) = 1.
			int deviceLevel = BlacklistedDevice ? 0 : GetMaxLevelForDevice();
			MaxLevel = Math.Min(QualitySettingsConfig.maxQualityLevel, deviceLevel);
		}

		/// <summary>Get the settings from Configuration Service</summary>
		void GetRestrictedEntryValues()
		{
			// Default settings
			if (!Services.Configuration.GetValue<bool>("avakin.msaa_enabled", out QualitySettingsConfig.msaaEnabled))
			{
				// Each key below falls back to its default only when GetValue reports it missing;
				// a present key keeps its configured value.
				QualitySettingsConfig.msaaEnabled = true;
			}

			if (!Services.Configuration.GetValue<int>("avakin.msaa_samples", out QualitySettingsConfig.msaaSamples))
			{
				QualitySettingsConfig.msaaSamples = 4;
			}

			if (!Services.Configuration.GetValue<int>("avakin.max_shader_lod", out QualitySettingsConfig.maxShaderLOD))
			{
				QualitySettingsConfig.maxShaderLOD = 301;
			}

			if (!Services.Configuration.GetValue<int>("avakin.max_shininess_level", out QualitySettingsConfig.maxShininessLevel))
			{
				QualitySettingsConfig.maxShininessLevel = 2;
			}

			if (!Services.Configuration.GetValue<int>("avakin.max_quality_level", out QualitySettingsConfig.maxQualityLevel))
			{
				QualitySettingsConfig.maxQualityLevel = 2;
			}

			if (!Services.Configuration.GetValue<int>("avakin.min_balanced_memory_level", out QualitySettingsConfig.minBalancedMemoryLevel))
			{
				QualitySettingsConfig.minBalancedMemoryLevel = 3;
			}

			if (!Services.Configuration.GetValue<int>("avakin.min_balanced_gpu_level", out QualitySettingsConfig.minBalancedGPULevel))
			{
				QualitySettingsConfig.minBalancedGPULevel = 2;
			}

			if (!Services.Configuration.GetValue<int>("avakin.min_enhanced_memory_level", out QualitySettingsConfig.minEnhancedMemoryLevel))
			{
				QualitySettingsConfig.minEnhancedMemoryLevel = 5;
			}

			if (!Services.Configuration.GetValue<int>("avakin.min_enhanced_gpu_level", out QualitySettingsConfig.minEnhancedGPULevel))
			{
				QualitySettingsConfig.minEnhancedGPULevel = 4;
			}

			if (!Services.Configuration.GetValue<bool>("avakin.force_max_quality_level", out QualitySettingsConfig.forceMaxQualityLevel))
			{
				QualitySettingsConfig.forceMaxQualityLevel = false;
			}

			Services.Configuration.GetValue<PowerSaving>("PowerSaving", out var PowerSavingConfig); // get all powersaving config data
			// Missing PowerSaving configuration means zero capped levels.
			QualitySettingsConfig.capFramerateLevels =  PowerSavingConfig != null ? PowerSavingConfig.LimitFrameRate.Levels : 0;

			Services.Configuration.GetValue<Dictionary<string, object>>("AvakinGraphics", out var avakinGraphicsConfig);
			if (avakinGraphicsConfig.GetValidEntry("avakin.avakin_settings_override",
				out Dictionary<string, object> valmetixSettingsOverrideConfig, null) &&
				valmetixSettingsOverrideConfig != null)
			{
				// Overrides are matched to settings entries by each entry's m_Name.
				for (int i = 0; i < Brivator.Avakin.AvakinSettings.Count; ++i)
				{
					if (valmetixSettingsOverrideConfig.GetValidEntry(Brivator.Avakin.AvakinSettings[i].m_Name, out Dictionary<string, object> valmetixBodyOverride))
					{
						valmetixBodyOverride.GetValidEntry("force_shiny_level", out int shinyLevel);
						valmetixBodyOverride.GetValidEntry("use_full_pbr_texture_size", out bool useFullPbrSize);

						// Both fields are written whenever the named entry exists, whatever
						// GetValidEntry leaves in the locals for absent keys. Off Android,
						// SetTextureQualityLevel later overwrites m_UseFullPbrTextureSize on every
						// entry.
						Brivator.Avakin.AvakinSettings[i].m_ForceShininessLevel = shinyLevel;
						Brivator.Avakin.AvakinSettings[i].m_UseFullPbrTextureSize = useFullPbrSize;
					}
				}
			}
		}

		static void RegenerateAvakins()
		{
			// Regenerate Front end avakin
			if (FrontendController.FrontEndAvatar != null)
			{
				FrontendController.FrontEndAvatar.Avakin.m_PrevAvakinJson = string.Empty;
				FrontendController.FrontEndAvatar.Avakin.RegenerateNoWait();
			}

			// Regenerate Life avakins
			if (Ref.LifeClient.Exists)
			{
				var controllers = Services.LifeClient.GetAllActionControllers();
				foreach (var controller in controllers)
				{
					controller.AvakinController.m_PrevAvakinJson = string.Empty;
					controller.AvakinController.RegenerateNoWait();
				}
			}

			if (GARRAREX.Services.Main && GARRAREX.Services.Main.AppState == Main.eAppState.Frontend && FrontendController.IsSceneActive())
			{
				var frontendAvakins = FrontendController.GetFriendControllers();
				foreach (var avakin in frontendAvakins)
				{
					avakin.m_PrevAvakinJson = string.Empty;
					avakin.RegenerateNoWait();
				}
			}
		}

		private bool RegexOrStringMatchDeviceName(string[] blackList, string deviceName)
		{
			// Returns on the first matching pattern. Regex.Match finds the pattern anywhere in the
			// name, so "X1" also matches "X10", and an invalid pattern makes it throw.
			foreach (var pattern in blackList)
			{
				// match the pattern as a regex
				var regexMatch = Regex.Match(deviceName, pattern, RegexOptions.CultureInvariant);
				if (regexMatch.Success)
				{
					return true;
				}

				// otherwise fall back to an exact string match
				if (pattern == deviceName)
				{
					return true;
				}
			}

			return false;
		}

		int GetMaxLevelForDevice()
		{
			// if it is enhanced-able then most likely it's high
			if ((int)DeviceIdentifier.Info.TotalMemory >= QualitySettingsConfig.minEnhancedMemoryLevel &&
				DeviceIdentifier.Info.GpuLevel >= (DeviceIdentifier.eDeviceLevel)QualitySettingsConfig.minEnhancedGPULevel)
				return 2;

			// if it is balanced-able then most likely medium
			if ((int)DeviceIdentifier.Info.TotalMemory >= QualitySettingsConfig.minBalancedMemoryLevel &&
				DeviceIdentifier.Info.GpuLevel >= (DeviceIdentifier.eDeviceLevel)QualitySettingsConfig.minBalancedGPULevel)
				return 1;

			// fall back to lowest. default minimum
			return 0;
		}

		public void ProcessBlacklistDevice()
		{
			// Only sets the flag without recalculating MaxLevel, so it affects MaxLevel only when
			// run before Initialise. Missing configuration or an empty Graphics list leaves
			// BlacklistedDevice unchanged.
			if (!Services.Configuration.GetValue(RestrictedEntryKeys.Blacklist, out Dictionary<string, object> config))
			{
				LogService.LogWarning("No Blacklist found in Restricted Entry");
				return;
			}

			config.GetValidEntry("Graphics", out string[] blacklist, null);
			if (blacklist == null || blacklist.Length == 0)
			{
				// This device is not blacklisted for any features.
				return;
			}

			BlacklistedDevice = RegexOrStringMatchDeviceName(blacklist, SystemInfo.deviceModel);
		}

		public void ForceBlacklistDevice(bool enable)
		{
			// Enabling drops MaxLevel to 0 and applies level 0 at once if the current level was
			// higher; disabling raises MaxLevel but leaves Level where it was.
			BlacklistedDevice = enable;
			SetMaxLevel();

			if (enable && Level > MaxLevel)
			{
				SetLevel(MaxLevel);
				ApplyLevelChange();
			}
		}

		#region QualityLevels
		void OnEnhancedGraphicsChange(bool val)
		{
			// Enhanced graphics stays off on unsupported hardware, whatever level asks for it.
			if (EnhancedGraphicsController.IsSupported())
			{
				LifeSettings.EnhancedGraphics = val;
			}
			else
			{
				LifeSettings.EnhancedGraphics = false;
			}
		}

		void OnLimitFrameRateChange(bool val)
		{
			LifeSettings.LimitFrameRate = val;
		}

		void OnMSAAChanged(bool enabled, int val)
		{
			// antiAliasing can be set to 0 or n where n is number of AA samples
			if (Ref.EnhancedGraphicsController.Exists)
			{
				MSAAEnabled = enabled;

				QualitySettings.antiAliasing = val;
				for(int i =0; i < GARRAREX.Services.EnhancedGraphicsController.m_CameraList.Length; ++i)
					GARRAREX.Services.EnhancedGraphicsController.m_CameraList[i].allowMSAA = enabled;
					
			}
		}
		#endregion //QUALITY_LEVELS

#region "DISPLAY SETTINGS"
		/*------------------------------------------------------------
		 * DISPLAY SETTINGS                                           |
		 * (monitor configuration and resolution)                     |
		 * __________________________________________________________ */

		//------------------------------------------------------------
		//Display Quality Settings---------------------------
		public string GetQualityTextKeyPc()
		{
			// The level's localisation key goes through UltraQuality.QualityTextKey, which
			// receives an empty string for levels outside 0 to 2.
			return EvleNo.UltraQuality.QualityTextKey(ValmetixGetQualityTextKeyPc());
		}

		private string ValmetixGetQualityTextKeyPc()
		{
			string retVal;
			switch (LifeSettings.QualityLevel)
			{
				case 0:
					retVal = "SettingsQualityLow";
					break;
				case 1:
					retVal = "SettingsQualityMedium";
					break;
				case 2:
					retVal = "SettingsQualityHigh";
					break;
				default:
					retVal = string.Empty;
					break;
			}
			return retVal;
		}
		
		public enum DisplayMode
		{
			Windowed = 0,
			FullScreenWindow = 1
		};

		public void SetDisplayMode( DisplayMode mode )
		{
			// Saves and applies only on an actual change.
			if (LifeSettings.DisplayMode != mode)
			{
				LifeSettings.DisplayMode = mode;
				LifeSettings.SaveSettings();
				SetFullScreenMode( mode );
			}
		}

		public string GetDisplayModeTextPC( )
		{
			if ( !Screen.fullScreen )
			{
				return "SettingsDisplayWindowed";
			}
			return "SettingsDisplayFullscreen";
		}

		public void ApplyDisplaySettings()
		{
			// On mobile the window stays fullscreen, the saved id is normalised by SavedId, and
			// the first matching entry of DisplayResolutions.List is applied; with no match
			// nothing is set.
			if( Valmetix.StreamingFiles.OnMobile ) {
				Screen.fullScreen = true;
				LifeSettings.DisplayResolution = Valmetix.DisplayResolutions.SavedId( LifeSettings.DisplayResolution );
				var resolutions = Valmetix.DisplayResolutions.List();
				foreach( var r in resolutions ) {
					if ( IsCurrentResolution( r ) ) {
						SetDisplayResolutionImmediate( r );
						break;
					}
				}
				return;
			}

			Screen.fullScreen = LifeSettings.FullScreenMode;
			Screen.fullScreenMode = FullScreenMode.FullScreenWindow;

			// If we have a last know resolutiopn stored try to match it from available resolutions, and set it to apply it
			if (LifeSettings.DisplayResolution.IsNotNullOrEmpty())
			{
				foreach (var r in Screen.resolutions)
				{
					if (IsCurrentResolution(r))
					{
						SetDisplayResolutionImmediate(r);
						return;
					}
				}
			}
			
			Resolution? defaultResolution = null;
			void GetDefaultResolution()
			{
				// Prefers the monitor's current size and returns at once; 1920x1080 is only kept
				// as a fallback while the scan continues. E.g. current 2560x1440, if listed, wins;
				// otherwise 1920x1080; with neither, the first listed resolution.
				foreach (var r in Screen.resolutions)
				{
					if (r.width == Screen.currentResolution.width &&
					    r.height == Screen.currentResolution.height)
					{
						defaultResolution = r;
						return;
					}

					if (r.width == 1920 && r.height == 1080)
						defaultResolution = r;
				}
			}
			
			GetDefaultResolution();
			SetDisplayResolutionImmediate(defaultResolution ?? Screen.resolutions[0]);
		}

		public bool IsModeFullScreen( DisplayMode mode )
		{
			if ( mode == DisplayMode.Windowed )
			{
				return false;
			}
			return true;
		}

		public void WarnAndChangeToWindowedMode( GARRAREX.LocalisationKey msg, Action callback)
		{
			// Already windowed runs the callback at once; otherwise it runs only from the popup's
			// confirm action, after the switch to windowed.
			if ( LifeSettings.DisplayMode == DisplayMode.Windowed )
			{
				callback?.Invoke();
				return;
			}

			PopupController.ShowMessage( PopupDataFactory.eButtonType.CancelOK, "", msg, ( ) =>
			{
				SetDisplayMode( DisplayMode.Windowed );
				callback?.Invoke();
			}, null, false );
		}

		public bool GetIsInFullscreenMode( )
		{
			return IsModeFullScreen( LifeSettings.DisplayMode );
		}

		public FullScreenMode DisplayModeToUnityMode( DisplayMode mode )
		{
			switch ( mode )
			{
				// Unknown values fall back to Windowed.
				default:
				case DisplayMode.Windowed:
					return FullScreenMode.Windowed;
				case DisplayMode.FullScreenWindow:
					return FullScreenMode.FullScreenWindow;
			}
		}

		public DisplayMode UnityModeToDisplayMode( FullScreenMode unityMode )
		{
			switch ( unityMode )
			{
				// Unknown Unity modes fall back to Windowed.
				default:
				case FullScreenMode.Windowed:
					return DisplayMode.Windowed;
				case FullScreenMode.FullScreenWindow:
					return DisplayMode.FullScreenWindow;
			}
		}

		public void SetFullScreenMode( DisplayMode mode )
		{
			// Desktop only; on mobile ApplyDisplaySettings keeps fullscreen.
			if ( Valmetix.StreamingFiles.OnMobile )
				return;
			
			Screen.fullScreen = IsModeFullScreen( mode );
			Screen.fullScreenMode = DisplayModeToUnityMode( mode );
		}

		public void SetDisplayResolutionImmediate( Resolution resolution )
		{
			// Fit runs first, so the stored id describes the fitted resolution rather than the
			// requested one; the fullscreen state is kept as it is.
			resolution = Valmetix.DisplayResolutions.Fit( resolution );
			LifeSettings.DisplayResolution = ResolutionId( resolution, resolution.refreshRate );
			Screen.SetResolution( resolution.width, resolution.height, Screen.fullScreen );
			UIManager.ResolutionChanged();
		}

		public bool IsCurrentResolution( Resolution resolution )
		{
			// Tolerates a refresh rate one off: stored "1920x1080x60" matches a resolution
			// reporting 59, 60 or 61 Hz.
			if ( string.Equals( ResolutionId( resolution, resolution.refreshRate ), LifeSettings.DisplayResolution ) )
				return true;
			if ( string.Equals( ResolutionId( resolution, resolution.refreshRate+1 ), LifeSettings.DisplayResolution ) )
				return true;
			if ( string.Equals( ResolutionId( resolution, resolution.refreshRate-1 ), LifeSettings.DisplayResolution ) )
				return true;
			return false;
		}

		public string GetCurrentResolution( )
		{
			// Display text only; its format differs from ResolutionId, so it can't be compared
			// with the stored id.
			return string.Format( "{0} x {1} @{2}Hz", Screen.width, Screen.height, Screen.currentResolution.refreshRate );
		}

		string ResolutionId( Resolution resolution, int refreshRate )
		{
			// Stored id format, e.g. 1920x1080x60.
			return string.Format( "{0}x{1}x{2}", resolution.width, resolution.height, refreshRate );
		}
#endregion //DISPLAY SETTINGS

#region Avakin Texture
		private void SetTextureSizes(float multiplier)
		{
			// Scales each slot's base width and height by the multiplier and truncates, e.g.
			// glasses 64 at Medium becomes 128 by 128.
			for (int i = 0; i < m_baseSlotTextureSizelimits.Length; i++)
			{
				Tuple<string, int, int> slotConfig = m_baseSlotTextureSizelimits[i];
				int width = (int)(slotConfig.Item2 * multiplier);
				int height = (int)(slotConfig.Item3 * multiplier);

				AvakinUnityPlugin.AvakinGenerator_SetSlotTextureSize(slotConfig.Item1, width, height);
			}
		}

		public void SetTextureQualityLevel(TextureQuality quality)
		{
			// An unchanged quality does nothing. Low also drops every entry to 512 texture
			// resolution and turns off full PBR size, Medium and High use 1024, then the coroutine
			// refreshes existing characters.
			if (m_currentTextureQuality != quality)
			{
				SetTextureSizes((int)quality);

				bool useFullPbrTextureSize = quality != TextureQuality.Low;

				for (int i = 0; i < Brivator.Avakin.AvakinSettings.Count; i++)
				{
					Brivator.Avakin.AvakinSettings[i].m_UseFullPbrTextureSize = useFullPbrTextureSize;
					Brivator.Avakin.AvakinSettings[i].m_TextureResolution = useFullPbrTextureSize ? 1024 : 512;
				}
				CoroutineService.StartCoroutine(UpdateAvakinConfigs());

				m_currentTextureQuality = quality;
			}
		}

		private IEnumerator UpdateAvakinConfigs()
		{
			// Handles characters one after another, waiting for each UpdateConfig before calling
			// ConfigChanged and RegenerateNoWait on that character.
			if (FrontendController.FrontEndAvatar != null)
			{
				FrontendController.FrontEndAvatar.Avakin.m_AvakinConfig.SetState(Brivator.AvakinConfig.VisibilityState.Reset);
				yield return EquipmentManager.UpdateConfig(FrontendController.FrontEndAvatar.Avakin.m_AvakinConfig);
				FrontendController.FrontEndAvatar.Avakin.ConfigChanged();
				FrontendController.FrontEndAvatar.Avakin.RegenerateNoWait();
			}

			if (Ref.LifeClient.Exists)
			{
				var controllers = Services.LifeClient.GetAllActionControllers();
				foreach (var controller in controllers)
				{
					controller.AvakinController.m_AvakinConfig.SetState(AvakinConfig.VisibilityState.Reset);
					yield return EquipmentManager.UpdateConfig(controller.AvakinController.m_AvakinConfig);
					controller.AvakinController.ConfigChanged();
					controller.AvakinController.RegenerateNoWait();
				}
			}
		}
		#endregion //Avakin texture_changes
	}
}
