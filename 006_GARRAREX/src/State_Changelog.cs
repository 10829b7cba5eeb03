/*
 * Shows the changelog for an app version, defaulting to the running version. AttachData can supply
 * another version string or a callback that the panel runs once its show tween finishes.
 * LoadVersion resets the panel and starts a CDN download of a per-platform text file. When the
 * download succeeds, the callback picks the text for the user's language from the JSON (falling
 * back to English), converts its colour tags and marks the running version's update as seen in
 * player prefs.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Brivator;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

public class State_Changelog : GameState
{
	public State_Changelog()
	{
		Id = this.GetType().Name;
	}

	private Panel_Changelog m_Panel;

	private string m_LoadVersion;
	private Action OnTweenFinishedEvent = null;

	/// <summary>
	/// Built from the three version parts as major.sub.subsub and compared with the loaded version.
	/// </summary>
	private readonly string m_CurrentVersion = $"{Globals.m_Version}.{Globals.m_SubVersion}.{Globals.m_SubSubversion}";
	
	protected override void OnEnter()
	{
		// Without an attached version string, the running version is shown.
		if (m_LoadVersion == null)
		{
			m_LoadVersion = m_CurrentVersion;
		}

		m_Panel = Services.UIManager.Push<Panel_Changelog>(null, eShowType.SHOW);
		m_Panel.OnTweenShownEvent = OnTweenFinishedEvent;
		m_Panel.OnExitPressedEvent = OnExitClick;

		Services.UIManager.NotificationManager.Lock(this);

		MusicManager.RegisterSceneMenuMusicObject(this);
		Services.AudioManager.Mute(this, AudioManager.AudioType.Ambient_Items);

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnExitClick, true);

		LoadVersion(m_LoadVersion);
	}

	protected override void OnExit()
	{
		Services.UIManager.NotificationManager.Unlock(this);

		MusicManager.DeregisterSceneMenuMusicObject(this);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);

		Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);

		Services.UIManager.Pop(m_Panel);
		m_Panel = null;
	}

	/// <summary>
	/// A string selects the version to load and an Action becomes the tween-finished callback;
	/// other types are ignored.
	/// </summary>
	public override void AttachData(object obj)
	{
		base.AttachData(obj);

		if (obj != null)
		{
			if (obj is string)
			{
				m_LoadVersion = obj as string;
			}
			else if (obj is Action action)
			{
				OnTweenFinishedEvent = action;
			}
		}
	}

	private void LoadVersion(string lVersion)
	{
		m_Panel.ToggleLoadingSpinner(true);
		m_Panel.SetTitleText(Localisation.GetText("AppUpdateTitle") + $" v{Generic.TryGetSimpleAppVersion(lVersion)}");
		m_Panel.SetErrorText(null);
		m_Panel.SetContentText(null);

		// DownloadAsset returns false only for an unknown platform, so this failure is reported at
		// once; download errors arrive later in OnChangelogLoadedCallback.
		if (!DownloadAsset(lVersion))
		{
			OnShowLogFailed();
		}
	}

	private bool DownloadAsset(string lVersion)
	{
		string platform = "";

		// Maps the runtime platform to the changelog folder name; Android uses a separate folder
		// for Amazon builds.
		switch (Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.LinuxEditor:
				platform = "pc";
				break;

			case RuntimePlatform.Android:
				platform = Hub.AmazonBuild ? "amazon" : "android";
				break;

			case RuntimePlatform.OSXPlayer:
				platform = "android";
				break;

			case RuntimePlatform.LinuxPlayer:
				platform = "android";
				break;

			case RuntimePlatform.IPhonePlayer:
				platform = "ios";
				break;

			default:
				LogService.LogError($"Unknown platform in {m_Panel.name} ({typeof(Panel_Changelog)}) - {Application.platform}!");
				return false; 
		}

		// For example, version 1.2.3 on iOS fetches changelogs/ios/1.2.3.txt under the content
		// root.
		string filename = $"{Globals.RootContentDataURL}/changelogs/{platform}/{lVersion}.txt";

		Services.ResourceManager.Get<byte[]>(Globals.EvaluateCDNUrl(filename), ResourceOptions.Default().SetReadMode(ResourceOptions.ReadMode.CDN), (lFuture) =>
		{
			OnChangelogLoadedCallback(lFuture, lVersion);
		});

		return true;
	}

	private bool SetTextFromJson(string lText)
	{
		var json = lText.GetJsonData();
		if (json != null)
		{
			// Keys are lowercase language names, so the JSON is expected to hold an entry such as
			// "english".
			string lang = Localisation.GetLanguage.ToString().ToLower();
			if (json.ContainsKey(lang) && json[lang] is string)
			{
				string result = ConvertColorFormat(json[lang] as string);
				m_Panel.SetContentText(result);

				return true;
			}
			else if (Localisation.GetLanguage != Localisation.Language.English)
			{
				lang = Localisation.Language.English.ToString().ToLower();
				if (json.ContainsKey(lang) && json[lang] is string)
				{
					string result = ConvertColorFormat(json[lang] as string);
					m_Panel.SetContentText(result);

					return true;
				}
			}
		}

		LogService.LogError($"Failed to get change log from file in {m_Panel.name} ({typeof(Panel_Changelog)})!");
		return false;
	}
	
	private string ConvertColorFormat(string input)
	{
		// Converts tags of the form [RRGGBB]text[-] to rich text, so [FF0000]New[-] becomes
		// <color=#ff0000ff>New</color>; the hex must be upper-case to match.
		Regex colourPattern = new Regex("\\[([A-F0-9]{6})\\](.*?)\\[\\-\\]+");
		MatchCollection matches = colourPattern.Matches(input);
		
		for (int i = 0; i < matches.Count; i++)
		{
			// Replace swaps every occurrence of the matched text, so repeated identical tags are
			// all converted by the first pass.
			input = input.Replace(matches[i].ToString(), $"<color=#{matches[i].Groups[1].ToString().ToLower()}ff>{matches[i].Groups[2].ToString()}</color>");
		}
		
		return input;
	}

	private void OnShowLogFailed()
	{
		if (m_Panel == null)
		{
			return;
		}

		m_Panel.ToggleLoadingSpinner(false);
		m_Panel.SetErrorText(Localisation.GetText("AppUpdateError"));
	}

	private void OnChangelogLoadedCallback(Future<byte[]> lResult, string lVersion)
	{
		// The state may have exited before the download completed.
		if (m_Panel == null)
		{
			return;
		}

		// Success!
		if (lResult.IsSuccess)
		{
			string resultString = Encoding.UTF8.GetString(lResult.Get());
			if (!string.IsNullOrEmpty(resultString))
			{
				if (SetTextFromJson(resultString))
				{
					// Only the running version's changelog is recorded under the UpdateAvailable
					// key.
					if (string.Equals(lVersion, m_CurrentVersion))
					{
						PlayerPrefManager.Set(PlayerPrefKeys.UpdateAvailable, lVersion, true);
					}
				}
			}

			// Any successful download hides the spinner; only failed downloads set the error text.
			m_Panel.ToggleLoadingSpinner(false);
			return;
		}

		OnShowLogFailed();
	}

	private void OnExitClick()
	{
		m_OwningManager.Pop();
	}
}
