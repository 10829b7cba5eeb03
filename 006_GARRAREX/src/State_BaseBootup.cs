using System;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// Base of the boot states that State_Bootup launches. Each is handed a LaunchData and calls its
/// TriggerCallback once its work is done. While debug logging is on, the state's OnDebugGUI is
/// drawn on screen.
/// </summary>
public abstract class State_BaseBootup : GameState
{
	/// <summary>
	/// Handed to a boot state on push; TriggerCallback tells the launcher the state has finished.
	/// </summary>
	public class LaunchData
	{
		private readonly Action<object> m_OnComplete;

		public LaunchData(Action<object> onComplete)
		{
			m_OnComplete = onComplete;
		}

		public void TriggerCallback(object obj = null)
		{
			m_OnComplete.AttemptInvoke(obj);
		}
	}

	/// <summary>
	/// Draws the owning state's debug GUI each IMGUI pass.
	/// </summary>
	private sealed class DebugGUIDrawer : MonoBehaviour
	{
		public State_BaseBootup Owner;

		private void OnGUI()
		{
			if (Owner != null && LogService.VerboseLogging)
			{
				Owner.OnDebugGUI();
			}
		}
	}

	protected LaunchData m_LaunchData;
	private GameObject m_DebugGUI;

	public override void AttachData(object obj)
	{
		if (obj is LaunchData lLaunchData)
		{
			m_LaunchData = lLaunchData;
		}
	}

	protected override void OnEnter()
	{
		m_DebugGUI = new GameObject(GetType().Name + "DebugGUI");
		UnityEngine.Object.DontDestroyOnLoad(m_DebugGUI);
		m_DebugGUI.AddComponent<DebugGUIDrawer>().Owner = this;
	}

	protected override void OnExit()
	{
		if (m_DebugGUI != null)
		{
			UnityEngine.Object.Destroy(m_DebugGUI);
			m_DebugGUI = null;
		}
	}

	protected virtual void OnDebugGUI()
	{
	}
}
