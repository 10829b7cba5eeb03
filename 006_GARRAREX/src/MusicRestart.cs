using UnityEngine;

/// <summary>
/// Sits on a scene's music AudioSource so that the AudioManager can start that music again from
/// the beginning (RestartSceneMusic).
/// </summary>
public class MusicRestart : MonoBehaviour
{
    private AudioSource m_Source;

    public void PlayAudio()
    {
        if (m_Source == null)
        {
            m_Source = GetComponent<AudioSource>();
        }
        if (m_Source != null && m_Source.enabled && gameObject.activeInHierarchy)
        {
            m_Source.Stop();
            m_Source.Play();
        }
    }
}
