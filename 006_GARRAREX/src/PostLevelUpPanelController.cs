using GARRAREX;
using GARRAREX.UI.Panels;
using UnityEngine;

/// <summary>
/// What follows the level-up panel: the app rating prompt (Panel_AppRate), while the
/// configuration asks for ratings ("AppRate", User.AppRatingsEntries) and until the player has
/// rated or declined it on this device. "Later" asks again after the next level up. Rating goes
/// to the app store's review, which this build has no store for, so it is only logged.
/// </summary>
public static class PostLevelUpPanelController
{
	/// <summary>PlayerPrefs key: 1 once the player rated or declined.</summary>
	private const string k_AppRateAnsweredKey = "AppRateAnswered";

	public static bool AppRateAnswered => PlayerPrefs.GetInt(k_AppRateAnsweredKey, 0) == 1;

	/// <summary>Shows the rating prompt when the configuration asks for ratings, unless it was answered already.</summary>
	public static void PushState()
	{
		if (!AppRateAnswered && Services.User.AppRatingsEntries is { Count: > 0 })
		{
			ShowAppRate();
		}
	}

	/// <summary>Shows the rating prompt whether or not it was answered.</summary>
	public static Panel_AppRate ShowAppRate()
	{
		Panel_AppRate panel = Services.UIManager.Push<Panel_AppRate>();
		if (panel == null)
		{
			return null;
		}

		panel.Setup(new Data_AppRate());
		panel.OnAcceptEventHandler = () =>
		{
			SetAnswered();
			Services.UIManager.Pop(panel);
			RequestStoreReview();
		};
		panel.OnDeclineEventHandler = () =>
		{
			SetAnswered();
			Services.UIManager.Pop(panel);
		};
		panel.OnLaterEventHandler = () => Services.UIManager.Pop(panel);
		return panel;
	}

	/// <summary>Asks the platform's store for its review prompt; there is none here.</summary>
	public static void RequestStoreReview()
	{
		LogService.Log("App review: no app store review on " + Application.platform);
	}

	private static void SetAnswered()
	{
		PlayerPrefs.SetInt(k_AppRateAnsweredKey, 1);
		PlayerPrefs.Save();
	}
}
