/*
 * Blanks the camera for a few frames before reapplying display settings, and polls the fullscreen
 * flag to mirror it into LifeSettings and notify listeners.
 */
using System;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Norravik.Graphics
{
	[ServiceImplementation]
	public class ScreenModeHelper : MonoBehaviour
	{
		[SerializeField] private Camera m_Camera;
		public Action OnScreenModeChanged;

		private int m_ChangingResolutionCountdown = 0;

		private FullScreenMode m_FullScreenMode = FullScreenMode.FullScreenWindow;
		private bool m_IsFullscreen = false;
		
		void Awake()
		{
			if( m_Camera == null ) {
				m_Camera = Camera.main;
			}
		}

		void OnPostRender( )
		{
			// Each post-render during the countdown clears to black; the frame reaching zero
			// applies display settings.
			if( m_ChangingResolutionCountdown != 0 ) {
				GL.Clear( true, true, Color.black );
				--m_ChangingResolutionCountdown;
				if( m_ChangingResolutionCountdown == 0 ) {
					//Resolution and window mode is set after a few frames to avoid this flicker
					GARRAREX.Services.QualitySettingsController.ApplyDisplaySettings();
				}
			}
		}
		
		public void ChangeResolution()
		{
			// Two black frames before ApplyDisplaySettings runs.
			m_ChangingResolutionCountdown = 2;
		}

		void Update()
		{
			// Idle until initialised; m_IsFullscreen starts false, so a fullscreen window fires
			// the event on the first check.
			if (GARRAREX.Services.QualitySettingsController.Initialised)
			{
				bool triggerEvent = false;
				if (Screen.fullScreen != m_IsFullscreen)
				{
					m_IsFullscreen = Screen.fullScreen;
					LifeSettings.FullScreenMode = m_IsFullscreen;
					triggerEvent = true;
					
				}
				if (triggerEvent)
					OnScreenModeChanged.AttemptInvoke();
			}
		}
	}
}
