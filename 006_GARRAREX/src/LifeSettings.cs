/*
 * Holds the player's settings as static fields. LoadSettings keeps the dictionary it is given and
 * reads each field from the key named after it, passing the field's current value as the fallback.
 * SaveSettings writes every field back into that same dictionary, so the caller's object carries
 * the changes. LoadSettings must come first: before it, SaveSettings fills a private empty
 * dictionary. StreamingContent sits one level down, under "user_settings" then "sc". A copy of
 * PrivateMessage from the last load or save lets SetInternalPrivateMessage undo unsaved edits.
 */
using System;
using System.Collections.Generic;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;
using Norravik.Graphics;
using UnityEngine;

/// <summary>
/// The player's own settings (sound, chat, camera, graphics, display, privacy of private messages),
/// read from the "life_settings" entry of the user's data by LoadSettings and written back into
/// the same dictionary by SaveSettings, each under its property name; StreamingContent under
/// "user_settings"/"sc", where AvaBeatsManager reads it.
/// </summary>
public static class LifeSettings
{
	/// <summary>
	/// Saved by its enum name (ToString in SaveSettings), not by number, so renaming a member
	/// changes what is written.
	/// </summary>
	public enum ChatPanelSizeOptions
	{
		Small,
		Medium,
		Large,
		FullScreen,
	}

	/// <summary>QualityLevel before the settings are loaded.</summary>
	public const int UninitializedQualityLevel = -2;
	/// <summary>QualityLevel when the saved level is not one the game knows.</summary>
	public const int UnknownQualityLevel = -1;

	/// <summary>The part of the document, and its key, that hold StreamingContent.</summary>
	private const string USER_SETTINGS_KEY = "user_settings";
	/// <summary>
	/// Key inside the nested "user_settings" dictionary, not at the top level like the other
	/// settings.
	/// </summary>
	private const string STREAMING_CONTENT_KEY = "sc";

	/// <summary>Sliders of sensitivity run 0 to this.</summary>
	private const int SENSITIVITY_STEPS = 9;

	public static event Action<int> OnInterfaceScaleChanged;

	/// <summary>
	/// The very dictionary last passed to LoadSettings, or a new one when that was null;
	/// SaveSettings writes into it.
	/// </summary>
	private static Dictionary<string, object> s_Settings = new Dictionary<string, object>();
	private static int s_InterfaceScale = 1;
	/// <summary>
	/// The PrivateMessage value as of the last LoadSettings or SaveSettings;
	/// SetInternalPrivateMessage restores it.
	/// </summary>
	private static PrivacySettings.eOptions s_SavedPrivateMessage = PrivacySettings.eOptions.Everyone;

	/// <summary>
	/// Starts at -2 so callers can tell "not loaded yet" apart from -1, the value LoadSettings uses
	/// when no saved level is found.
	/// </summary>
	public static int QualityLevel = UninitializedQualityLevel;
	public static Color ChatColour = Color.white;
	public static bool SFX = true;
	public static bool Music = true;
	public static bool Ambient = true;
	public static bool StreamingContent;
	public static bool NewsFeedOn = true;
	public static bool ButtonPromptsOn = true;
	public static bool ShowSeatingNodes = true;
	public static bool ShowNotifications = true;
	public static bool NewChat = true;
	public static bool WelcomeMsgOn = true;
	public static bool EnhancedGraphics;
	public static bool LimitFrameRate;
	public static bool FullScreenMode;
	public static bool FavouritePetkin = true;
	public static bool Incognito;
	public static bool UseVirtualJoystick;
	public static string DisplayResolution;
	public static QualitySettingsController.DisplayMode DisplayMode;
	public static ChatPanelSizeOptions ChatPanelSize = ChatPanelSizeOptions.Medium;
	/// <summary>
	/// Sensitivities run 0 to SENSITIVITY_STEPS; the default 4 gives a multiplier of 4/9, about
	/// 0.44.
	/// </summary>
	public static int MouseOrbitSensitivity = 4;
	public static int KbdOrbitSensitivity = 4;
	public static int KbdPanSensitivity = 4;
	public static int CameraMode;
	public static PrivacySettings.eOptions PrivateMessage = PrivacySettings.eOptions.Everyone;

