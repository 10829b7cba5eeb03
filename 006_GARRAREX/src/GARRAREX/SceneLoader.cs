using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARRAREX
{
	/// <summary>
	/// Moves the game between its scenes (LoginNew, SignupNew, Main). A scene can be warmed ahead:
	/// it loads in the background and waits, and the transition to it only lets it activate.
	/// </summary>
	public class SceneLoader : MonoBehaviour
	{
		/// <summary>
		/// Raised as a transition starts, before the current scene's objects go.
		/// </summary>
		public static event Action SceneLoading;

		private string m_WarmSceneName;
		private AsyncOperation m_WarmOperation;

		public string CurrentTransition { get; private set; }

		/// <summary>
		/// Starts loading the scene without activating it, so a later transition to it is quick.
		/// Warming another scene first is refused while one is already warm.
		/// </summary>
		public void WarmScene(string sceneName)
		{
			if (m_WarmOperation != null)
			{
				if (m_WarmSceneName != sceneName)
				{
					LogService.LogWarning("SceneLoader", "WarmScene " + sceneName + " refused: " + m_WarmSceneName + " is already warm");
				}
				return;
			}

			LogService.Log("SceneLoader", "WarmScene " + sceneName);
			m_WarmSceneName = sceneName;
			m_WarmOperation = SceneManager.LoadSceneAsync(sceneName);
			m_WarmOperation.allowSceneActivation = false;
		}

		/// <summary>
		/// Replaces the current scene with sceneName: a warm one is let through, any other is loaded.
		/// </summary>
		public void TransitionScene(string sceneName)
		{
			LogService.Log("SceneLoader", "TransitionScene " + sceneName);
			CurrentTransition = sceneName;
			SceneLoading?.Invoke();

			if (m_WarmOperation != null && m_WarmSceneName == sceneName)
			{
				m_WarmOperation.allowSceneActivation = true;
			}
			else
			{
				if (m_WarmOperation != null)
				{
					LogService.LogWarning("SceneLoader", "TransitionScene " + sceneName + " while " + m_WarmSceneName + " is warm; it is dropped");
				}
				SceneManager.LoadSceneAsync(sceneName);
			}

			m_WarmOperation = null;
			m_WarmSceneName = null;
		}
	}
}
