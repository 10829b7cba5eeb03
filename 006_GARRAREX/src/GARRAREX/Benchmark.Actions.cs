using System.Collections.Generic;
using System.Text;
using Cysharp.Threading.Tasks;
using GARRAREX.Music;
using GARRAREX.UI.Panels;
using Newtonsoft.Json;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The debug panel's plain actions: each runs one thing of the game (the panels, the front
	/// end's avatars, the game room connection, the player's avatar) and logs what it did.
	/// </summary>
	public partial class Benchmark
	{
		/// <summary>How many avatars "Frontend/Spawn Avatars" puts around the player.</summary>
		const int k_DebugFrontendAvatarCount = 5;

		/// <summary>Logs the panels on the UI stack, bottom first, spinners among them.</summary>
		private void PrintSpinnerStack()
		{
			LogService.Log(PanelList(true));
		}

		/// <summary>
		/// Logs what an Appium driver reads of the screen (UIManager's Appium support): each active panel by its id, and
		/// its visible buttons that take a press, with their path in the hierarchy, their label and where they are on the
		/// display, and the status snapshot its testable component gives (UIManager.GetComponentStatusByPanel).
		/// </summary>
		private void GetPanelList()
		{
			var builder = new StringBuilder("Appium panels:");
			foreach (AppiumSupport.PanelInfo panel in Services.UIManager.ListActiveUIPanels())
			{
				builder.Append('\n').Append(panel.Name).Append(" (").Append(panel.UIType).Append(')');
				foreach (AppiumSupport.ButtonInfo button in Services.UIManager.ListAllVisibleButtonsByPanel(panel.Name))
				{
					builder.Append("\n  button ").Append(button.Name).Append(" \"").Append(button.Text).Append("\" at ")
						.Append(button.HierarchyPath).Append(' ').Append(button.PointOnDisplay);
					if (Services.UIManager.GetComponentStatusByPanel(panel.Name, button.HierarchyPath, out IDictionary<string, object> status, true))
					{
						builder.Append("\n    status ").Append(JsonConvert.SerializeObject(status));
					}
				}
			}
			LogService.Log(builder.ToString());
		}

		static string PanelList(bool spinnersOnly)
		{
			var builder = new StringBuilder(spinnersOnly ? "Spinner stack:" : "Panels:");
			foreach (Panel panel in Services.UIManager.Panels)
			{
				if (panel != null && (!spinnersOnly || panel is Panel_Spinner))
				{
					builder.Append('\n').Append(panel.name);
				}
			}
			return builder.ToString();
		}

		/// <summary>Opens the music player as the apartment's owner would see it, or as a visitor.</summary>
		private void ShowMusicPlayer(bool owner)
		{
			Services.GameStateManager.Push<State_MusicPlayer>(owner ? State_MusicPlayer.eUserStatus.Owner : State_MusicPlayer.eUserStatus.Viewer);
		}

		/// <summary>Fades the screen out and back in over a second each.</summary>
		private void ForceScreenBlend()
		{
			Panel_ScreenBlend.ScreenBlend(Panel_ScreenBlend.eFadeType.Out, 1f, false,
				() => Panel_ScreenBlend.ScreenBlend(Panel_ScreenBlend.eFadeType.In, 1f));
		}

		private void SpawnFrontendAvatars()
		{
			FrontendController.SpawnUsers(k_DebugFrontendAvatarCount);
		}

		private void ClearFrontendAvatars()
		{
			FrontendController.DestroyAllFEUsers();
		}

		/// <summary>Unloads the assets nothing uses and collects the garbage.</summary>
		private void UnityCleanup()
		{
			Resources.UnloadUnusedAssets();
			System.GC.Collect();
		}

		/// <summary>Shop models show their best level of detail (LKWDUIModel reads m_CurrentLOD).</summary>
		private void ShopLOD()
		{
			m_CurrentLOD = 0;
		}

		private void ShowToast()
		{
			Services.UIManager.ShowFeedback("Debug toast");
		}

		/// <summary>Drops the game room connection as a network loss would.</summary>
		private void SFSDisconnect()
		{
			Services.SmartFoxWrapper.Disconnect(true);
		}

		/// <summary>Puts the player's avatar back on the scene's spawn point.</summary>
		private UniTask ResetAvatarPosition()
		{
			Services.Main.ForceResetLiveAvakin();
			return UniTask.CompletedTask;
		}
	}
}