	/// <summary>0 (small) to 2 (large); a change is announced by OnInterfaceScaleChanged.</summary>
	public static int InterfaceScale
	{
		get => s_InterfaceScale;
		set
		{
			// No event fires for an unchanged value, so LoadSettings announces a scale only when
			// the saved one differs.
			if (s_InterfaceScale == value)
				return;
			s_InterfaceScale = value;
			OnInterfaceScaleChanged?.Invoke(value);
		}
	}

	/// <summary>
	/// Scales the slider value into 0–1: 9 gives 1.0, 0 gives 0.
	/// </summary>
	public static float MouseOrbitSensitivityMultiplier => (float)MouseOrbitSensitivity / SENSITIVITY_STEPS;
	public static float KbdOrbitSensitivityMultiplier => (float)KbdOrbitSensitivity / SENSITIVITY_STEPS;
	public static float KbdPanSensitivityMultiplier => (float)KbdPanSensitivity / SENSITIVITY_STEPS;

	/// <summary>lSource says what changed it ("user_settings", …), for the log.</summary>
	public static void SetUseVirtualJoystick(bool lUse, string lSource)
	{
		// Returns early, so only a real change is logged.
		if (UseVirtualJoystick == lUse)
			return;
		UseVirtualJoystick = lUse;
		Debug.Log($"LifeSettings: virtual joystick {(lUse ? "on" : "off")} ({lSource})");
	}

	/// <summary>Puts the private message setting back to what was last saved.</summary>
	public static void SetInternalPrivateMessage()
	{
		PrivateMessage = s_SavedPrivateMessage;
	}

	public static void LoadSettings(Dictionary<string, object> lSettings)
	{
		s_Settings = lSettings ?? new Dictionary<string, object>();

		// Unlike the other settings, the fallback is UnknownQualityLevel rather than the field's
		// current value.
		s_Settings.GetValidEntry(nameof(QualityLevel), out QualityLevel, UnknownQualityLevel);
		// ChatColour changes only when an int entry is found; otherwise the current colour stays.
		if (s_Settings.GetValidEntry(nameof(ChatColour), out int colour))
			ChatColour = IntToColor(colour);
		s_Settings.GetValidEntry(nameof(SFX), out SFX, SFX);
		s_Settings.GetValidEntry(nameof(Music), out Music, Music);
		s_Settings.GetValidEntry(nameof(Ambient), out Ambient, Ambient);
		// StreamingContent is read only when the nested dictionary exists; otherwise it keeps its
		// value.
		if (s_Settings.GetValidEntry(USER_SETTINGS_KEY, out Dictionary<string, object> userSettings))
			userSettings.GetValidEntry(STREAMING_CONTENT_KEY, out StreamingContent, StreamingContent);
		s_Settings.GetValidEntry(nameof(NewsFeedOn), out NewsFeedOn, NewsFeedOn);
		s_Settings.GetValidEntry(nameof(ButtonPromptsOn), out ButtonPromptsOn, ButtonPromptsOn);
		s_Settings.GetValidEntry(nameof(ShowSeatingNodes), out ShowSeatingNodes, ShowSeatingNodes);
		s_Settings.GetValidEntry(nameof(ShowNotifications), out ShowNotifications, ShowNotifications);
		s_Settings.GetValidEntry(nameof(NewChat), out NewChat, NewChat);
		s_Settings.GetValidEntry(nameof(WelcomeMsgOn), out WelcomeMsgOn, WelcomeMsgOn);
		s_Settings.GetValidEntry(nameof(EnhancedGraphics), out EnhancedGraphics, EnhancedGraphics);
		s_Settings.GetValidEntry(nameof(LimitFrameRate), out LimitFrameRate, LimitFrameRate);
		s_Settings.GetValidEntry(nameof(FullScreenMode), out FullScreenMode, FullScreenMode);
		s_Settings.GetValidEntry(nameof(FavouritePetkin), out FavouritePetkin, FavouritePetkin);
		s_Settings.GetValidEntry(nameof(Incognito), out Incognito, Incognito);
		s_Settings.GetValidEntry(nameof(UseVirtualJoystick), out UseVirtualJoystick, UseVirtualJoystick);
		s_Settings.GetValidEntry(nameof(DisplayResolution), out DisplayResolution, DisplayResolution);
		s_Settings.GetValidEntry(nameof(DisplayMode), out DisplayMode, DisplayMode);
		s_Settings.GetValidEntry(nameof(ChatPanelSize), out ChatPanelSize, ChatPanelSize);
		s_Settings.GetValidEntry(nameof(MouseOrbitSensitivity), out MouseOrbitSensitivity, MouseOrbitSensitivity);
		s_Settings.GetValidEntry(nameof(KbdOrbitSensitivity), out KbdOrbitSensitivity, KbdOrbitSensitivity);
		s_Settings.GetValidEntry(nameof(KbdPanSensitivity), out KbdPanSensitivity, KbdPanSensitivity);
		s_Settings.GetValidEntry(nameof(CameraMode), out CameraMode, CameraMode);
		s_Settings.GetValidEntry(nameof(PrivateMessage), out PrivateMessage, PrivateMessage);
		// Marks the loaded value as the saved one for SetInternalPrivateMessage.
		s_SavedPrivateMessage = PrivateMessage;
		// Read into a local and set through the property so OnInterfaceScaleChanged listeners hear
		// the change.
		s_Settings.GetValidEntry(nameof(InterfaceScale), out int scale, s_InterfaceScale);
		InterfaceScale = scale;
	}

