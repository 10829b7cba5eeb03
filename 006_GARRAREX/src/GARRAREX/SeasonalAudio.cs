using UnityEngine;

namespace GARRAREX
{
	/// <summary>The season's sound (Main.m_SeasonalAudio): its clip plays once each time the player enters a scene.</summary>
	public class SeasonalAudio : MonoBehaviour
	{
		[SerializeField] private AudioSource m_AudioSource;
		[SerializeField] private AudioClip m_EnterSceneClip;

		public void PlayEnterSceneAudio()
		{
			if (m_AudioSource != null && m_EnterSceneClip != null)
			{
				m_AudioSource.PlayOneShot(m_EnterSceneClip);
			}
		}
	}
}