	public static void SaveSettings()
	{
		s_Settings[nameof(QualityLevel)] = QualityLevel;
		s_Settings[nameof(ChatColour)] = ColorToInt(ChatColour);
		s_Settings[nameof(SFX)] = SFX;
		s_Settings[nameof(Music)] = Music;
		s_Settings[nameof(Ambient)] = Ambient;
		// An existing nested dictionary is reused so any other keys in it survive; a new one is
		// made only when it is missing.
		if (!s_Settings.GetValidEntry(USER_SETTINGS_KEY, out Dictionary<string, object> userSettings))
			userSettings = new Dictionary<string, object>();
		userSettings[STREAMING_CONTENT_KEY] = StreamingContent;
		s_Settings[USER_SETTINGS_KEY] = userSettings;
		s_Settings[nameof(NewsFeedOn)] = NewsFeedOn;
		s_Settings[nameof(ButtonPromptsOn)] = ButtonPromptsOn;
		s_Settings[nameof(ShowSeatingNodes)] = ShowSeatingNodes;
		s_Settings[nameof(ShowNotifications)] = ShowNotifications;
		s_Settings[nameof(NewChat)] = NewChat;
		s_Settings[nameof(WelcomeMsgOn)] = WelcomeMsgOn;
		s_Settings[nameof(EnhancedGraphics)] = EnhancedGraphics;
		s_Settings[nameof(LimitFrameRate)] = LimitFrameRate;
		s_Settings[nameof(FullScreenMode)] = FullScreenMode;
		s_Settings[nameof(FavouritePetkin)] = FavouritePetkin;
		s_Settings[nameof(Incognito)] = Incognito;
		s_Settings[nameof(UseVirtualJoystick)] = UseVirtualJoystick;
		s_Settings[nameof(DisplayResolution)] = DisplayResolution;
		// DisplayMode and ChatPanelSize are written as names, while PrivateMessage is written as
		// its int value.
		s_Settings[nameof(DisplayMode)] = DisplayMode.ToString();
		s_Settings[nameof(ChatPanelSize)] = ChatPanelSize.ToString();
		s_Settings[nameof(MouseOrbitSensitivity)] = MouseOrbitSensitivity;
		s_Settings[nameof(KbdOrbitSensitivity)] = KbdOrbitSensitivity;
		s_Settings[nameof(KbdPanSensitivity)] = KbdPanSensitivity;
		s_Settings[nameof(CameraMode)] = CameraMode;
		s_Settings[nameof(PrivateMessage)] = (int)PrivateMessage;
		s_Settings[nameof(InterfaceScale)] = InterfaceScale;
		// Keeps the just-saved value as the baseline SetInternalPrivateMessage restores.
		s_SavedPrivateMessage = PrivateMessage;
	}

	private static int ColorToInt(Color lColour)
	{
		Color32 c = lColour;
		// Packs the colour as 0xRRGGBB with alpha dropped: (255, 128, 0) becomes 0xFF8000 =
		// 16744448.
		return (c.r << 16) | (c.g << 8) | c.b;
	}

	private static Color IntToColor(int lValue)
	{
		// Each byte cast keeps only the low 8 bits of the shifted value, and alpha is always 255:
		// 0xFF8000 gives (255, 128, 0, 255).
		return new Color32((byte)(lValue >> 16), (byte)(lValue >> 8), (byte)lValue, 255);
	}
}
